/*
 * Stand-in for the Xbox storage device (XNA 3.1's Microsoft.Xna.Framework.Storage). A StorageDevice
 * is a folder on this machine: by default ButtonsGame under the user's local application data,
 * or the folder named by the environment variable BUTTONS_STORAGE_DIR when it is set. The device
 * is connected while that folder exists; a StorageContainer is a subfolder of it.
 * Guide.BeginShowStorageDeviceSelector hands out the devices (see GamerServices.cs).
 */
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A folder on this machine that the game saves to.
    /// </summary>
    public sealed class StorageDevice
    {
        /// <summary>
        /// The environment variable that, when set, names the device's folder.
        /// </summary>
        internal const string FolderVariable = "BUTTONS_STORAGE_DIR";

        private readonly string folder;

        private StorageDevice(string folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// The folder a new device uses: BUTTONS_STORAGE_DIR when set, otherwise ButtonsGame
        /// under the user's local application data.
        /// </summary>
        internal static string DefaultFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(FolderVariable);

                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "ButtonsGame");
                }

                return Path.GetFullPath(folder);
            }
        }

        /// <summary>
        /// Creates the device's folder and returns the device on it, or null when the folder
        /// can't be created or used.
        /// </summary>
        internal static StorageDevice Open()
        {
            try
            {
                string folder = DefaultFolder;
                Directory.CreateDirectory(folder);
                return new StorageDevice(folder);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException ||
                                      e is ArgumentException || e is NotSupportedException)
            {
                return null;
            }
        }

        /// <summary>
        /// True while the device's folder exists.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(folder); }
        }

        /// <summary>
        /// Opens the container called titleName, creating its folder when it does not exist yet.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            if (!IsConnected)
            {
                throw new IOException("The storage device's folder " + folder + " no longer exists.");
            }

            string path = Path.Combine(folder, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    /// <summary>
    /// A folder on a StorageDevice that holds the game's files.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The full path of the container's folder.
        /// </summary>
        public string Path
        {
            get { return path; }
        }

        /// <summary>
        /// Closes the container. The files are written when their streams close, so there is
        /// nothing left to flush; disposing more than once is harmless.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
