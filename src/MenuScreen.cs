/*
 * Base for the game's menus. Subclasses fill the entry list in their constructors. HandleInput
 * moves a wrapping highlight and routes select to the highlighted entry's own OnSelectEntry, and
 * cancel to OnCancel, which exits unless overridden. Update tells each entry whether it is
 * highlighted, and Draw stacks the entries downward from a fixed point that slides with the screen
 * transition, with a centred title above.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ButtonsGame
{

    abstract class MenuScreen : GameScreen
    {
        /// <summary>
        /// One SaveData object shared by every menu screen; ChallengesMenuScreen replaces it with
        /// freshly loaded data when it opens.
        /// </summary>
        public static SaveData saveData = new SaveData();

        List<MenuEntry> menuEntries = new List<MenuEntry>();

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Index into menuEntries of the highlighted entry; both directions wrap, keeping it within
        /// the list while the list has entries.
        /// </summary>
        int selectedEntry = 0;

        string menuTitle;

        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            // With 13 entries, up from 0 goes to 12 and down from 12 returns to 0.
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry--;

                if (selectedEntry < 0)
                {
                    selectedEntry = menuEntries.Count - 1;
                }
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                {
                    selectedEntry = 0;
                }
            }

            PlayerIndex playerIndex;

            // Select is tested first, so a frame that reports both select and cancel only selects.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            // The highlighted entry handles the choice itself; subclasses attach behaviour to that
            // entry's Selected event.
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }

        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }
        /// <summary>
        /// Event-handler shaped adapter so a Back or Resume entry's Selected event can be wired
        /// straight to cancelling.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);


            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only an active screen highlights anything, so a covered menu shows no entry as
                // selected.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(100, 150);

            // Squaring eases the slide: halfway through a transition the offset is 0.25, so the
            // entries sit 64 pixels left while coming on or 128 pixels right while going off.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);

                // Each entry's own height moves the cursor down, so entries of different heights
                // stack without overlapping.
                position.Y += menuEntry.GetHeight(this);
            }

            Vector2 titlePosition = new Vector2(426, 80);
            // Centring the origin makes titlePosition the middle of the title, also at the 1.25
            // scale.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Color titleColor = new Color(192, 192, 192) * (TransitionAlpha / 255f);
            float titleScale = 1.25f;

            // The title rises by up to 100 pixels as the transition progresses, in either
            // direction.
            titlePosition.Y -= transitionOffset * 100;

            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
