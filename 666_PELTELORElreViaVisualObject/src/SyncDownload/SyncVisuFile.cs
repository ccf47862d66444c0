namespace PELTELOR.ElreVia.VisualObject.SyncDownload
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Utilities;
    using System;
    using System.IO;

    /// <summary>
    /// Implementation of this factory which creates visu files
    /// </summary>
    internal class StandardSyncVisuFileFactory : ISyncOnlineFileFactory
    {
        public ISyncOnlineFile CreateSyncOnlineFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, String stTargetFilename, String stLocalFilename)
        {
            return new SyncVisuFile(provider, gdDevice, gdApplication, version, stTargetFilename, stLocalFilename);
        }
    }

    /// <summary>
    /// Synchroizable conditional visu file factory implementation
    /// </summary>
    internal class ConditionalSyncVisuFileFactory : ISyncOnlineFileFactory
    {
        private string _promptText;

        internal ConditionalSyncVisuFileFactory(string stPromptText)
        {
            _promptText = stPromptText;
        }

        public ISyncOnlineFile CreateSyncOnlineFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, String stTargetFilename, String stLocalFilename)
        {
            return new ConditionalSyncVisuFile(_promptText, provider, gdDevice, gdApplication, version, stTargetFilename, stLocalFilename);
        }
    }

    /// <summary>
    /// Implements IConditionalSyncConlineFile for a file based on sync visu file no need to be sync
    /// </summary>
    internal class ConditionalSyncVisuFile : SyncVisuFile, IConditionalSyncConlineFile
    {
        private string _promptText;

        internal ConditionalSyncVisuFile(string stPromptText, ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, String stTargetFilename, String stLocalFilename) :
            base(provider, gdDevice, gdApplication, version, stTargetFilename, stLocalFilename)
        {
            _promptText = stPromptText;
        }

        /// <summary>
        /// Determines if the file has to be downloaded
        /// </summary>
        ///
        /// <param name="info">The device side file info</param>
        ///
        /// <returns>False if the checksum of the local file matches the checksum on the device. Otherwise, calls the function Prompt and returns its result</returns>
        public bool IsToDownload(IFileContentInfo info)
        {
            // download is more expensive than calulating the CRC32 => so calculate it
            IFileContentService scvs = APEnvironment.CreateFileContentService();
            UInt32 uiChecksum;
            // Tag holds the local file name, so this reads the local copy that would be sent.
            using (AuthFileStream authFileStream = new AuthFileStream(this.Tag as String, FileMode.Open, FileAccess.Read))
            {
                uiChecksum = scvs.CalculateChecksum(authFileStream);
            }
            // decide if file on device is already identical
            if (info.CRCCheckSum == uiChecksum)
            {
                return false;
            }
            else
            {
                return Prompt(this._promptText);
            }
        }

        /// <summary>
        /// Encapsulate the Message Service
        /// </summary>
        ///
        /// <param name="stPromptText">Text of the prompt</param>
        ///
        /// <returns>Returns true if the user clicked in prompt yes</returns>
        private bool Prompt(string stPromptText)
        {
            // Yes is the preselected answer; any result other than Yes means no download.
            PromptResult prterReturn = APEnvironment.MessageService.Prompt(stPromptText, PromptChoice.YesNo, PromptResult.Yes,
                                                          "VisualObject_VisuUserMgmt_DownloadUser_Hint_Prompt");
            if (prterReturn == PromptResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Encapsulation of the Visu File for synchronization
    /// </summary>
    internal class SyncVisuFile : ISyncOnlineFile2
    {
        private Guid _gdDevice = Guid.Empty;
        private Guid _gdApplication = Guid.Empty;
        private ISyncOnlineFileProvider _provider = null;
        private Version _version;
        private String _stTargetFilename;
        private String _stLocalFilename;
        private bool _bAlreadyUpToDate;

        internal SyncVisuFile(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, Version version, String stTargetFilename, String stLocalFilename)
        {
            _provider = provider;
            _gdDevice = gdDevice;
            _gdApplication = gdApplication;
            _version = version;
            _stTargetFilename = stTargetFilename;
            _stLocalFilename = stLocalFilename;
        }

        public ISyncOnlineFileProvider Provider
        {
            get
            {
                return _provider;
            }
        }

        public String Name
        {
            get
            {
                return _stTargetFilename;
            }
        }

        public String RtsFileName
        {
            get
            {
                return String.Empty;
            }
        }

        public String Description
        {
            get
            {
                return Strings.DownloadVisuFiles_SyncFileDescription;
            }
        }

        /// <summary>
        /// The visu files path on the runtime, given by the <c>$visu$</c> macro
        /// </summary>
        public String RtsFilePath
        {
            get
            {
                return "$visu$";
            }
        }

        public String HostFilePath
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
        /// Visu is always built at runtime => check often!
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
                return SyncOnlineFileTiming.WhenDownloading;
            }
        }

        public object Tag
        {
            get
            {
                return _stLocalFilename;
            }
        }

        public bool UseLegacyHostPath
        {
            get
            {
                return _version < DownloadTransferHelper.RTS_VERSION_3580;
            }
        }

        public String LegacyHostPath
        {
            get
            {
                if (_version >= DownloadTransferHelper.RTS_VERSION_3580)
                {
                    return String.Empty;
                }
                return "visu";
            }
        }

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
}
