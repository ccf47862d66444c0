/*
 * Widens TblTrendData to _iCountColumnsMax value columns. It copies the table aside, drops it,
 * recreates it through the shared helper with its unique TS index, copies the old rows back and
 * drops the copy. Then it refreshes TblRootPages. The statements run without an explicit
 * transaction.
 */
using System.Data.SQLite;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater.Impl
{
    internal sealed class TblTrendDataEnlarger 
        : TrendStorageUpdater, ITrendStorageUpdater
    {
        private int _iCountColumnsCurr;
        private int _iCountColumnsMax;

        internal TblTrendDataEnlarger(string stTrendStorageFileName, int iCountColumnsCurr, int iCountColumnsMax)
            : base(stTrendStorageFileName)
        {
            _iCountColumnsCurr = iCountColumnsCurr;
            _iCountColumnsMax = iCountColumnsMax;
        }

        public void PerformUpdate()
        {
            SQLiteConnection con = null;

            try
            {
                con = TrendStorageUpdater.OpenConnection(_stTrendStorageFileName);

                // CREATE TABLE ... AS SELECT copies only the rows and columns, not the index,
                // which CreateTblTrendData recreates below.
                TrendStorageUpdater.ExecuteCommand(con, "CREATE TABLE TblTrendDataCopy AS SELECT * FROM TblTrendData");

                TrendStorageUpdater.ExecuteCommand(con, "DROP TABLE TblTrendData");

                TrendStorageUpdater.CreateTblTrendData(con, _iCountColumnsMax);
                // Copies TS and Val1 to Val(curr-1): with _iCountColumnsCurr 5, the columns TS,
                // Val1, Val2, Val3 and Val4 are copied, and the new columns stay NULL.
                TrendStorageUpdater.InsertIntoTblTrendData(con, _iCountColumnsCurr - 1);

                TrendStorageUpdater.ExecuteCommand(con, "DROP TABLE TblTrendDataCopy");

                TrendStorageUpdater.UpdateTblRootPages(con);   // mandatory tables!
                con = TrendStorageUpdater.CloseConnection(con);
            }
            finally
            {
                con = TrendStorageUpdater.CloseConnection(con);
            }
        }

        /// <summary>
        /// Undefined keeps the bundle from deduplicating this updater; each instance that is added
        /// runs.
        /// </summary>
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
