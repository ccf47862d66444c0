/*
 * Rebuilds TblAlarm with more latch variable columns when the table has fewer than the required
 * maximum. PerformUpdate counts the existing LValue columns and notes whether offset, remote and
 * comment columns are present. It then copies the table aside, drops it, recreates it at the
 * larger size with the same offset and remote flags, copies the rows back and drops the copy.
 * TargetVersion is Undefined because this update depends on the column count rather than on a file
 * version.
 */
using System;
using System.Text;
using System.Data.SQLite;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl
{
    internal sealed class TblAlarmEnlarger : AlarmStorageUpdater, IAlarmStorageUpdater
    {
        /// <summary>
        /// Overwritten by the column count read in PerformUpdate, so the constructor value does not
        /// affect the result; the factory's Version2 case passes 2 for both.
        /// </summary>
        private int _iCountLatchVariablesCurr;
        private int _iCountLatchVariablesMax;

        /// <summary>Enlarge TblAlarm to the maximal number of latchvariables.</summary>
        /// <param name="stAlarmStorageFileName">Filename for Update.</param>
        internal TblAlarmEnlarger(string stAlarmStorageFileName, int iCountLatchVariablesCurr, int iCountLatchVariablesMax)
            : base(stAlarmStorageFileName)
        {
            _iCountLatchVariablesCurr = iCountLatchVariablesCurr;
            _iCountLatchVariablesMax = iCountLatchVariablesMax;
        }

        /// <summary>
        /// The empty catch swallows any failure, such as a table that already exists, and the
        /// statements after the failing one are skipped.
        /// </summary>
        private void TryToCreateNewTablesSince3_5_8_0(SQLiteConnection con)
        {
            try
            {
                ExecuteCommand(con, @"CREATE TABLE TblVersion (Version INTEGER)");
                ExecuteCommand(con, @"CREATE TABLE TblRootPages (type TEXT, name TEXT, tbl_name TEXT, rootpage INTEGER)");
                ExecuteCommand(con, @"CREATE INDEX IdxRootpage ON TblRootPages (rootpage ASC)");
                ExecuteCommand(con, string.Format(@"INSERT INTO TblVersion VALUES ({0})", 2));
            }
            catch
            { }
        }

        public void PerformUpdate()
        {
            SQLiteConnection con = null;
            try
            {
                con = OpenConnection(_stAlarmStorageFileName);
                SQLiteCommand rDbCmd = new SQLiteCommand("pragma table_info(TblAlarm)", con);
                bool bContainsOffset;
                bool bContainsRemote;
                bool bContainsComment;
                using (SQLiteDataReader reader = rDbCmd.ExecuteReader())
                {
                    _iCountLatchVariablesCurr = 0;
                    CheckTblAlarmColumnNames(reader, out bContainsOffset, out bContainsRemote, out bContainsComment);
                }
                rDbCmd.Dispose();

                // Example: a table with columns LValue1 and LValue2 gives a current count of 2.
                // With a maximum of 4 the table is rebuilt; with a maximum of 2 nothing changes.
                if (_iCountLatchVariablesCurr < _iCountLatchVariablesMax)
                {
                    TryToCreateNewTablesSince3_5_8_0(con);

                    ExecuteCommand(con, "CREATE TABLE TblAlarmCopy AS SELECT * FROM TblAlarm");
                    ExecuteCommand(con, "DROP TABLE TblAlarm");
                    // create the new larger table
                    CreateTblAlarm(con, _iCountLatchVariablesMax, bContainsOffset, bContainsRemote);
                    //Copy data back
                    InsertIntoTblAlarm(con, _iCountLatchVariablesCurr, bContainsOffset, bContainsRemote, bContainsComment);
                    // Delete the backup table.
                    ExecuteCommand(con, @"DROP TABLE TblAlarmCopy");
                    UpdateTblRootPages(con);
                }
                con = CloseConnection(con);
            }
            finally
            {
                con = CloseConnection(con);
            }
        }

        public EAlarmStorageVersions TargetVersion
        {
            get { return EAlarmStorageVersions.Undefined; }
        }

        private void CheckTblAlarmColumnNames(SQLiteDataReader reader, out bool bContainsOffset, out bool bContainsRemote, out bool bContainsComment)
        {
            bContainsOffset = false;
            bContainsRemote = false;
            bContainsComment = false;

            if (reader.HasRows == false)
                return;

            while (reader.Read())
            {
                string stColumnName = reader.GetString(reader.GetOrdinal("name"));
                // Each column whose name starts with LValue adds one to the current count; the
                // other three checks only set flags.
                if (stColumnName.StartsWith("LValue"))
                {
                    _iCountLatchVariablesCurr++;
                }
                if (stColumnName.StartsWith("Offset"))
                {
                    bContainsOffset = true;
                }
                if (stColumnName.StartsWith("Remote"))
                {
                    bContainsRemote = true;
                }
                if (stColumnName.StartsWith("Comment"))
                {
                    bContainsComment = true;
                }
            }
        }
    }
}
