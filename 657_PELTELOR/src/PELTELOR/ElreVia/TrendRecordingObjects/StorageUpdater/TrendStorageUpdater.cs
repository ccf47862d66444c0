/*
 * Base for the trend storage schema updaters: it holds the database file name and provides the
 * static SQLite helpers they share, some of which InitialDownload also uses. Each helper works on
 * an already open connection. OpenConnection uses full synchronous mode, and CloseConnection
 * returns null so callers can assign the result and close twice harmlessly. The table helpers
 * build their SQL text from column counts, and UpdateTblRootPages copies sqlite_master into
 * TblRootPages after every schema change.
 */
using System;
using System.Data.SQLite;
using System.Text;

namespace PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater
{
    internal abstract class TrendStorageUpdater
    {
        // The issued version number. Version numbers will only be incremented
        // if the trend storage is changed in a way that this doesn't remain compatible.
        internal const int TREND_STORAGE_FILE_VERSION_CURRENT = 6;

        /// <summary>
        /// Path of the database file that OpenConnection opens.
        /// </summary>
        protected string _stTrendStorageFileName;

        protected TrendStorageUpdater(string stTrendStorageFileName)
        {
            _stTrendStorageFileName = stTrendStorageFileName;
        }

        // helper methods
        
        internal static void ExecuteCommand(SQLiteConnection con, string stCommand)
        {
            // The command is disposed after each statement, but the connection stays open.
            using (SQLiteCommand command = con.CreateCommand())
            {
                command.CommandText = stCommand;
                command.ExecuteNonQuery();
            }
        }

        internal static SQLiteConnection OpenConnection(string stFileName)
        {
            SQLiteConnection res = new SQLiteConnection();

            SQLiteConnectionStringBuilder sqlsb;
            sqlsb = new SQLiteConnectionStringBuilder();
            sqlsb.DataSource = stFileName;
            
            // Full mode makes SQLite flush to disk at each commit, at the cost of speed.
            sqlsb.SyncMode = SynchronizationModes.Full;
            res.ConnectionString = sqlsb.ConnectionString;

            res.Open();

            return res;
        }
        
        internal static SQLiteConnection CloseConnection(SQLiteConnection con)
        {
            // A null connection is accepted and returns null.
            if (null != con)
            {
                con.Close();
                con.Dispose();
                con = null;
            }
            return con;
        }

        internal static void CreateTblTrendData(SQLiteConnection con, int iCountColumns)
        {
            StringBuilder sb = new StringBuilder();
            // For iCountColumns 3 this builds CREATE TABLE TblTrendData (TS INTEGER , Val1
            // INTEGER, Val2 INTEGER, Val3 INTEGER); with 0 only TS is created.
            sb.Append("CREATE TABLE TblTrendData (TS INTEGER ");
            for (int i = 0; i < iCountColumns; i++)
            {
                sb.AppendFormat(", Val{0} INTEGER", i + 1);
            }
            sb.Append(")");
            ExecuteCommand(con, sb.ToString());

            // The unique index rejects a second row with the same TS.
            ExecuteCommand(con, "CREATE UNIQUE INDEX IdxTSAsc ON TblTrendData (TS ASC)");
        }

        internal static void InsertIntoTblTrendData(SQLiteConnection con, int iCountColumns)
        {
            // For iCountColumns 2 the column list is "TS, Val1, Val2"; TblTrendDataCopy must exist
            // and contain all listed columns.
            StringBuilder sb = new StringBuilder();
            sb.Append("TS");
            for (int i = 0; i < iCountColumns; i++)
            {
                sb.AppendFormat(", Val{0}", i + 1);
            }
            string stColumns = sb.ToString();

            ExecuteCommand(con, string.Format("INSERT INTO TblTrendData ({0}) SELECT {0} FROM TblTrendDataCopy", stColumns));
        }

        internal static void CreateTblVersion(SQLiteConnection con)
        {
            ExecuteCommand(con, "CREATE TABLE TblVersion (Version INTEGER)");
            // The table receives a single row holding the current version number.
            ExecuteCommand(con, string.Format("INSERT INTO TblVersion VALUES ({0})", TREND_STORAGE_FILE_VERSION_CURRENT));
        }

        internal static void UpdateTblRootPages(SQLiteConnection con)
        {
            // TblRootPages is not created here, so it must already exist in the database; its old
            // contents are replaced completely.
            ExecuteCommand(con, "DELETE FROM TblRootPages");
            ExecuteCommand(con, "INSERT INTO TblRootPages (type, name, tbl_name, rootpage) SELECT type, name, tbl_name, rootpage FROM sqlite_master");
        }

        internal static void SetPageSize(SQLiteConnection con, int? iPageSize)
        {
            if( iPageSize != null )
            {
                ExecuteCommand(con, string.Format("PRAGMA page_size = {0}", iPageSize.Value));
                ExecuteCommand(con, "VACUUM");
            }
        }
    }
}
