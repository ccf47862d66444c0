using System.Collections.Generic;

namespace Lanrovel.Engineering.ConnectionManager.Contracts.Model
{
    /// <summary>
    /// Result of reading the "Offline" file: the offline folder root together with the full paths
    /// of the devices found there.
    /// </summary>
    public class OfflineDeviceInformation
    {
        public OfflineDeviceInformation(string offlineFolderRoot, IEnumerable<string> deviceFullPaths)
        {
            OfflineFolderRoot = offlineFolderRoot;
            // The sequence is kept as given, not copied, so a lazy enumerable is evaluated each
            // time it is read.
            DeviceFullPaths = deviceFullPaths;
        }

        /// <summary>
        /// Returns the root path of the offline folder.
        /// </summary>
        public string OfflineFolderRoot { get; private set; }

        /// <summary>
        /// The full paths of the offline devices.
        /// </summary>
        public IEnumerable<string> DeviceFullPaths { get; private set; }
    }
}
