namespace PELTELOR.ElreVia.TextList
{
    using System;
    using System.IO;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.OnlineCommands;
    using PELTELOR.ElreVia.TextList.SyncDownload;

    using PELTELOR.ElreVia.Core;

    ///<summary>
    /// Creates the offline boot application of the text lists.
    ///</summary>
    [TypeGuid("{46659EE2-5421-4D22-B05F-69A1972B4936}")]
    public class OfflineBootApplicationFilesProvider : IOfflineBootApplicationFilesProvider
    {
        /// <summary>
        /// Creates the offline boot application of the text lists.
        /// </summary>
        /// <param name="projectHandle">The project handle</param>
        /// <param name="applicationGuid">Guid of the application object</param>
        /// <param name="path">file path</param>
        public void CreateOfflineBootApplicationFiles(int projectHandle, Guid applicationGuid, string path)
        {
            var project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            // If the project handle is unknown, nothing is created and no error is raised.
            if (project != null)
            {
                var mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid);
                // The directory of the given path is used, so path is expected to name a file
                // inside the boot application folder.
                CreateTextListFiles(Path.GetDirectoryName(path), true, mosApp);
            }
        }

        /// <summary>
        /// This method creates text list files.
        /// </summary>
        /// <param name="stPath">Path to create the files.</param>
        /// <param name="bWithSubDirectory">Create the files in subdirectories.</param>
        /// <param name="mosApp">Meta object stub of application.</param>
        /// <returns>True, if the command for creation is successful.</returns>
        public bool CreateTextListFiles(string stPath, bool bWithSubDirectory, IMetaObjectStub mosApp)
        {
            using (var downloadTextList = new TextListDownloadOffline(mosApp))
            {
                // Devices with synchronized file transfer get the PlcLogic\visu folder; the others
                // get the default visu directory of the device.
                var syncSupported = DownloadTransferHelper.SupportsSynchronizedFileTransfer(downloadTextList.DeviceGuid);
                return downloadTextList.CreateTextListFiles(stPath, bWithSubDirectory, syncSupported);
            }
        }
    }
}
