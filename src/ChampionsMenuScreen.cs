/*
 * Shows the high-score table ten places at a time. The constructor copies up to 100 scores from
 * the global high-score list, builds two paging entries, ten score rows and Back, then fills the
 * rows for page 1. The paging entries change the page with wraparound and rewrite the ten row
 * texts; choosing a score row does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ButtonsGame
{
    class ChampionsMenuScreen : MenuScreen
    {
        const int maxScores = 100;
        int page = 1;
        int numMenuEntries = 10;
        private int numPages;
        private int numScores;

        /// <summary>
        /// Slots past the count returned by GetHighscores stay null and are listed as not set.
        /// </summary>
        private Highscore[] scores = new Highscore[maxScores];

        private Game game;
        private MenuEntry next10MenuEntry;
        private MenuEntry previous10MenuEntry;

        private MenuEntry[] championMenuEntry;

        public ChampionsMenuScreen(Game game)
            : base(Resource.Champions)
        {
            this.game = game;

            numScores = HighscoreComponent.Global.GetHighscores(scores);
            // The page count follows the number of scores, so paging never goes past the last
            // filled group of ten.
            numPages = getNumPages(numScores);

            //Create menu options
            next10MenuEntry = new MenuEntry(string.Empty);
            previous10MenuEntry = new MenuEntry(string.Empty);

            next10MenuEntry.Selected += Next10MenuEntrySelected;
            previous10MenuEntry.Selected += Previous10MenuEntrySelected;

            MenuEntries.Add(next10MenuEntry);
            MenuEntries.Add(previous10MenuEntry);

            // The ten rows are created once and reused; paging only changes their text.
            championMenuEntry = new MenuEntry[numMenuEntries];

            for (int i = 0; i < numMenuEntries; i++)
            {
                championMenuEntry[i] = new MenuEntry(string.Empty);
                championMenuEntry[i].Selected += ChampionMenuEntrySelected;
                MenuEntries.Add(championMenuEntry[i]);
            }

            MenuEntry backMenuEntry = new MenuEntry(Resource.Back);
            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(backMenuEntry);

            SetMenuEntryText(page);
        }

        private void SetMenuEntryText(int page) 
        {
            next10MenuEntry.Text = Resource.Next10;
            previous10MenuEntry.Text = Resource.Previous10;

            for (int i = 0; i < numMenuEntries; i++)
            {
                // place is the 1-based rank; on page 3, row 0 is place 21, read from scores[20].
                int place=  i+1+10*(page-1);
                string championString;
                if (scores[place - 1] == null)
                {
                    championString = place + " -- Not set --"; 
                }
                else
                {
                    championString = place + " -- Level " + scores[place - 1].Score +
                        " -- [ " + scores[place - 1].Gamer+ scores[place - 1].Message  + " ]";
                }
                championMenuEntry[i].Text = championString;
            }
 
        }

        void ChampionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
        }
        
        void Next10MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            page++;
            // Wraps past the last page: with 25 scores numPages is 3, so next from page 3 shows
            // page 1.
            if (page == numPages + 1) 
            {
                page = 1;
            }
            SetMenuEntryText(page);

        }

        void Previous10MenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            page--;
            // Previous from page 1 wraps to the last page.
            if (page == 0)
            {
                page = numPages;
            }
            SetMenuEntryText(page);
        }

        public override void Draw(GameTime gameTime)
        {
            // Darkens the screen beneath by two thirds of the current transition alpha before the
            // menu draws.
            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            base.Draw(gameTime);
        }
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }
        private int getNumPages(int num) 
        {
            for (int i = 1; i <= maxScores / 10; i++)
            {
                // Rounds the count up to whole tens: 1 to 10 gives 1 page, 11 to 20 gives 2, 100
                // gives 10; 0 matches no range and falls through to 1.
                if (num >= i*10 - 9 && num <= i*10 )
                {
                    return i;
                }
            }
            return 1;
        }
    }
}
