/*
 * Shows a loading screen between screens. Load asks every current screen to exit and adds a
 * LoadingScreen, which waits until it is active and the only screen left, then removes itself and
 * adds the requested screens. The wait is detected in Draw and acted on in Update, so at least one
 * frame is drawn before the swap. When loadingIsSlow is set, that frame shows a background, the
 * loading text and one of twenty trivia strings picked when the screen is built.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ButtonsGame
{
    class LoadingScreen : GameScreen
    {
        /// <summary>
        /// Only controls what is drawn, since the swap happens either way.
        /// </summary>
        private bool loadingIsSlow;
        /// <summary>
        /// Set by Draw and read by Update on the following update.
        /// </summary>
        private bool otherScreensAreGone;

        /// <summary>
        /// May contain nulls, which are skipped when the screens are added.
        /// </summary>
        private GameScreen[] screensToLoad;

        string buttonsFact;

        private ContentManager content;
        private Texture2D backgroundTexture;

        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                              GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
            // Picked once, so the same fact stays up for the screen's whole life.
            this.buttonsFact = GetButtonsFact();
            
            TransitionOnTime = TimeSpan.FromSeconds(0.5f);
        }

        public static void Load(ScreenManager screenManager, bool loadingIsSlow, 
                                PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach(GameScreen screen in screenManager.GetScreens())
            {
                // ExitScreen lets each screen transition off, so these screens can remain for
                // several frames after this loop.
                screen.ExitScreen();
            }

            LoadingScreen loadingScreen = new LoadingScreen(screenManager, loadingIsSlow, screensToLoad);
  
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                // A private ContentManager, so UnloadContent frees only what this screen loaded.
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = content.Load<Texture2D>("Sprites\\background");
        }
        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (otherScreensAreGone)
            {
                // Removes itself before adding the targets, so they join a list from which the
                // loading screen is already gone.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        // Each target gets the player that controlled the loading screen.
                        ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell the game's
                // timing mechanism that we have just finished a very long frame, and that
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Both conditions are needed: Active means this screen has finished transitioning on,
            // and a count of one means every exiting screen has been removed.
            if ((ScreenState == ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                string message = Resource.Loading; 
                Rectangle fullScreen = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);
                // The alpha follows TransitionAlpha, so the text fades in over the 0.5 second
                // TransitionOnTime.
                Color color = Color.White * (TransitionAlpha / 255f);

                spriteBatch.Begin();
                spriteBatch.Draw(backgroundTexture, fullScreen, Color.White);
                ScreenManager.DrawGameFont(font, message, 0, -100, 2, color, fullScreen);
                ScreenManager.DrawGameFont(font, buttonsFact, 0, 100, 1, color, fullScreen);
                spriteBatch.End();
            }
        }

        string GetButtonsFact()
        {
            Random rand = new Random();
            string[] buttonsFacts = { Resource.ButtonsFact0, Resource.ButtonsFact1, Resource.ButtonsFact2, Resource.ButtonsFact3, 
                                      Resource.ButtonsFact4, Resource.ButtonsFact5, Resource.ButtonsFact6, Resource.ButtonsFact7, 
                                      Resource.ButtonsFact8, Resource.ButtonsFact9, Resource.ButtonsFact10, Resource.ButtonsFact11,
                                      Resource.ButtonsFact12, Resource.ButtonsFact13, Resource.ButtonsFact14, Resource.ButtonsFact15,
                                      Resource.ButtonsFact16, Resource.ButtonsFact17, Resource.ButtonsFact18, Resource.ButtonsFact19
                                    };

            // Next excludes 20, so the index runs from 0 to 19, matching the twenty entries.
            // Adding a fact means changing both the array and this bound.
            return buttonsFacts[rand.Next(0, 20)];
        }
    }
}
