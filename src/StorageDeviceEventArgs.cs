#region Using Statements
using System;
#endregion

namespace ButtonsGame
{
    /// <summary>
    /// Event arguments raised in response to the StorageDeviceSelector ShowCustom and EnsureStorageContainer methods.
    /// </summary>
    public class StorageDeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the event response from a StorageDeviceSelectorEventArgs.
        /// </summary>
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }
    }
}
