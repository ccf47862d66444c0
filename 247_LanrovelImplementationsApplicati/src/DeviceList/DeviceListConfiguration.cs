/*
 * Restores a saved device list from configuration values: the project root, connection details,
 * offline device file paths, and two lists of positions that mark which files get a device link
 * and which use a common device description. LoadConfiguration rebuilds all of this into a fresh
 * DeviceListInfo. The public properties and query methods only read that object, so they return
 * defaults until LoadConfiguration has run. File paths are resolved against the project root. The
 * index lists refer to positions in the list of offline files as loaded, which includes entries
 * whose path could not be built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.ApplicationLogic.DeviceList
{
    /// <summary>
    /// Reads configuration-relevant data from the customization config file.
    /// </summary>
    [global::Lanrovel.Engineering.Component]
    internal class DeviceListConfiguration : IDeviceListConfiguration
    {
        private readonly ITracing tracing;
        private IConfiguration configuration;
        /// <summary>
        /// Starts with empty lists and a null ProjectRoot, so queries made before LoadConfiguration
        /// return empty or false results.
        /// </summary>
        private DeviceListInfo deviceListInfo = new DeviceListInfo();

        public DeviceListConfiguration()
        {
            tracing = SystemManager.GetTracing(this);
        }

        [Dependency]
        public IConfiguration Configuration
        {
            // On the first read it calls SystemManager.InjectServices on this object and then
            // returns whatever the field holds, which stays null if injection does not set it.
            get
            {
                if (configuration == null)
                {
                    SystemManager.InjectServices(this);
                }

                return configuration;
            }

            set => configuration = value;
        }

        /// <summary>
        /// Gets the project root folder
        /// </summary>
        public DirectoryInfo ProjectRoot => deviceListInfo.ProjectRoot;

        /// <summary>
        /// Gets a list of the connections
        /// </summary>
        public IEnumerable<ConnectionInformation> Connections => deviceListInfo.Connections;

        /// <summary>
        /// Gets a list of offline device files
        /// </summary>
        public IEnumerable<FileInfo> OfflineDeviceFiles
        {
            get
            {
                // Returns a new list on each call and skips entries that could not be resolved, so
                // positions in this list can differ from the positions the index lists refer to.
                var offlineDeviceFiles = new List<FileInfo>();
                if (deviceListInfo?.OfflineDeviceFiles != null)
                {
                    offlineDeviceFiles.AddRange(deviceListInfo.OfflineDeviceFiles.Where(offlineDeviceFile => offlineDeviceFile != null));
                }

                return offlineDeviceFiles;
            }
        }

        /// <summary>
        /// Check whether device link should be created
        /// </summary>
        /// <param name="offlineDeviceFile">Device file</param>
        /// <returns>Whether device link should be created</returns>
        public bool HasDeviceLink(FileInfo offlineDeviceFile)
        {
            tracing.EnterService(offlineDeviceFile);
            var hasDeviceLinkInfo = false;

            if (deviceListInfo?.OfflineDeviceFiles != null)
            {
                if (deviceListInfo?.LinkInfoIndices != null)
                {
                    // IndexOf relies on FileInfo reference equality, so the argument must be an
                    // instance from the loaded list; the OfflineDeviceFiles property hands out
                    // those same objects, but a new FileInfo with the same path gives -1.
                    var index = deviceListInfo.OfflineDeviceFiles.IndexOf(offlineDeviceFile);
                    // Example: with RelinkFileToConnection "0,2" and loaded files [A, null, C],
                    // both A (position 0) and C (position 2) report a device link.
                    hasDeviceLinkInfo = deviceListInfo.LinkInfoIndices.Contains(index);
                }
            }

            tracing.LeaveService(hasDeviceLinkInfo);
            return hasDeviceLinkInfo;
        }

        /// <summary>
        /// Load the whole device list configuration
        /// </summary>
        public void LoadConfiguration()
        {
            tracing.EnterService();

            //Restore list info
            deviceListInfo = new DeviceListInfo();
            // A fresh DeviceListInfo discards data from any earlier load; a loader that returns
            // early leaves its part at the empty default.
            LoadConnections();
            // Has to run before LoadOfflineDeviceFiles, which builds each path from
            // ProjectRoot.FullName.
            LoadProjectRoot();
            LoadOfflineDeviceFiles();
            LoadDeviceLinkInfo();
            LoadCommonUseOfDeviceDescription();
            tracing.LeaveService();
        }

        /// <summary>
        /// Check whether device description should be updated to match the device description of the device file.
        /// </summary>
        /// <param name="offlineDeviceFile">Device file</param>
        /// <returns>Whether the device description should be updated to match that in the device file.</returns>
        public bool UseCommonDeviceDescription(FileInfo offlineDeviceFile)
        {
            tracing.EnterService(offlineDeviceFile);
            var hasCommonDeviceDescriptionInfo = false;

            if (deviceListInfo?.OfflineDeviceFiles != null)
            {
                if (deviceListInfo?.CommonDeviceDescriptionIndices != null)
                {
                    // Same lookup as in HasDeviceLink: the argument must be the same instance, and
                    // its position is counted in the list that keeps unresolved entries.
                    var index = deviceListInfo.OfflineDeviceFiles.IndexOf(offlineDeviceFile);
                    hasCommonDeviceDescriptionInfo = deviceListInfo.CommonDeviceDescriptionIndices.Contains(index);
                }
            }

            tracing.LeaveService(hasCommonDeviceDescriptionInfo);
            return hasCommonDeviceDescriptionInfo;
        }

        // Load CommonDeviceDescriptionIndices
        private void LoadCommonUseOfDeviceDescription()
        {
            var commonDeviceDescriptionIndices = new List<int>();
            // Expects comma-separated integers; for example, "1, x,3" yields [1, 3], because
            // TryParse accepts surrounding spaces and "x" is skipped.
            var indicesString = Configuration.GetValue("CommonDeviceDescriptionFromFile", string.Empty);

            if (!string.IsNullOrWhiteSpace(indicesString))
            {
                var indices = indicesString.Split(new[] { ',' });
                if (indices.Any())
                {
                    foreach (var indexString in indices)
                    {
                        if (int.TryParse(indexString, out var index))
                        {
                            commonDeviceDescriptionIndices.Add(index);
                        }
                    }
                }
            }

            deviceListInfo.CommonDeviceDescriptionIndices = commonDeviceDescriptionIndices;
        }

        // Load connections
        private void LoadConnections()
        {
            var connections = new List<ConnectionInformation>();
            // If either list is missing, no connection is restored and the empty default remains.
            var hostNames = Configuration.GetList("ReconnectChannel");
            var connectionStrings = Configuration.GetList("ReconnectConnection");
            if (hostNames == null || connectionStrings == null)
            {
                return;
            }

            // Connection strings are paired with host names by position; host names without a
            // matching connection string are not restored.
            for (var nIdx = 0; nIdx < Math.Min(hostNames.Count, connectionStrings.Count); nIdx++)
            {
                // Credentials are looked up by position; for example, the second connection (nIdx
                // 1) reads the keys "UserName1" and "Password1", and each defaults to an empty
                // string.
                var userName = Configuration.GetValue(string.Format(CultureInfo.InvariantCulture, "UserName{0}", nIdx), "");
                var password = Configuration.GetValue(string.Format(CultureInfo.InvariantCulture, "Password{0}", nIdx), "");
                var connection = new ConnectionInformation(connectionStrings[nIdx], hostNames[nIdx], userName, password);
                connections.Add(connection);
            }

            deviceListInfo.Connections = connections;
        }

        // Load DeviceLinkInfo
        private void LoadDeviceLinkInfo()
        {
            var linkInfoIndices = new List<int>();
            // Parsed the same way as CommonDeviceDescriptionFromFile: comma-separated integers,
            // with entries that are not numbers skipped.
            var indicesString = Configuration.GetValue("RelinkFileToConnection", string.Empty);

            if (!string.IsNullOrWhiteSpace(indicesString))
            {
                var indices = indicesString.Split(new[] { ',' });
                if (indices.Any())
                {
                    foreach (var indexString in indices)
                    {
                        if (int.TryParse(indexString, out var index))
                        {
                            linkInfoIndices.Add(index);
                        }
                    }
                }
            }

            deviceListInfo.LinkInfoIndices = linkInfoIndices;
        }

        // Load OfflineDeviceFiles
        private void LoadOfflineDeviceFiles()
        {
            // A missing list leaves OfflineDeviceFiles as the empty default.
            var offlineDeviceFileNames = Configuration.GetList("ReopenFile");
            if (offlineDeviceFileNames == null)
            {
                return;
            }

            // Get offline device file elements from config file.
            var offlineDeviceFiles = new List<FileInfo>();
            foreach (var offlineDeviceFileName in offlineDeviceFileNames)
            {
                FileInfo offlineDeviceFile = null;
                try
                {
                    // Leading backslashes are trimmed so that Path.Combine treats the name as
                    // relative to the root; "\dev\a.gdc" would otherwise count as rooted and the
                    // project root would be dropped. A null ProjectRoot throws here and is caught
                    // below.
                    offlineDeviceFile = new FileInfo(Path.Combine(ProjectRoot.FullName, offlineDeviceFileName.TrimStart(new[] { '\\' })));
                }
                catch (Exception ex)
                {
                    tracing.Exception("Offline device file at configuration is invalid", ex);
                }

                // Added even when null, so that later positions still line up with the configured
                // index lists.
                offlineDeviceFiles.Add(offlineDeviceFile);
            }

            deviceListInfo.OfflineDeviceFiles = offlineDeviceFiles;
        }

        // Load ProjectRoot
        private void LoadProjectRoot()
        {
            var projectRoots = Configuration.GetList("ReopenProject");
            // A missing or empty list leaves ProjectRoot null.
            if (projectRoots == null || projectRoots.Count <= 0)
            {
                return;
            }

            try
            {
                // Only the first configured root is used; an invalid path is traced and leaves
                // ProjectRoot null, which later turns every offline file entry into null.
                deviceListInfo.ProjectRoot = new DirectoryInfo(projectRoots[0]);
            }
            catch (Exception ex)
            {
                tracing.Exception("Project root folder at configuration is invalid", ex);
            }
        }
    }

    /// <summary>
    /// Holder for the loaded values; both index lists hold positions into OfflineDeviceFiles.
    /// </summary>
    public class DeviceListInfo
    {
        public DirectoryInfo ProjectRoot { get; set; }

        public IList<int> CommonDeviceDescriptionIndices { get; set; } = new List<int>();

        public IList<ConnectionInformation> Connections { get; set; } = new List<ConnectionInformation>();

        public IList<int> LinkInfoIndices { get; set; } = new List<int>();

        public IList<FileInfo> OfflineDeviceFiles { get; set; } = new List<FileInfo>();
    }
}
