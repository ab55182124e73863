/*
 * Pause menu shown over gameplay. Resume exits this screen, as cancel does. Quit opens a
 * confirmation box, and accepting it goes through the loading screen to a new background and main
 * menu.
 */
using Microsoft.Xna.Framework;

namespace ButtonsGame
{
    class PauseMenuScreen : MenuScreen
    {
        private Game game;

        public PauseMenuScreen(Game game)
            : base(Resource.Paused)
        {
            this.game = game;
            // Marked as a popup so it draws over the paused game, which Draw darkens.
            IsPopup = true;

            MenuEntry resumeGameMenuEntry = new MenuEntry(Resource.ResumeGame);
            MenuEntry quitGameMenuEntry = new MenuEntry(Resource.QuitGame);

            // Resume reuses the cancel path, so it behaves exactly like pressing cancel.
            resumeGameMenuEntry.Selected += OnCancel;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;
    
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
            
        }

        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            string message = Resource.ConfirmQuitGame;
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);
            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;
            // Only Accepted is handled here; any other answer to the box leaves this menu to its
            // normal input.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Leaves the game session for a fresh background and main menu by way of the loading
            // screen.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(game),
                                                   new MainMenuScreen(game));
        }
   
        /// <summary>
        /// Draws the pause menu screen. This darkens down the gameplay screen
        /// that is underneath us, and then chains to the base MenuScreen.Draw.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            base.Draw(gameTime);
        }
    }
}
