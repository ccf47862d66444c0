/*
 * Supplies the files that travel with an application download through the synchronized-file
 * mechanism. For each trend recording manager found, one provider offers an XML description that
 * is produced from the manager object only when its stream is requested. A second provider offers
 * trend storage files that a downloader collects. The storage provider needs PrepareTransfer or
 * PrepareTransferOffline before UpdateFileInformation and GetStream, because both read the
 * TransferContext that preparation creates; CleanUpTransfer deletes the files opened through
 * GetStream and drops that context. DownloadTransferHelper reads the runtime version from the
 * device's target settings and compares it with 3.5.8.0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TrendRecordingObjects.Download;

namespace PELTELOR.ElreVia.TrendRecordingObjects.SyncDownload
{
    /// <summary>
    /// Keeps the project handle and the manager's object guid rather than the manager itself, so
    /// XmlContent reads the object again at the moment the stream is built.
    /// </summary>
    internal sealed class TrendRecordingDescriptionFile
    {
        private readonly int _projectHandle;
        private readonly Guid _trendRecMgr;

        private readonly string _stFileName;

        internal TrendRecordingDescriptionFile(int projectHandle, Guid trendRecMgr, string stFilename)
        {
            _projectHandle = projectHandle;
            _trendRecMgr = trendRecMgr;
            _stFileName = stFilename;
        }

        internal string XmlContent()
        {
            Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _trendRecMgr), "APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _trendRecMgr)");

            // The cast is direct, so a guid that names something other than a
            // TrendRecordingManagerObject throws InvalidCastException here.
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _trendRecMgr);
            TrendRecordingManagerObject trendRecMgr = (TrendRecordingManagerObject) mo.Object;
            string stDescriptionXml = trendRecMgr.GetTrendRecordingDescription();

            return stDescriptionXml;
        }

        internal string FileName
        {
            get { return _stFileName; }
        }
    }

    /// <summary>
    /// Describes one description file to the sync download; Tag hands the
    /// TrendRecordingDescriptionFile back to the provider's GetStream, which produces the contents.
    /// </summary>
    internal sealed class SyncTrendRecordingDescriptionFile : ISyncOnlineFile
    {
        private ISyncOnlineFileProvider _provider;
        private Guid _gdDevice = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;
        private TrendRecordingDescriptionFile _trendRecordingDescriptionFile;

        internal SyncTrendRecordingDescriptionFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, TrendRecordingDescriptionFile trendRecordingDescriptionFile)
        {
            _provider = provider;
            _gdDevice = gdDevice;
            _gdApplication = gdApplication;
            _trendRecordingDescriptionFile = trendRecordingDescriptionFile;
        }

        public ISyncOnlineFileProvider Provider
        {
            get
            {
                return _provider;
            }
        }

        public string Name
        {
            get
            {
                return _trendRecordingDescriptionFile.FileName;
            }
        }

        public string RtsFileName
        {
            get
            {
                return String.Empty;
            }
        }

        public string Description
        {
            get
            {
                return Strings.DownloadTrendConfigurationDescription_SyncFileDescription;
            }
        }

        /// <summary>
        /// Same "$trend$" placeholder that ends DownloadTransferHelper.PATH_PLACEHOLDER.
        /// </summary>
        public string RtsFilePath
        {
            get
            {
                return "$trend$";
            }
        }

        public string HostFilePath
        {
            get
            {
                return String.Empty;
            }
        }

        public Guid DeviceObject
        {
            get
            {
                return _gdDevice;
            }
        }

        public Guid Application
        {
            get
            {
                return _gdApplication;
            }
        }

        /// <summary>
        /// Contents come from the provider's GetStream, which is why HostFilePath and RtsFileName
        /// are empty.
        /// </summary>
        public bool IsDynamicStream
        {
            get
            {
                return true;
            }
        }

        public SyncOnlineFileTiming Timing
        {
            get
            {
                return SyncOnlineFileTiming.AfterDownload;
            }
        }

        public object Tag
        {
            get
            {
                return _trendRecordingDescriptionFile;
            }
        }
    }

    /// <summary>
    /// The description provider keeps no state: it builds the file list on request and produces
    /// each file's XML in GetStream.
    /// </summary>
    [TypeGuid("{F236AA14-8CA7-40C5-8D45-00FDDA126260}")]
    internal sealed class SyncTrendRecordingDescriptionFileProvider : ISyncOnlineFileProvider2
    {
        public string Name
        {
            get
            {
                return Strings.TrendRecordingDescriptionDownload_SyncProviderName;
            }
        }

        /// <summary>
        /// Never reports up to date, for any device.
        /// </summary>
        public bool IsUpToDate(Guid guidDeviceObject)
        {
            return false;
        }

        /// <summary>
        /// Builds one description file per manager, named after the manager's parent application;
        /// for an application named "App" the file is "App.TrendRecording.xml". With no primary
        /// project the list is empty, not null.
        /// </summary>
        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            LList<ISyncOnlineFile> syncFiles = new LList<ISyncOnlineFile>();

            IProject pProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (null != pProject)
            {
                IList<IMetaObjectStub> moAppTrendRecMgrs = Utilities.CollectPrimProjectTrendRecMgr(guidDeviceObject);
                foreach (var moTrendRecMgr in moAppTrendRecMgrs)
                {
                    // The manager's parent is taken as the application; its name forms the file
                    // name and its guid becomes the file's Application.
                    IMetaObjectStub moApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(pProject.Handle, moTrendRecMgr.ParentObjectGuid);

                    string stFileName = string.Format("{0}.TrendRecording.xml", moApplication.Name);
                    var trendRecordingDescriptionFile = new TrendRecordingDescriptionFile(moTrendRecMgr.ProjectHandle, moTrendRecMgr.ObjectGuid, stFileName);
                    syncFiles.Add(new SyncTrendRecordingDescriptionFile(
                        this, guidDeviceObject, moApplication.ObjectGuid, trendRecordingDescriptionFile));
                }
            }

            return syncFiles;
        }

        /// <summary>
        /// Prepare the Sync Transfer
        /// </summary>
        /// <param name="guidDeviceObject">Device Object of Download</param>
        /// <param name="guidApplication">Application Guid</param>
        /// <param name="timing">Timing Mode</param>
        /// <returns>Success of Resultcode</returns>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            // Nothing to prepare, since the XML is only built when GetStream is called.
            return true;
        }

        /// <summary>
        /// Cleanup transfer after download
        /// </summary>
        /// <param name="guidDeviceObject">Device Object of Download</param>
        /// <param name="guidApplication">Application Guid</param>
        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
        }

        /// <summary>
        /// Returns null; contents are supplied only through GetStream.
        /// </summary>
        public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            return null;
        }

        public bool IsVisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The tag is the TrendRecordingDescriptionFile set through
        /// SyncTrendRecordingDescriptionFile.Tag. The XML is encoded as UTF-8 bytes without a byte
        /// order mark and served from memory, so no temporary file has to be removed later.
        /// </summary>
        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            TrendRecordingDescriptionFile trendRecordingDescriptionFile = tag as TrendRecordingDescriptionFile;
            Debug.Assert(trendRecordingDescriptionFile != null, "trendRecordingDescriptionFile != null");

            string stDescriptionXml = trendRecordingDescriptionFile.XmlContent();

            // Read from memory...
            return new MemoryStream(Encoding.UTF8.GetBytes(stDescriptionXml));
        }

        /// <summary>
        /// Prepare the Sync Transfer
        /// </summary>
        /// <param name="guidDeviceObject">Device Object of Download</param>
        /// <param name="guidApplication">Application Guid</param>
        /// <param name="timing">Timing Mode</param>
        /// <param name="bIsOnlineChange">Indicates if it is a onlinechange</param>
        /// <returns>Success of Resultcode</returns>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            // The online-change flag is ignored; both overloads behave the same.
            return PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }
    }

    /// <summary>
    /// all plugin-specific methods to make the sync-downloads work
    /// </summary>
    internal static class DownloadTransferHelper
    {
        /// <summary>
        /// Passed as the root directory to every storage downloader that PrepareTransferHelp
        /// creates.
        /// </summary>
        internal const string PATH_PLACEHOLDER = "$PlcLogic$/$trend$";

        internal static bool SupportsSynchronizedFileTransfer(Guid guidDeviceObject)
        {
            return GetRtsVersionFromDevdesc(guidDeviceObject) >= RTS_VERSION_3580;
        }

        internal static Version GetRtsVersionFromDevdesc(Guid guidDeviceObject)
        {
            Version version = new Version("0.0.0.0");

            try
            {
                IProject primProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (null != primProject)
                {
                    int iProjectHandle = primProject.Handle;

                    var objectMgr = APEnvironment.ObjectMgr;
                    if (objectMgr.ExistsObject(iProjectHandle, guidDeviceObject))
                    {
                        var mo = objectMgr.GetObjectToRead(iProjectHandle, guidDeviceObject);
                        IDeviceObject device = mo.Object as IDeviceObject;
                        if (null != device)
                        {
                            ITargetSettings target = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);

                            version = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(target));
                        }
                    }
                }
            }
            catch { }

            return version;
        }

        internal static readonly Version RTS_VERSION_3580 = new Version("3.5.8.0");
    }

    /// <summary>
    /// synchronous download of trend storage
    /// </summary>
    internal sealed class SyncTrendStorage : ISyncOnlineFile2
    {
        private ISyncOnlineFileProvider _provider;
        private Guid _gdDevice = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;
        /// <summary>
        /// Runtime version read when the file list was built; the legacy path properties compare it
        /// with 3.5.8.0.
        /// </summary>
        private Version _version;
        private ITrendStorageDownload _download;
        private bool _bAlreadyUpToDate;

        internal SyncTrendStorage(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication,
            Version version, ITrendStorageDownload download)
        {
            _provider = provider;
            _gdDevice = gdDevice;
            _gdApplication = gdApplication;
            _version = version;
            _download = download;
        }

        public ISyncOnlineFileProvider Provider
        {
            get
            {
                return _provider;
            }
        }

        public string Name
        {
            get
            {
                return _download.TrendStorageFileName;
            }
        }

        public string RtsFileName
        {
            get
            {
                return String.Empty;
            }
        }

        public string Description
        {
            get
            {
                return Strings.DownloadTrendStorage_SyncFileDescription;
            }
        }

        public string RtsFilePath
        {
            get
            {
                return "$trend$";
            }
        }

        public string HostFilePath
        {
            get
            {
                return String.Empty;
            }
        }

        public Guid DeviceObject
        {
            get
            {
                return _gdDevice;
            }
        }

        public Guid Application
        {
            get
            {
                return _gdApplication;
            }
        }

        public bool IsDynamicStream
        {
            get
            {
                return true;
            }
        }

        public SyncOnlineFileTiming Timing
        {
            get
            {
                return SyncOnlineFileTiming.AfterDownload;
            }
        }

        public object Tag
        {
            get
            {
                return _download;
            }
        }

        public bool UseLegacyHostPath
        {
            get
            {
                return _version < DownloadTransferHelper.RTS_VERSION_3580;
            }
        }

        public string LegacyHostPath
        {
            get
            {
                return (_version < DownloadTransferHelper.RTS_VERSION_3580) ? _download.TrendStorageFileName : String.Empty;
            }
        }

        /// <summary>
        /// Plain stored flag with no logic in this class; it starts as false.
        /// </summary>
        public bool AlreadyUpToDate
        {
            get
            {
                return _bAlreadyUpToDate;
            }
            set
            {
                _bAlreadyUpToDate = value;
            }
        }
    }

    /// <summary>
    /// Holds a single TransferContext from preparation until CleanUpTransfer, so only one
    /// application's storage transfer is tracked at a time.
    /// </summary>
    [TypeGuid("{3368A077-C7E0-4B8B-9537-D494E333257B}")]
    internal sealed class SyncTrendStorageProvider : ISyncOnlineFileProvider2, ISyncOnlineFileProviderWithOfflineSupport
    {
        /// <summary>
        /// Bundles the application guid, the downloads collected during preparation, and the
        /// temporary files opened for transfer. Paths are compared ignoring case, so the same file
        /// recorded twice with different casing is deleted only once.
        /// </summary>
        private class TransferContext
        {
            private readonly Guid _guidApplication;
            private readonly IEnumerable<ITrendStorageDownload> _downloads;

            private readonly HashSet<string> _toDelete = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            internal TransferContext(Guid app, ICollection<ITrendStorageDownload> downloads)
            {
                _guidApplication = app;
                _downloads = downloads;
            }

            internal Guid Application
            {
                get
                {
                    return _guidApplication;
                }
            }

            internal IEnumerable<ITrendStorageDownload> Downloads
            {
                get
                {
                    return _downloads;
                }
            }

            internal void AddToDelete(string path)
            {
                _toDelete.Add(path);
            }

            /// <summary>
            /// Each path goes through SafeDeleteTempAuthFile; the set is not cleared, but
            /// CleanUpTransfer discards the whole context afterwards.
            /// </summary>
            internal void DeleteFiles()
            {
                foreach (string sPath in _toDelete)
                {
                    Utilities.SafeDeleteTempAuthFile(sPath);
                }
            }
        }

        /// <summary>
        /// Null until PrepareTransferHelp finds at least one download, and set back to null by
        /// CleanUpTransfer.
        /// </summary>
        private TransferContext _transferContext;

        public string Name
        {
            get
            {
                return Strings.TrendStorageDownload_SyncProviderName;
            }
        }

        public bool IsUpToDate(Guid guidDeviceObject)
        {
            return false;
        }

        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            if (null == _transferContext)
                return null;

            Version version = DownloadTransferHelper.GetRtsVersionFromDevdesc(guidDeviceObject);

            if (version >= DownloadTransferHelper.RTS_VERSION_3580 && Guid.Empty != _transferContext.Application)
            {
                var syncFiles = new LList<ISyncOnlineFile>();
                foreach (var trendDownload in _transferContext.Downloads)
                {
                    syncFiles.Add(new SyncTrendStorage(this, guidDeviceObject, _transferContext.Application, version, trendDownload));
                }
                return syncFiles;
            }
            return null;
        }

        /// <summary>
        /// Prepare the Sync Transfer
        /// </summary>
        /// <param name="guidDeviceObject">Device Object of Download</param>
        /// <param name="guidApplication">Application Guid</param>
        /// <param name="timing">Timing Mode</param>
        /// <returns>Success of Resultcode</returns>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            // The online path creates TrendStorageDownloader; PrepareTransferOffline differs only
            // in creating TrendStorageDownloaderOffline.
            return PrepareTransferHelp(guidDeviceObject, guidApplication,
                (rootDir, supportsSyncTransfers, device) => new TrendStorageDownloader(rootDir, supportsSyncTransfers, device));
        }

        /// <summary>
        /// Cleanup transfer after download and delete created file
        /// </summary>
        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
            // Temporary files are deleted before the context, and with it their paths, is dropped.
            if (null != _transferContext)
            {
                _transferContext.DeleteFiles();
            }
            _transferContext = null;
        }

        public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            return null;
        }

        public bool IsVisible
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when no transfer was prepared. The tag is the ITrendStorageDownload set
        /// through SyncTrendStorage.Tag; the stream goes back open, and closing it is left to the
        /// caller.
        /// </summary>
        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            if (null == _transferContext)
                return null;

            ITrendStorageDownload trendStorageDownload = tag as ITrendStorageDownload;
            Debug.Assert(trendStorageDownload != null, "trendStorageDownload != null");


            // collect the temporary authoring file for later deletion

            FileStream fs = trendStorageDownload.GetFileStream();
            // FileStream.Name is the full path of the opened file, recorded here so
            // CleanUpTransfer can delete it.
            _transferContext.AddToDelete(fs.Name);

            return fs;
        }

        /// <summary>
        /// Prepare the Sync Transfer
        /// </summary>
        /// <param name="guidDeviceObject">Device Object of Download</param>
        /// <param name="guidApplication">Application Guid</param>
        /// <param name="timing">Timing Mode</param>
        /// <param name="bIsOnlineChange">Indicates if it is a onlinechange</param>
        /// <returns>Success of Resultcode</returns>
        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            return PrepareTransfer(guidDeviceObject, guidApplication, timing);
        }

        public bool PrepareTransferOffline(Guid guidDeviceObject, Guid guidApplication)
        {
            return PrepareTransferHelp(guidDeviceObject, guidApplication,
                (rootDir, supportsSyncTransfers, device) => new TrendStorageDownloaderOffline(rootDir, supportsSyncTransfers, device));
        }

        /// <summary>
        /// Lets the online and offline preparations share PrepareTransferHelp and differ only in
        /// which downloader they create.
        /// </summary>
        private delegate TrendStorageDownloaderBase GetDownloaderDelegate(string rootDir, bool supportsSyncTransfers, IDeviceObject5 device);

        private bool PrepareTransferHelp(Guid guidDeviceObject, Guid guidApplication, GetDownloaderDelegate getDownloader)
        {
            Debug.Assert(null != getDownloader, "getDownloader != null");

            IProject primProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (null != primProject)
            {
                var listTrendDownloads = new List<ITrendStorageDownload>();


                // Managers are looked up by the application guid here, while the description
                // provider looks them up by the device guid.
                IList<IMetaObjectStub> moAppTrendRecMgrs = Utilities.CollectPrimProjectTrendRecMgr(guidApplication);
                foreach (var moTrendRecMgr in moAppTrendRecMgrs)
                {
                    TrendRecordingManagerObject trendRecMgr = (TrendRecordingManagerObject) APEnvironment.ObjectMgr.GetObjectToRead(moTrendRecMgr.ProjectHandle, moTrendRecMgr.ObjectGuid).Object;
                    // The device is read again for every manager and cast directly to
                    // IDeviceObject5, so a device of another type throws.
                    IMetaObject moDevice = APEnvironment.ObjectMgr.GetObjectToRead(primProject.Handle, guidDeviceObject);
                    Debug.Assert(null != moDevice, "moDevice != null");
                    var device = (IDeviceObject5)moDevice.Object;

                    var trendStorageDownloader = getDownloader(DownloadTransferHelper.PATH_PLACEHOLDER,
                        DownloadTransferHelper.SupportsSynchronizedFileTransfer(guidDeviceObject), device);

                    listTrendDownloads.AddRange(trendStorageDownloader.CollectDownloads(trendRecMgr, moTrendRecMgr.ProjectHandle, guidApplication));
                }

                // A new context is created only when something was collected; with no downloads
                // any earlier context stays in place.
                if (listTrendDownloads.Any())
                {
                    _transferContext = new TransferContext(guidApplication, listTrendDownloads);
                }
            }

            // Reports whether a transfer context exists once preparation has finished.
            return null != _transferContext;
        }
    }
}
