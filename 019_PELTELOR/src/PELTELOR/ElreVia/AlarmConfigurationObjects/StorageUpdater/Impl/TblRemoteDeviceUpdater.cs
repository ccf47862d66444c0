/*
 * Brings TblAlarm to storage version 6 by adding the RemoteDevice and RemoteRowID INTEGER columns.
 * PerformUpdate checks the column list on one connection and stops if any name starts with Remote.
 * Otherwise it adds both columns in one command on a second connection.
 */
using System;
using System.Text;
using System.Data.SQLite;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl
{
    internal sealed class TblRemoteDeviceUpdater : AlarmStorageUpdater, IAlarmStorageUpdater
    {
        internal TblRemoteDeviceUpdater(string stAlarmStorageFileName)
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
                            // The prefix test matches either added column, so a file with only one
                            // of them is treated as already updated.
                            if (reader.GetString(reader.GetOrdinal("name")).StartsWith("Remote"))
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

            if (bColumnFound == true)
            { return; }

            try
            {
                con = OpenConnection(_stAlarmStorageFileName);
                // Both statements go in one command text separated by semicolons.
                ExecuteCommand(con,
                               @"ALTER TABLE TblAlarm ADD COLUMN RemoteDevice INTEGER; " +
                               @"ALTER TABLE TblAlarm ADD COLUMN RemoteRowID INTEGER;");
                con = CloseConnection(con);
            }
            finally
            {
                // Closes the connection if the ALTER TABLE command threw.
                con = CloseConnection(con);
            }
        }

        public EAlarmStorageVersions TargetVersion
        {
            get { return EAlarmStorageVersions.Version6_TblRemoteDevice; }
        }
    }
}
