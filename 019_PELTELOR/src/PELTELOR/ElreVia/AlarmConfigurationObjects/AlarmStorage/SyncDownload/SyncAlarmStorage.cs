/*
 * Describes one alarm storage file to the synchronized online transfer.
 * SyncAlarmStorageProvider.UpdateFileInformation builds it from the device and application GUIDs,
 * the runtime version read from the device description, the storage subdirectory and the prepared
 * download. Each property returns a constructor argument or a constant, except AlreadyUpToDate,
 * which the caller may set. The download object goes back to the provider as Tag, where GetStream
 * casts it and opens its file stream. The runtime version only decides whether the legacy host
 * path is used.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmStorage.SyncDownload
{
    #region using

    ////////////////////////////////////////////////////////////////////////////
    // using directives
    //
    using System;

    ////////////////////////////////////////////////////////////////////////////
    // using directives for components
    //
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;

    using PELTELOR.ElreVia.ObjectManagerUtilities;

    ////////////////////////////////////////////////////////////////////////////
    // using directives for project specific classes
    //
    using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
    #endregion

    /// <summary>
    /// Implements the synchronized download file <see cref="ISyncOnlineFile2"/> of the 
    /// <see cref="SyncAlarmStorageProvider"/> class.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.Core.Online.ISyncOnlineFile2" />
    internal sealed class SyncAlarmStorage : ISyncOnlineFile2
    {
        private ISyncOnlineFileProvider _provider;
        private Guid _gdDevice = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;
        private Version _version;
        private string _stSubdirectory;
        /// <summary>
        /// Supplies the file name returned by Name and, through Tag, the source of the stream that
        /// the provider's GetStream opens.
        /// </summary>
        private IAlarmStorageDownload _download;
        private bool _bAlreadyUpToDate;


        internal SyncAlarmStorage(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, 
            Version version, string stSubdirectory, IAlarmStorageDownload download)
        {
            _provider = provider;
            _gdDevice = gdDevice;
            _gdApplication = gdApplication;

            _version = version;
            _stSubdirectory = stSubdirectory;
            _download = download;
        }

        #region members of ISyncOnlineFile

        public ISyncOnlineFileProvider Provider { get { return _provider; } }

        public string Name { get { return _download.AlarmStorageFileName; } }

        public string RtsFileName { get { return string.Empty; } }

        public string Description { get { return Strings.DownloadAlarmStorage_SyncFileDescription; } }

        /// <summary>
        /// The subdirectory follows the alarms placeholder, so "logs" gives "$alarms$/logs". An
        /// empty or null subdirectory gives "$alarms$/", the default location chosen by the
        /// provider.
        /// </summary>
        public string RtsFilePath { get { return string.Format("$alarms$/{0}", _stSubdirectory); } }

        public string HostFilePath { get { return string.Empty; } }

        public Guid DeviceObject { get { return _gdDevice; } }

        public Guid Application { get { return _gdApplication; } }

        public bool IsDynamicStream { get { return true; } }

        public SyncOnlineFileTiming Timing
        {
            get { return SyncOnlineFileTiming.End; }
        }

        /// <summary>
        /// The provider's GetStream casts this tag back to IAlarmStorageDownload to obtain the file
        /// stream, so it must stay the download object.
        /// </summary>
        public object Tag { get { return _download; } }

        public bool UseLegacyHostPath
        {
            get { return (_version < DownloadTransferHelper.RTS_VERSION_3580); }
        }

        public string LegacyHostPath
        {
            get
            {
                return (_version >= DownloadTransferHelper.RTS_VERSION_3580)
                    ? string.Empty : _download.AlarmStorageFileName;
            }
        }
        #endregion

        #region extension for ISyncOnlineFile2
        /// <summary>
        /// Gets or sets a value indicating whether the file already upload to PLC.
        /// </summary>
        /// <value>
        /// <c>true</c> if already up to date; otherwise, <c>false</c>.
        /// </value>
        public bool AlreadyUpToDate
        {
            // Only stored here; nothing in this class reads the value.
            get { return _bAlreadyUpToDate; }
            set { _bAlreadyUpToDate = value; }
        }
        #endregion
    }
}
