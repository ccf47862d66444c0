/*
 * Defines the IAsyncResult objects that carry state for gateway operations from the begin call,
 * through native completion, to the end call. There is a base class with lock-guarded completion
 * flags, used by the channel operations, and separate classes for connect, disconnect and device
 * enumeration. Wait handles are created only when a caller asks for one. A new handle starts
 * signaled if the operation has already completed, and SetWaitHandle signals only a handle that
 * already exists. So completion code must set IsCompleted before calling SetWaitHandle, or a
 * handle created between the two steps never becomes signaled.
 */
using System;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// Summary description for AbstractAsyncResult.	
	/// </summary>
	internal abstract class AbstractAsyncResult : IAsyncResult
	{
		internal ASYNCRESULT _nativeAsyncResult;

		/// <summary>
		/// The completion fields below are read and written under lock(this), so a subclass that
		/// also locks the instance can update several of them as one step. The monitor is
		/// reentrant, so the nested locks in the property setters do not deadlock.
		/// </summary>
		private object		_state;
		private ManualResetEvent	_waitHandle;
		private AsyncCallback _callback;
		private bool			_bCompletedSynchronously;
		private bool			_bCompleted;

		internal AbstractAsyncResult(object state, AsyncCallback callback)
		{
			_state = state;
			_callback = callback;
		}

		#region IAsyncResult Members

		public object AsyncState
		{
			get
			{
				return _state;
			}
		}

		public WaitHandle AsyncWaitHandle
		{
			get
			{
				lock(this)
				{
					if(_waitHandle == null)
					{
						// The handle is created on the first request with the current IsCompleted
						// value, so a caller that asks after completion gets an already signaled
						// event and does not block.
						_waitHandle = new ManualResetEvent(IsCompleted);
					}
					return _waitHandle;
				}
			}
		}

		public bool CompletedSynchronously
		{
			get
			{
				lock(this)
				{
					return _bCompletedSynchronously;
				}
			}
			set
			{
				lock(this)
				{
					_bCompletedSynchronously = value;
				}
			}
		}

		public bool IsCompleted
		{
			get
			{
				lock(this)
				{
					return _bCompleted;
				}
			}
			set
			{
				lock(this)
				{
					_bCompleted = value;
				}
			}
		}
		#endregion

		internal bool HasWaitHandle		
		{
			get
			{
				lock(this)
				{
					return _waitHandle != null;
				}
			}
		}

		/// <summary>
		/// Only a handle that already exists is signaled. If none has been requested yet, a later
		/// AsyncWaitHandle call creates it signaled, as long as IsCompleted was set to true first.
		/// </summary>
		internal void SetWaitHandle()
		{
			lock(this)
			{
				if(_waitHandle != null)
				{
					_waitHandle.Set();
				}
			}
		}

		internal AsyncCallback Callback
		{
			get
			{
				return _callback;
			}
		}
	}

	internal class ConnectAsyncResult : IAsyncResult
	{
		internal ASYNCRESULT _nativeAsyncRes;

		private object			_state;
		private ManualResetEvent	_waitHandle;		// event for WaitAsnwer
		private bool			_bCompletedSynchronously;
		private AsyncCallback	_callback;

		private ERROR			_nResult;
		private ulong			_hGateway;

		internal ConnectAsyncResult(object state, AsyncCallback callback)
		{
			_state = state;
			// Result starts at ERR_ABORTED, not RUN_PENDING, so a new instance reports IsCompleted
			// as true until the caller sets Result to RUN_PENDING.
			_nResult = ERROR.ERR_ABORTED;
			_callback = callback;
			_bCompletedSynchronously = false;
		}

		#region IAsyncResult Members

		public object AsyncState
		{
			get
			{
				return _state;
			}
		}

		public WaitHandle AsyncWaitHandle
		{
			get
			{
				lock(this)
				{
					if(_waitHandle == null)
					{
						_waitHandle = new ManualResetEvent(IsCompleted);
					}
					return _waitHandle;
				}
			}
		}

		public bool CompletedSynchronously
		{
			get
			{
				return _bCompletedSynchronously;
			}
			set
			{
				_bCompletedSynchronously = value;
			}
		}

		public bool IsCompleted
		{
			get
			{
				// Completion is derived from Result, with no separate flag: any value other than
				// RUN_PENDING, whether success or error, counts as done.
				return Result != ERROR.RUN_PENDING;
			}
		}
		#endregion

		internal AsyncCallback Callback
		{
			get
			{
				return _callback;
			}
		}

		internal ERROR Result
		{
			get
			{
				return _nResult;
			}
			set
			{
				_nResult = value;
			}
		}

		internal ulong GatewayHandle
		{
			get
			{
				return _hGateway;
			}
			set
			{
				_hGateway = value;
			}
		}

		internal bool HasWaitHandle
		{
			get
			{
				lock(this)
				{
					return _waitHandle != null;
				}
			}
		} 

		internal void SetWaitHandle()
		{
			lock(this)
			{
				if(_waitHandle != null)
				{
					_waitHandle.Set();
				}
			}
		}
	}

	internal class DisconnectAsyncResult : IAsyncResult
	{
		// Doesn't need a wait handle, as DisconnectGateway is not asynchronous.
		
		private object			_state;

		internal DisconnectAsyncResult(object state)
		{
			_state = state;
		}

		#region IAsyncResult Members

		public object AsyncState
		{
			get
			{
				return _state;
			}
		}

		/// <summary>
		/// Asking for the handle always throws, so callers have to check IsCompleted or
		/// CompletedSynchronously instead of waiting.
		/// </summary>
		public WaitHandle AsyncWaitHandle
		{
			get
			{
				throw new InvalidOperationException("Operation completed synchronously");
			}
		}

		public bool CompletedSynchronously
		{
			get
			{
				return true;
			}
		}

		public bool IsCompleted
		{
			get
			{
				return true;
			}
		}
		#endregion
	}

	/// <summary>
	/// Class for asynchronous EnumDevices calls, which contains all information that is needed between
	/// the calls to Gateway_EnumDevicesAsync, the gateway internal callback and the native/cs EnumDevicesCallback
	/// </summary>
	internal class EnumDevicesAsyncResult : IAsyncResult
	{
		internal ASYNCRESULT _nativeAsyncRes;

		private object				_state;
		private bool				_bComplete;
		private bool				_bCompletedSynchronously;
		private ManualResetEvent	_waitHandle;		// event for WaitAnswer
		private EnumDevicesCallback _deviceCallback;
		private AsyncCallback		_asyncCallback;

		// because of the cs-Marshalling we have to keep the functionpointers alive, because we have to call
		// them back on native side later.
		private GatewayClient.NodeInfoCallback	_nativeNodeInfoCallback;
		private GatewayClient.NodeInfoCallback2	_nativeNodeInfoCallback2;
		private GatewayClient.NodeInfoCallback3 _nativeNodeInfoCallback3;

		/// <summary>
		/// The device callback and the completion AsyncCallback are stored unchanged and kept
		/// apart, and neither is checked for null.
		/// </summary>
		internal EnumDevicesAsyncResult(object state, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback)
		{
			_state = state;
			_deviceCallback = deviceCallback;
			_asyncCallback = asyncCallback;
		}

		#region IAsyncResult Members

		public object AsyncState
		{
			get
			{
				return _state;
			}
		}

		public WaitHandle AsyncWaitHandle
		{
			get
			{
				lock(this)
				{
					if(_waitHandle == null)
					{
						_waitHandle = new ManualResetEvent(IsCompleted);
					}
					return _waitHandle;
				}
			}
		}

		public bool CompletedSynchronously
		{
			get
			{
				lock(this)
				{
					return _bCompletedSynchronously;
				}
			}
			set
			{
				lock(this)
				{
					_bCompletedSynchronously = value;
				}
			}
		}

		public bool IsCompleted
		{
			get
			{
				lock(this)
				{
					return _bComplete;
				}
			}
			set
			{
				lock(this)
				{
					_bComplete = value;
				}
			}
		}

		internal EnumDevicesCallback DeviceCallback
		{
			get
			{
				return _deviceCallback;
			}
		}

		internal AsyncCallback AsyncCallback
		{
			get
			{
				return _asyncCallback;
			}
		}

		/// <summary>
		/// Each setter replaces the stored delegate, so this object then no longer holds a
		/// reference to the earlier one.
		/// </summary>
		internal GatewayClient.NodeInfoCallback NativeNodeInfoCallback
		{
			get
			{
				return _nativeNodeInfoCallback;
			}
			set
			{
				_nativeNodeInfoCallback = value;
			}
		}
		internal GatewayClient.NodeInfoCallback2 NativeNodeInfoCallback2
		{
			get
			{
				return _nativeNodeInfoCallback2;
			}
			set
			{
				_nativeNodeInfoCallback2 = value;
			}
		}

		internal GatewayClient.NodeInfoCallback3 NativeNodeInfoCallback3
		{
			get
			{
				return _nativeNodeInfoCallback3;
			}
			set
			{
				_nativeNodeInfoCallback3 = value;
			}
		}
		#endregion

		/// <summary>
		/// This follows the same lazy-handle rule as the other result classes: set IsCompleted
		/// before signaling, so that a handle created at the same moment starts signaled.
		/// </summary>
		internal void SetWaitHandle()
		{
			lock(this)
			{
				if(_waitHandle != null)
				{
					_waitHandle.Set();
				}
			}
		}

		internal bool HasWaitHandle
		{
			get
			{
				lock(this)
				{
					return _waitHandle != null;
				}
			}
		}
	}
}
