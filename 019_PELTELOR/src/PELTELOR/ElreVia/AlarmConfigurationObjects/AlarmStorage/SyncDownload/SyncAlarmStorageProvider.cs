namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmStorage.SyncDownload
{
    #region using

    ////////////////////////////////////////////////////////////////////////////
    // using directives
    using System;
    using System.IO;
    
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows.Forms;

    ////////////////////////////////////////////////////////////////////////////
    // using directives for components
    //
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;

    using PELTELOR.ElreVia.Engine;

    using PELTELOR.ElreVia.ObjectManagerUtilities;

    ////////////////////////////////////////////////////////////////////////////
    // using directives for project specific classes
    //
    using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
    using PELTELOR.ElreVia.RuntimeStorage;
    using PELTELOR.ElreVia.Utilities;

    using Utils = PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.Utils;
    #endregion

    /// <summary>
    /// This class implements the <see cref="ISyncOnlineFileProvider"/> interface for the purpose of
    /// synchronized downloading of alarm storage files.
    /// </summary>
    [TypeGuid("{32E6E82D-0590-4B89-95BA-2FAEDC892FA6}")]
    internal sealed class SyncAlarmStorageProvider : ISyncOnlineFileProvider2, ISyncOnlineFileProviderWithOfflineSupport
    {
        /// <summary>
        /// Set by a successful PrepareTransfer and cleared by CleanUpTransfer; while it is null,
        /// UpdateFileInformation and GetStream return null.
        /// </summary>
        private TransferContext _transferContext;

        public string Name { get { return Strings.AlarmStorageDownload_SyncProviderName; } }

        /// <summary>
        /// We do not take care of the up to date property of the file in the PLC. This is just to make sure that
        /// each login we download the alarm storage regardless of whether there is an alarm storage in the PLC
        /// already.
        /// </summary>
        /// <param name="guidDeviceObject">The device object GUID.</param>
        /// <returns><c>false</c> always</returns>
        public bool IsUpToDate(Guid guidDeviceObject) { return false; }

        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            if (_transferContext == null)
            {
                return null;
            }

            // note that in the case of an old RTS where we must use the legacy file transfer via 
            // variable we simply return null as the legacy provider should step in. Note that we
            // must not synchronously update the alarm storage when doing a legacy file transfer, 
            // i.e. when an alarm storage already exists on the PLC.
            var version = DownloadTransferHelper.GetRtsVersionFromDevdesc(guidDeviceObject);
            // Returning null for older runtimes or an empty application GUID leaves the transfer
            // to the legacy provider.
            if (version >= DownloadTransferHelper.RTS_VERSION_3580 && _transferContext.AppGuid != Guid.Empty)
            {
                // This may be null when the storage subdirectory cannot be determined, and the
                // null is passed on as it is.
                string stSubdirectory = GetAlarmStorageSubdirecty(_transferContext.AppGuid);
                return new LList<ISyncOnlineFile>
                {
                    new SyncAlarmStorage(this, guidDeviceObject, _transferContext.AppGuid, version,
                                         stSubdirectory, _transferContext.Download)
                };
            }

            return null;
        }

        /// <summary>
        /// Gets the synchronized transfer stream of an synchronized online file that is identified by the 
        /// device object (<paramref name="guidDeviceObject"/>) and the application (<paramref name="guidApplication"/>)
        /// the download stream is requested for. In the case of the alarm storage this is implemented by retrieving 
        /// the FileStream instance lately determined and by delivering it to the caller.
        /// </summary>
        /// <param name="guidDeviceObject">The device object GUID.</param>
        /// <param name="guidApplication">The PLC Logic GUID.</param>
        /// <param name="stFileName">Name of the file.</param>
        /// <param name="tag">additional information with which the stream shall be associated.</param>
        /// <returns>
        /// File stream with the alarm storage representing the project to download.
        /// </returns>
        public System.IO.Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            if (_transferContext == null)
            {
                return null;
            }

            IAlarmStorageDownload download = tag as IAlarmStorageDownload;
            Debug.Assert(download != null, "alarmStorageDownload != null");
            // Each opened stream's file is registered for deletion, so CleanUpTransfer can remove
            // the temporary files after the transfer.
            FileStream fileStream = download.GetFileStream();
            _transferContext.AddToDelete(fileStream.Name);
            return fileStream;
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            return PrepareTransferHelp(guidDeviceObject, guidApplication, (storage, basePath, appName, deviceObject, projectHandle) =>
                        storage.CreateAlarmStorageDownloader(basePath, appName, deviceObject, projectHandle));
        }

        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
            if (_transferContext != null)
            {
                // Files are deleted before the context is dropped; after this, GetStream returns
                // null until the transfer is prepared again.
                _transferContext.DeleteFiles();
            }
            _transferContext = null;
        }

        #region members of ISyncOnlineFileProviderWithOfflineSupport
        /// <summary>
        /// Gets a FileStream object which contains all data of a synchronous download.
        /// When the FileStream object is not needed any longer, Close must be called by calling method.
        /// The FileStream is opened for reading only.
        /// </summary>
        /// <param name="guidDeviceObject"></param>
        /// <param name="guidApplication"></param>
        /// <param name="stFileName"></param>
        /// <param name="tag"></param>
        /// <returns></returns>
        public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            // Offline stream retrieval is not supported here and always returns null.
            return null;
        }

        public bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// The online change flag is not used, so this behaves exactly like the plain
        /// PrepareTransfer.
        /// </summary>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            return PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }

        /// <summary>
        /// Before downloading to the preview PLC, the stream of synchronized download must be cached.  
        /// If the provider will never download to preview PLC(for instance: it is a tag provider), it could return false.
        /// </summary>
        /// <param name="guidDeviceObject"></param>
        /// <param name="guidApplication"></param>
        /// <returns></returns>
        public bool PrepareTransferOffline(Guid guidDeviceObject, Guid guidApplication)
        {
            // The offline variant passes no base path, so the callback ignores the placeholder
            // path.
            return PrepareTransferHelp(guidDeviceObject, guidApplication, (storage, basePath, appName, deviceObject, projectHandle) =>
                        storage.CreateAlarmStorageDownloaderOffline(appName, deviceObject, projectHandle));
        }
        #endregion

        /// <summary>
        /// Prepares the transfer helper: The transfer is only prepared if exactly one alarm configuration
        /// with exactly one database file alarm storage exists and a download could be determined for it.
        /// </summary>
        /// <param name="guidDeviceObject">The device object GUID.</param>
        /// <param name="guidApplication">The guid application.</param>
        /// <param name="downloaderCallback">The downloader callback which selects the function to retrieve downloader.</param>
        /// <returns></returns>
        private bool PrepareTransferHelp(Guid guidDeviceObject, Guid guidApplication, RetrieveDownloaderDelegate downloaderCallback)
        {
            Debug.Assert(downloaderCallback != null, "downloaderCallback != null");
            
            var version = DownloadTransferHelper.GetRtsVersionFromDevdesc(guidDeviceObject);

            // for the transition from one RTS to another: we cannot perform a synchronous transfer
            // for PLCs with an RTS up to and excluding 3.5.8.0
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (version >= DownloadTransferHelper.RTS_VERSION_3580 && proj != null)
            {
                int projHandle = proj.Handle;
                IMetaObjectStub apl = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, guidApplication);
                var alarmConfigObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle, typeof(IAlarmConfigurationObject), guidApplication);
                // Zero or several alarm configurations, or zero or several database file storages,
                // abort the preparation without an error.
                if (alarmConfigObjects.Count == 1)
                {
                    var dbFileAlarmStorages = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle,
                                typeof(IDatabaseFileAlarmStorageObject), alarmConfigObjects[0].MetaObject.ObjectGuid);
                    if (dbFileAlarmStorages.Count == 1)
                    {
                        DatabaseFileAlarmStorageObject storage = dbFileAlarmStorages[0] as DatabaseFileAlarmStorageObject;
                        if (storage != null)
                        {
                            // determine download (to determine whether we have an OC) and prepare transfer context
                            IAlarmStorageDownload download = downloaderCallback(storage, DownloadTransferHelper.PATH_PLACEHOLDER,
                                apl.Name, guidDeviceObject, projHandle).DetermineDownload();
                            if (download != null)
                            {
                                _transferContext = new TransferContext(guidApplication, download);
                            }
                        }
                    }
                }
            }
            // A context left over from an earlier preparation that was not cleaned up still counts
            // as success.
            return _transferContext != null;
        }


        /// <summary>
        /// Gets the name of the subdirectory where the alarm storage was stored in the RTS by querying the appropriate
        /// storage object in the APL and delivering the member from there if found.
        /// </summary>
        /// <param name="guidApplication">The APL guid</param>
        /// <returns>The alarm storage subdirectory or <c>null</c> if not determinable</returns>
        private string GetAlarmStorageSubdirecty(Guid guidApplication)
        {
            string stResult = null;

            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj != null)
            {
                int projHandle = proj.Handle;
                var alarmConfigObjects = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(projHandle, typeof(IAlarmConfigurationObject), guidApplication);
                if (alarmConfigObjects.Count == 1)
                {
                    var alarmStorageObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle, typeof(IAlarmStorageObject), alarmConfigObjects[0].ObjectGuid);
                    // Only a single storage that is a database file runtime storage has a
                    // subdirectory; any other case returns null.
                    if (alarmStorageObjects.Count == 1 && alarmStorageObjects[0] is IDatabaseFileAlarmStorageObject)
                    {
                        // the default is <empty> meaning: in plc_prj directory
                        stResult = string.Empty;
                        IDatabaseFileAlarmStorageObject databaseFileRS = (IDatabaseFileAlarmStorageObject)alarmStorageObjects[0];
                        if (!string.IsNullOrEmpty(databaseFileRS.SubDirectory))
                        {
                            stResult = databaseFileRS.SubDirectory; 
                        }
                    }
                }
            }
            return stResult;
        }

        /// <summary>
        /// This class represents the context of the transfer and stores information
        /// that is needed from the point where we perform upfront stuff (like, 
        /// <see cref="PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider.PrepareTransfer(Guid, Guid, SyncOnlineFileTiming)" />,
        /// <see cref="PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider.UpdateFileInformation(Guid)"></see> and
        /// <see cref="ISyncOnlineFileProvider2.PrepareTransfer(Guid,Guid, SyncOnlineFileTiming, Boolean)"/>
        /// to the point where we actually perform the download in method <see cref="ISyncOnlineFileProvider.GetStream(Guid, Guid, string, object)"/>
        /// </summary>
        private class TransferContext
        {
            private readonly Guid _appGuid;
            private readonly IAlarmStorageDownload _download;
            /// <summary>
            /// Paths compare without case, so the same file registered twice with different casing
            /// is deleted only once.
            /// </summary>
            private readonly HashSet<string> _toDelete = new HashSet<string>(StringComparer.OrdinalIgnoreCase); 
            internal TransferContext(Guid appGuid, IAlarmStorageDownload download)
            {
                Debug.Assert(appGuid != Guid.Empty, "appGuid != Guid.Empty");
                Debug.Assert(download != null, "download != null");

                _appGuid = appGuid;
                _download = download;
            }

            /// <summary>
            /// Gets the APL object GUID.
            /// </summary>
            internal Guid AppGuid
            {
                get { return _appGuid; }
            }

            /// <summary>
            /// Gets the download object.
            /// </summary>
            internal IAlarmStorageDownload Download
            {
                get { return _download; }
            }

            /// <summary>
            /// Adds the file name to the list of files to delete.
            /// </summary>
            /// <param name="path">The path.</param>
            internal void AddToDelete(string path)
            {
                _toDelete.Add(path);
            }

            /// <summary>
            /// Deletes the files which we have registered earlier.
            /// </summary>
            internal void DeleteFiles()
            {
                foreach (var path in _toDelete)
                {
                    AlarmCommon.SafeDeleteTempAuthFile(path);
                }
            }
        }
        
        /// <summary>
        /// Defines a delegate to retrieve the downloader.
        /// </summary>
        /// <param name="storage">The storage.</param>
        /// <param name="basePath">The base path.</param>
        /// <param name="appName">Name of the application.</param>
        /// <param name="deviceObject">The device object.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns></returns>
        private delegate AlarmStorageDownloaderBase RetrieveDownloaderDelegate(
            DatabaseFileAlarmStorageObject storage, string basePath, string appName, Guid deviceObject, int projectHandle);
    }
}
