namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System.Collections.Generic;
    using System.IO;

    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;

    /// <summary>
    /// Interface of device list configuration.
    /// </summary>
    [Service]
    public interface IDeviceListConfiguration
    {
        /// <summary>
        /// Gets the project root.
        /// </summary>
        DirectoryInfo ProjectRoot { get; }

        /// <summary>
        /// Gets the connections.
        /// </summary>
        IEnumerable<ConnectionInformation> Connections { get; }

        /// <summary>
        /// Gets all files from the offline directory and its subdirectories.
        /// </summary>
        IEnumerable<FileInfo> OfflineDeviceFiles { get; }

        /// <summary>
        /// Checks if the specified offline file has a device link.
        /// </summary>
        /// <param name="offlineDeviceFile">Offline device file.</param>
        /// <returns>True if the offline file has a device link, otherwise false.</returns>
        bool HasDeviceLink(FileInfo offlineDeviceFile);

        /// <summary>
        /// Loads the configuration.
        /// </summary>
        void LoadConfiguration();

        /// <summary>
        /// Checks if the specified offline file uses a common device description of its linked online device.
        /// </summary>
        /// <param name="offlineDeviceFile">Offline device file.</param>
        /// <returns>True if the offline file uses a common device description of its linked online device, otherwise false.</returns>
        bool UseCommonDeviceDescription(FileInfo offlineDeviceFile);
    }
}
