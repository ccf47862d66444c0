/*
 * Serves the core logger's asynchronous requests for a safety device through Begin/End pairs.
 * Logger names are resolved once in the constructor. The name and component-name requests complete
 * inside their Begin call, and their End methods produce the answer. Log entries are read in
 * pages: GetNextEntries sends one request with the current handle, and CBSrvGetLoggerEntries
 * parses the reply into the handler's list, stores the new handle, and then either completes or
 * requests again. The nested handler carries this state across calls; End methods wait on it,
 * rethrow its exception, and dispose it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
	public class SafetyLoggerServiceHandler : ILoggerServiceHandler
	{
		private SafetyOnlineDevice _onldev;
		/// <summary>
		/// Indexed by logger ID, so slot 0 holds the device logger name and slot 1 the application
		/// logger name.
		/// </summary>
		string[] _stLoggerNames= new string[2];


		public SafetyLoggerServiceHandler(SafetyOnlineDevice onldev)
		{
			_onldev= onldev;
			_stLoggerNames[SafetyLoggerHelper.DevLoggerId]= SafetyLoggerHelper.GetDevLoggerName(_onldev);
			_stLoggerNames[SafetyLoggerHelper.AppLoggerId]= SafetyLoggerHelper.GetAppLoggerName(_onldev);
		}

		/// <summary>
		/// Serves as both the IAsyncResult handed to callers and the state shared across the paged
		/// request chain. Completion means the manual reset event is set, and IsCompleted polls
		/// that event without blocking.
		/// </summary>
		public class SafetyLoggerServiceAsyncHandler : IAsyncResult
		{
			private AsyncCallback _callback;
			private object _state;
			private System.Threading.ManualResetEvent _waitHandle;
			private System.Exception _ex;
			/// <summary>
			/// Starts true, so a request that finishes inside its Begin call does not invoke the
			/// callback. ResetCompletedSynchronously clears it once Begin returns with the request
			/// still pending.
			/// </summary>
			private bool _bCompletedSynchronously= true;
			private bool _bCancel= false;
			private DeviceService _servicecall;
			private int _iLoggerId= -1;
			private uint[] _nCmpIds;
			private DateTime _dtTimestamp;
			private List<LoggerEntry> _listLogEntries;
			private uint _ulHandle= 0;

			internal uint LoggerHandle
			{
				get
				{
					return _ulHandle;
				}
				set
				{
					_ulHandle = value;
				}
			}

			internal DateTime StartTime
			{
				get
				{
					return _dtTimestamp;
				}
				set
				{
					_dtTimestamp = value;
				}
			}

			internal List<LoggerEntry> LogEntries
			{
				get
				{
					return _listLogEntries;
				}
			}

			internal SafetyLoggerServiceAsyncHandler(AsyncCallback callback, object state)
			{
				_callback = callback;
				_state = state;
				_waitHandle = new System.Threading.ManualResetEvent(false);
				_listLogEntries= new List<LoggerEntry>();
			}

			public Exception Exception
			{
				get
				{
					return _ex;
				}
				set
				{
					_ex = value;
				}
			}

			public bool Cancel
			{
				get
				{
					return _bCancel;
				}
				set
				{
					_bCancel = value;
				}
			}

			public void CompleteAndCallCB()
			{
				try
				{
					_waitHandle.Set();
					// The event is set before the callback runs, so waiters are released even if
					// the callback throws. Callback exceptions are swallowed.
					if (_callback != null && !_bCompletedSynchronously)
					{
						_callback(this);
					}
				}
				catch
				{
				}
			}

			/// <summary>
			/// After Dispose the wait handle is null. Validate then throws, and IsCompleted or
			/// AsyncWaitHandle.WaitOne would throw too.
			/// </summary>
			public void Dispose()
			{
				if (_waitHandle != null)
				{
					_waitHandle.Close();
					_waitHandle = null;
					_state = null;
					_callback = null;
				}
			}

			public void Validate()
			{
				if (_waitHandle == null)
				{
					throw new InvalidOperationException();
				}
			}

			public void ResetCompletedSynchronously()
			{
				_bCompletedSynchronously = false;
			}

			internal DeviceService DevSrv
			{
				get
				{
					return _servicecall;
				}
				set
				{
					_servicecall = value;
				}
			}

			internal int LoggerId
			{
				get
				{
					// -1 means no ID was assigned, and the getter then reports the application
					// logger.
					if (_iLoggerId == -1)
					{
						return SafetyLoggerHelper.AppLoggerId;
					}
					return _iLoggerId;
				}
				set
				{
					_iLoggerId = value;
				}
			}

			internal uint[] GetCmpIds()
			{
				return _nCmpIds;
			}

			internal void SetCmpIDs(uint[] ids)
			{
				_nCmpIds = ids;
			}

			#region IAsyncResult Members
			public object AsyncState
			{
				get { return _state; }
			}

			public System.Threading.ManualResetEvent AsyncWaitHandle
			{
				get { return _waitHandle; }
			}

			System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
			{
				get { return AsyncWaitHandle; }
			}

			public bool CompletedSynchronously
			{
				get { return _bCompletedSynchronously; }
			}

			public bool IsCompleted
			{
				get 
                { 
					return _waitHandle.WaitOne(0, false); 
				}
			}
			#endregion
		}

		public IAsyncResult BeginGetLoggerNames(AsyncCallback callback, object state)
		{
			SafetyLoggerServiceAsyncHandler slsah= new SafetyLoggerServiceAsyncHandler(callback, state);
			// Completed before it is returned. Because CompletedSynchronously is still true, the
			// callback is not invoked. EndGetLoggerNames returns the names the constructor cached.
			slsah.CompleteAndCallCB();
			return slsah;
		}

		public string[] EndGetLoggerNames(IAsyncResult asr)
		{
			if (asr == null) throw new System.ArgumentNullException(string.Format("asr==null"));
			SafetyLoggerServiceAsyncHandler slsah = asr as SafetyLoggerServiceAsyncHandler;
			if (slsah.Exception != null) throw slsah.Exception;
			return _stLoggerNames;
		}

		public IAsyncResult BeginGetComponentName(AsyncCallback callback, object state, uint[] nCmpIDs)
		{
			SafetyLoggerServiceAsyncHandler slsah= new SafetyLoggerServiceAsyncHandler(callback, state);
			slsah.SetCmpIDs(nCmpIDs);
			slsah.CompleteAndCallCB();
			return slsah;
		}

		public System.Collections.Hashtable EndGetComponentName(IAsyncResult asr)
		{
			if (asr == null) throw new System.ArgumentNullException(string.Format("asr==null"));
			SafetyLoggerServiceAsyncHandler slsah = asr as SafetyLoggerServiceAsyncHandler;
			if (slsah.Exception != null) throw slsah.Exception;
			Hashtable hashtable = new Hashtable();

            // Names are resolved here in End rather than in Begin, and unnamed IDs get an "ID: n"
            // label. A duplicate ID in the array makes Hashtable.Add throw.
            foreach (uint nId in slsah.GetCmpIds())
            {
				string stComponent = SafetyLoggerHelper.GetSWComponent(_onldev, nId);
				if (stComponent == null || stComponent == string.Empty)
				{
					stComponent = "ID: " + nId.ToString();
				}
				hashtable.Add(nId, stComponent);
            }

			slsah.Validate();
			// Begin already set the event, so this wait returns at once before the handler is
			// disposed.
			slsah.AsyncWaitHandle.WaitOne();
			slsah.Dispose();

			return hashtable;
		}

		public IAsyncResult BeginGetLoggerEntries(AsyncCallback callback, object state, uint unHandle, DateTime timeStamp, string loggerName)
		{
			Debug.WriteLine("BeginGetLoggerEntries");

			SafetyLoggerServiceAsyncHandler slsah = new SafetyLoggerServiceAsyncHandler(callback, state);

			// A name matching neither resolved logger name falls back to the application logger.
			slsah.LoggerId = SafetyLoggerHelper.GetLoggerIdByName(_onldev, loggerName);
			if (slsah.LoggerId == -1)
			{
				slsah.LoggerId = SafetyLoggerHelper.AppLoggerId;
			}
            slsah.LoggerHandle = unHandle;
            slsah.StartTime = timeStamp;

			slsah.LogEntries.Clear();

			try
			{
				GetNextEntries(slsah);
			}
			catch (Exception exNext)
			{
				Debug.WriteLine(exNext.Message + " " + exNext.StackTrace);

				// Only authentication failures reach the caller here. GetNextEntries stores other
				// failures on the handler, and EndGetLoggerEntries rethrows them.
				if(exNext is SrtsAuthenticationFailedException) throw;
			}

			// If the chain is still pending when Begin returns, its later completion must invoke
			// the callback, so the synchronous flag is cleared.
			if(!slsah.IsCompleted) slsah.ResetCompletedSynchronously();
            return slsah;
		}

		private void GetNextEntries(SafetyLoggerServiceAsyncHandler slsah)
		{
			IAsyncResult asrServiceCall= null;
			try
			{
				slsah.DevSrv = new DeviceService(_onldev);
				slsah.DevSrv.GetLoggerEntriesRequest(slsah.LoggerHandle, slsah.LoggerId);
				// The handler is passed as async state so CBSrvGetLoggerEntries can recover it
				// from the service result.
				asrServiceCall= slsah.DevSrv.AsyncSend2(new AsyncCallback(CBSrvGetLoggerEntries), slsah);

				// A send that completed synchronously is processed here directly.
				if(asrServiceCall.CompletedSynchronously)
				{
					CBSrvGetLoggerEntries(asrServiceCall);
				}
			}
			catch (Exception ex)
			{
				Debug.WriteLine(ex.Message + " " + ex.StackTrace);

				// The failure is stored, and completion is still signalled so End does not wait
				// forever. An authentication failure is rethrown before completion is signalled.
				slsah.Exception = new Exception(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Execute GetLoggerentries Failed " + ex.Message));
				ResetCall(ref asrServiceCall);

				if(ex is SrtsAuthenticationFailedException) throw;
				slsah.CompleteAndCallCB();
			}
			if(!slsah.IsCompleted) slsah.ResetCompletedSynchronously();
		}

		
		private void CBSrvGetLoggerEntries(IAsyncResult asrServiceCall)
		{
			Debug.WriteLine("CBSrvGetLoggerEntries");

			SafetyLoggerServiceAsyncHandler slsah= asrServiceCall.AsyncState as SafetyLoggerServiceAsyncHandler;

			if (slsah.DevSrv == null)
			{
				ResetCall(ref asrServiceCall);
			}
			else
			{
				try
				{
					SosSrtsReply rep = null;
					SrtsFrameError srtsFrameError = SrtsFrameError.NO_ERROR;
					slsah.DevSrv.EndExecute(ref asrServiceCall, out rep, out srtsFrameError);
					if (rep == null || 0 != (uint)srtsFrameError)
					{
                        Debug.WriteLine("Error in reply GetLoggerEntries: " + srtsFrameError.ToString());
                        throw new SrtsCommunicationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
					}

					uint ulHandle = 0;
					// The handler's list accumulates entries across pages. The returned flag marks
					// the last page, and the returned handle is sent with the next request.
					bool bLast = slsah.DevSrv.ParseGetLogEntries(rep, slsah.LogEntries, out ulHandle);
					slsah.LoggerHandle = ulHandle;

					if (bLast)
					{
						slsah.CompleteAndCallCB();
					}
					else
					{
						// More pages remain, so another request is issued. This repeats until a
						// reply marks the last page or an error completes the handler.
						GetNextEntries(slsah);
					}
				}
				catch (Exception ex)
				{
					Debug.WriteLine(ex.Message + " " + ex.StackTrace);
					slsah.Exception = ex;
					ResetCall(ref asrServiceCall);
					slsah.CompleteAndCallCB();
				}
			}
		}

		public void CancelGetLoggerEntries(IAsyncResult result)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public ILoggerEntries[] EndGetLoggerEntries(IAsyncResult asr)
		{
			if (asr == null) throw new System.ArgumentNullException(string.Format("asr==null"));
			// Pumps Windows messages while waiting, so a caller on the UI thread keeps processing
			// messages.
			if (!asr.IsCompleted) ActiveWait(asr);
			SafetyLoggerServiceAsyncHandler slsah = asr as SafetyLoggerServiceAsyncHandler;
			if (slsah == null) throw new System.ArgumentException(string.Format("slsah"));
			if (slsah.Exception != null) throw slsah.Exception;
			List<LoggerEntry> log= new List<LoggerEntry>();
			for(int i= 0; i < slsah.LogEntries.Count; i++)
			{
				// Entries carrying the no-logger-view flag are left out of the result.
				if(slsah.LogEntries[i].LogVisible)
				{
					log.Add(slsah.LogEntries[i]);
				}
			}

			LoggerEntry[] le= log.ToArray();

			slsah.Validate();
			slsah.AsyncWaitHandle.WaitOne();
			slsah.Dispose();
			// Clearing the list after ToArray leaves the returned array intact, because the array
			// is separate from the list.
			slsah.LogEntries.Clear();

			return le;
		}


		private void ResetCall(ref IAsyncResult asyncServiceCall)
		{
			if (asyncServiceCall != null)
			{
				try
				{
					// Ends the pending device call and closes its reader. Errors are ignored, and
					// the caller's reference is nulled either way.
					IServiceReader r = _onldev.EndExecuteService(asyncServiceCall);
                    r.Close();
				}
				catch { }
				asyncServiceCall = null;
			}
		}

		private void ActiveWait(IAsyncResult asyncResult)
		{
			// Waits in 100 ms slices and calls DoEvents between them, stopping once the event is
			// set or IsCompleted reports true.
			while (!asyncResult.AsyncWaitHandle.WaitOne(100, false))
			{
				System.Windows.Forms.Application.DoEvents();
				if (asyncResult.IsCompleted) break;
			}
		}
	}
}
