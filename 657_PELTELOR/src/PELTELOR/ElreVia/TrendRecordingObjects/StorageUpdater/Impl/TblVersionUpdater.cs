/*
 * Writes TREND_STORAGE_FILE_VERSION_CURRENT into every row of TblVersion and then refreshes
 * TblRootPages. Because it reports Undefined, the bundle adds it every time and never deduplicates
 * it.
 */
using System;
using System.Data.SQLite;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
    internal sealed class TblVersionUpdater 
        : TrendStorageUpdater, ITrendStorageUpdater
    {
        internal TblVersionUpdater(string stTrendStorageFileName)
            : base(stTrendStorageFileName)
        { }

        public void PerformUpdate()
        {
            SQLiteConnection con = null;
            try
            {
                con = TrendStorageUpdater.OpenConnection(_stTrendStorageFileName);
                // With the constant at 6 the statement is UPDATE TblVersion SET Version = 6; an
                // empty table stays empty.
                TrendStorageUpdater.ExecuteCommand(con, string.Format("UPDATE TblVersion SET Version = {0}", TrendStorageUpdater.TREND_STORAGE_FILE_VERSION_CURRENT));

                TrendStorageUpdater.UpdateTblRootPages(con);   // mandatory tables!
                con = TrendStorageUpdater.CloseConnection(con);
            }
            finally
            {
                con = TrendStorageUpdater.CloseConnection(con);
            }
        }

        public ETrendStorageVersions TargetVersion
        {
            get
            {
                // the field TargetVersion is not important here, because this updater 
                // will always be added by default
                return ETrendStorageVersions.Undefined;
            }
        }
    }
}
