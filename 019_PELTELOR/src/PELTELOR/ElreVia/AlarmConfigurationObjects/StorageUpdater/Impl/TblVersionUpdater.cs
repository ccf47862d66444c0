/*
 * Writes the current storage file version constant into TblVersion after the other updates and
 * refreshes the root page table. The UPDATE has no WHERE clause, so every row is set, and an empty
 * TblVersion stays empty.
 */
using System;
using System.Data.SQLite;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl
{
    internal sealed class TblVersionUpdater : AlarmStorageUpdater, IAlarmStorageUpdater
    {
        internal TblVersionUpdater(string stAlarmStorageFileName)
            : base(stAlarmStorageFileName)
        { }

        public void PerformUpdate()
        {
            SQLiteConnection con = null;
            try
            {
                con = OpenConnection(_stAlarmStorageFileName);
                ExecuteCommand(con, string.Format(@"UPDATE TblVersion SET Version = {0}", AlarmStorageUpdater.ALARM_STORAGE_FILE_VERSION_CURRENT));
                UpdateTblRootPages(con);
            }
            finally
            {
                CloseConnection(con);
            }
        }

        public EAlarmStorageVersions TargetVersion
        {
            get { return EAlarmStorageVersions.Undefined; }
        }
    }
}
