/*
 * Shared SQLite helpers for rebuilding and checking an alarm storage database file. They open and
 * close connections, run plain statements, probe sqlite_master and table_info for tables, indices
 * and columns, and create TblAlarm with a variable column layout. They also copy rows from
 * TblAlarmCopy and write the version, root page and page size data. All helpers are static and
 * take an open connection, so the caller owns the connection and the order of steps.
 * CreateTblAlarm and InsertIntoTblAlarm derive their columns from the same latch count and
 * offset/remote flags, so those values must describe both tables.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater
{
    using System;
    using System.Data.SQLite;
    using System.Text;
    using System.Diagnostics;

    using Utilities;
    using ObjectManagerUtilities;
    using PELTELOR.ElreVia.RuntimeStorage;

    #region AlarmStorageUpdater

    /******************************************************
    * Base class for AlarmStorageUpdater
    ******************************************************/
    abstract internal class AlarmStorageUpdater
    {
        #region Declarations

        /// <summary>
        /// Path of the database file this updater works on. It is set once by the constructor and
        /// is not used by the static helpers.
        /// </summary>
        protected string _stAlarmStorageFileName;

        #endregion

        #region Constructor

        protected AlarmStorageUpdater(string stAlarmStorageFileName)
        {
            _stAlarmStorageFileName = stAlarmStorageFileName;
        }

        #endregion

        #region Static Methods

        #region File version of alarm storage

        // updated with each adaption in TblAlarm
        static internal int ALARM_STORAGE_FILE_VERSION_CURRENT { get { return 7; } }
        #endregion

        #region Execute Command

        static internal void ExecuteCommand( SQLiteConnection con, string stCommand )
        {
            SQLiteCommand com = con.CreateCommand();
            com.CommandText = stCommand;
            com.ExecuteNonQuery();
            com.Dispose();
        }
        #endregion

        #region Exists Table/ Exists Column

        static internal bool ExistsTable( SQLiteConnection con, string stName )
        {
            return ExistsTableOrIndex( con, stName, "table" );
        }

        static internal bool ExistsIndex( SQLiteConnection con, string stName )
        {
            return ExistsTableOrIndex( con, stName, "index" );
        }

        /// <summary>
        /// Counts sqlite_master entries of the given type and name, both bound as parameters, and
        /// returns true only for a count of exactly one. A null connection or an empty name gives
        /// false without any query.
        /// </summary>
        static private bool ExistsTableOrIndex( SQLiteConnection con, string stName, string type )
        {
            System.Diagnostics.Debug.Assert( "index" == type || "table" == type, @"type == ""index"" || type == ""table""" );
            bool bResult = false;
            if(null != con)
            {
                if(!string.IsNullOrEmpty( stName ))
                {
                    using(SQLiteCommand com = new SQLiteCommand( "SELECT COUNT(*) FROM sqlite_master WHERE type = @type AND name = @name", con ))
                    {
                        com.Parameters.AddWithValue( "@type", type );
                        com.Parameters.AddWithValue( "@name", stName );
                        using(SQLiteDataReader reader = com.ExecuteReader())
                        {
                            reader.Read();
                            bResult = 1 == reader.GetInt32( 0 ); // singleton expected
                        }
                    }
                }
            }
            return bResult;
        }

        /// <summary>
        /// retrieve whether given column exists in given table
        /// </summary>
        /// <param name="con">SQLitConnection</param>
        /// <param name="stColumn">name of column</param>
        /// <param name="stTable">name of table</param>
        /// <returns>true: column exists in table, else false</returns>
        static private bool ExistsColumnInTable( SQLiteConnection con, string stColumn, string stTable )
        {
            if(null != con)
            {
                if(!string.IsNullOrEmpty( stColumn ))
                {
                    if(!string.IsNullOrEmpty( stTable ))
                    {
                        // The table name is wrapped in double quotes, with embedded quotes
                        // doubled. Each returned row describes one column, and names are compared
                        // ordinally and case-sensitively.
                        using(SQLiteCommand com = new SQLiteCommand( string.Format( "pragma table_info(\"{0}\")", stTable.Replace( "\"", "\"\"" ) ), con ))
                        {
                            using(SQLiteDataReader reader = com.ExecuteReader())
                            {
                                if(reader.HasRows)
                                {
                                    while(reader.Read())
                                    {
                                        if(reader.GetString( reader.GetOrdinal( "name" ) ).Equals( stColumn ))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
        #endregion

        #region Open, Close Connection
        /// <summary>
        /// Opens the file with full synchronous mode, so SQLite waits for writes to reach the disk;
        /// release the connection with CloseConnection.
        /// </summary>
        static internal SQLiteConnection OpenConnection( string stFileName )
        {
            SQLiteConnection con = new SQLiteConnection();
            SQLiteConnectionStringBuilder conStrBuilder = new SQLiteConnectionStringBuilder();
            conStrBuilder.DataSource = stFileName;
            conStrBuilder.SyncMode = SynchronizationModes.Full;
            con.ConnectionString = conStrBuilder.ConnectionString;
            con.Open();
            return con;
        }

        /// <summary>
        /// Always returns null, whether or not a connection was passed, so callers can write con =
        /// CloseConnection(con) to clear their reference.
        /// </summary>
        static internal SQLiteConnection CloseConnection( SQLiteConnection con )
        {
            if(null != con)
            {
                con.Close();
                con.Dispose();
                con = null;
            }
            return con;
        }
        #endregion

        #region Create Tables
        /// <summary>
        /// Column order is: fixed timestamp and value columns, then one LValue/LType pair per latch
        /// variable, then ids and state, then optional offset and remote columns. The four comment
        /// and four comment user id columns are always added. For two latch variables the pairs are
        /// LValue1, LType1, LValue2, LType2.
        /// </summary>
        static internal void CreateTblAlarm( SQLiteConnection con, int iCountLatchVariables, bool bContainsOffset, bool bContainsRemote )
        {
            StringBuilder sb = new StringBuilder();

            // Table
            sb.Append( "CREATE TABLE TblAlarm (TSLast INTEGER, TSActive INTEGER, TSInactive INTEGER, TSAckn INTEGER, TValue NUMERIC, TType INTEGER " );
            for(int i = 0; i < iCountLatchVariables; i++)
            {
                sb.AppendFormat( ", LValue{0} NUMERIC, LType{0} INTEGER", i + 1 );
            }
            sb.Append( ", GroupId INTEGER, AlarmId INTEGER, ClassId INTEGER, Priority INTEGER, State Integer" );
            if(bContainsOffset)
            {
                sb.Append( ", OffsetLast INTEGER, OffsetActive INTEGER, OffsetInactive INTEGER, OffsetAckn INTEGER" );
            }
            if(bContainsRemote)
            {
                sb.Append( ", RemoteDevice INTEGER, RemoteRowID INTEGER" );
            }

            sb.Append( ", CommentActive TEXT, CommentActiveAck TEXT, CommentWaitingConf TEXT, CommentNormal TEXT" );

            sb.Append( ", UserIdCommentActive TEXT, UserIdCommentActiveAck TEXT, UserIdCommentWaitingConf TEXT, UserIdCommentNormal TEXT" );

            sb.Append( ")" );

            ExecuteCommand( con, sb.ToString() );
            // Indices
            ExecuteCommand( con, "CREATE INDEX IdxLast ON TblAlarm (TSLast DESC)" );
            ExecuteCommand( con, "CREATE INDEX IdxGroupLast ON TblAlarm (GroupId ASC, TSLast DESC)" );
            ExecuteCommand( con, "CREATE INDEX IdxClassLast ON TblAlarm (ClassId ASC, TSLast DESC)" );

            // latch variable index since storage version 5
            if(iCountLatchVariables > 0 && AlarmStorageUpdater.ALARM_STORAGE_FILE_VERSION_CURRENT >= 5)
            {
                // With the current file version 7 the version check always passes, so the index
                // exists whenever at least one latch column does.
                CreateIdxLatch1( con );
            }
        }

        /// <summary>
        /// Two layouts share the name TblLatchVarStrings, one with a Type column and one without.
        /// Both get the same index on Value, and one database can hold only one of them.
        /// </summary>
        static internal void CreateTblLatchVarStrings( SQLiteConnection con )
        {
            ExecuteCommand( con, "CREATE TABLE TblLatchVarStrings (Value TEXT, Type INTEGER)" );

            CreateIdxLatchVarStrings( con );
        }
        static internal void CreateTblLatchVarStrings2( SQLiteConnection con )
        {
            ExecuteCommand( con, "CREATE TABLE TblLatchVarStrings (Value TEXT)" );

            CreateIdxLatchVarStrings( con );
        }
        static internal void CreateIdxLatchVarStrings( SQLiteConnection con )
        {
            ExecuteCommand( con, "CREATE INDEX IdxLatchVarStrings ON TblLatchVarStrings (Value ASC)" );
        }
        #endregion

        #region InsertIntoTblAlarm
        /// <summary>
        /// Copies every row from TblAlarmCopy into TblAlarm with one column list for both sides, so
        /// every listed column must exist in both tables. Comment columns are copied only when
        /// bContainsComment is set; otherwise the new rows get no comment values.
        /// </summary>
        static internal void InsertIntoTblAlarm( SQLiteConnection con, int iCountLatchVariables, bool bContainsOffset, bool bContainsRemote, bool bContainsComment )
        {
            StringBuilder sb = new StringBuilder();

            // copy
            sb.Append( "TSLast, TSActive, TSInactive, TSAckn, TValue, TType " );
            for(int i = 0; i < iCountLatchVariables; i++)
            {
                sb.AppendFormat( ", LValue{0}, LType{0}", i + 1 );
            }
            sb.Append( ", GroupId, AlarmId, ClassId, Priority, State" );
            if(bContainsOffset)
            {
                sb.Append( ", OffsetLast, OffsetActive, OffsetInactive, OffsetAckn" );
            }
            if(bContainsRemote)
            {
                sb.Append( ", RemoteDevice, RemoteRowID" );
            }

            if(bContainsComment)
            {
                sb.Append( ", CommentActive, CommentActiveAck, CommentWaitingConf, CommentNormal" );
                sb.Append( ", UserIdCommentActive, UserIdCommentActiveAck, UserIdCommentWaitingConf, UserIdCommentNormal" );
            }

            string stCopyInto = sb.ToString();
            // Insert
            ExecuteCommand( con, string.Format( "INSERT INTO TblAlarm ({0}) SELECT {0} FROM TblAlarmCopy", stCopyInto ) );
        }
        #endregion

        #region TblVersion

        /// <summary>
        /// Creates the version table with a single row holding ALARM_STORAGE_FILE_VERSION_CURRENT,
        /// currently 7.
        /// </summary>
        static internal void CreateTblVersion( SQLiteConnection con )
        {
            ExecuteCommand( con, "CREATE TABLE TblVersion (Version INTEGER)" );
            ExecuteCommand( con, string.Format( "INSERT INTO TblVersion VALUES ({0})", AlarmStorageUpdater.ALARM_STORAGE_FILE_VERSION_CURRENT ) );
        }

        #endregion

        #region TblRootPages

        /// <summary>
        /// Replaces the content of TblRootPages with the type, name, table name and root page of
        /// every sqlite_master entry. It therefore reflects only objects that exist at the time of
        /// the call.
        /// </summary>
        static internal void UpdateTblRootPages( SQLiteConnection con )
        {
            // DELETE all values
            ExecuteCommand( con, "DELETE FROM TblRootPages" );

            // copy sqlite_master to TblRootPages
            ExecuteCommand( con, "INSERT INTO TblRootPages (type, name, tbl_name, rootpage) SELECT type, name, tbl_name, rootpage FROM sqlite_master" );
        }

        #endregion

        #region DBPageSize


        static internal void SetPageSize( SQLiteConnection con, int? iPageSize )
        {
            if(null != iPageSize)
            {
                ExecuteCommand( con, string.Format( "PRAGMA page_size = {0}", iPageSize.Value ) );
                // execute Vacuum to accept the changes
                ExecuteCommand( con, "VACUUM" );
            }
        }
        #endregion

        #region TblAlarm - IdxLatch1


        static internal void CreateIdxLatch1( SQLiteConnection con )
        {
            // LValue1 exists only when TblAlarm was created with at least one latch variable;
            // without it no index is created.
            if(ExistsColumnInTable( con, "LValue1", "TblAlarm" ))
            {
                ExecuteCommand( con, "CREATE INDEX IdxLatch1Last ON TblAlarm (LValue1 ASC, TSLast DESC)" );
            }
        }

        static internal void AssureIdxLatch1( SQLiteConnection con )
        {
            // Checks by name first, so repeated calls do not try to create the index again.
            if (!ExistsIndex(con, "IdxLatch1Last"))
            {
                CreateIdxLatch1(con);
            }
        }
        #endregion

        #endregion
    }
    #endregion
}
