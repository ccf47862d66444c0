/*
 * Holds the shared state that concrete downloaders use to pick the kind of alarm storage download,
 * which DetermineDownload returns as an IAlarmStorageDownload. The constructor fixes the database
 * root, a storage directory built from that root, the application, the storage object, the
 * synchronized-transfer flag and an optional page size, and subclasses read them as protected
 * fields. The latch variable count is loaded lazily from the parent alarm configuration of the
 * storage object the first time it is read.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    /// <summary>
    /// Determine the download which has to be done.<br/>
    /// It may be a Blockdownload, Fulldownload or Updatedownload.
    /// </summary>
    internal abstract class AlarmStorageDownloaderBase
    {
        #region --------------- Protected Member Variables ---------------

        /// <summary>
        /// Rootdirectory is directory of the database.
        /// </summary>
        protected readonly string _stRootDirectory;
        /// <summary>
        /// Alarmstorage directory is directory of the Alarmstorage (LIB).
        /// </summary>
        protected readonly string _stAlarmStorageDirectory;
        protected readonly string _stApplication;
        protected readonly DatabaseFileAlarmStorageObject _databaseFileAlarmStorageObject;
        private int _iCountLatchVariables;
        protected readonly bool _bSupportsSynchronizedFileTransfer;
        protected readonly int? _iPageSize;
        #endregion
        #region --------------- Internal Methods ---------------

        internal abstract IAlarmStorageDownload DetermineDownload();

        #endregion
        #region --------------- Protected Methods---------------

        /// <summary>
        /// The storage directory is the root joined to the optional subdirectory with a forward
        /// slash. Root "db" and subdirectory "alarm" give "db/alarm", an empty root gives just
        /// "alarm", and an empty or null subdirectory leaves the root unchanged.
        /// </summary>
        protected AlarmStorageDownloaderBase(string stRootDirectory, string stOptionalSubdirectory, string stApplication, DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject,
            bool bSupportsSynchronizedFileTransfer, int? iPageSize)
        {
            _stRootDirectory = stRootDirectory;
            _stAlarmStorageDirectory = stRootDirectory;
            if (string.IsNullOrEmpty(stOptionalSubdirectory) == false)
            {
                if (string.IsNullOrEmpty(_stAlarmStorageDirectory) == false)
                { _stAlarmStorageDirectory += @"/"; }
                _stAlarmStorageDirectory += stOptionalSubdirectory;
            }
            _stApplication = stApplication;
            _databaseFileAlarmStorageObject = databaseFileAlarmStorageObject;
            _bSupportsSynchronizedFileTransfer = bSupportsSynchronizedFileTransfer;
            _iPageSize = iPageSize;
        }

        protected int CountLatchVariables
        {
            get
            {
                // Zero marks the count as not yet loaded, so a configuration whose count really is
                // zero is looked up again on every read.
                if (_iCountLatchVariables == 0)
                {
                    IAlarmConfigurationObject alarm = (IAlarmConfigurationObject)APEnvironment.ObjectMgr.GetObjectToRead(_databaseFileAlarmStorageObject.MetaObject.ProjectHandle, _databaseFileAlarmStorageObject.MetaObject.ParentObjectGuid).Object;
                    int iCountProperties;
                    // Only the latch variable count is kept; the property count returned alongside
                    // it is discarded.
                    _iCountLatchVariables = AlarmCommon.CountAllMaxLatchVariables(alarm, out iCountProperties);
                }
                return _iCountLatchVariables;
            }
        }

        #endregion
    }
}
