/*
 * Brings TblAlarm to storage version 4 by adding four INTEGER offset columns. PerformUpdate reads
 * the column list first and returns without changes if any column name starts with Offset.
 * Otherwise it reopens the file and runs the four ALTER TABLE statements as one command.
 */
using System;
using System.Text;
using System.Data.SQLite;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl
{
    internal sealed class TblOffsetUpdater : AlarmStorageUpdater, IAlarmStorageUpdater
    {
        internal TblOffsetUpdater(string stAlarmStorageFileName)
            : base(stAlarmStorageFileName)
        { }

        public void PerformUpdate()
        {
            SQLiteConnection con = null;
            bool bColumnFound = false;
            try
            {
                con = OpenConnection(_stAlarmStorageFileName);
                SQLiteCommand rDbCmd = new SQLiteCommand("pragma table_info(TblAlarm)", con);
                using (SQLiteDataReader reader = rDbCmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // A single column with the Offset prefix counts as proof that all four
                            // were added.
                            if (reader.GetString(reader.GetOrdinal("name")).StartsWith("Offset"))
                            {
                                bColumnFound = true;
                            }
                        }
                    }
                }
                rDbCmd.Dispose();
            }
            finally
            {
                con = CloseConnection(con);
            }

            // The inspecting connection is closed before returning or reopening, so each phase
            // uses its own connection.
            if (bColumnFound == true)
            { return; }

            try
            {
                con = OpenConnection(_stAlarmStorageFileName);
                ExecuteCommand(con,
                               @"ALTER TABLE TblAlarm ADD COLUMN OffsetLast INTEGER; " +
                               @"ALTER TABLE TblAlarm ADD COLUMN OffsetActive INTEGER; " +
                               @"ALTER TABLE TblAlarm ADD COLUMN OffsetInactive INTEGER; " +
                               @"ALTER TABLE TblAlarm ADD COLUMN OffsetAckn INTEGER");
                con = CloseConnection(con);
            }
            finally
            {
                // The finally covers a failing ALTER TABLE; on success the connection was already
                // closed just above.
                con = CloseConnection(con);
            }
        }

        public EAlarmStorageVersions TargetVersion
        {
            get { return EAlarmStorageVersions.Version4_TblUtcOffset; }
        }
    }
}
