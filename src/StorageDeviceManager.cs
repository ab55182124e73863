/*
 * Finds the storage device the game saves to. PromptForDevice asks for the Guide's storage device
 * selector, which Update shows for PlayerToPrompt once the Guide is free; the chosen device becomes
 * Device. A cancelled selector raises DeviceSelectorCanceled and a Device that stops being
 * connected raises DeviceDisconnected, once. After each event the handler's EventResponse decides
 * what follows: Force shows the selector again, anything else leaves it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace ButtonsGame
{
    public class StorageDeviceManager : GameComponent
    {
        bool showDeviceSelector;
        bool deviceWasConnected;

        public StorageDevice Device { get; private set; }

        /// <summary>
        /// The player the selector is shown for.
        /// </summary>
        public PlayerIndex PlayerToPrompt { get; set; }

        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Asks for the storage device selector; it shows on the next Update the Guide allows.
        /// </summary>
        public void PromptForDevice()
        {
            showDeviceSelector = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (deviceWasConnected && !Device.IsConnected)
            {
                deviceWasConnected = false;
                RaiseEvent(DeviceDisconnected);
            }

            if (showDeviceSelector && !Guide.IsVisible)
            {
                showDeviceSelector = false;
                Guide.BeginShowStorageDeviceSelector(PlayerToPrompt, DeviceSelected, null);
            }

            base.Update(gameTime);
        }

        void DeviceSelected(IAsyncResult result)
        {
            StorageDevice device = Guide.EndShowStorageDeviceSelector(result);

            if (device == null)
            {
                RaiseEvent(DeviceSelectorCanceled);
            }
            else
            {
                Device = device;
                deviceWasConnected = device.IsConnected;
            }
        }

        void RaiseEvent(EventHandler<StorageDeviceEventArgs> handler)
        {
            StorageDeviceEventArgs args = new StorageDeviceEventArgs();

            if (handler != null)
            {
                handler(this, args);
            }

            if (args.EventResponse == StorageDeviceSelectorEventResponse.Force)
            {
                PromptForDevice();
            }
        }
    }
}
