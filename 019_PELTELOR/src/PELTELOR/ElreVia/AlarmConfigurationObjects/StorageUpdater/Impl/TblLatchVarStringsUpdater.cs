/*
 * Migrates the latch string table to storage version 5, where a value stored both as a type 16 and
 * a type 17 string keeps a single row. For each duplicated value it blanks the type 16 rows and
 * repoints the two latch columns of TblAlarm from the type 16 row id to the type 17 row id. It
 * then rebuilds TblLatchVarStrings with only its Value column and recreates its index. A file
 * without the string table gets the version 5 layout directly, and latch index and root page
 * upkeep run afterwards in either case.
 */
using System;
using System.Text;
using System.Data.SQLite;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl
{
    internal sealed class TblLatchVarStringsUpdater : AlarmStorageUpdater, IAlarmStorageUpdater
    {
        internal TblLatchVarStringsUpdater(string stAlarmStorageFileName)
            : base(stAlarmStorageFileName)
        { }

        /// <summary>
        /// Alarmstorage V5 -> No two string latchvariables with the same value.
        /// </summary>
        public void PerformUpdate()
        {
            SQLiteConnection con = null;
            try
            {
                con = OpenConnection(_stAlarmStorageFileName);
                try
                {
                    // When TblLatchVarStrings exists but TblAlarm does not, neither branch runs
                    // and only the index and root page steps follow.
                    if (ExistsTable(con, "TblAlarm") && ExistsTable(con, "TblLatchVarStrings"))
                    {
                        string stLatchValue;
                        int iString;
                        int iWString;

                        SQLiteCommand cmdTablesAlarm = new SQLiteCommand(con);
                        // Lists each value that occurs in more than one row, whatever its type.
                        cmdTablesAlarm.CommandText = "SELECT Value FROM TblLatchVarStrings GROUP BY Value HAVING COUNT(*) > 1";
                        SQLiteDataReader readerTablesAlarm = cmdTablesAlarm.ExecuteReader();
                        if (readerTablesAlarm.HasRows)
                        {
                            SQLiteCommand command = new SQLiteCommand(con);
                            SQLiteDataReader reader = null;
                            while (readerTablesAlarm.Read())
                            {
                                // try to find two strings with equal values
                                stLatchValue = readerTablesAlarm.GetString(readerTablesAlarm.GetOrdinal("Value"));
                                command.Parameters.Clear();
                                command.Parameters.AddWithValue("@Value", stLatchValue);
                                iString = -1;
                                command.CommandText = "SELECT rowid, * FROM TblLatchVarStrings WHERE Value = @Value and Type = 16";
                                reader = command.ExecuteReader();
                                // Only the first matching row of each type is taken; -1 means none
                                // was found.
                                if (reader.HasRows && reader.Read())
                                {
                                    iString = reader.GetInt32(reader.GetOrdinal("rowid"));
                                }
                                reader.Close();
                                iWString = -1;
                                command.CommandText = "SELECT rowid, * FROM TblLatchVarStrings WHERE Value = @Value and Type = 17";
                                reader = command.ExecuteReader();
                                if (reader.HasRows && reader.Read())
                                {
                                    iWString = reader.GetInt32(reader.GetOrdinal("rowid"));
                                }
                                reader.Close();
                                // Example: value abc sits at rowid 4 with type 16 and at rowid 9
                                // with type 17. Rows of TblAlarm with LValue1 = 4 and LType1 = 16
                                // get LValue1 = 9, and the same happens for LValue2.
                                if (iString != -1 && iWString != -1)
                                {
                                    // two equal strings found
                                    command.CommandText = "UPDATE TblLatchVarStrings SET Value = NULL WHERE Value = @Value AND Type = 16";
                                    command.ExecuteNonQuery();
                                    // The parameter is cleared because the two TblAlarm statements
                                    // embed the row ids as formatted text instead.
                                    command.Parameters.Clear();
                                    command.CommandText = string.Format("UPDATE TblAlarm SET LValue1 = {0} WHERE LValue1 = {1} AND LType1 = 16",
                                        iWString, iString);
                                    command.ExecuteNonQuery();
                                    command.CommandText = string.Format("UPDATE TblAlarm SET LValue2 = {0} WHERE LValue2 = {1} AND LType2 = 16",
                                        iWString, iString);
                                    command.ExecuteNonQuery();
                                }
                            }
                            if (reader != null)
                            {
                                reader.Dispose();
                            }
                            command.Dispose();
                        }
                        readerTablesAlarm.Dispose();

                        cmdTablesAlarm.CommandText = "DROP INDEX IdxLatchVarStrings";
                        cmdTablesAlarm.ExecuteNonQuery();
                        // The copy keeps only the Value column, so the Type column and any other
                        // columns are dropped from the rebuilt table.
                        cmdTablesAlarm.CommandText = "CREATE TABLE TblStrings AS SELECT Value FROM TblLatchVarStrings";
                        cmdTablesAlarm.ExecuteNonQuery();
                        cmdTablesAlarm.CommandText = "DROP TABLE TblLatchVarStrings";
                        cmdTablesAlarm.ExecuteNonQuery();
                        cmdTablesAlarm.CommandText = "ALTER TABLE TblStrings RENAME TO TblLatchVarStrings";
                        cmdTablesAlarm.ExecuteNonQuery();
                        cmdTablesAlarm.Dispose();

                        CreateIdxLatchVarStrings(con);
                    }
                    else if (!ExistsTable(con, "TblLatchVarStrings"))
                    {
                        CreateTblLatchVarStrings2(con);
                    }
                }
                catch
                {
                    // Any failure inside the migration is replaced by a general exception carrying
                    // the localized update error message.
                    throw new Exception(Strings.AlarmDBUpdateError);
                }

                // These steps run outside the inner try, so their failures propagate unchanged;
                // the finally closes the connection either way.
                AssureIdxLatch1(con);
                UpdateTblRootPages(con);
            }
            finally
            {
                CloseConnection(con);
            }
        }

        public EAlarmStorageVersions TargetVersion
        {
            get { return EAlarmStorageVersions.Version5_TblLatchVarStringsUpdate; }
        }
    }
}
