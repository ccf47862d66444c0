#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Service to interface with a device's logger, or more generally, log data, connected via a specific communication channel.
	/// </summary>
	public class LogPageService
	{
		#region fields

		/// <summary>
		/// Owner token passed to both SharedConnect and SharedDisconnect on the device; both calls
		/// use this one instance.
		/// </summary>
		readonly object _connectionObject = new object();

		readonly LoggerServiceDatabase _database = new LoggerServiceDatabase();

		/// <summary>
		/// Empty until StartLogging or ChangeActiveLogger runs. BeginGetLogEntries reads the first
		/// element, so one of them must come before any fetch.
		/// </summary>
		IList<LoggerInfo> _activeLoggers = new LList<LoggerInfo>();

		IOnlineDevice3 _online;

		Timer _timer;

		/// <summary>
		/// Page size for database paging and for the consistency check below. It stays 1 until
		/// Initialize sets it.
		/// </summary>
		int _maxEntries = 1;

		/// <summary>
		/// Stays true from the start of a device request until EndGetNewLogEntries finishes, so the
		/// one-second timer cannot start a second request while one is pending.
		/// </summary>
		bool _isGettingEntries;

		bool _supportLegacyLoggers;

		#endregion

		#region constructor

		/// <summary>
		/// Constructor of class LogPageService.
		/// </summary>
		/// <remarks convention="justification">
		/// It is needed to be public.
		/// </remarks>
		public LogPageService() { }

		#endregion

		#region properties
		/// <summary>
		/// Retrieves or sets a collection of registered components.
		/// </summary>
		public IDictionary<uint, ComponentInfo> Components { get; private set; } = new LDictionary<uint, ComponentInfo>();

		/// <summary>
		/// Contains the configured logger instances.
		/// </summary>
		public IList<LoggerInfo> LoggerNames { get; private set; } = new LList<LoggerInfo>();

		/// <summary>
		/// Indicates the <see cref="LogPageService"/>'s current state.
		/// </summary>
		public ModelState State { get; private set; }

		/// <summary>
		/// Retrieves the most recent log entry.
		/// </summary>
		public ILoggerEntryInternal NewestEntry { get; set; } = new DBLogEntry();

		#endregion

		#region functions
		/// <summary>
		/// Initializes the <see cref="LogPageService"/> instance with the necessary data to communicate/use the device logger.
		/// </summary>
		/// <param name="online">Online instance required for communication with a device.</param>
		/// <param name="maxEntries">Maximum number of log entries handled with each communication.</param>
		public void Initialize(IOnlineDevice3 online, int maxEntries)
		{
			// Must be called before any other member. Without it every device call returns early
			// because _online is null.
			_online = online;
			_maxEntries = maxEntries;
			// Devices implementing IOnlineDevice12 get no fallback to the older entry request.
			_supportLegacyLoggers = AreLegacyLoggersSupported(online);
		}

		/// <summary>
		/// Retrieves a list of all log entries matching the paramters passed.
		/// <para>In case the resulting list would exceed the maximum value, only the most recent elements are returned.</para>
		/// <para>By passing <paramref name="travelIntoPast"/> the context of the list requested can be switched to the older entries in the database or the newer entries available.</para>
		/// </summary>
		/// <param name="lastStartID">Reference point in the database providing the context for retrieval.
		/// It should equal the returned smallest entry ID of a call to this function, providing access to one more recent.
		/// Or equal the returned highest entry ID, providing access to one less recent start.</param>
		/// <param name="travelIntoPast">In case of <see langword="true"/> the result list will contain less recent entries,
		/// in case of <see langword="false"/> the result list will contain more recent entries.</param>
		/// <param name="info">Contains additional information regarding the entries available.</param>
		/// <returns>A list including a maximum of n most recent log entries given the current history's size. Size is chosen by settings.</returns>
		public IList<ILoggerEntryInternal> GetLoggerEntries(long lastStartID, bool travelIntoPast, out LogServiceUpdateInformation info)
		{
			IList<ILoggerEntryInternal> returnList;
			long nextEntryID;

			info = new LogServiceUpdateInformation();

			// Zero or negative means there is no reference point yet, so paging starts from the
			// first stored key.
			if (lastStartID <= 0)
			{
				nextEntryID = 0;
			}
			else if (travelIntoPast)
			{
				// Step back one page, clamped at key 0. Example: a page starting at 250 with 100
				// per page gives 150, which returns keys 150 to 249.
				nextEntryID = Math.Max(lastStartID - _maxEntries, 0);
			}
			else if (lastStartID == long.MaxValue)
			{
				// long.MaxValue asks GetEntries for the newest page. It is handled here so that
				// adding 1 cannot overflow.
				nextEntryID = long.MaxValue;
			}
			else
			{
				// Continue after the given key; for example, a newest shown key of 249 gives 250.
				nextEntryID = lastStartID + 1;
			}

			// Returns null, not an empty list, when no rows match.
			returnList = _database.GetEntries(_maxEntries, nextEntryID);

			// Return information
			if (returnList != null && returnList.Count > 0)
			{

				info.EntryUpdates = LogServiceEntryUpdates.EntriesAvailable;

				info.OldestID = returnList[0].ID;
				info.NewestID = returnList[returnList.Count - 1].ID;

				// Keys start at 0, so a first key above 0 means older rows exist.
				if (returnList[0].ID > 0)
				{
					info.EntryUpdates |= LogServiceEntryUpdates.OlderEntriesAvailable;
				}
				// NewestEntry.ID is the key of the last row written, so a page ending below it has
				// newer rows after it.
				if (returnList[returnList.Count - 1].ID < NewestEntry.ID)
				{
					info.EntryUpdates |= LogServiceEntryUpdates.NewerEntriesAvailable;
				}
			}

			// Keys are assigned without gaps, so a page touching neither end spans exactly
			// _maxEntries keys.
			if (info.NewestID != NewestEntry.ID && info.OldestID != 0)
			{
				System.Diagnostics.Debug.Assert(info.NewestID - info.OldestID == _maxEntries - 1);
			}


			return returnList;
		}

		/// <summary>
		/// Triggers event signaling that there are updates available to be received from the database.
		/// </summary>
		public event EventHandler ContentUpdated;

		/// <summary>
		/// Raises the <see cref="ContentUpdated"/> event.
		/// </summary>
		/// <param name="e"><see cref="LogServiceEventArgs"/> containing necessary information on the non empty new entries.</param>
		public void OnContentUpdated(LogServiceEventArgs e)
		{
			ContentUpdated?.Invoke(this, e);
		}
		#endregion

		#region Logger handling

		/// <summary>
		/// Retrieves the loggers' names available on the device.
		/// </summary>
		/// <returns>List of names.</returns>
		public IList<LoggerInfo> ReadLoggerNames()
		{
			IList<LoggerInfo> returnList = new LList<LoggerInfo>();
			// Without Initialize the result is an empty list and no device traffic occurs.
			if (!HasValidInitializedOnlinedevice()) return returnList;

			try
			{
				// The finally block restores Idle and disconnects even if the request throws.
				SharedConnect();
				State = ModelState.GetLoggers;

				ILoggerServiceHandler handler = _online.CreateLoggerServiceHandler();
				// The handler travels as the async state, so EndGetLoggerNames is called on the
				// same instance that began the request.
				IAsyncResult resultLoggerName = handler.BeginGetLoggerNames(null, handler);
				// Blocks the caller but pumps Windows messages so the UI keeps responding while
				// waiting.
				while (!resultLoggerName.IsCompleted)
				{
					System.Windows.Forms.Application.DoEvents();
				}
				string[] actualNames = ((ILoggerServiceHandler)resultLoggerName.AsyncState).EndGetLoggerNames(
					resultLoggerName);
				foreach (string name in actualNames)
				{
					// The same device name fills both LoggerInfo arguments.
					returnList.Add(new LoggerInfo(name, name));
				}
			}
			finally
			{
				State = ModelState.Idle;
				SharedDisconnect();
			}

			return returnList;
		}


		/// <summary>
		/// Retrieves the names of the components specified.
		/// </summary>
		/// <param name="componentIDs">ID of components to receive name for.</param>
		/// <returns>Dictionary with IDs as key and corresponding component names as value.</returns>
		public IDictionary<uint, ComponentInfo> ReadComponents(IList<uint> componentIDs)
		{
			IDictionary<uint, ComponentInfo> returnDictionary = new LDictionary<uint, ComponentInfo>();
			// Unlike ReadLoggerNames, no shared connection is opened here; the connection is used
			// as it stands.
			if (!HasValidInitializedOnlinedevice()) return returnDictionary;

			try
			{
				State = ModelState.GetComponents;

				ILoggerServiceHandler handler = _online.CreateLoggerServiceHandler();
				IAsyncResult resultCmpName = handler.BeginGetComponentName(null, handler, componentIDs.ToArray());
				while (!resultCmpName.IsCompleted)
				{
					System.Windows.Forms.Application.DoEvents();
				}
				foreach (System.Collections.DictionaryEntry nameEntry in handler.EndGetComponentName(
					resultCmpName))
				{
					ComponentInfo info = new ComponentInfo((uint)nameEntry.Key)
					{
						Name = (string)nameEntry.Value
					};
					// Indexer assignment, so a key returned twice keeps the last name.
					returnDictionary[(uint)nameEntry.Key] = info;
				}
			}
			finally
			{
				State = ModelState.Idle;
			}

			return returnDictionary;
		}

		/// <summary>
		/// Gets all log entries available from the device's log.
		/// </summary>
		public void BeginGetLogEntries()
		{
			// Returns without error while a request is pending, while State is not Idle, or when
			// Initialize was not called. The timer simply tries again on its next tick.
			if (State != ModelState.Idle || _isGettingEntries || !HasValidInitializedOnlinedevice()) return;

			try
			{
				_isGettingEntries = true;
				// State returns to Idle in the finally block as soon as the request is started.
				// After that, only _isGettingEntries keeps out a second request until the callback
				// runs.
				State = ModelState.GetMessages;

				IAsyncResult resultOfGetLoggerEntries;
				ILoggerServiceHandler handler = _online.CreateLoggerServiceHandler();
				if (handler is ILoggerServiceHandler2 handler2)
				{
					// The newer handler resumes after the newest stored entry's handle and tick.
					// Only the first active logger is queried.
					resultOfGetLoggerEntries = handler2.BeginGetLoggerEntries(EndGetNewLogEntries, handler, NewestEntry.EntryHandle, NewestEntry.TimestampTick, _activeLoggers[0].VisibleName);
				}
				else if (_supportLegacyLoggers)
				{
					// Legacy handlers get no timestamp; an empty DateTime is passed instead.
					resultOfGetLoggerEntries = handler.BeginGetLoggerEntries(EndGetNewLogEntries, handler,
						NewestEntry.EntryHandle, new DateTime(),
						_activeLoggers[0].VisibleName);
				}
				else
				{
					// Reached only for IOnlineDevice12 devices whose handler lacks
					// ILoggerServiceHandler2.
					throw new InvalidOperationException("Outdated logger service handler detected! Does not implement 'ILoggerServiceHandler2'");
				}

				// Executes the callback synchronously if the operation completes synchronously
				if (resultOfGetLoggerEntries.CompletedSynchronously)
				{
					EndGetNewLogEntries(resultOfGetLoggerEntries);
				}
			}
			catch
			{
				_isGettingEntries = false;
				throw;
			}
			finally
			{
				State = ModelState.Idle;
			}
		}

		/// <summary>
		/// Retrieves all the entries available from the device's log.
		/// <para>After communication is finished the received entries are stored and listeners are notified.</para>
		/// </summary>
		/// <param name="asyncResult"><see cref="ILoggerServiceHandler"/> for communication the entries.</param>
		private void EndGetNewLogEntries(IAsyncResult asyncResult)
		{
			try
			{
				ILoggerEntries[] loggerEntries =
				(asyncResult.AsyncState as ILoggerServiceHandler).EndGetLoggerEntries(asyncResult);

				// An empty reply leaves NewestEntry unchanged, so the next request resumes from
				// the same point.
				if (loggerEntries == null || loggerEntries.Length == 0) return;

				// Write entries into database and read back last entry written
				NewestEntry = _database.AddEntries(loggerEntries);

				System.Diagnostics.Debug.WriteLine("[LogPage] Received " + loggerEntries.Length.ToString() + " entries, newest ID: " + NewestEntry.InfoID.ToString() + ", newest database ID: " + NewestEntry.ID.ToString());

				// OldestID 0 and NewestID set to the last key give listeners the full key range
				// now stored.
				LogServiceUpdateInformation info = new LogServiceUpdateInformation
				{
					EntryUpdates = LogServiceEntryUpdates.BrandNewEntries,
					OldestID = 0,
					NewestID = NewestEntry.ID
				};

				// Update component names 
				IList<uint> requestedCmpNames = new LList<uint>();
				// Collects each component ID once, so each name is requested only a single time
				// per batch.
				for (int i = 0; i < loggerEntries.Length; i++)
				{
					if (!requestedCmpNames.Contains(loggerEntries[i].CmpID))
					{
						requestedCmpNames.Add(loggerEntries[i].CmpID);
					}
				}
				IDictionary<uint, ComponentInfo> resolvedCmpNames = ReadComponents(requestedCmpNames);
				foreach (KeyValuePair<uint, ComponentInfo> cmpEntry in resolvedCmpNames)
				{
					// Names already known are kept. NewComponents is set only when at least one ID
					// is new.
					if (!Components.ContainsKey(cmpEntry.Key))
					{
						Components[cmpEntry.Key] = cmpEntry.Value;
						info.EntryUpdates |= LogServiceEntryUpdates.NewComponents;
					}
				}

				LogServiceEventArgs e = new LogServiceEventArgs(info);
				OnContentUpdated(e);
			}
			finally
			{
				// Runs even when the reply was empty or failed, which releases the guard set in
				// BeginGetLogEntries.
				State = ModelState.Idle;
				_isGettingEntries = false;
			}
		}
		#endregion Logger handling

		#region Online handling

		/// <summary>
		/// Demands the start of current <see cref="LogPageService"/>'s activity.
		/// </summary>
		/// <param name="activeLoggers">Collection of requested loggers to be logged into the database.</param>
		/// <param name="storageLocation">Data source location to be used by the database.</param>
		public void StartLogging(IList<LoggerInfo> activeLoggers, string storageLocation)
		{
			// An empty list is rejected as well, because fetching reads the first logger.
			if (activeLoggers == null || activeLoggers.Count == 0)
			{
				throw new ArgumentNullException(nameof(activeLoggers), "Logger infos must no be null, expecting at least one entry!");
			}
			_activeLoggers = activeLoggers;


			try
			{
				State = ModelState.Connecting;
				// The database opens first. FailIfMissing makes it throw for a missing file before
				// any device connection is made.
				_database.Connect(storageLocation);
				SharedConnect();
				// Must be Idle here, otherwise BeginGetLogEntries returns at once without
				// fetching.
				State = ModelState.Idle;

				// Reset so the first request starts from handle 0 rather than from a previous
				// session's position.
				NewestEntry = new DBLogEntry();

				Components.Clear();

				_isGettingEntries = false;

				BeginGetLogEntries();

				// Any earlier timer is stopped and disposed, so two timers never tick at once.
				if (_timer != null)
				{
					_timer.Stop();
					_timer.Dispose();
				}
				// A Windows Forms timer raises Tick on the UI thread, so fetches run on the same
				// thread as the dialog.
				_timer = new Timer
				{
					Interval = 1000 // 1s
				};
				_timer.Tick += _timer_Tick;
				_timer.Start();

			}
			finally
			{
				State = ModelState.Idle;
			}

		}

		/// <summary>
		/// Demands the stop of current <see cref="LogPageService"/>'s activity.
		/// </summary>
		public void StopLogging()
		{
			if (_timer != null)
			{
				_timer.Stop();
				_timer.Dispose();
			}
			// Clearing the guard lets a later StartLogging fetch immediately.
			_isGettingEntries = false;

			// Disconnect also resets the key counter, so a new session numbers its rows from 0.
			_database.Disconnect();
			SharedDisconnect();
		}

		/// <summary>
		/// Demands to change the logger list being tracked.
		/// All entries will be cleared from the database before the new loggers are written into it.
		/// </summary>
		/// <param name="activeLoggers">New list of loggers to track.</param>
		public void ChangeActiveLogger(IList<LoggerInfo> activeLoggers)
		{
			if (activeLoggers == null || activeLoggers.Count == 0)
			{
				throw new ArgumentNullException(nameof(activeLoggers), "Logger infos must no be null, expecting at least one entry!");
			}

			// Polling pauses while the table is dropped and rebuilt, then resumes after the
			// initial fetch.
			_timer?.Stop();

			_activeLoggers = activeLoggers;

			Components.Clear();

			// Drops and recreates the table and restarts keys at 0. NewestEntry is reset below to
			// match.
			_database.Clear();
			// Forced to Idle so the following fetch is not skipped.
			State = ModelState.Idle;

			NewestEntry = new DBLogEntry();
			_isGettingEntries = false;

			BeginGetLogEntries(); //initial response
			_timer?.Start();
		}

		#endregion

		#region Misc

		/// <summary>
		/// Fires log getter routine whenever it is time to.
		/// </summary>
		/// <param name="sender">Timed object reference.</param>
		/// <param name="e"><see cref="EventArgs"/> instance containing the event data.</param>
		void _timer_Tick(object sender, EventArgs e)
		{
			try
			{
				BeginGetLogEntries();
			}
			catch (ObjectDisposedException)
			{
				// This can happen as BeginGetLogEntries() is invoked by timer which can happen after the dialog is closed (while loading # of log entries from device)
			}
			catch (Exception ex)
			{
				System.Diagnostics.Debug.WriteLine("[LogPage] Getting log entries failed: " + ex.Message);
			}
		}

		/// <summary>
		/// Basic connect using PLC log connection object.
		/// </summary>
		void SharedConnect()
		{
			// Connects only when the device is not already connected; otherwise the existing
			// connection is reused.
			if (HasValidInitializedOnlinedevice() && !_online.IsConnected)
			{
				_online.SharedConnect(_connectionObject);
			}
		}

		/// <summary>
		/// Basic disconnect using PLC log connection object.
		/// </summary>
		void SharedDisconnect()
		{
			if (HasValidInitializedOnlinedevice() && _online.IsConnected)
			{
				try
				{
					// Errors are ignored so that finally blocks and StopLogging always complete.
					_online.SharedDisconnect(_connectionObject);
				}
				catch { }
			}
		}

		bool AreLegacyLoggersSupported(IOnlineDevice3 online)
		{
			// A device implementing IOnlineDevice12 counts as not supporting legacy loggers.
			return !(online is IOnlineDevice12);
		}

		bool HasValidInitializedOnlinedevice()
		{
			// Only checks that Initialize supplied a device. Connection state is checked
			// separately.
			return _online != null;
		}
		#endregion
	}
}
