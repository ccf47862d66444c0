/*
 * Reads logger data from an online device through three requests of service group 5: log entries,
 * logger names and component names. Each Begin method builds a LoggerServiceAsyncHandler, sends a
 * tagged request with BeginExecuteService and passes the handler as state. The matching callback
 * parses the reply and, while the device asks for more, sends the next request itself, so one
 * operation can span several round trips. Results collect in the handler and in handler-level
 * fields across those trips. Completion sets the handler's event; the End method waits on it,
 * disposes the handler and returns or rethrows what the callback stored.
 */
using System;
using System.Collections;
using System.Text;
using System.Threading;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region class LoggerServiceHandler
	public class LoggerServiceHandler: ILoggerServiceHandler2
	{
		#region class LoggerServiceAsync Handler
		/// <summary>
		/// Async result shared by all three operations, carrying paging state between requests. It
		/// reports completed-synchronously until a Begin method returns with the event still unset;
		/// after that, Complete also runs the caller's callback.
		/// </summary>
		public class LoggerServiceAsyncHandler : IAsyncResult
		{
			bool _bCompletedSynchronously = true;
			bool _bEntriesRemaining = true;
			Exception _ex;
			Hashtable _htCmp;
			uint _ulHandle;
			uint _uiTimeStamp;
			string _stLoggerName;
			object _state;

			AsyncCallback _callback;
			internal LoggerEntries[] _leContainer;
			internal string[] loggerNames;

			ManualResetEvent _waitHandle;

			public LoggerServiceAsyncHandler( AsyncCallback callback, object state )
			{
				_callback = callback;
				_state = state;
				_waitHandle = new ManualResetEvent( false );
			}

			/// <summary>
			/// Starts true; each callback decides from the reply whether another page must be
			/// requested.
			/// </summary>
			public bool Remaining
			{
				get { return _bEntriesRemaining; }
				set { _bEntriesRemaining = value; }
			}

			public Hashtable Cmp
			{
				get { return _htCmp; }
				set { _htCmp = value; }
			}

			/// <summary>
			/// For log entries, this is the entry handle to continue from, where uint.MaxValue
			/// means no handle tag is sent. For component names, it is the index into the ID array
			/// where the next page starts.
			/// </summary>
			public uint Handle
			{
				get { return _ulHandle; }
				set { _ulHandle = value; }
			}

			public uint TimeStamp
			{
				get { return _uiTimeStamp; }
				set { _uiTimeStamp = value; }
			}

			public string LoggerName
			{
				get { return _stLoggerName; }
				set { _stLoggerName = value; }
			}
			
			public void ResetCompletedSynchronously()
			{
				_bCompletedSynchronously = false;
			}

			/// <summary>
			/// Sets the event first, so a waiting End call can proceed. The callback is skipped
			/// while the flag is still true, because the Begin caller then receives the finished
			/// result directly. Exceptions from the callback are swallowed.
			/// </summary>
			public void Complete()
			{
				try
				{
					_waitHandle.Set();
					if ( _callback != null && _bCompletedSynchronously == false )
						_callback( this );
				}
				catch { }
			}

			public Exception Exception
			{
				get { return _ex; }
				set { _ex = value; }
			}

			/// <summary>
			/// Once the handle is null, Validate throws, so a second End call on the same result
			/// fails.
			/// </summary>
			public void Dispose()
			{
				if ( _waitHandle != null )
				{
					_waitHandle.Close();
					_waitHandle = null;
					_state = null;
					_callback = null;
				}
			}

			public void Validate()
			{
				if( _waitHandle == null )
					throw new InvalidOperationException();
			}

			#region IAsyncResult Members

			public object AsyncState { get { return _state; } }
			public bool CompletedSynchronously { get { return _bCompletedSynchronously; } }
			public ManualResetEvent AsyncWaitHandle { get { return _waitHandle; } }
			WaitHandle IAsyncResult.AsyncWaitHandle { get { return AsyncWaitHandle; } }
			/// <summary>
			/// Polls the event with a zero timeout, so it never blocks.
			/// </summary>
			public bool IsCompleted { get { return _waitHandle.WaitOne( 0, false); } }

			#endregion	
		}
		#endregion

		#region private members

		private uint[] _nCmpIDs;
		/// <summary>
		/// Readonly and initialised true; EndIsReached reports it.
		/// </summary>
		private readonly bool _bEndIsReached = true;
		readonly IOnlineDevice3 _onlineDevice;
		/// <summary>
		/// Collects each entry parsed by CBGetLoggerEntries across pages; the result array is
		/// copied from it when the device reports Cancelled.
		/// </summary>
		readonly Utilities.LList<LoggerEntries> _tempdir;
		/// <summary>
		/// Logger names gathered over all pages of one names request; cleared at the start of
		/// BeginGetLoggerNames.
		/// </summary>
		readonly Utilities.LList<string> _alLoggerNames;

		#endregion

		#region private members
		/// <summary>
		/// Stays at its default unless the constructor obtains a scope from the customizer.
		/// </summary>
		private readonly LoggerEntriesCustomizations _customizations;
		#endregion

		#region	constructor
		/// <summary>
		/// Customizations are looked up only when a customizer is registered and the device is an
		/// IOnlineDevice11 that is connected. All three version outputs go into one discarded
		/// variable. Any failure is swallowed, leaving the default.
		/// </summary>
		public LoggerServiceHandler( IOnlineDevice3 device )
		{
			_alLoggerNames = new Utilities.LList<string>();
			_onlineDevice = device;
			_tempdir = new Utilities.LList<LoggerEntries>();
			if( APEnvironment.LoggerEntriesCustomizerOrNull != null )
			{
				try
				{
					IOnlineDevice11 dev = _onlineDevice as IOnlineDevice11;
					if( dev != null && _onlineDevice.IsConnected )
					{
						string ver;
						var ident = dev.GetTargetIdent( out ver, out ver, out ver );
						if( ident != null )
							_customizations = APEnvironment.LoggerEntriesCustomizerOrNull.GetScope( ident );
					}
				}
				catch
				{
				}
			}
		}
		#endregion

		#region ILoggerServiceHandler Members
		public bool EndIsReached
		{
			get { return _bEndIsReached; }
		}

		//oldInterfaceGetLoggerEntry
		public IAsyncResult BeginGetLoggerEntries( AsyncCallback callback, object state, uint unHandle, DateTime timeStamp, string loggerName )
		{
			// Converts to whole seconds since the epoch, truncated to uint; one hour after the
			// epoch gives 3600. MinValue stays 0.
			uint UILoggerTimeStamp = 0;
			if( timeStamp != DateTime.MinValue )
				UILoggerTimeStamp = (uint) timeStamp.Subtract( new DateTime( 1970, 1, 1, 0, 0, 0 )).TotalSeconds;
			// Handle 0 with no timestamp means read from the start; uint.MaxValue makes
			// GetNextEntries omit the handle tag.
			if( unHandle == 0 && timeStamp == DateTime.MinValue )
				unHandle =	System.UInt32.MaxValue;
			return BeginGetLoggerEntries( callback, state, unHandle, UILoggerTimeStamp, loggerName );
		}

		/// <summary>
		/// Runs once per reply page. Each non-data tag 130 holds one entry as sub-tags, while a
		/// top-level data tag carries an error code instead. Code 21 ends the whole operation, code
		/// 14 records an overflow marker entry, and any other code fails. If the page ends without
		/// 21, the next page is requested starting at the last entry's handle.
		/// </summary>
		private void CBGetLoggerEntries( IAsyncResult result )
		{
			 LoggerServiceAsyncHandler uleAsyncResult = result.AsyncState as LoggerServiceAsyncHandler;
			LoggerEntries entry = new LoggerEntries();
			try
			{
				foreach( IServiceTagReader reader in _onlineDevice.EndExecuteService( result ))
				{
					entry = new LoggerEntries();
					if( reader.IsDataTag == false )
					{
						if( reader.TagId == 130 ) //new request 130: with error 14: logging buffer overflow; log messages dismissed
						{
							foreach( IServiceTagReader subReader in reader )
							{
								switch( subReader.TagId )
								{
									case 1:		//UI		LogEntryHandle
										entry.EntryHandle = subReader.ReadUInt();
										break;
									case 2:		//UI		TimeStampSec			in seconds since Jan 1, 1970 Prog-Directive (new)
										entry.SetTimeStamp( subReader.ReadUInt(), TimeFormat.TimeFormatSeconds1970 );
										break;
									case 6:		//UI		TimeStampSec_31 			in seconds since the system start 31Bit Prog-Directive (new)
										entry.SetTimeStamp( subReader.ReadUInt(), TimeFormat.TimeFormatSeconds31 );
										break;
									case 7:		//UI		TimeStampHiRes_63 			high resolution time in system ticks 63 Bit Prog-Directive (new)
										entry.SetTimeStamp( subReader.ReadULong(), TimeFormat.TimeFormat63 );
										break;
									case 8:		//UI		TimeStampHiRes_31 			high resolution time in system ticks 31 Bit Prog-Directive (new)
										entry.SetTimeStamp( subReader.ReadUInt(), TimeFormat.TimeFormat31 );
										break;
									case 9:		//UI		TimeStampMs_63 			Milliseconds since 1.1.1970 (new)
										entry.SetTimeStamp( subReader.ReadULong(), TimeFormat.TimeFormatMilliseconds1970 ); 
										break;
									case 3:		//UI		CmpID
										entry.CmpID = subReader.ReadUInt();
										// This block holds four consecutive uints read in this
										// order; the severity passes through SetSeverity's
										// low-word mask.
										entry.SetSeverity( subReader.ReadUInt());	//UI		Severity
										entry.ErrorID = subReader.ReadUInt();		//UI		ErrorID
										entry.InfoID = subReader.ReadUInt();		//UI		InfoID				
										break;
									case 4:		//STR   LogEntryInfo
										{
											string info = subReader.ReadString( Encoding.ASCII );
											entry.Info = info;
										}
										break;
									// Cancelled inside an entry ends the operation at once; this
									// entry is not added, so the copied array holds only earlier
									// ones.
									case 21:	//ERR		Cancelled   want no more entries (LogEntryHandle<CmpLogger.uiFirstHandle) Cancelled (0x0015)
										uleAsyncResult.Remaining = false;
										uleAsyncResult._leContainer = new LoggerEntries[_tempdir.Count];
										_tempdir.CopyTo( uleAsyncResult._leContainer );
										uleAsyncResult.Complete();
										return;
									case 5: // Role (deprecated)
										break;
									default:
										break;
								}
								subReader.ReadBytes();
							}
							// HandleLoggerEntry
							foreach( ILoggerEntriesHandler eh in APEnvironment.LoggerEntriesHandlerList )
								if( eh.HandleLoggerEntry( entry ) )
									break;
							// customizations
							if( _customizations.HasFlag( LoggerEntriesCustomizations.LogInfoCustomization ) )
							{
								// Replaces the entry text only when the customizer returns a
								// non-empty string. Before this, the handlers in
								// LoggerEntriesHandlerList were offered the entry, and the first
								// one returning true stopped the rest.
								string str = APEnvironment.LoggerEntriesCustomizerOrNull.GetLogInfoCustomization( entry.Info );
								if( !string.IsNullOrEmpty( str ) )
									entry.Info = str;
							}
							// Entries are kept in reply order across pages.
							_tempdir.Add( entry );
						}
					}
					else //error or last entry reached
					{
						// The error code goes into the fresh entry, which doubles as the overflow
						// marker below.
						entry.ErrorID = (uint) reader.ReadShort();
						if( entry.ErrorID == 21 ) 	//@Service.Cancelled: no more Entries
						{
							uleAsyncResult.Remaining = false;
							uleAsyncResult._leContainer = new LoggerEntries[_tempdir.Count];
							_tempdir.CopyTo( uleAsyncResult._leContainer );
							uleAsyncResult.Complete();
							return;
						}
						else if( entry.ErrorID == 14 ) // Logging buffer overflow, Log messages dismissed
						{
							// SetSeverity(0xFFFFFFFF) skips the mask and yields LoggingError. If
							// this marker is the last tag of the page, its handle becomes Handle,
							// so the next request omits the handle tag.
							entry.EntryHandle =  0xFFFFFFFF;
							entry.SetSeverity(0xFFFFFFFF);
							entry.Info = "LOGGING BUFFER OVERFLOW; LOG MESSAGES DISMISSED";
							_tempdir.Add( entry );
						}
						else //another error
						{
							uleAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"CommunicationError"));
							uleAsyncResult.Complete();
							return;
						}
					}
				}
				// Remaining is still true on every path that reaches here, so a page without
				// Cancelled always leads to another request.
				if( uleAsyncResult.Remaining )
				{
					// entry is the object created for the last top-level tag of this page.
					uleAsyncResult.Handle = entry.EntryHandle;
					GetNextEntries( uleAsyncResult );
				}
				else
					uleAsyncResult.Complete();
			}
			catch( Exception exc )
			{
				uleAsyncResult.Exception = exc;
				uleAsyncResult.Complete();
			}
		}

		/// <summary>
		/// Builds the get-entries request: the logger name as tag 1 padded with fill byte 0, the
		/// optional handle as tag 2, and the timestamp as tag 3, which is sent even when 0. A reply
		/// that completed synchronously is parsed here directly.
		/// </summary>
		private void GetNextEntries( LoggerServiceAsyncHandler uleAsyncResult )
		{
			ITaggedServiceWriter tsw;
			IAsyncResult result =null;
			try
			{
				tsw = _onlineDevice.CreateService( 5L, 1 );	//logger service group, get log entries

				IDataNodeWriter dataWriter;
				dataWriter = tsw.AddDataTag( 1, ContentAlignment.Align40 ); 	//UI		TagID for Loggername
				dataWriter.Write( uleAsyncResult.LoggerName, Encoding.ASCII ); 	//STR		Name of the Logger
				dataWriter.AlignWithFillByte( 0 );
				if( uleAsyncResult.Handle != System.UInt32.MaxValue )
					tsw.AddDataTag( 2, ContentAlignment.Align40 ).Write( uleAsyncResult.Handle );
				tsw.AddDataTag( 3, ContentAlignment.Align40 ).Write( uleAsyncResult.TimeStamp );

				result = _onlineDevice.BeginExecuteService( tsw, CBGetLoggerEntries, uleAsyncResult );
				if( result.CompletedSynchronously == true )
					CBGetLoggerEntries( result );
			}
			catch( Exception exc )
			{
				uleAsyncResult.Exception = exc;
				uleAsyncResult.Complete();
			}
		}

		/// <summary>
		/// Always throws; an entries request cannot be stopped through this handler.
		/// </summary>
		public void CancelGetLoggerEntries( IAsyncResult result )
		{
			throw new Exception( "The method or operation is not implemented." );
		}
	
		/// <summary>
		/// Blocks until the operation is signalled, then disposes the result; a stored exception is
		/// rethrown before and after the wait.
		/// </summary>
		public ILoggerEntries[] EndGetLoggerEntries( IAsyncResult result )
		{
			if( result == null )
				throw new ArgumentNullException( string.Format( "result==null" ) );

			LoggerServiceAsyncHandler handler = result as LoggerServiceAsyncHandler;
			if( handler == null )
				throw new ArgumentException( string.Format( "result" ) );

			if( handler.Exception != null )
				throw handler.Exception;

			// Throws InvalidOperationException when an earlier End call already disposed this
			// handler.
			handler.Validate();

			handler.AsyncWaitHandle.WaitOne();
			handler.Dispose();
			if( handler.Exception != null )
				throw handler.Exception;
			// Set only on the Cancelled (21) paths of CBGetLoggerEntries; the other completions
			// store an exception.
			return handler._leContainer;
		}

		/// <summary>
		/// The names request carries no data tags. If the reply has not completed the handler by
		/// the time the request is sent, the synchronous flag is cleared so that Complete will
		/// invoke the callback.
		/// </summary>
		public IAsyncResult BeginGetLoggerNames( AsyncCallback callback, object state )
		{
			LoggerServiceAsyncHandler uleAsyncResult = new LoggerServiceAsyncHandler( callback, state );
			ITaggedServiceWriter tsw;
			IAsyncResult result =null;
			try
			{
				tsw = _onlineDevice.CreateService( 5L, 3 );	//logger service group, get logger names
				//nix addon
				_alLoggerNames.Clear();
				result = _onlineDevice.BeginExecuteService( tsw, CBGetLoggerNames, uleAsyncResult );
				if( result.CompletedSynchronously == true )
					CBGetLoggerNames( result );
			}
			catch( Exception exc )
			{
				uleAsyncResult.Exception = exc;
				uleAsyncResult.Complete();
			}
			if( uleAsyncResult.IsCompleted == false )
				uleAsyncResult.ResetCompletedSynchronously();
			return uleAsyncResult;
		}
		
		/// <summary>
		/// Remaining is cleared first and set again only by tag 27, which asks for another page;
		/// the names from each page are appended to _alLoggerNames. A top-level non-data tag
		/// completes the operation without filling loggerNames, so EndGetLoggerNames then returns
		/// null.
		/// </summary>
		private void CBGetLoggerNames( IAsyncResult result )
		{
			LoggerServiceAsyncHandler lsah = result.AsyncState as LoggerServiceAsyncHandler;
			lsah.Remaining = false;
			try
			{
				foreach( IServiceTagReader reader in _onlineDevice.EndExecuteService( result ))
				{
					if( reader.IsDataTag )
					{
						switch( reader.TagId )
						{
							case 1: //LoggerName
							{
								_alLoggerNames.Add( reader.ReadString( Encoding.ASCII ));
								break;
							}
							case 27: //ResponseNextDataSet
								lsah.Remaining = true;
								break;
						}
					}
					else //error or last entry reached
					{
						lsah.Complete();
						return;
					}
				}
				if( lsah.Remaining )	// we did not receive an Error or ResponseNextDataSet
				{
					// there are more data sets --> order for the next data set
					ITaggedServiceWriter tsw;
					IAsyncResult asyncResult = null;
					try
					{
						// The follow-up request is identical to the first; nothing in it
						// identifies the page.
						tsw = _onlineDevice.CreateService( 5L, 3 );	//logger service group, get logger names
						asyncResult = _onlineDevice.BeginExecuteService( tsw, CBGetLoggerNames, lsah );
						if( asyncResult.CompletedSynchronously == true )
							CBGetLoggerNames( asyncResult );
					}
					catch( Exception exc )
					{
						lsah.Exception = exc;
						lsah.Complete();
					}
				}
				else	// got all Logger Names
				{
					// Copies the accumulated names only once a page arrives that asks for no more.
					lsah.loggerNames = new string[_alLoggerNames.Count];
					_alLoggerNames.CopyTo( lsah.loggerNames );
					lsah.Complete();
				}
			}
			catch( Exception exc )
			{
				lsah.Exception = exc;
				lsah.Complete();
			}
		}

		public string[] EndGetLoggerNames( IAsyncResult result )
		{
			if( result == null )
				throw new ArgumentNullException(  string.Format( "result==null" ) );

			LoggerServiceAsyncHandler handler = result as LoggerServiceAsyncHandler;
			if( handler == null )
				throw new ArgumentException(  string.Format( "result" ) );

			if( handler.Exception != null )
				throw handler.Exception;

			handler.Validate();

			handler.AsyncWaitHandle.WaitOne();
			handler.Dispose();
			// A stored exception is checked only before the wait here.
			return handler.loggerNames;
		}

		/// <summary>
		/// The IDs are kept in _nCmpIDs, shared with CBGetCmpNames, which maps reply tags back to
		/// IDs by position. Each ID goes out as its own tag 5, and Handle starts at 0, the index of
		/// the first ID.
		/// </summary>
		public IAsyncResult BeginGetComponentName( AsyncCallback callback, object state, uint[] nCmpIDs )
		{
			LoggerServiceAsyncHandler uleAsyncResult = new LoggerServiceAsyncHandler( callback, state );
			ITaggedServiceWriter tsw;
			IAsyncResult result =null;
			_nCmpIDs = nCmpIDs;
			try
			{
				tsw = _onlineDevice.CreateService( 5L, 2 );	//logger service group, get component name

				for( int i = 0; i< _nCmpIDs.Length; i++ )
				{
					tsw.AddDataTag( 5, ContentAlignment.Align40 ).Write( nCmpIDs[i]);
				}
				
				result = _onlineDevice.BeginExecuteService( tsw, CBGetCmpNames, uleAsyncResult );
				if( result.CompletedSynchronously == true )
					CBGetCmpNames( result );
			}
			catch( Exception exc )
			{
				uleAsyncResult.Exception = exc;
				uleAsyncResult.Complete();
			}
			if( uleAsyncResult.IsCompleted == false )
				uleAsyncResult.ResetCompletedSynchronously();
			return uleAsyncResult;
		}

		/// <summary>
		/// idx starts at Handle and advances for every data tag in the reply, whatever its id, so
		/// the n-th data tag pairs with _nCmpIDs[Handle + n]. Names go into a Hashtable keyed by
		/// ID; its Add throws on a repeated ID, and that exception is caught and stored.
		/// </summary>
		private void CBGetCmpNames( IAsyncResult result )
		{
			LoggerServiceAsyncHandler uleAsyncResult = result.AsyncState as LoggerServiceAsyncHandler;
			uleAsyncResult.Remaining = false;
			if( uleAsyncResult.Cmp == null )
				uleAsyncResult.Cmp = new Hashtable();
			int idx=(int) uleAsyncResult.Handle;

			try
			{
				foreach( IServiceTagReader reader in _onlineDevice.EndExecuteService( result ))
				{
					if( reader.IsDataTag )
					{
						switch( reader.TagId )
						{
							case 5:	//CmpName
								{
								   uleAsyncResult.Cmp.Add( _nCmpIDs[idx], reader.ReadString( Encoding.ASCII ));
								   break;
								}
							case 27:
								uleAsyncResult.Remaining = true;
								break;
						}
					}
					else //error or last entry reached
					{
						uleAsyncResult.Complete();
						return;
					}
					idx++;
				}
			}
			catch( Exception exc )
			{
				uleAsyncResult.Exception = exc;
				uleAsyncResult.Complete();
			}
			
			// On tag 27, the request is resent with the IDs from idx onward, and idx is saved in
			// Handle so the next callback resumes counting there. For example, with five IDs and
			// three data tags in the page, idx is 3 and IDs 3 and 4 are resent.
			if( uleAsyncResult.Remaining )	// we did not receive an Error or ResponseNextDataSet
			{
				// there are more data sets --> order for the next data set
				ITaggedServiceWriter tsw;
				IAsyncResult asyncResult = null;
				try
				{
					tsw = _onlineDevice.CreateService( 5L, 2 );	//logger service group, get component name
					uleAsyncResult.Handle = (uint) idx;
					for( int i = idx; i < _nCmpIDs.Length; i++ )
					{
						tsw.AddDataTag( 5, ContentAlignment.Align40 ).Write( _nCmpIDs[i]);
					}
					asyncResult = _onlineDevice.BeginExecuteService( tsw, CBGetCmpNames, uleAsyncResult );
					if( asyncResult.CompletedSynchronously == true )
						CBGetCmpNames( asyncResult );

				}
				catch( Exception exc )
				{
					uleAsyncResult.Exception = exc;
					uleAsyncResult.Complete();
				}
			}
			else
				uleAsyncResult.Complete();
		}

		public Hashtable EndGetComponentName( IAsyncResult result )
		{
			if( result == null )
				throw new ArgumentNullException(  string.Format( "result==null" ) );

			LoggerServiceAsyncHandler handler = result as LoggerServiceAsyncHandler;
			if( handler == null )
				throw new ArgumentException(  string.Format( "result" ) );

			if( handler.Exception != null )
				throw handler.Exception;

			handler.Validate();

			handler.AsyncWaitHandle.WaitOne();
			handler.Dispose();
			// Maps each requested ID to the name returned for it; an ID with no reply tag is
			// absent.
			return handler.Cmp;
		}
		#endregion

		#region	private methods
		//oldInterfaceGetLoggerEntry
		public IAsyncResult BeginGetLoggerEntries( AsyncCallback callback, object state, uint uiHandle, uint uiTimeStamp, string loggerName )
		{
			LoggerServiceAsyncHandler uleAsyncResult = new LoggerServiceAsyncHandler( callback, state );
			uleAsyncResult.LoggerName = loggerName;
			if( uiHandle == 0 && uiTimeStamp == 0 )
				uleAsyncResult.Handle =	System.UInt32.MaxValue;
			else 
				uleAsyncResult.Handle = uiHandle;
			uleAsyncResult.TimeStamp = uiTimeStamp;
			try
			{
				GetNextEntries( uleAsyncResult );
			}
			catch( Exception q )
			{
				uleAsyncResult.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"GetLoggerEntriesFailed " + q.Message) );
			}
			if( uleAsyncResult.IsCompleted == false )
				uleAsyncResult.ResetCompletedSynchronously();
			return uleAsyncResult;
		}
		#endregion
	}
	#endregion
}
