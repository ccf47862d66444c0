/*
 * Builds a fresh alarm storage database from an SQLite file embedded in the assembly and then
 * hands it to the inherited update download. CreateLocalAlarmStorageFile copies the resource into
 * a file in the given directory. It then adds the current tables using the latch variable count
 * and optional page size passed to the constructor, and records the file path for the base class.
 * Perform and GetFileStream both regenerate the file in the temporary path before delegating, so
 * each call starts from a new copy.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
    using System.IO;
    using System.Reflection;
    using System.Threading;

    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;
    using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
    using System.Diagnostics;
    using System.Data.SQLite;

    /// <summary>
    /// Download of the initial alarmstorage.<br/>
    /// It creates the alarmstorage from the embedded resource.
    /// </summary>
    [DebuggerDisplay("InitialDownload: -> {_stAlarmStorageFileName}")]
    internal sealed class InitialDownload : UpdateDownload, IAlarmStorageDownload
    {
        private int _iCountLatchVariables;
        private int? _iPageSize;

        /// <summary>
        /// The first two base arguments are null and only the subdirectory is forwarded; the file
        /// name is stored directly in the inherited field.
        /// </summary>
        internal InitialDownload(string stAlarmStorageFileName, string stSubdirectory, int iCountLatchVariables, int? iPageSize)
            : base(null, null, stSubdirectory)
        {
            _stAlarmStorageFileName = stAlarmStorageFileName;
            _iCountLatchVariables = iCountLatchVariables;
            _iPageSize = iPageSize;
        }

        #region --------------- Public Methods ---------------

        internal void CreateLocalAlarmStorageFile(string stDirectory)
        {
            Stream resourceStream = Assembly.GetAssembly(GetType()).GetManifestResourceStream(
                "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmStorage.sqlite");

            string stAlarmPath = string.Format(@"{0}\{1}", stDirectory, _stAlarmStorageFileName);
            SQLiteConnection con = null;
            try
            {
                using (AuthFileStream fs = new AuthFileStream(stAlarmPath, FileMode.Create, FileAccess.Write))
                {
                    int iReadBytes = 0;
                    byte[] rBuffer = new byte[4096];
                    // Copies the resource in 4096-byte chunks until Read returns zero. If the
                    // resource is absent, GetManifestResourceStream returns null and the Read
                    // throws, which lands in the catch below.
                    while ((iReadBytes = resourceStream.Read(rBuffer, 0, 4096)) != 0)
                    {
                        fs.Write(rBuffer, 0, iReadBytes);
                    }
                }

                // Alarmstorage from Resourcestream is old version (2), create the new tables.
                con = AlarmStorageUpdater.OpenConnection(stAlarmPath);
                AlarmStorageUpdater.CreateTblAlarm(con, _iCountLatchVariables, CompilerVersions.GE_V35_14, CompilerVersions.GE_V35_16);
                AlarmStorageUpdater.CreateTblVersion(con);
                // Picks the latch string table layout by comparing the current file version
                // constant with the version that introduced the string table update.
                if (AlarmStorageUpdater.ALARM_STORAGE_FILE_VERSION_CURRENT >= (int)EAlarmStorageVersions.Version5_TblLatchVarStringsUpdate)
                {
                    AlarmStorageUpdater.CreateTblLatchVarStrings2(con);
                }
                else
                {
                    AlarmStorageUpdater.CreateTblLatchVarStrings(con);
                }
                // Without a page size the page size is left as the file has it.
                if (_iPageSize.HasValue)
                {
                    AlarmStorageUpdater.SetPageSize(con, _iPageSize);
                }
                AlarmStorageUpdater.UpdateTblRootPages(con);
                con = AlarmStorageUpdater.CloseConnection(con);

                //Here we need a timeout due to sync error in creating of alarmstorage and updating it in download.
                Thread.Sleep(10);
                // The local path is set only after every table step has succeeded, so it is not
                // updated when creation fails.
                _stLocalFilePath = stAlarmPath;
                _stAlarmStorageFileName = _stAlarmStorageFileName;
            }
            catch (System.Exception e)
            {
                // Errors are reported to the message service and swallowed, so Perform continues
                // into the base download regardless.
                APEnvironment.MessageService.Error(e.Message, string.Empty);
                return;
            }
            finally
            {
                // The finally closes the resource stream and the connection on both paths. On
                // success CloseConnection has already run once and its result was assigned back to
                // con.
                if (resourceStream != null)
                {
                    resourceStream.Close();
                }
                con = AlarmStorageUpdater.CloseConnection(con);
            }
        }

        public override void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb)
        {
            CreateLocalAlarmStorageFile(AlarmCommon.TemporaryPath);
            base.Perform(onlineDevice, cb);
        }

        #endregion

        #region --------------- IAlarmStorageUpdater Methods -----------

        public override System.IO.FileStream GetFileStream()
        {
            CreateLocalAlarmStorageFile(AlarmCommon.TemporaryPath);
            return base.GetFileStream();
        }
        #endregion
    }
}
