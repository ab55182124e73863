#region Using Statements
using System;
#endregion

namespace ButtonsGame
{
    /// <summary>
    /// Event arguments raised in response to the StorageDevicePromptManager UpdateStorageDeviceStatus method.
    /// </summary>
    public class StorageDevicePromptEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets whether or not a device prompt is shown.
        /// </summary>
        public bool PromptForDevice { get; set; }
    }
}
