/*
 * Creates TblLatchVarStrings, storage version 3, when the file does not have it yet, then
 * refreshes the root page table; an existing table is left untouched.
 */
using System.Data.SQLite;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl
{
    internal sealed class TblLatchVarStringsCreator : AlarmStorageUpdater, IAlarmStorageUpdater
    {
        internal TblLatchVarStringsCreator(string stAlarmStorageFileName)
            : base(stAlarmStorageFileName)
        { }

        public void PerformUpdate()
        {
            SQLiteConnection con = null;
            try
            {
                con = OpenConnection(_stAlarmStorageFileName);
                if (!ExistsTable(con, "TblLatchVarStrings"))
                {
                    CreateTblLatchVarStrings(con);
                    UpdateTblRootPages(con);
                }
            }
            finally
            {
                // The connection is closed whether or not creation succeeded.
                CloseConnection(con);
            }
        }

        public EAlarmStorageVersions TargetVersion
        {
            get { return EAlarmStorageVersions.Version3_TblLatchVarStrings; }
        }
    }
}
