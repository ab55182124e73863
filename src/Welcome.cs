using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ButtonsGame
{
    class Welcome : MenuScreen
    {
        #region Fields

        Game game;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public Welcome(Game game) : base(Resource.Welcome)
        {
            this.game = game;

            // Add option
            MenuEntry startGameMenuEntry = new MenuEntry(Resource.StartGame);
            startGameMenuEntry.Selected += StartGameEntrySelected;
            MenuEntries.Add(startGameMenuEntry);
        }

        #endregion

        #region Event Handlers

        void StartGameEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            game.storageDeviceManager = new StorageDeviceManager(game);
            game.Components.Add(game.storageDeviceManager);
            game.storageDeviceManager.DeviceSelectorCanceled += DeviceSelectorCanceled;
            game.storageDeviceManager.DeviceDisconnected += DeviceDisconnected;
            game.storageDeviceManager.PromptForDevice();
            game.storageDeviceManager.PlayerToPrompt = e.PlayerIndex;

            ScreenManager.AddScreen(new MainMenuScreen(game), null);
            game.musicPlayer = new MusicPlayer(game);
            game.Components.Add(game.musicPlayer);
            
        }

        /// <summary>
        /// Prompts the user to confirm that they want to exit the game. Pressing
        /// the A button or Enter will fire off the callback to confirm the exit,
        /// while the B button or Escape will do nothing.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            string message = Resource.ConfirmExitGame;

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }


        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }

        void DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            // The user has disconnected their storage device, which forces us to go
            // back to the welcome screen. We could just exit at this point, but a more
            // useful response is to let the user reconnect their storage device. So we
            // force the device selector to show up, then let them either pick a new
            // device or cancel out.
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
            game.isHighscoreComponentDeviceSet = false;
        }

        void DeviceSelectorCanceled(object sender,
            StorageDeviceEventArgs e)
        {
            // The user has canceled out of the storage device selector. So we want to
            // go again. Forcing it means that it will show up even when the user
            // presses cancel.
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
        }
        #endregion
    }
}
