/*
 * Credits menu with two pages of text. The next and previous entries step a page counter that
 * wraps both ways, and each step rewrites the credit entry's text from resources. The back entry
 * exits the screen, and while it is shown the screen dims whatever is behind it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ButtonsGame
{
    class CreditsMenuScreen : MenuScreen
    {
        MenuEntry nextPageMenuEntry;
        MenuEntry previousPageMenuEntry;
        MenuEntry creditMenuEntry;

        /// <summary>
        /// Counted from 1, running from 1 to numPages.
        /// </summary>
        int page = 1;
        int numPages = 2;

        public CreditsMenuScreen() :
            base(Resource.Credits)
        {
            nextPageMenuEntry = new MenuEntry(string.Empty);
            previousPageMenuEntry = new MenuEntry(string.Empty);

            nextPageMenuEntry.Selected += NextPageMenuEntrySelected;
            previousPageMenuEntry.Selected += PreviousPageMenuEntrySelected;

            MenuEntries.Add(nextPageMenuEntry);
            MenuEntries.Add(previousPageMenuEntry);

            // Create our menu entries.
            MenuEntry backMenuEntry = new MenuEntry(Resource.Back);
            creditMenuEntry = new MenuEntry(string.Empty);

            // Called only after creditMenuEntry exists, because it writes that entry's text.
            SetMenuEntryText(page);

            // Hook up menu event handlers.
            creditMenuEntry.Selected += CreditMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(backMenuEntry);
            // The menu order is next, previous, back, then the credit text.
            MenuEntries.Add(creditMenuEntry);
        }

        void SetMenuEntryText(int page)
        {
            nextPageMenuEntry.Text = Resource.NextPage;
            previousPageMenuEntry.Text = Resource.PreviousPage;

            // Only pages 1 and 2 have text, and any other page leaves the credit text unchanged,
            // so raising numPages needs a matching branch.
            if (page == 1)
            {
                creditMenuEntry.Text = Resource.Credits_1;
            }
            else if (page == 2)
            {
                creditMenuEntry.Text = Resource.Credits_2;
            }
        }


        void CreditMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
        }

        void NextPageMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            page += 1;

            // Wraps forward: from page 2 the counter reaches 3 and becomes 1.
            if (page == numPages + 1)
            {
                page = 1;
            }

            SetMenuEntryText(page);
        }

        void PreviousPageMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            page -= 1;

            // Wraps backward: from page 1 the counter reaches 0 and becomes 2.
            if (page == 0)
            {
                page = numPages;
            }

            SetMenuEntryText(page);
        }

        public override void Draw(GameTime gameTime)
        {
            // Dims the screens behind to two thirds of the transition alpha, so they stay partly
            // visible.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);
        }


        /// <summary>
        /// Event handler for when the Back button is selected.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }
    }
}
