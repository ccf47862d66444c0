/*
 * Brings TblAlarm to storage version 7 by adding four comment columns and four user id columns,
 * one pair per alarm state. PerformUpdate first inspects the column list on its own connection and
 * stops if any column name starts with Comment, so calling it on an already updated file changes
 * nothing. Otherwise it reopens the file and adds all eight TEXT columns in one command.
 */
using System;
using System.Text;
using System.Data.SQLite;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater.Impl
{
    internal sealed class TblAlarmCommentsUpdater : AlarmStorageUpdater, IAlarmStorageUpdater
    {
        internal TblAlarmCommentsUpdater(string stAlarmStorageFileName)
            : base(stAlarmStorageFileName)
        { }

        public void PerformUpdate()
        {
            SQLiteConnection con = null;
            bool bColumnFound = false;
            try
            {
                con = OpenConnection(_stAlarmStorageFileName);
                SQLiteCommand rDbCmd = new
                SQLiteCommand("pragma table_info(TblAlarm)", con);
                using (SQLiteDataReader reader = rDbCmd.ExecuteReader())
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // A prefix match is enough: any one of the added columns, such as
                            // CommentActive, marks the update as done.
                            if (reader.GetString(reader.GetOrdinal("name")).StartsWith("Comment"))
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
                // Each helper result ends in a semicolon, so the eight ALTER TABLE statements are
                // joined into one command text.
                ExecuteCommand(con,
                               GetAlterTableAddColumnStatement("CommentActive TEXT") +
                               GetAlterTableAddColumnStatement("CommentActiveAck TEXT") +
                               GetAlterTableAddColumnStatement("CommentWaitingConf TEXT") +
                               GetAlterTableAddColumnStatement("CommentNormal TEXT") +
                               GetAlterTableAddColumnStatement("UserIdCommentActive TEXT") +
                               GetAlterTableAddColumnStatement("UserIdCommentActiveAck TEXT") +
                               GetAlterTableAddColumnStatement("UserIdCommentWaitingConf TEXT") +
                               GetAlterTableAddColumnStatement("UserIdCommentNormal TEXT"));
            }
            finally
            {
                CloseConnection(con);
            }
        }

        #region ---------- Properties/Methods --------------------------------------------------

        public EAlarmStorageVersions TargetVersion
        {
            get { return EAlarmStorageVersions.Version7_AlarmComments; }
        }

        /// <summary>
        /// Builds a single statement; for example, "CommentNormal TEXT" gives ALTER TABLE TblAlarm
        /// ADD COLUMN CommentNormal TEXT;.
        /// </summary>
        private string GetAlterTableAddColumnStatement(string stColumn)
        {
            return @"ALTER TABLE TblAlarm ADD COLUMN " + stColumn + ";";
        }
        #endregion
    }
}
