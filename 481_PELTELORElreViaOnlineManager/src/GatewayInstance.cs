/*
 * Models a configured gateway: it persists a name, a GUID, a driver GUID with its parameters,
 * flags and a cache of found devices, and it manages one shared live connection built from them.
 * BeginConnect and EndConnect count the users of that connection in _nConnectionCounter under
 * _mutexConnection. The first caller creates the connection through the gateway client manager.
 * Later callers either complete at once or wait in _pendingConnectResults until ConnectCallback
 * moves them into _finishedConnectResults, where EndConnect collects them. Enumeration and the
 * resolve calls need a live connection, run one at a time through _enumAsyncResult, and pass their
 * per-device and completion callbacks to the primary thread. A GWException while starting one of
 * them drops the connection and all connect bookkeeping.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Tools;
using ASYNCRESULT = PELTELOR.ElreVia.DefaultGatewayClient.ASYNCRESULT;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region ------------------------------------ GatewayInstance ---------------------------------------------------

	/// <summary>
	/// Represents a Gateway instance.
	/// The description of a newly created gateway is empty, it has
	/// to be filled in by the user.
	/// </summary>
	[TypeGuid("{E9E823C7-C4AB-4e1d-9D15-F2E9B8B9336F}")]
	[StorageVersion("3.3.0.0")]
	public class GatewayInstance : GenericObject2, IGateway4, IGateway3, IGateway2, IGateway
	{
		/// <summary>
		/// The connection's own IAsyncResult for the connect in progress. ConnectCallback ignores
		/// callbacks while it is null, and EndConnect clears it once no finished connect request is
		/// left.
		/// </summary>
		private IAsyncResult              _connectAsyncResult;
		/// <summary>
		/// Single slot for the active enumerate or resolve operation. Each Begin method refuses
		/// with GWNumRequestsException while it is set; the matching End method or a synchronous
		/// completion frees it.
		/// </summary>
		private EnumDevicesResult         _enumAsyncResult;
		/// <summary>
		/// Number of callers sharing _connection. It is set to 1 when a connection is created,
		/// raised by each later BeginConnect, and lowered by Disconnect and by failed connects.
		/// Example: two BeginConnect calls give 2, and the first Disconnect leaves 1 with the
		/// connection still open.
		/// </summary>
		private int                       _nConnectionCounter;
		/// <summary>
		/// Live connection created from the driver and its parameters; null before the first
		/// connect and after a failed connect, a last Disconnect or a bail-out.
		/// </summary>
		private IGatewayConnection        _connection;
		/// <summary>
		/// Persisted through SerializeFlags as a uint.
		/// </summary>
		private GatewayFlags              _flags;
		
		/// <summary>
		/// guards gateway connection and asynchronous result
		/// </summary>
		private readonly object _mutexConnection = new object();
		/// <summary>
		/// Connect requests waiting for the underlying connect to finish; ConnectCallback drains
		/// them in FIFO order.
		/// </summary>
		private readonly LList<AsyncConnectResult> _pendingConnectResults = new LList<AsyncConnectResult>();
		/// <summary>
		/// Completed connect requests that EndConnect has not collected yet. They are held weakly,
		/// so abandoned requests can be garbage collected.
		/// </summary>
		private readonly WeakAsyncResultList _finishedConnectResults = new WeakAsyncResultList();

        /// <summary>
        /// unique GUID of the gateway instance
        /// </summary>
        [DefaultSerialization("Guid")]
        [StorageVersion("3.3.0.0")]
        private Guid                      _gatewayGuid;

        /// <summary>
        /// name of the gateway
        /// </summary>
        [DefaultSerialization("Name")]
        [StorageVersion("3.3.0.0")]
        private string                    _stName = "";

        /// <summary>
        /// GUID of the driver used
        /// </summary>
        [DefaultSerialization("DriverGuid")]
        [StorageVersion("3.3.0.0")]
		private Guid                      _guidDriver = Guid.Empty;

        /// <summary>
        /// name of the driver used
        /// </summary>
        [DefaultSerialization("DriverName")]
        [StorageVersion("3.3.0.0")]
		private string                    _stDriverName = "";
        
        /// <summary>
        /// Driver parameters
        /// </summary>
        [DefaultSerialization("DriverParams")]
        [StorageVersion("3.3.0.0")]
		private IGatewayParams            _paramsDriver;

 
        /// <summary>
        /// cache of found devices to gateway
        /// </summary>
        [DefaultSerialization("DeviceCache")]
        [StorageVersion("3.3.0.0")]
		[StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
		private readonly LList<ITargetDescription> _deviceCache = new LList<ITargetDescription>();

        /// <summary>
        /// default constructor initializing a new empty gateway
        /// </summary>
        public GatewayInstance()
		{
			// The assignments go through the properties so their side effects run. Because
			// _guidDriver already equals Guid.Empty, the DriverGuid assignment changes nothing and
			// DriverName stays empty.
			Name = "";
			DriverGuid = Guid.Empty;
			// Gives the instance a parameter object from the gateway service, which the
			// DriverParameters getter dereferences.
			DriverParameters = APEnvironment.GatewayService.CreateGatewayParams();
			// Left empty here; AfterDeserialize gives an instance a fresh GUID when it is still
			// empty after loading.
			_gatewayGuid = Guid.Empty;
		}

        /// <summary>
        /// Constructor for initializing a new gateway instance pre-initialized with values
        /// </summary>
        /// <param name="guid">GUID of the gateway instance (optional: can be Guid.Empty)</param>
        /// <param name="stName">Name of the gateway</param>
        /// <param name="guidDriver">Driver to be used</param>
        /// <param name="paramsDriver">Driver Parameters to be used</param>
        internal GatewayInstance(Guid guid, string stName, Guid guidDriver, IGatewayParams paramsDriver)
        {
			// Setting DriverGuid to a new value looks up the driver to fill DriverName, and the
			// parameters are stored through Clone.
			Name = stName;
			DriverGuid = guidDriver;
			DriverParameters = paramsDriver;

			_gatewayGuid = guid;
        }

        #region ------------------------------------ IGatewayDriver ------------------------------------------------------

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
		{
			get { return _stName; }
			set 
			{
				// The event args are built before the assignment so they carry the old name.
				// GatewayChanged fires before GatewayRenamed.
				GatewayRenamedEventArgs ea = new GatewayRenamedEventArgs(this, _stName);
				_stName = value;
				RaiseGatewayChanged();
				if (GatewayRenamed != null)
					GatewayRenamed(this, ea);
			}
		}

        /// <summary>
        /// Unique GUID of the instance.
        /// </summary>
        /// <value>
        /// The unique GUID.
        /// </value>
		public Guid GatewayGuid
		{ 
			get { return _gatewayGuid; }
		}

        /// <summary>
        /// Driver of the gateway.
        /// </summary>
        /// <value>Driver for the gateway.</value>
        public IGatewayDriver Driver{
            get{
                // Looked up on each access rather than cached, so it follows the current
                // DriverGuid.
                return APEnvironment.OnlineMgr.GetGatewayDriver(DriverGuid);
            }
        }

		/// <summary>
		/// Name Field of the driver. for serialization purposes, this field isn't presented publicly
		/// </summary>
		public string DriverName{
			get{
				// Filled by the DriverGuid setter from the registered driver; empty when the
				// driver is unknown.
				return _stDriverName;
			}
		}

		/// <summary>
		/// The datatype is Guid: the driver has to be registered with the AP environment and is afterwards
		/// available within the AP (e.g. for use in the Gateway dialog in OnlineWizard)
		/// </summary>
		/// <value>
		/// The driver.
		/// </value>
		public Guid DriverGuid
		{
			get { return _guidDriver; }
			set 
			{
				// Only a real change updates the cached driver name and raises GatewayChanged;
				// assigning the same GUID does nothing.
				if (_guidDriver.Equals(value) == false) 
				{
					_guidDriver = value;
					IGatewayDriver drv = APEnvironment.OnlineMgr.GetGatewayDriver(_guidDriver);
					if (drv != null)
						_stDriverName = drv.Name;
					else
					{
						// Debug builds report an unknown driver GUID. The GUID is still stored and
						// the name is cleared.
						Debug.Fail("Setting _guidDriver to a guid of an unknown gateway driver");
						_stDriverName = "";
					}
					RaiseGatewayChanged();
				}
			}
		}
		
		/// <summary>
		/// the specific driver parameters, in case of TCP/COM 
		/// </summary>
		/// <value>
		/// The parameters.
		/// </value>
		public IGatewayParams DriverParameters
		{
			// Both the getter and the setter go through IGatewayParams.Clone instead of handing
			// out or keeping the caller's reference.
			get { return (IGatewayParams)_paramsDriver.Clone(); }
			set 
			{
				_paramsDriver = (IGatewayParams)value.Clone();
				RaiseGatewayChanged();
			}
		}

		public bool Matches(Guid guidDriver, IGatewayParams parameters)
		{
			// Compares the driver GUID and then the given parameters against the stored ones
			// through their Equals.
			return guidDriver.Equals(_guidDriver) && parameters.Equals(_paramsDriver);
		}

        #endregion

        #region ------------------------------------ IGateway ------------------------------------------------------
        
		/// <summary>
		/// Synchronous form: it starts a connect and blocks in EndConnect, which pumps UI messages
		/// while it waits.
		/// </summary>
		public void Connect()
		{
			IAsyncResult asyncRes;
			
			asyncRes = BeginConnect(null,null);
			EndConnect(asyncRes);
		}

		public IAsyncResult BeginConnect(AsyncCallback callback, object state)
		{
			// The whole decision runs under _mutexConnection, so it cannot interleave with
			// ConnectCallback moving pending requests.
			lock (_mutexConnection)
			{
				AsyncConnectResult pendingResult = new AsyncConnectResult(callback, state);

				// An existing connection is shared and the counter goes up. The request completes
				// at once, marked synchronous, if the connection is already up; otherwise it waits
				// for the connect already in flight.
				if (_connection != null)
				{
					_nConnectionCounter++;
					if (_connection.IsConnected)
					{
						// The request goes into the finished list before it completes, so the
						// membership check in EndConnect finds it.
						_finishedConnectResults.AddResult(pendingResult);
						pendingResult.SetCompleted(true, null);
					}
					else
						_pendingConnectResults.Add(pendingResult);
				}
				else
					BeginConnectStartEstablishing(ref pendingResult);

				// The wrapper is returned whenever no exception was thrown, and the caller must
				// pass it to EndConnect to learn the outcome.
				return pendingResult;
			}
		}

		private void BeginConnectStartEstablishing(ref AsyncConnectResult result)
		{
			try {
				// A new connection starts with one user; the catch block below takes this back on
				// failure.
				_nConnectionCounter = 1;
				IGatewayDriver driver = APEnvironment.OnlineMgr.GatewayClientManager.GetDriver(_guidDriver);
				IGatewayClient gateway = APEnvironment.OnlineMgr.GatewayClientManager.GetClientForDriver(_guidDriver);
                IOnlineUtility2 utility = APEnvironment.TryCreateOnlineUtility2();
				// Both the driver and a client for it must be registered; otherwise the
				// configuration is rejected before any connection is created.
				if (driver == null || gateway == null)
					throw new InvalidOnlineConfigException("Unknown gateway driver");

			    // When parameter 0 exists and the online utility accepts its text as a DNS name,
			    // the name is resolved. The address is written into a clone, so the stored
			    // parameters keep the name.
			    if (ContainsParamWithSpecifiedId(_paramsDriver, 0L) &&
			        utility != null && utility.IsValidDns(_paramsDriver[0L].ToString()))
			    {
			        IGatewayParams newParams = (IGatewayParams) _paramsDriver.Clone();
			        IPAddress resolvedAddress;
			        ushort scopedId;
                    // IPV4 nur, ansonsten bleibt der DNS-Name in der Param-0-Eigenschaft des Treibers
			        if (utility.TryGetIpFromDns(_paramsDriver[0L].ToString(), 
											out resolvedAddress, out scopedId))
			        {
			            newParams[0L] = resolvedAddress.ToString();
						this._connection = gateway.CreateConnection(driver, newParams);
			        }
			        else
			        {
						// Resolution failed, so the unchanged parameters, still holding the name,
						// go to the driver.
						this._connection = gateway.CreateConnection(driver, _paramsDriver);
			        }
			    }
			    else
			    {
					_connection = gateway.CreateConnection(driver, _paramsDriver);
			    }

				// The value -1 is only a placeholder. SetCustomConnectionTimeout runs only when a
				// customizer reports an override and the connection implements
				// IGatewayConnection4.
				int customConnectionTimeout = -1;

				IGatewayConnection4 conn4 = this._connection as IGatewayConnection4;
				if (conn4 != null && APEnvironment.GatewayConnectionCustomizerOrNull != null &&
					APEnvironment.GatewayConnectionCustomizerOrNull.OverrideConnectionTimeout(this._connection, out customConnectionTimeout))
				{
					conn4.SetCustomConnectionTimeout(customConnectionTimeout);
				}

				// The request is queued before the connection's BeginConnect, so ConnectCallback
				// finds it pending when it runs.
				_pendingConnectResults.Add(result);
				IAsyncResult asyncRes = _connection.BeginConnect(new AsyncCallback(this.ConnectCallback), this);
				// On a synchronous completion the request is ended here instead. It leaves the
				// pending list, records success or the exception, and then joins the finished
				// list.
				if (asyncRes.CompletedSynchronously)
				{
					_pendingConnectResults.Remove(result);
					try
					{
						_connection.EndConnect(asyncRes);
						result.SetCompleted(true, null);
					}
					catch (Exception ex)
					{
						result.SetCompleted(true, ex);
					}
					_finishedConnectResults.AddResult(result);
				}

				// Stored only after the synchronous case is handled; ConnectCallback returns early
				// while this is still null.
				_connectAsyncResult = asyncRes;
			}
			catch
			{
				// Any failure, including an unknown driver, takes the request out of the queue,
				// drops the counter from 1 back to 0 and discards the partly made connection
				// before rethrowing.
				_pendingConnectResults.Remove(result);
				--_nConnectionCounter;
				_connection = null;
				throw;
			}
		}

		private bool ContainsParamWithSpecifiedId(IGatewayParams paramsToCheck, long idToCheckFor)
		{
			bool containsId = false;
			if (paramsToCheck != null)
			{
				foreach (long tempParamId in paramsToCheck.Ids)
				{
					if (tempParamId == idToCheckFor)
					{
						containsId = true;
						break;
					}
				}
			}

			return containsId;
		}

		public void EndConnect(IAsyncResult asyncResult)
		{
			// Only wrappers from BeginConnect that are still pending or finished are accepted;
			// anything else raises an ArgumentException.
			AsyncConnectResult asyncRes = asyncResult as AsyncConnectResult;
			if(asyncRes == null)
			{
				string desc =
					"Type mismatch: The provided asyncResult was not returned by a previous call to BeginConnect";
				Debug.Fail(desc);
				throw new ArgumentException(desc);
			}
			lock (_mutexConnection)
			{
				if (!_pendingConnectResults.Contains(asyncRes) && 
					!_finishedConnectResults.ContainsResult(asyncRes))
				{
					string desc = "The provided asyncResult does not match any pending BeginConnect request.";
					Debug.Fail(desc);
					throw new ArgumentException(desc);
				}
			}

			// Default wait in seconds, used when neither a customizer nor the driver supplies one.
			int waitTimeSec = 120; //2*60

			// wenn es kein _connection gibt wird _nConnectionCounter wieder dekrementiert.
			if (_connection == null)
				--_nConnectionCounter;
			else
			{
				int customConnectionTimeout;
				// A customizer override wins over the driver's ConnectionTimeoutSeconds, and any
				// value below 40 is replaced by 120. Example: a driver value of 30 becomes 120,
				// while 60 stays 60.
				if (APEnvironment.GatewayConnectionCustomizerOrNull != null &&
					APEnvironment.GatewayConnectionCustomizerOrNull.OverrideConnectionTimeout(
							this._connection, out customConnectionTimeout))
				{
					waitTimeSec = customConnectionTimeout;
				}
				else
				{
                    IGatewayDriver2 drv2 = _connection.Driver as IGatewayDriver2;
					if (drv2 != null)
						waitTimeSec = drv2.ConnectionTimeoutSeconds;
				}

				if (waitTimeSec < 40)
					waitTimeSec = 120;
			}
			// Waits while pumping UI messages. False means the time ran out: a failure recorded by
			// then is thrown, otherwise a not-connected error.
			if (!ActiveWaitWithTimeout(asyncRes, waitTimeSec))
			{
				if (asyncRes.Result == null)
					throw new GWNotConnectedException(Strings.GatewayNotConnected);

				throw asyncRes.Result;
			}

			lock (_mutexConnection)
			{
				Debug.Assert(!_pendingConnectResults.Contains(asyncRes));
				Debug.Assert(_finishedConnectResults.ContainsResult(asyncRes));
				// The finished entry is used up here, so a second EndConnect with the same wrapper
				// fails the membership check.
				_finishedConnectResults.RemoveResult(asyncRes);
				// _connectAsyncResult is cleared only when no other finished request is left
				// uncollected.
				if (_finishedConnectResults.IsEmpty)
					_connectAsyncResult = null;
				if (asyncRes.AsyncWaitHandle != null)
					asyncRes.AsyncWaitHandle.Close();
				// A recorded connect failure discards the shared connection and gives back this
				// caller's share before the exception is rethrown.
				if (asyncRes.Result != null)
				{
					_connection = null;
					--_nConnectionCounter;
					throw asyncRes.Result;
				}
			}
		}

		public bool IsConnected 
		{
			get {
				lock (_mutexConnection)
				{
					return _connection != null ? _connection.IsConnected : false;
				}
			}
		}

		public void Disconnect()
		{
			lock (_mutexConnection)
			{
				// Each Disconnect gives back one share. When the counter reaches zero the
				// connection is disconnected synchronously and dropped.
				--_nConnectionCounter;
				if (_nConnectionCounter == 0)
				{
					if (_connection != null)
					{
						IAsyncResult asyncRes = _connection.BeginDisconnect(null, null);
						_connection.EndDisconnect(asyncRes);
						_connection = null;
					}
				}
			}
		}

		public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
		{
			lock (_mutexConnection)
			{
				// Enumeration needs a live connection and a free slot. The slot is claimed before
				// the connection call, so callbacks that arrive early find it.
				if (_connection == null || _connection.IsConnected == false)
					throw new GWNotConnectedException("No connection to gateway");

				if (_enumAsyncResult != null)
					throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

				EnumDevicesResult result = new EnumDevicesResult(deviceCallback, state, this, asyncCallback);
                _enumAsyncResult = result;
                try
                {
                    // The connection gets this instance's DeviceCallback and
                    // EnumDevicesAsyncCallback; the caller's callbacks stay in the wrapper and are
                    // invoked from those.
                    result.AsyncResult = _connection.BeginEnumDevices(new EnumDevicesCallback(DeviceCallback), new AsyncCallback(EnumDevicesAsyncCallback), null);
                }
                catch (GWException)
                {
                    // A GWException here drops the connection and all connect state before the
                    // error propagates.
                    BailOutAfterGWException();
                    throw;
                }
				// A request that completes synchronously is treated as a failure: it is ended at
				// once and a GWException is thrown. The slot in _enumAsyncResult is freed first.
				if (result.AsyncResult.CompletedSynchronously)
				{
					_enumAsyncResult = null;
					_connection.EndEnumDevices(result.AsyncResult);
					throw new GWException("Enum devices failed.");
				}
				// The caller receives the wrapper, not the connection's IAsyncResult, and passes
				// it to EndEnumDevices.
				return _enumAsyncResult;
			}
		}

		public IAsyncResult BeginResolveName(string nodeName, uint uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
		{
			lock (_mutexConnection)
			{
				if (_connection == null || _connection.IsConnected == false)
					throw new GWNotConnectedException("No connection to gateway");

				// This cast comes before the busy check; a connection without IGatewayConnection3
				// makes it throw InvalidCastException.
				IGatewayConnection3 conn3 = (IGatewayConnection3)_connection;

				if (_enumAsyncResult != null)
					throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

				EnumDevicesResult result = new EnumDevicesResult(deviceCallback, state, this, asyncCallback);
                _enumAsyncResult = result;
                
                try
                {
                    // Same flow as BeginEnumDevices, with the node name, the timeout in
                    // milliseconds and the stop-after-first-node flag passed through.
                    result.AsyncResult = conn3.BeginResolveName(
                        nodeName, uiTimeoutMs, bFinishWithFirstNode, 
                        new EnumDevicesCallback(DeviceCallback), 
                        new AsyncCallback(EnumDevicesAsyncCallback), 
                        null);
                }
                catch (GWException)
                {
                    BailOutAfterGWException();
                    throw;
                }
				if (result.AsyncResult.CompletedSynchronously)
				{
					_enumAsyncResult = null;
					((IGatewayConnection3)_connection).EndResolveName(result.AsyncResult);
					throw new GWException("resolve name failed.");
				}
				return _enumAsyncResult;
			}
		}

        private void BailOutAfterGWException()
        {
            // The EnumDevices or ResolveName method that we used above always opened the 
            // physical gateway connection and then tried to discover all the devices reachable. 
            // Since enumerating the devices failed, we don't want to keep the physical gateway 
            // connection around.
            lock (_mutexConnection)
            {
                // With the counter at zero and the pending list empty, the next BeginConnect
                // creates a new connection.
                _connection = null;
                _enumAsyncResult = null;
                _nConnectionCounter = 0;
                _pendingConnectResults.Clear();
                if (_connectAsyncResult != null)
                {
                    if (_finishedConnectResults.ContainsResult(_connectAsyncResult))
                        _finishedConnectResults.RemoveResult(_connectAsyncResult);
                    _connectAsyncResult = null;
                }
            }
        }

		public void EndResolveName(IAsyncResult asyncResult)
		{
			// Accepts only the wrapper currently in the slot. It waits without a time limit, frees
			// the slot and rethrows any failure recorded for the operation.
			EnumDevicesResult asyncRes = asyncResult as EnumDevicesResult;
			if (!(asyncResult is EnumDevicesResult))
				throw new ArgumentException("");
			if ((object) _enumAsyncResult != ((object) asyncResult))
				throw new ArgumentException("Invalid asyncResult");

			// Blocks without pumping messages until EnumDevicesAsyncCallback signals the wrapper.
			asyncRes.AsyncWaitHandle.WaitOne();
			_enumAsyncResult = null;
			asyncRes.ThrowResultException();
		}

		private void DeviceCallback(ITargetDescription devDesc, IAsyncResult asyncRes)
		{
			EnumDevicesResult enumResult;
			lock (_mutexConnection)
			{
				// The slot is read under the lock, but the caller's callback runs outside it, sent
				// to the primary thread with the device and the wrapper as arguments.
				enumResult = _enumAsyncResult;
			}
			if (enumResult != null)
                // for keeping the main thread busy, so that the application dialog doesn't end
				APEnvironment.Engine.InvokeInPrimaryThread(enumResult.EnumCallback, new object[]{devDesc,enumResult}, true);
		}

		public void EndEnumDevices(IAsyncResult asyncResult)
		{
			// Same contract as EndResolveName: identity check against the slot, unbounded wait,
			// slot freed, stored failure rethrown.
			EnumDevicesResult asyncRes = asyncResult as EnumDevicesResult;
			if (!(asyncResult is EnumDevicesResult))
				throw new ArgumentException("");
			if ((object) _enumAsyncResult != ((object) asyncResult))
				throw new ArgumentException("Invalid asyncResult");

			asyncRes.AsyncWaitHandle.WaitOne();
			_enumAsyncResult = null;
			asyncRes.ThrowResultException();
		}

		public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
		{
			lock (_mutexConnection)
			{
				if (_connection == null || _connection.IsConnected == false)
					throw new GWNotConnectedException("No connection to gateway");

				if (_enumAsyncResult != null)
					throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

				// Block-driver resolution needs IGatewayConnection2; a connection without it is
				// reported as not connected.
				if (!(_connection is IGatewayConnection2))
					throw new GWNotConnectedException("Resolving Block Driver Address not possible: IGatewayConnection2 is not implemented");

				EnumDevicesResult result = new EnumDevicesResult(deviceCallback, state, this, asyncCallback);
				_enumAsyncResult = result;
                try
                {
                    result.AsyncResult = ((IGatewayConnection2)_connection).BeginResolveBlockDriverAddress(blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, new EnumDevicesCallback(DeviceCallback), new AsyncCallback(EnumDevicesAsyncCallback), null);
                }
                catch (GWException)
                {
                    BailOutAfterGWException();
                    throw;
                }
				if (result.AsyncResult.CompletedSynchronously)
				{
					_enumAsyncResult = null;
					((IGatewayConnection2)_connection).EndResolveBlockDriverAddress(result.AsyncResult);
					throw new GWException("Enum devices failed.");
				}
				return _enumAsyncResult;
			}
		}
		
		public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
		{
			// Same contract as EndEnumDevices.
			EnumDevicesResult asyncRes = asyncResult as EnumDevicesResult;
			if (!(asyncResult is EnumDevicesResult))
				throw new ArgumentException("");
			if((object) _enumAsyncResult != ((object) asyncResult))
				throw new ArgumentException("Invalid asyncResult");

			asyncRes.AsyncWaitHandle.WaitOne();
			_enumAsyncResult = null;
			asyncRes.ThrowResultException();
		}
		
		public IAsyncResult BeginResolveAddress(byte byAddrComponentLength,byte[] byAddress,EnumDevicesCallback deviceCallback,AsyncCallback asyncCallback, object state)
		{
			// A timeout of 0 later selects the IGatewayConnection2 call, which takes no explicit
			// timeout.
			return this.BeginResolveAddress(byAddrComponentLength, byAddress, 0, deviceCallback, asyncCallback, state);
		}

		public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, uint timeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
		{
			lock (_mutexConnection)
			{
				if (_connection == null || _connection.IsConnected == false)
					throw new GWNotConnectedException("No connection to gateway");

				if (_enumAsyncResult != null)
					throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

				if (!(_connection is IGatewayConnection2))
					throw new GWNotConnectedException("Resolving Address not possible: IGatewayConnection2 is not implemented");

				EnumDevicesResult result = new EnumDevicesResult(deviceCallback, state, this, asyncCallback);
				_enumAsyncResult = result;
                try
                {
	                // A non-zero timeout is used only when the connection implements
	                // IGatewayConnection3. Otherwise the timeout is dropped and the
	                // IGatewayConnection2 call runs.
	                if(timeoutMs!=0 && _connection is IGatewayConnection3)
	                {
						result.AsyncResult = ((IGatewayConnection3)_connection).BeginResolveAddress(byAddrComponentLength, byAddress, timeoutMs, new EnumDevicesCallback(DeviceCallback), new AsyncCallback(EnumDevicesAsyncCallback), null);
	                }
	                else
	                {
						result.AsyncResult = ((IGatewayConnection2)_connection).BeginResolveAddress(byAddrComponentLength, byAddress, new EnumDevicesCallback(DeviceCallback), new AsyncCallback(EnumDevicesAsyncCallback), null);
	                }
                }
                catch (GWException)
                {
                    BailOutAfterGWException();
                    throw;
                }
				if (result.AsyncResult.CompletedSynchronously)
				{
					_enumAsyncResult = null;
					((IGatewayConnection2)_connection).EndResolveAddress(result.AsyncResult);
					throw new GWException("Enum devices failed.");
				}
				return _enumAsyncResult;
			}
		}
		
		public void EndResolveAddress(IAsyncResult asyncResult)
		{
			// Same contract as the other End methods for enumerate and resolve requests.
			EnumDevicesResult asyncRes = asyncResult as EnumDevicesResult;
			if (!(asyncResult is EnumDevicesResult))
				throw new ArgumentException("");
			if((object) _enumAsyncResult != ((object) asyncResult))
				throw new ArgumentException("Invalid asyncResult");

			asyncRes.AsyncWaitHandle.WaitOne();
			_enumAsyncResult = null;
			asyncRes.ThrowResultException();
		}

		public void FinishResolveOperation(uint uiRemainingTimeoutMs, AdjustTimeoutUseCase useCase)
		{
			try 
			{
				// Acts only while an enumerate or resolve operation is running on a connected
				// IGatewayConnection3; any error is swallowed below.
				if (_enumAsyncResult != null)
				{
					IGatewayConnection3 temp = _connection as IGatewayConnection3;
					if (temp != null)
					{
						if (_connection.IsConnected)
						{
							// Remaining times above one second are sent as 0. Example: 800 ms is
							// passed on unchanged, while 5000 ms becomes 0.
							if (uiRemainingTimeoutMs > 1000)
								uiRemainingTimeoutMs = 0;
							temp.AdjustTimeout(uiRemainingTimeoutMs, _enumAsyncResult.AsyncResult, useCase);
						}
					}
				}
			} catch {} //ignore it
		}

		
		#endregion

		#region ------------------------------------ interface IGateway2 ------------------------------------------------

		public void AddDeviceToCache(ITargetDescription device)
		{
			// Entries are keyed by address. An entry with the same address is replaced and passes
			// on its LockToCache flag, and the new entry goes to the end. The break right after
			// Remove stops the loop before it steps over the changed list.
			foreach (ITargetDescription devCached in _deviceCache)
			{
				if (devCached.Address.Equals(device.Address))
				{
					if (devCached.LockToCache)
						device.LockToCache = true;
					_deviceCache.Remove(devCached);
					break;
				}
			}

			_deviceCache.Add(device);
			RaiseGatewayChanged();
		}

		public void RemoveDeviceFromCache(ITargetDescription device)
		{
			foreach (ITargetDescription devCached in _deviceCache)
			{
				// Removal needs both address and name to match. Only the first match is removed,
				// and only then is GatewayChanged raised.
				if (devCached.Address.Equals(device.Address) &&
					devCached.Name.Equals(device.Name))
				{
					_deviceCache.Remove(devCached);
					RaiseGatewayChanged();
					break;
				}
			}
		}

		public ITargetDescription[] GetCachedDevices()
		{
			// Returns a snapshot array, so callers can iterate it while the cache changes.
			ITargetDescription[] devDesc = new ITargetDescription[_deviceCache.Count];
			_deviceCache.CopyTo(devDesc);
			return devDesc;
		}

		public void ClearDeviceCache()
		{
			// Walks backwards so that RemoveAt does not shift entries not yet visited. Entries
			// marked LockToCache are kept, and GatewayChanged is raised even if nothing was
			// removed.
			for (int pos=_deviceCache.Count-1; pos>=0; pos--)
			{
				if(!_deviceCache[pos].LockToCache)
					_deviceCache.RemoveAt(pos);
			}

			RaiseGatewayChanged();
		}

		#endregion

        #region ------------------------------------ interface IGateway3 ------------------------------------------------
		public GatewayFlags Flags
		{
			get{ return _flags; }
			set{ 
				_flags = value;
				RaiseGatewayChanged();
			}
		}

		[DefaultSerialization("GatewayFlags")]
		[StorageVersion("3.3.0.0")]
		private uint SerializeFlags
		{
			// Storage hook that persists the flags as a uint; unlike Flags, it raises no change
			// event.
			get { return (uint)_flags; }
			set { _flags = (GatewayFlags)value; }
		}
		#endregion

		#region ------------------------------------ private attributes ------------------------------------------
		
		internal delegate void GatewayRenamedEventHandler(object sender, GatewayRenamedEventArgs e);
		/// <summary>
		/// Raised by the Name setter after GatewayChanged, with the previous name.
		/// </summary>
		internal event GatewayRenamedEventHandler GatewayRenamed;
		/// <summary>
		/// Raised through RaiseGatewayChanged by the property setters and the device-cache edits.
		/// </summary>
		internal event EventHandler               GatewayChanged;

		#endregion implementation interface IGateway //---------------------------------------------------

        public override void AfterDeserialize()
        {
			// An instance loaded without a GUID gets a new one here.
			if (_gatewayGuid.Equals(Guid.Empty))
				_gatewayGuid = Guid.NewGuid();
        }

		#region ---------------------------------- helper functions ---------------------------------------------

		public static bool ActiveWaitWithTimeout(IAsyncResult asyncResult, int nSeconds)
		{
			// Polls the handle every 100 ms and calls Application.DoEvents between polls so the UI
			// keeps responding. It returns true once the handle is set or IsCompleted is true, and
			// false once more than nSeconds have passed; 120 seconds is about 1200 polls.
			TimeSpan timeout = new TimeSpan(0, 0, nSeconds);
			DateTime start = DateTime.Now;
			while (!asyncResult.AsyncWaitHandle.WaitOne(100, false))
			{
				Application.DoEvents();
				if (asyncResult.IsCompleted)
					break;
				if (DateTime.Now - start > timeout)
					return false;
			}
			return true;
		}

		internal void ConnectCallback(IAsyncResult asyncResult)
		{
			// Checked under the lock. A callback that arrives after BailOutAfterGWException has
			// cleared the state is ignored.
			lock (_mutexConnection)
			{
				if (_connectAsyncResult == null)
					return;

				// One EndConnect outcome is shared by every queued request: each gets the same
				// exception, or null on success.
				Exception conEx = null;
				try
				{
					_connection.EndConnect(asyncResult);
				}
				catch (Exception ex)
				{
					conEx = ex;
				}
				// Requests are drained in FIFO order. Each moves to the finished list before it
				// completes, so EndConnect accepts it. A failure while completing one request or
				// dispatching its callback is logged, and the remaining requests still complete.
				while (_pendingConnectResults.Count > 0)
				{
					AsyncConnectResult pendingResult = _pendingConnectResults[0];
					_pendingConnectResults.RemoveAt(0);
					_finishedConnectResults.AddResult(pendingResult);
					try
					{
						pendingResult.SetCompleted(false, conEx);
						if (pendingResult.Callback != null)
							APEnvironment.Engine.InvokeInPrimaryThread(pendingResult.Callback, new object[]{pendingResult}, true);
					}
					catch (Exception _ex)
					{
						Debug.WriteLine("Exception while trying pendingResult.SetCompleted(): " + _ex.Message);
						Debug.WriteLine(_ex.StackTrace);
					}
				}
			}
		}
		
		internal void EnumDevicesAsyncCallback(IAsyncResult asyncResult)
		{
			try
			{
				lock (_mutexConnection)
				{
					// The wrapper is completed, not synchronously, with the connection's outcome.
					// That signals any End method waiting on it, and the caller's completion
					// callback is then queued on the primary thread.
					EnumDevicesResult enumResult = _enumAsyncResult;
					if (enumResult == null || _connection == null)
						return;

					try
					{
						_connection.EndEnumDevices(asyncResult);
						enumResult.SetResult(false, null);
					}
					catch (Exception ex)
					{
						enumResult.SetResult(false, ex);
					}

					if (enumResult.Callback != null)
						APEnvironment.Engine.InvokeInPrimaryThread(enumResult.Callback, new object[]{enumResult}, true);
				}
			}
			catch (Exception ex)
			{
				// An unexpected error is reported in debug builds and goes no further than this
				// method.
				Debug.Fail(ex.ToString());
			}
		}

		internal void EnumDevicesByNameAsyncCallback(ref ASYNCRESULT pAsyncRes)
		{

		}
		
		internal IChannel OpenChannel(IDeviceAddress addrDevice)
		{
			IChannel channel;
			// Only the check and the channel creation run under lock(this), a different lock from
			// _mutexConnection. The channel then connects synchronously outside the lock.
			lock(this)
			{
				if (_connection == null || _connection.IsConnected == false)
				{
					throw new GWNotConnectedException("A connection must be open on a channel to proceed.");
				}
				channel = _connection.CreateChannel(addrDevice);
			}
			IAsyncResult asyncRes = channel.BeginConnect(null, null);
			channel.EndConnect(asyncRes);
			return channel;
		}
		
		internal void CloseChannel(IChannel channel)
		{
			// Disconnects synchronously only when the channel reports it is connected; otherwise
			// nothing happens.
			if (channel.IsConnected)
			{
				IAsyncResult asyncRes = channel.BeginDisconnect(null, null);
				channel.EndDisconnect(asyncRes);
			}
		}

		private void RaiseGatewayChanged()
		{
			// Listeners run synchronously on the calling thread and receive empty EventArgs.
			if (GatewayChanged != null)
				GatewayChanged(this, new EventArgs());
		}
		
		/// <summary>
		/// Identity-based list of async results held through WeakReference; dead references are
		/// pruned as searches and emptiness checks pass over them.
		/// </summary>
		protected class WeakAsyncResultList
		{
			private readonly LList<WeakReference> list = new LList<WeakReference>();

			public void AddResult(IAsyncResult asyncRes)
			{
				list.Add(new WeakReference(asyncRes));
			}

			public bool ContainsResult(IAsyncResult asyncRes)
			{
				return Find(asyncRes) != -1;
			}

			public void RemoveResult(IAsyncResult asyncRes)
			{
				int pos = Find(asyncRes);
				if (pos >= 0)
					list.RemoveAt(pos);
			}

			public bool IsEmpty
			{
				get
				{
					// Walks from the end and drops dead references until it finds a live one. It
					// returns true only if the list was empty or every entry was dead.
					for (int pos = list.Count - 1; pos >= 0; pos--)
					{
						if (((IAsyncResult) (list[pos].Target)) == null)
							list.RemoveAt(pos);
						else
							return false;
					}
					return true;
				}
			}

			protected int Find(IAsyncResult asyncRes)
			{
				// Searches from the end by reference identity and removes dead entries on the way;
				// removing at the current index is harmless because the walk goes downward.
				// Returns the index, or -1 if there is no match.
				for (int pos = list.Count - 1; pos >= 0; pos--)
				{
                    try
                    {
                        IAsyncResult item = (IAsyncResult)list[pos].Target;
                        if (item == null)
                            list.RemoveAt(pos);
                        else if ((object)item == (object)asyncRes)
                            return pos;
                    }
                    catch(ArgumentOutOfRangeException e)
                    {
                        Debug.WriteLine(e);
                        throw;
                    }
				}
				return -1;
			}
		}

		/// <summary>
		/// Completion record for a connect request. Each accessor locks the instance, and the
		/// ManualResetEvent stays set once it has been set.
		/// </summary>
		internal class AsyncConnectResult : IAsyncResult
		{
			#region -- IAsyncResult ---- interface implementation ----------------------------
			public object AsyncState
			{
				get { lock (this) { return _state; } }
			}
		    
			public bool CompletedSynchronously	
			{
				get { lock (this) { return _bCompletedSynchronously; } }
			}
			
			public WaitHandle AsyncWaitHandle
			{
				get { lock (this) { return _event; } }
			}
			
			public bool IsCompleted		
			{
				get { lock (this) { return _bCompleted; } }
			}
			#endregion -- IAsyncResult ---------------------------
			
			public AsyncConnectResult(AsyncCallback callback, object state)
			{
				this._callback = callback;
				this._state = state;
				this._event = new ManualResetEvent(false);
			}
			
			/// <summary>
			/// Stores the outcome and signals waiters in one locked step, so a waiter woken by the
			/// event already sees Result.
			/// </summary>
			public void SetCompleted(bool bSynchronously, Exception ex)
			{
				lock (this)
				{
					this._bCompleted = true;
					this._bCompletedSynchronously = bSynchronously;
					this._exception = ex;
					this._event.Set();
				}
			}
			
			/// <summary>
			/// Null after success, the connect exception after failure.
			/// </summary>
			public Exception Result
			{
				get { lock (this) { return _exception; } }
			}
			
			public AsyncCallback Callback
			{
				get { return _callback; }
			}

			private readonly object            _state        = null;
			private          bool              _bCompleted   = false;
			private          bool              _bCompletedSynchronously = false;
			private readonly AsyncCallback     _callback     = null;
			private readonly ManualResetEvent  _event        = null;
			private          Exception         _exception    = null;
		}

		/// <summary>
		/// Completion record for enumerate and resolve requests. Unlike AsyncConnectResult its
		/// fields are not locked; SetResult writes them before it sets the event that the End
		/// methods wait on.
		/// </summary>
		private class AsyncResult : IAsyncResult, IDisposable
		{
			#region -- IAsyncResult ---- interface implementation ----------------------------
			public object AsyncState
			{
				get { return _state; }
			}
			
			public bool CompletedSynchronously	
			{
				get { return _bCompletedSynchronously; }
				set { _bCompletedSynchronously = value; }
			}
			
			public WaitHandle AsyncWaitHandle
			{
				get { return _asyncEvent; }
			}
			
			public bool IsCompleted		
			{
				get { return _bCompleted; }
			}
			#endregion -- IAsyncResult ---------------------------

			public AsyncResult(object state, GatewayInstance gateway, AsyncCallback callback)
			{
				_state = state;
				_asyncEvent = new ManualResetEvent(false);
				_callback = callback;
			}

			public void SetResult(bool bCompletedSynchronously, Exception ex)
			{
				_bCompleted = true;
				_bCompletedSynchronously = bCompletedSynchronously;
				_exception = ex;		// saves the status of the last asynchronous operation.
				_asyncEvent.Set();
			}

			public void ThrowResultException()
			{
				if(_exception!=null)
					throw _exception;
			}
					
			public AsyncCallback Callback
			{
				get { return _callback; }
			}

			private readonly object           _state = null;
			private          bool             _bCompletedSynchronously = false;
			private          bool             _bCompleted = false;
			private readonly ManualResetEvent _asyncEvent = null;
			private readonly AsyncCallback    _callback = null;
			private          Exception        _exception = null;

            private bool _disposedValue = false; // To detect redundant calls

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            // IDisposable
            protected virtual void Dispose(bool disposing)
            {
                // Only the first Dispose(true) closes the event; the flag turns later calls into
                // no-ops.
                if (!_disposedValue)
                {
                    if (disposing)
                    {
                        _asyncEvent.Close();
                    }
                }
                _disposedValue = true;
            }
		}

		/// <summary>
		/// Wrapper handed to callers: it adds the per-device callback to AsyncResult and holds the
		/// connection's own IAsyncResult, which FinishResolveOperation passes to AdjustTimeout.
		/// </summary>
		private class EnumDevicesResult : AsyncResult
		{
			public EnumDevicesResult(EnumDevicesCallback enumCallback, object state, GatewayInstance gateway, AsyncCallback callback)
				: base(state, gateway, callback)
			{
				_enumCallback = enumCallback;
			}
			
			public EnumDevicesCallback EnumCallback
			{
				get { return _enumCallback; }
			}
    
			public IAsyncResult AsyncResult
			{
				get { return _asyncResult; }
				set { _asyncResult = value; }
			}

			private IAsyncResult _asyncResult;
			private readonly EnumDevicesCallback _enumCallback;
		}

		#endregion helper functions ---------------------------------------------------------------------------
	}
	
	#endregion ------------------------------------ GatewayInstance -------------------------------------------------------------

	#region ------------------------ class GatewayRenamedEventArgs --------------------------------------------------------
	/// <summary>
	/// Event passed when renaming a gateway
	/// </summary>
	internal class GatewayRenamedEventArgs : EventArgs
	{
        /// <summary>
        /// Creates a new GatewayRenamedEventArgs instance
        /// </summary>
        public GatewayRenamedEventArgs(GatewayInstance instance, string stOldName)
		{
			// Holds the renamed instance and the name it had before the setter ran; when the event
			// fires, Instance.Name already holds the new name.
			_instance = instance;
			_stOldName = stOldName;
		}
    
		/// <summary>
		/// Instance to be changed
		/// </summary>
		public GatewayInstance Instance
		{
			get { return _instance; }
		}
    
		public string OldName
		{
			get { return _stOldName; }
		}
    
		#region -------------- private attributes ---------------
		
		private readonly GatewayInstance _instance;
		private readonly string          _stOldName;

        #endregion
	}
    #endregion ------------------- class GatewayRenamedEventArgs ----------------------------------------------
}
