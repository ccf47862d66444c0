/*
 * Stores device logger entries in an SQLite table named entries and reads them back in windows of
 * rows by ID. Connect must run first: while the connection is null, AddEntries returns an empty
 * DBLogEntry and GetEntries returns null. AddEntries numbers rows from the _primaryKey counter,
 * which Disconnect and Clear reset to zero. GetEntries reads SELECT * columns by position through
 * DatabaseColumns, so that mapping must follow the column order of the CREATE statement in Connect
 * and Clear.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Database representation for the DeviceLoggerService.
	/// </summary>
	public class LoggerServiceDatabase
	{
		#region fields

		/// <summary>
		/// A null connection means nothing is connected, and every public method checks it before
		/// touching the database.
		/// </summary>
		SQLiteConnection _connection;

		/// <summary>
		/// These names serve as column names in CREATE and INSERT and as the INSERT parameter
		/// names.
		/// </summary>
		const string ID_PRIMARY_KEY = "ID";
		const string ENTRY_HANDLE = "EntryHandle";
		const string ENTRY_INFO = "Info";
		const string TIME_TICK = "TimeTick";
		const string TIME_STAMP = "TimeStamp";
		const string TIME_FORMAT = "TimeFormat";
		const string COMPONENT = "Component";
		const string ERROR_ID = "ErrorId";
		const string INFO_ID = "InfoId";
		const string SEVERITY = "Severity";
		const string LOG_NAME = "LogName";

		///Primary key to increment and reference a database entry.
		long _primaryKey;
		#endregion fields

		#region constructor
		/// <summary>
		/// Initializes a new instance of class <see cref="LoggerServiceDatabase"/>.
		/// </summary>
		public LoggerServiceDatabase() { }

		#endregion constructor

		#region functions

		/// <summary>
		/// Initializes the database connected.
		/// </summary>
		/// <param name="storageLocation">Path to database file.</param>
		public void Connect(string storageLocation)
		{
			// Only the first call after construction or Disconnect opens a file; a second call
			// while connected is ignored, even with another path.
			if (_connection == null)
			{
				_connection = new SQLiteConnection();

				// FailIfMissing makes Open throw when the file does not exist, so the file must be
				// created before Connect is called.
				SQLiteConnectionStringBuilder connStringBuilder =
					new SQLiteConnectionStringBuilder
					{
						DataSource = storageLocation,
						Pooling = true,
						FailIfMissing = true,
						ForeignKeys = true
					};

				_connection.ConnectionString = connStringBuilder.ConnectionString;
				try
				{
					_connection.Open();
				}
				catch
				{
					// Dropping the failed connection lets a later Connect try again; the exception
					// still reaches the caller.
					_connection.Dispose();
					_connection = null;
					throw;
				}

				// ID is declared INTEGER PRIMARY KEY, so SQLite uses it as the row ID that
				// GetEntries filters and sorts by.
				using (SQLiteCommand createTableCommand = new SQLiteCommand(
					string.Format("CREATE TABLE entries ({0} INTEGER PRIMARY KEY, {1} INTEGER, {2} TEXT, {3} INTEGER, {4} INTEGER, {5} INTEGER, {6} INTEGER, {7} INTEGER, {8} INTEGER, {9} INTEGER, {10} TEXT)",
						new object[] {
						ID_PRIMARY_KEY, ENTRY_HANDLE, ENTRY_INFO, TIME_TICK,
						TIME_STAMP, TIME_FORMAT, COMPONENT, ERROR_ID,
						INFO_ID, SEVERITY, LOG_NAME}),
					_connection))
				{
					createTableCommand.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		///  Closes the database connection.
		/// </summary>
		public void Disconnect()
		{
			// Resetting the counter makes IDs start at 0 again on the next connection.
			_primaryKey = 0;
			if (_connection != null)
			{
				_connection.Close();
				_connection.Dispose();
				_connection = null;
			}
		}

		/// <summary>
		/// Add a list of log entries to the entry database.
		/// </summary>
		/// <param name="entries">List of entries to be added.</param>
		public ILoggerEntryInternal AddEntries(IList<ILoggerEntries> entries)
		{
			// Stays an empty entry with ID 0 when there is no connection.
			DBLogEntry lastInsert = new DBLogEntry();
			if (_connection != null)
			{
				// Rows become visible together on Commit; if an insert throws, disposing the
				// uncommitted transaction rolls the batch back.
				using (SQLiteTransaction transaction = _connection.BeginTransaction())
				{
					using (SQLiteCommand insertCommand = new SQLiteCommand(_connection))
					{
						// Prepare command
						insertCommand.CommandText = string.Format(
							"INSERT INTO Entries ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}) VALUES (:{0}, :{1}, :{2}, :{3}, :{4}, :{5}, :{6}, :{7}, :{8}, :{9}, :{10})",
							new object[] {
								ID_PRIMARY_KEY, ENTRY_HANDLE, ENTRY_INFO, TIME_TICK, TIME_STAMP, TIME_FORMAT, COMPONENT, ERROR_ID, INFO_ID, SEVERITY, LOG_NAME
							});
						insertCommand.Prepare();

						// Create parameters for assignment into command
						insertCommand.Parameters.Add(ID_PRIMARY_KEY, DbType.Int64);
						insertCommand.Parameters.Add(ENTRY_HANDLE, DbType.Int64);
						insertCommand.Parameters.Add(ENTRY_INFO, DbType.String);
						insertCommand.Parameters.Add(TIME_TICK, DbType.Int32);
						insertCommand.Parameters.Add(TIME_STAMP, DbType.Int64);
						insertCommand.Parameters.Add(TIME_FORMAT, DbType.Int32);
						insertCommand.Parameters.Add(COMPONENT, DbType.Int32);
						insertCommand.Parameters.Add(ERROR_ID, DbType.Int32);
						insertCommand.Parameters.Add(INFO_ID, DbType.Int32);
						insertCommand.Parameters.Add(SEVERITY, DbType.Int32);
						insertCommand.Parameters.Add(LOG_NAME, DbType.String);

						// Run insert command batch
						for (int i = 0; i < entries.Count; i++)
						{
							// Copy parameter list completely to last insertion
							lastInsert.ID = _primaryKey;

							// Run insert command
							insertCommand.Parameters[ID_PRIMARY_KEY].Value = _primaryKey++;
							// IDs come from the counter by post-increment: with the counter at 5
							// and three entries, rows get IDs 5, 6 and 7, lastInsert.ID ends at 7
							// and the counter at 8.
							insertCommand.Parameters[ENTRY_HANDLE].Value = (long)entries[i].EntryHandle;
							insertCommand.Parameters[ENTRY_INFO].Value = entries[i].Info;
							// Unsigned values are stored as signed ints and cast back to uint in
							// GetEntries, so 4294967295 is stored as -1 and read back unchanged.
							insertCommand.Parameters[TIME_TICK].Value = (int)entries[i].TimestampTick;
							// Only the ticks are stored; new DateTime(ticks) in GetEntries gives
							// DateTimeKind.Unspecified.
							insertCommand.Parameters[TIME_STAMP].Value = entries[i].TimeStamp.Ticks;
							insertCommand.Parameters[TIME_FORMAT].Value = (int)entries[i].TimeFormat;
							insertCommand.Parameters[COMPONENT].Value = (int)entries[i].CmpID;
							insertCommand.Parameters[ERROR_ID].Value = (int)entries[i].ErrorID;
							insertCommand.Parameters[INFO_ID].Value = (int)entries[i].InfoID;
							insertCommand.Parameters[SEVERITY].Value = (int)entries[i].GetSeverity();
							// A null or empty logger name is stored as "PlcLogic", while
							// lastInsert below keeps the name as received.
							insertCommand.Parameters[LOG_NAME].Value = string.IsNullOrEmpty(entries[i].LoggerName) ? "PlcLogic" : entries[i].LoggerName;
							insertCommand.ExecuteNonQuery();
						}

						// Copy parameter list completely to last insertion
						lastInsert.EntryHandle = entries[entries.Count - 1].EntryHandle;
						lastInsert.Info = entries[entries.Count - 1].Info;
						lastInsert.TimestampTick = entries[entries.Count - 1].TimestampTick;
						lastInsert.TimeStamp = entries[entries.Count - 1].TimeStamp;
						lastInsert.TimeFormat = entries[entries.Count - 1].TimeFormat;
						lastInsert.CmpID = entries[entries.Count - 1].CmpID;
						lastInsert.ErrorID = entries[entries.Count - 1].ErrorID;
						lastInsert.InfoID = entries[entries.Count - 1].InfoID;
						// Severity goes through uint because SetSeverity takes uint and casts to
						// LogSeverity.
						lastInsert.SetSeverity((uint)entries[entries.Count - 1].GetSeverity());
						lastInsert.LoggerName = entries[entries.Count - 1].LoggerName;

						transaction.Commit();
					}
				}
			}

			return lastInsert;
		}

		/// <summary>
		/// Get a list of log entries present in the database.
		/// </summary>
		/// <param name="limit">Maximum number of entries to request.</param>
		/// <param name="startEntry">Anchor point to start gathering a list of logger entries. If this parameter is set to the maximum number, the
		/// most recent entries available will be loaded.</param>
		/// <returns>List of <see cref="ILoggerEntryInternal"/> entries or null if non are available.</returns>
		public IList<ILoggerEntryInternal> GetEntries(int limit, long startEntry)
		{
			// Null, not an empty list, comes back when there is no connection or no row matches;
			// callers check for null.
			IList<ILoggerEntryInternal> returnList = null;

			if (_connection != null)
			{
				bool descendingSearch = false;
				using (SQLiteCommand query = new SQLiteCommand(_connection))
				{
					// long.MaxValue asks for the newest rows: with IDs 0 to 99 and limit 10, the
					// query yields 99 down to 90, and inserting each at index 0 gives the list 90
					// to 99 in ascending order.
					if (startEntry == long.MaxValue)
					{
						query.CommandText = string.Format("SELECT * FROM entries ORDER BY {0} DESC LIMIT :limit;",
							ID_PRIMARY_KEY);
						query.Parameters.AddWithValue("limit", limit);
						descendingSearch = true;
					}
					else
					{
						// Any other start gives rows from that ID upward: start 40 with limit 10
						// gives IDs 40 to 49 when they exist.
						query.CommandText = string.Format("SELECT * FROM entries WHERE {0} >= :startEntry LIMIT :limit;",
							ID_PRIMARY_KEY);
						query.Parameters.AddWithValue("limit", limit);
						query.Parameters.AddWithValue("startEntry", startEntry);
					}

					query.Prepare();

					using (SQLiteDataReader reader = query.ExecuteReader())
					{
						DBLogEntry entry = null;
						while (reader.Read())
						{
							// The list is created only when a first row arrives, which keeps the
							// null result for an empty read.
							if (returnList == null) returnList = new LList<ILoggerEntryInternal>();

							entry = new DBLogEntry
							{
								ID = reader.GetInt64((int)DatabaseColumns.LogIndex),
								EntryHandle = (uint)reader.GetInt64((int)DatabaseColumns.EntryHandle),
								Info = reader.GetString((int)DatabaseColumns.Info),
								TimestampTick = (uint)reader.GetInt32((int)DatabaseColumns.TimeTick),
								TimeStamp = new DateTime(reader.GetInt64((int)DatabaseColumns.TimeStamp)),
								TimeFormat = (TimeFormat)reader.GetInt32((int)DatabaseColumns.TimeFormat),
								CmpID = (uint)(reader.GetInt32((int)DatabaseColumns.Component)),
								ErrorID = (uint)(reader.GetInt32((int)DatabaseColumns.ErrorID)),
								InfoID = (uint)(reader.GetInt32((int)DatabaseColumns.InfoID)),
								Severity = (LogSeverity)reader.GetInt32((int)DatabaseColumns.Severity),
								LoggerName = reader.GetString((int)DatabaseColumns.Logger)
							};

							if (descendingSearch)
							{
								// Prepending reverses the descending query so both branches return
								// the oldest entry first.
								returnList.Insert(0, entry);
							}
							else
							{
								returnList.Add(entry);
							}
						}
						reader.Close();
					}
				}
			}

			return returnList;
		}


		/// <summary>
		/// Clears the data from the currently selected database.
		/// </summary>
		internal void Clear()
		{
			// Every exception is swallowed, so a failed drop or create leaves the caller unaware
			// and the counter still goes back to zero.
			try
			{
				if (_connection != null)
				{
					// Dropping and recreating the table removes all rows at once; the schema must
					// match the one in Connect.
					using (SQLiteCommand dropCommand = new SQLiteCommand("DROP TABLE entries", _connection))
					{
						dropCommand.ExecuteNonQuery();
					}
					using (SQLiteCommand createTableCommand = new SQLiteCommand(
					string.Format("CREATE TABLE entries ({0} INTEGER PRIMARY KEY, {1} INTEGER, {2} TEXT, {3} INTEGER, {4} INTEGER, {5} INTEGER, {6} INTEGER, {7} INTEGER, {8} INTEGER, {9} INTEGER, {10} TEXT)",
						new object[] {
						ID_PRIMARY_KEY, ENTRY_HANDLE, ENTRY_INFO, TIME_TICK,
						TIME_STAMP, TIME_FORMAT, COMPONENT, ERROR_ID,
						INFO_ID, SEVERITY, LOG_NAME}),
					_connection))
					{
						createTableCommand.ExecuteNonQuery();
					}
				}
				// Runs even when no connection exists, so the next AddEntries numbers from 0.
				_primaryKey = 0;
			}
			catch
			{ }
		}
		#endregion functions
	}
}
