/*
 * Wraps a native gateway client connection for connecting, disconnecting and running node
 * discovery: enumerate all nodes, resolve an address, resolve a block driver address, or resolve a
 * node name. Each Begin method takes the lock, checks that a gateway handle exists, stores a fresh
 * EnumDevicesAsyncResult holding the native callback delegates and ASYNCRESULT struct, picks a
 * native entry point by client library version through CheckVersion, and maps the return code in
 * CheckResult. Native code calls a NodeInfoCallback variant once per discovered node, then a
 * completion callback that marks the result done, signals it and runs the caller's AsyncCallback.
 * The matching End method waits with ActiveWait and clears the shared field. Connect follows the
 * same pattern with its own pending result.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Online;
using System.Runtime.InteropServices;



namespace _3S.ElreVia.DefaultGatewayClient
{
	using DefaultGatewayClient = PELTELOR.ElreVia.DefaultGatewayClient.DefaultGatewayClient;
	/// <summary>
	/// Holds at most one pending connect and at most one pending discovery request; a second Begin
	/// call while one is outstanding throws instead of queuing.
	/// </summary>
	public class DefaultGatewayConnection : IGatewayConnection4
	{
        // This is NOT the max size of OEM data between 2 devices
        // This is the max size that we accept our gateway to receive
        // the device is responible for not sending more then 256 bytes
        const int MAX_OEM_DATA_SIZE = 256;

        /// <summary>
        /// Bit masks tested against GWCLIENTNODEINFO.Flags in NodeInfoCallback3. When both bits are
        /// set, the required bit is checked first and wins.
        /// </summary>
        const uint ENCRYPTED_COMM_SUPPORTED = 0x00000001;
        const uint ENCRYPTED_COMM_REQUIRED = 0x00000002;

		/// <summary>
		/// Always a GatewayDriver once construction succeeds, because the constructor rejects any
		/// other IGatewayDriver implementation.
		/// </summary>
		private GatewayDriver _driver;
        private IGatewayParams _params;
        private DefaultGatewayClient _client;
        /// <summary>
        /// INVALID_HANDLE means not connected. Only EndConnect sets a real value. BeginDisconnect
        /// resets it, and so does CheckResult when the native side reports INVALID_STATE.
        /// </summary>
        private ulong _hGateway = Utils.INVALID_HANDLE;
        /// <summary>
        /// Seconds for EndConnect's wait. The default -1, and any value below 40, mean the driver's
        /// timeout or the 120 second fallback is used instead.
        /// </summary>
        private int _nCustomTimeoutSeconds = -1;

        /// <summary>
        /// Stores the client and parameters as given. Throws ArgumentException when the driver is
        /// not a GatewayDriver, so no object exists with a null _driver.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed.")]
		public DefaultGatewayConnection(IGatewayDriver driver, DefaultGatewayClient client, IGatewayParams gwParams)
		{
			_client = client;
			_params = gwParams;
			_driver = driver as GatewayDriver;
			if (_driver == null)
				throw new ArgumentException(Strings.ErrGwDriverInvalid);
		}

		#region IGatewayConnection Members (Driver, DriverParams)

		/// <summary>
		/// Read under the instance lock, like the other state that native callbacks and End methods
		/// touch.
		/// </summary>
		public IGatewayDriver Driver
		{
			get
			{
                lock (this)
					return _driver;
			}
		}

		public IGatewayParams DriverParams
		{
			get
			{
                lock (this)
					return _params;
			}
		}

		#endregion

		#region IGatewayConnection Members (Async Connect)

		/// <summary>
		/// Passes an inactivity timeout of 0, which makes the full overload take the
		/// BeginConnectToGateway path, not BeginConnectToGateway2.
		/// </summary>
		public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
		{
			return BeginConnect(asyncCallback, 0, state);
		}

        /// <summary>
        /// Non-null from BeginConnect until the finally block in EndConnect. ConnectCallback fills
        /// in its Result and GatewayHandle, and BeginConnect refuses to start while it is set.
        /// </summary>
        private ConnectAsyncResult _connectAsyncResult;

		/// <summary>
		/// Only the exact object returned by the pending BeginConnect is accepted. After a previous
		/// EndConnect the field is null, so a repeated call with the same result throws
		/// ArgumentException.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
		public void EndConnect(IAsyncResult result)
		{
			lock (this)
			{
				if ((result == null) || (!Object.Equals(result, _connectAsyncResult)))
					throw new ArgumentException();
			}
			// wait
			if (!result.IsCompleted)
			{
				// Worked cases for the wait length. Custom 60 gives 60. Custom -1 with driver 30
				// gives 30, which the check below raises to 120. Custom 30 with driver 50 gives
				// 50, because a custom value under 40 falls through to the driver's value.
				int nApplyTimeoutSeconds = 120;
				if (_nCustomTimeoutSeconds >= 40)
					nApplyTimeoutSeconds = _nCustomTimeoutSeconds;
				else
					nApplyTimeoutSeconds = _driver.ConnectionTimeoutSeconds;
				
				if (nApplyTimeoutSeconds < 40)
					nApplyTimeoutSeconds = 120;

				// Blocks the caller while still pumping events through ActiveWait, then continues
				// to the cleanup below.
				ActiveWait(result, nApplyTimeoutSeconds);
			}

			lock (this)
			{
				try
				{
					// The wait handle may never have been created when the connect completed
					// before anyone waited, so it is closed only when present.
					if (_connectAsyncResult.HasWaitHandle)
						_connectAsyncResult.AsyncWaitHandle.Close();

					// ConnectCallback frees pUser and zeroes it when it runs first. The zero test
					// here stops a second free. Zeroing afterwards also makes a late callback fail
					// its pUser check.
					if (_connectAsyncResult._nativeAsyncRes.pUser != System.IntPtr.Zero)
						System.Runtime.InteropServices.Marshal.FreeHGlobal(_connectAsyncResult._nativeAsyncRes.pUser);
					_connectAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

					// A failed connect surfaces as the exception from ThrowResultException. Only
					// on OK does the handle move into _hGateway, which makes IsConnected true.
					ERROR error = _connectAsyncResult.Result;
					if (error != ERROR.OK)
						Utils.ThrowResultException(error);
					else
						_hGateway = _connectAsyncResult.GatewayHandle;
				}
				finally
				{
					// Cleared in finally so a new BeginConnect is possible even after the connect
					// failed and threw.
					_connectAsyncResult = null;
				}
			}
		}
		#endregion

		#region IGatewayConnection Members (Async Disconnect)
		
		/// <summary>
		/// True exactly when a gateway handle is stored. No native call is made to confirm that the
		/// link is still alive.
		/// </summary>
		public bool IsConnected
		{
			get
			{
                lock (this)
					return (_hGateway != Utils.INVALID_HANDLE);
			}
		}

		/// <summary>
		/// Does all its work synchronously and returns an already created DisconnectAsyncResult.
		/// When not connected it only returns that result. Errors from the native disconnect are
		/// swallowed.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
		public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
		{
            lock (this)
            {
                if (IsConnected)
                {
                    try
                    {
                        // Skips the native call when the gateway library handle is zero, but still
                        // clears the local handle in the finally block.
                        if (GatewayClient.Instance.NativeLibraryHandle != System.IntPtr.Zero)
                        {
                            GatewayClient.Instance.DisconnectFromGateway(_hGateway);
                        }
                    }
                    catch
                    {
                        // ignore
                    }
                    finally
                    {
                        // Runs whether or not the native disconnect threw, so the connection
                        // always reads as closed afterwards.
                        _hGateway = Utils.INVALID_HANDLE;
                    }
                }

            return new DisconnectAsyncResult(state);
            }
		}

        /// <summary>
        /// Nothing to finish, since BeginDisconnect already disconnected before returning.
        /// </summary>
        public void EndDisconnect(IAsyncResult result)
		{
		}

		#endregion

        #region IGatewayConnection Members (Enumerate Nodes)

        /// <summary>
        /// Same as the full overload with a native timeout of 0.
        /// </summary>
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return BeginEnumDevices(deviceCallback, asyncCallback, 0, state);
        }

        /// <summary>
        /// Shared by all four discovery operations, so enumerate, resolve address, resolve block
        /// driver address and resolve name exclude one another. It stays non-null from a successful
        /// Begin until the matching End clears it.
        /// </summary>
        private EnumDevicesAsyncResult _enumDevicesAsyncResult;

		/// <summary>
		/// Ignores its argument and works on the pending field, returning at once when nothing is
		/// pending. The wait uses Int32.MaxValue seconds, about 68 years, so in practice it waits
		/// until completion.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public void EndEnumDevices(IAsyncResult asyncResult)
        {
            EnumDevicesAsyncResult result;
            lock (this)
            { // check and reset _enumDevicesAsyncResult
                if (_enumDevicesAsyncResult == null)
                    return;
                result = _enumDevicesAsyncResult;
            }
            // wait
            if (!result.IsCompleted)
            {
                // wait without timeout
                ActiveWait(result, System.Int32.MaxValue);
            }
            lock (this)
            {
                // Cleared only when it is still the same object, so a request stored after the
                // first lock was released is not dropped.
                if (_enumDevicesAsyncResult == result)
                    _enumDevicesAsyncResult = null;
                if (result.HasWaitHandle)
                    result.AsyncWaitHandle.Close();
            }
        }

        #endregion

        #region IGatewayConnection Members (Create Channel)
        /// <summary>
        /// Returns a new Channel bound to this connection on each call. No connection check happens
        /// here.
        /// </summary>
        public IChannel CreateChannel(IDeviceAddress address)
        {
            return new Channel(this, address);
        }

        /// <summary>
        /// Polls the wait handle every 100 ms and calls DoEvents between polls when an execution
        /// context environment exists. Returns true when the handle signals or IsCompleted becomes
        /// true, and false once wall clock time passes the timeout. For example, 120 seconds allows
        /// roughly 1200 polls. Reading AsyncWaitHandle here may cause the result to create its
        /// handle.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        internal static bool ActiveWait(IAsyncResult asyncResult, int nTimeoutSeconds)
        {
            TimeSpan timeout = new TimeSpan(0, 0, nTimeoutSeconds);
            DateTime startTime = DateTime.Now;

            while (!asyncResult.AsyncWaitHandle.WaitOne(100, false))
            {
                APEnvironment.EnvironmentForExecutionContext?.DoEvents();
                if (asyncResult.IsCompleted)
                    break;

                if (DateTime.Now - startTime > timeout)
                    return false;
            }
            return true;
        }
        #endregion

        #region Internal Members (Handle)
        /// <summary>
        /// Read without the lock.
        /// </summary>
        internal ulong Handle
        {
            get { return _hGateway; }
        }
        #endregion

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        internal void StartLocalGateway(GatewayDriver driver)
        {
            if (APEnvironment.EnvironmentForExecutionContext == null) // HACK: only for execution context !!
                return;

            try
            {
                if (driver.DriverGuid.Equals(Utils.GUID_DRIVERTCPIP))
                {
                    // The parameter indexer yields an object. A missing or non-string value
                    // becomes null and skips the service logic.
                    string hostName = DriverParams[PARAM.HostName] as string;
                    if (hostName != null)
                    {
                        // Case-sensitive exact comparison, so values such as "LOCALHOST" or "::1"
                        // do not trigger a local start.
                        if (hostName.Equals("localhost") || hostName.Equals("127.0.0.1"))
                        {
                            string localServiceName = null;
                            // A customization setting can override the service name. Without one,
                            // or when the lookup leaves the name null, the default name below is
                            // used.
                            if (APEnvironment.EnvironmentForCustomization != null)
                                APEnvironment.EnvironmentForCustomization.TryGetValue<string>("DefaultGatewayClient", "GatewayServiceName", out localServiceName);
                            if (localServiceName == null)
                                localServiceName = "ElreVia Gateway V3";

                            System.ServiceProcess.ServiceController gwService = new System.ServiceProcess.ServiceController(localServiceName);
                            // A service that is still stopping gets up to one second to reach
                            // Stopped, so the Start call below can apply to it.
                            if (gwService.Status == System.ServiceProcess.ServiceControllerStatus.StopPending)
                                gwService.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, new System.TimeSpan(0, 0, 1));

                            if (gwService.Status == System.ServiceProcess.ServiceControllerStatus.Stopped)
                                gwService.Start();

                            System.DateTime dtStartTime = System.DateTime.Now;
                            System.TimeSpan maxTimeSpan = new System.TimeSpan(0, 0, 5); // wait a maximum of 5 seconds.
                            // Waits at most about five seconds in 100 ms steps while the service
                            // reports StartPending. After that the connect proceeds whatever the
                            // service state is.
                            while (gwService.Status == System.ServiceProcess.ServiceControllerStatus.StartPending)
                            {
                                // this means "timeout"
                                if ((System.DateTime.Now - dtStartTime) >= maxTimeSpan)
                                    break;

                            // Thread.Sleep no problem for exec context...
                            System.Threading.Thread.Sleep(100);
                            }
                            gwService.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }

        #region Local Members (_uiLastRequestId, CreateRequestId)

        /// <summary>
        /// Counter behind CreateRequestId. Its current value is also passed to UpdateTimedCallbacks
        /// just before an id is taken, so both see the same number.
        /// </summary>
        private uint _uiLastRequestId = 0;

        /// <summary>
        /// Returns the value before incrementing. The first call returns 0 and the next returns 1.
        /// Not locked itself; every caller in this class runs it inside lock(this).
        /// </summary>
        internal UIntPtr CreateRequestId()
        {
            return (UIntPtr)_uiLastRequestId++;
        }
        #endregion

		#region Local Members (AsyncCallback)
		/// <summary>
		/// Called by native code when a connect finishes. It releases the callback's GC handle
		/// registration, checks that the callback belongs to the pending request, collects the
		/// error and handle through EndConnectToGateway, frees pUser, stores the outcome and
		/// signals the result. The caller's callback runs after the lock is released, so user code
		/// does not execute while holding it.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
		internal void ConnectCallback(ref ASYNCRESULT pAsyncRes)
		{
            ConnectAsyncResult connectRes = null;
			lock (this)
			{
                CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                ulong hGateway = Utils.INVALID_HANDLE;
                // A callback with no pending request, whose pUser does not match the pending
                // request, or is zero because it was already freed, is not processed.
                if (_connectAsyncResult == null || !_connectAsyncResult._nativeAsyncRes.pUser.Equals(pAsyncRes.pUser) || (pAsyncRes.pUser == System.IntPtr.Zero))
                {
                    // Debug.Fail only acts in debug builds. In release builds an unmatched
                    // callback is silently ignored, apart from the deregistration above.
                    Debug.Fail("Unexpected connect callback");
                }
                else
                {
                    ERROR error = (ERROR) GatewayClient.Instance.EndConnectToGateway(ref pAsyncRes, ref hGateway);
                    // Freed here so EndConnect finds pUser zero and skips its own free.
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(_connectAsyncResult._nativeAsyncRes.pUser);
                    _connectAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

                    // GatewayHandle is set only on success. Result is always written so EndConnect
                    // can throw on failure.
                    if (error == ERROR.OK)
                        _connectAsyncResult.GatewayHandle = hGateway;
                    _connectAsyncResult.Result = error;
                    _connectAsyncResult.SetWaitHandle();
                    connectRes = _connectAsyncResult;
                }
			}
            if (connectRes != null && connectRes.Callback != null)
                connectRes.Callback(connectRes);
        }
		#endregion

		#region IDefaultGatewayClient Members (Async Callback)
		/// <summary>
		/// Per-node callback for the oldest native interface. Each call deregisters the GC handle
		/// tied to the pending result's AsyncCallback. Without type, version or vendor data from
		/// this interface, the description gets 0 for type and version and an empty vendor string.
		/// The device callback runs outside the lock, and its exceptions go only to debug output so
		/// none return into native code.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "dwUser", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "addrDevice", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "addrParent", Justification = "Reviewed.")]
        internal void NodeInfoCallback(
            UIntPtr dwUser,
            NODEADDR addrDevice,
            NODEADDR addrParent,
            int nMaxChannels,
            UInt32 dwTargetId,
            string stNodeName,
            string stTargetName)
        {
            try
            {
                EnumDevicesAsyncResult res = null;
                lock (this)
                {
                    if (_enumDevicesAsyncResult != null)
                        CallbackAdministrator.DeRegisterGcHandle(_enumDevicesAsyncResult.AsyncCallback);
                    res = _enumDevicesAsyncResult;
                }
                if (res != null)
                {
                    IDeviceAddress address = new DeviceAddress(addrDevice.ToString());
                    IDeviceAddress parentAddress = new DeviceAddress(addrParent.ToString());
                    ITargetDescription target = APEnvironment.GatewayService.CreateTargetDescription(address, parentAddress, 0, dwTargetId, 0, stNodeName, stTargetName, "");
                    res.DeviceCallback(target, res);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

		/// <summary>
		/// Per-node callback for the 1.6 and 1.8 native interfaces. It passes type, id and version
		/// straight into the target description. A non-empty node name is also attached to the
		/// address as its VolatileNodeName. Any exception is caught and written to debug output.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "dwUser", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "addrDevice", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "addrParent", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "dwTargetType", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "dwTargetId", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "dwTargetVersion", Justification = "Reviewed.")]
        internal void NodeInfoCallback2(
            UIntPtr dwUser,     // User value passed to gateway with request
            NODEADDR addrDevice,// Node address of detected device
            NODEADDR addrParent,// Node address of parent of detected device
            int nMaxChannels,   // Max number of channels that can be opened on this device
            UInt32 dwTargetType,// The type of the ElreVia target system on the device
            UInt32 dwTargetId,  // The target id of the ElreVia target on the device
            UInt32 dwTargetVersion, // The version of the ElreVia target system on the gateway
            string pstNodeName, // Reported for backward compatibility only! Contains no valid data
            string pstDeviceName, // The device name of the detected device
            string pstVendorName) // The name of the detected devices's vendor
        {
            try
            {
                EnumDevicesAsyncResult res = null;
                lock (this)
                {
                    res = _enumDevicesAsyncResult;
                }
                if (res != null)
                {
                    IDeviceAddress address = new DeviceAddress(addrDevice.ToString());
                    if (!String.IsNullOrEmpty(pstNodeName))
                        ((IDeviceAddress2)address).VolatileNodeName = pstNodeName;
                    IDeviceAddress parentAddress = new DeviceAddress(addrParent.ToString());
                    ITargetDescription2 target = APEnvironment.GatewayService.CreateTargetDescription(address, parentAddress, dwTargetType, dwTargetId, dwTargetVersion, pstNodeName, pstDeviceName, pstVendorName);
                    res.DeviceCallback(target, res);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

		/// <summary>
		/// Completion callback for enumerate-all. After ending the native request it marks the
		/// result complete and signals it, which releases any ActiveWait loop. The AsyncCallback
		/// then runs through the execution context's InvokeCallback when that environment exists,
		/// and directly otherwise.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        internal void EnumDevicesAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
			try
			{
                // The field is read without the lock; the End method clears it only after the
                // completion, so a pending request is still found here.
                EnumDevicesAsyncResult result = _enumDevicesAsyncResult;
                if (result != null)
                {
                    GatewayClient.Instance.EndIncrementalResolveAllNodes(ref pAsyncRes);
					result.IsCompleted = true;
					result.SetWaitHandle();
					if (result.AsyncCallback != null)
					{
                        if (APEnvironment.EnvironmentForExecutionContext != null)
                            APEnvironment.EnvironmentForExecutionContext.InvokeCallback(result.AsyncCallback, new object[] { result }, true);
                        else
                            result.AsyncCallback(result);
					}
                }
			}
			catch (Exception ex)
			{
				// Completion errors, including ones from the caller's AsyncCallback, are reported
				// through Debug.Fail and never rethrown.
				Debug.Fail(ex.ToString());
			}
        }

        /// <summary>
        /// Exposes the client whose CheckVersion decides which native entry points this connection
        /// uses.
        /// </summary>
        internal DefaultGatewayClient Client
        {
            get { return _client; }
        }

        #region IDefaultGatewayConnection3 member (BeginResolveBlockDriverAddress)
        /// <summary>
        /// Same as the full overload with a native timeout of 0.
        /// </summary>
        public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return BeginResolveBlockDriverAddress(blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, 0, deviceCallback, asyncCallback, state);
        }

		/// <summary>
		/// Behaves exactly like EndEnumDevices, since all discovery requests share one pending
		/// field.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
        {
            EnumDevicesAsyncResult result;
            lock (this)
            { // check and reset _enumDevicesAsyncResult
                if (_enumDevicesAsyncResult == null)
                    return;
                result = _enumDevicesAsyncResult;
            }
            // wait
            if (!result.IsCompleted)
            {
                // wait without timeout
                ActiveWait(result, System.Int32.MaxValue);
            }
            lock (this)
            {
                if (_enumDevicesAsyncResult == result)
                    _enumDevicesAsyncResult = null;
                if (result.HasWaitHandle)
                    result.AsyncWaitHandle.Close();
            }
        }
        #endregion

        #region IDefaultGatewayConnection3 member (BeginResolveAddress)
        /// <summary>
        /// Same as the full overload with a native timeout of 0.
        /// </summary>
        public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            return BeginResolveAddress(byAddrComponentLength, byAddress, 0, deviceCallback, asyncCallback, state);
        }

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public void EndResolveAddress(IAsyncResult asyncResult)
        {
            EnumDevicesAsyncResult result;
            lock (this)
            { // check and reset _enumDevicesAsyncResult
                if (_enumDevicesAsyncResult == null)
                    return;
                result = _enumDevicesAsyncResult;
            }
            // wait
            if (!result.IsCompleted)
            {
                // wait without timeout
                ActiveWait(result, System.Int32.MaxValue);
            }
            lock (this)
            {
                if (_enumDevicesAsyncResult == result)
                    _enumDevicesAsyncResult = null;
                if (result.HasWaitHandle)
                    result.AsyncWaitHandle.Close();
            }
        }
        #endregion

        /// <summary>
        /// Completion for a block driver address resolve. It follows the same steps as
        /// EnumDevicesAsyncCallback but ends the request with EndResolveBlockDriverAddress.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        internal void ResolveBlockDriverAddressAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult result = _enumDevicesAsyncResult;
                if (result != null)
                {
                    GatewayClient.Instance.EndResolveBlockDriverAddress(ref pAsyncRes);
                    result.IsCompleted = true;
                    result.SetWaitHandle();
                    if (result.AsyncCallback != null)
                    {
                        if (APEnvironment.EnvironmentForExecutionContext != null)
                            APEnvironment.EnvironmentForExecutionContext.InvokeCallback(result.AsyncCallback, new object[] { result }, true);
                        else
                            result.AsyncCallback(result);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }

        /// <summary>
        /// Completion for an address resolve. It follows the same steps as EnumDevicesAsyncCallback
        /// but ends the request with EndResolveAddress.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        internal void ResolveAddressAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult result = _enumDevicesAsyncResult;
                if (result != null)
                {
                    GatewayClient.Instance.EndResolveAddress(ref pAsyncRes);
                    result.IsCompleted = true;
                    result.SetWaitHandle();
                    if (result.AsyncCallback != null)
                    {
                        if (APEnvironment.EnvironmentForExecutionContext != null)
                            APEnvironment.EnvironmentForExecutionContext.InvokeCallback(result.AsyncCallback, new object[] { result }, true);
                        else
                            result.AsyncCallback(result);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }

        /// <summary>
        /// Completion for a name resolve. Unlike the other three completion callbacks, it
        /// deregisters the pfCallback GC handle under the lock before reading the pending result.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        internal void ResolveNameAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult result;
                lock (this)
                {
                    CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                    result = _enumDevicesAsyncResult;
                }
                if (result != null)
                {
                    GatewayClient.Instance.EndIncrementalResolveName(ref pAsyncRes);
                    result.IsCompleted = true;
                    result.SetWaitHandle();
                    if (result.AsyncCallback != null)
                    {
                        if (APEnvironment.EnvironmentForExecutionContext != null)
                            APEnvironment.EnvironmentForExecutionContext.InvokeCallback(result.AsyncCallback, new object[] { result }, true);
                        else
                            result.AsyncCallback(result);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }

        /// <summary>
        /// Per-node callback for the 1.9 interfaces. Besides the base description, it fills the
        /// extra ITargetDescription4 fields when the created description supports them, and links
        /// that description into the address's volatile infos. Encryption support comes from the
        /// flags: 0x3 gives Required, 0x1 gives Supported, and 0 leaves Unknown.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "dwUser", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "addrDevice", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "addrParent", Justification = "Reviewed.")]
        internal void NodeInfoCallback3(
            UIntPtr dwUser,     // [i]  User value passed to gateway with request
            NODEADDR addrDevice,// [i]  Node address of detected device
            NODEADDR addrParent,// [i]  Node address of parent of detected device
            ref GWCLIENTNODEINFO gwClientNodeInfo, // [i] node info structure
            string pstNodeName,		// [i] node name
            string pstDeviceName,	// [i] device name
            string pstVendorName,	// [i] vendor name
            string pszSerialNumber, // serial number
            System.IntPtr pOemData,
            uint uiOemDataLength)
        {
            try
            {
                EnumDevicesAsyncResult res = null;
                lock (this)
                {
                    res = _enumDevicesAsyncResult;
                }
                if (res != null)
                {
                    IDeviceAddress address = new DeviceAddress(addrDevice.ToString());
                    if (!String.IsNullOrEmpty(pstNodeName))
                        ((IDeviceAddress2)address).VolatileNodeName = pstNodeName;
                    IDeviceAddress parentAddress = new DeviceAddress(addrParent.ToString());

                    ITargetDescription2 target = APEnvironment.GatewayService.CreateTargetDescription(address, parentAddress, gwClientNodeInfo.TargetType, gwClientNodeInfo.TargetId, gwClientNodeInfo.TargetVersion, pstNodeName, pstDeviceName, pstVendorName);

                    ITargetDescription4 target4 = target as ITargetDescription4;
                    if (target4 != null)
                    {
                        ((IDeviceAddress3)address).VolatileInfos.VolatileTargetDescription = target4;

						target4.SerialNumber = pszSerialNumber;
						target4.Flags = gwClientNodeInfo.Flags;
						target4.GwClientGwVersion = gwClientNodeInfo.GwClientGwVersion;
                        target4.GwRtsNsVersion = gwClientNodeInfo.GwRtsNsVersion;
                        target4.ByteOrder = gwClientNodeInfo.IntelByteOrder;
                        target4.RtsMaxChannels = (UInt32)gwClientNodeInfo.RtsMaxChannels;
                        target4.GatewayBlockDriver = (BlockDriverType)gwClientNodeInfo.BlkDrvType;
                        target4.RuntimeBlockDriver = (BlockDriverType)gwClientNodeInfo.RtsBlkDrvType;
						target4.Encryption = RuntimeEncryptionSupport.Unknown;
						if ((gwClientNodeInfo.Flags & ENCRYPTED_COMM_REQUIRED) == ENCRYPTED_COMM_REQUIRED)
							target4.Encryption = RuntimeEncryptionSupport.Required;
						else if ((gwClientNodeInfo.Flags & ENCRYPTED_COMM_SUPPORTED) == ENCRYPTED_COMM_SUPPORTED)
							target4.Encryption = RuntimeEncryptionSupport.Supported;

                        // OEM data is copied only when the length is below 256 and the pointer is
                        // non-zero. A length of 256 or more is dropped entirely, not truncated. A
                        // length of 0 with a valid pointer stores an empty array.
                        if (uiOemDataLength < MAX_OEM_DATA_SIZE && pOemData!=System.IntPtr.Zero)
                        {
                            byte[] oemData = new byte[uiOemDataLength];
                            System.Runtime.InteropServices.Marshal.Copy(pOemData, oemData, 0, (int)uiOemDataLength);
                            target4.SetOemData(oemData);
                        }
                    }
                    // Forwarded even when the description lacks ITargetDescription4, in which case
                    // only the base fields are set.
                    res.DeviceCallback(target, res);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        #region IDefaultGatewayConnection3 member (BeginEnumDevices)

        /// <summary>
        /// Throws when not connected or when any discovery request is pending. Version 1.9 and
        /// later uses the timed native call. Versions 1.6 to 1.8 use NodeInfoCallback2, and older
        /// versions use the original callback. Those two paths pass no timeout, so uiTimeoutMs is
        /// ignored there. Each path keeps its delegates in the result object, which the field keeps
        /// referenced until the End call.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, UInt32 uiTimeoutMs, object state)
        {
            lock (this)
            {   // check state
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");
                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

                ERROR result;
                if (_client.CheckVersion(1, 9))
                {
                    // prepare container class
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClient.NodeInfoCallback3(this.NodeInfoCallback3);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.EnumDevicesAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

                    // Receives the id about to be consumed, since CreateRequestId has not yet
                    // advanced the counter.
                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);

                    // The 1.9 path advances the id counter but hands the native call a zero user
                    // value.
                    CreateRequestId();
                    result = (ERROR)GatewayClient.Instance.BeginIncrementalResolveAllNodes3(_hGateway, uiTimeoutMs, System.UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3, ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else if (_client.CheckVersion(1, 6))
                {
                    // prepare container class
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback2 = new GatewayClient.NodeInfoCallback2(this.NodeInfoCallback2);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.EnumDevicesAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);

                    // call native function
                    result = (ERROR)GatewayClient.Instance.BeginIncrementalResolveAllNodes2(_hGateway, CreateRequestId(), _enumDevicesAsyncResult.NativeNodeInfoCallback2, ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    // prepare container class
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback = new GatewayClient.NodeInfoCallback(this.NodeInfoCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.EnumDevicesAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);

                    // call native function
                    result = (ERROR)GatewayClient.Instance.BeginIncrementalResolveAllNodes(_hGateway, CreateRequestId(), _enumDevicesAsyncResult.NativeNodeInfoCallback, ref _enumDevicesAsyncResult._nativeAsyncRes);
                }

                // Runs inside the lock, so the pending field is set or cleared before any other
                // thread can start a request.
                return CheckResult(result);
            }
        }
        #endregion

        #region IDefaultGatewayConnection3 member (ResolveBlockDriverAddress)
        /// <summary>
        /// Needs at least version 1.8. Version 1.9 and later passes uiTimeoutMs, while 1.8 uses the
        /// untimed call and ignores it. On older versions the method throws before storing
        /// anything, so the pending field stays null and a later request is not blocked.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, UInt32 uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {   // check state
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");
                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

                ERROR result;
                if (_client.CheckVersion(1, 9))
                {
                    // prepare container class
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClient.NodeInfoCallback3(this.NodeInfoCallback3);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ResolveBlockDriverAddressAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);

                    CreateRequestId();
                    result = (ERROR)GatewayClient.Instance.BeginResolveBlockDriverAddress3(
                                        (byte)blkDrvType,
                                        byBlkDrvFlags,
                                        byAddrBitLength,
                                        byAddress,
                                        _hGateway,
                                        uiTimeoutMs,
                                        System.UIntPtr.Zero,
                                        _enumDevicesAsyncResult.NativeNodeInfoCallback3,
                                        ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else if (_client.CheckVersion(1, 8))
                {
                    // prepare container class
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback2 = new GatewayClient.NodeInfoCallback2(this.NodeInfoCallback2);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ResolveBlockDriverAddressAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);

                    // call native function
                    result = (ERROR)GatewayClient.Instance.BeginResolveBlockDriverAddress(
                                        (byte)blkDrvType,
                                        byBlkDrvFlags,
                                        byAddrBitLength,
                                        byAddress,
                                        _hGateway,
                                        CreateRequestId(),
                                        _enumDevicesAsyncResult.NativeNodeInfoCallback2,
                                        ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    // Thrown before any native state is created, so nothing needs cleanup.
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (BeginResolveBlkDrvAddr)");
                }

                return CheckResult(result);
            }
        }
        #endregion

        #region IDefaultGatewayConnection3 member (ResolveAddress)
        /// <summary>
        /// Same structure as BeginResolveBlockDriverAddress. The address bytes and component length
        /// go straight to the native call. Version 1.8 ignores the timeout, and older versions
        /// throw without touching the pending field.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, UInt32 uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {   // check state
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");
                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

                ERROR result;
                if (_client.CheckVersion(1, 9))
                {
                    // prepare container class
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClient.NodeInfoCallback3(this.NodeInfoCallback3);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ResolveAddressAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);

                    CreateRequestId();
                    result = (ERROR)GatewayClient.Instance.BeginResolveAddress3(
                                        byAddrComponentLength,
                                        byAddress,
                                        _hGateway,
                                        uiTimeoutMs,
                                        System.UIntPtr.Zero,
                                        _enumDevicesAsyncResult.NativeNodeInfoCallback3,
                                        ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else if (_client.CheckVersion(1, 8))
                {
                    // prepare container class
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback2 = new GatewayClient.NodeInfoCallback2(this.NodeInfoCallback2);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ResolveAddressAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);

                    // call native function
                    result = (ERROR)GatewayClient.Instance.BeginResolveAddress(
                                        byAddrComponentLength,
                                        byAddress,
                                        _hGateway,
                                        CreateRequestId(),
                                        _enumDevicesAsyncResult.NativeNodeInfoCallback2,
                                        ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (BeginResolveAddr)");
                }

                return CheckResult(result);
            }
        }
        #endregion

        #region IDefaultGatewayConnection3 member (AdjustTimeout)

        /// <summary>
        /// Changes the remaining time of a running request. It requires a connection, version 1.9
        /// or later, and a result of type EnumDevicesAsyncResult, and otherwise throws. The
        /// result's native struct is passed by reference so the native side can identify the
        /// request. A usage value outside the four listed cases does nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public void AdjustTimeout(UInt32 uiRemainingTimeoutMs, IAsyncResult result, AdjustTimeoutUseCase usage)
        {
            lock (this)
            {   // check state
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");

                if (_client.CheckVersion(1, 9) && result is EnumDevicesAsyncResult)
                {
                        switch (usage)
                        {
                                case AdjustTimeoutUseCase.EnumDevices:
                                    GatewayClient.Instance.AdjustIncrementalResolveAllNodesTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                                    break;
                                case AdjustTimeoutUseCase.ResolveAddress:
                                    GatewayClient.Instance.AdjustResolveAddressTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                                    break;
                                case AdjustTimeoutUseCase.ResolveName:
                                    GatewayClient.Instance.AdjustIncrementalResolveNameTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                                    break;
                                case AdjustTimeoutUseCase.ResolveBlockDriverAddress:
                                    GatewayClient.Instance.AdjustResolveBlockDriverAddressTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                                    break;
                        }
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (Adjust Timeout)");
                }
            }
        }

        #endregion

        #region IDefaultGatewayConnection3 member (BeginResolveName)

        /// <summary>
        /// Available only from version 1.9. The flag is passed to native code as 1 or 0. Unlike the
        /// other 1.9 paths, this one does not advance the request id counter before its native
        /// call.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public IAsyncResult BeginResolveName(string stNodeName, UInt32 uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {   // check state
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");
                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

                ERROR result;
                if (_client.CheckVersion(1, 9))
                {
                    // prepare container class
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClient.NodeInfoCallback3(this.NodeInfoCallback3);
                    _enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ResolveNameAsyncCallback);
                    _enumDevicesAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;

                    CallbackAdministrator.UpdateTimedCallbacks(_enumDevicesAsyncResult._nativeAsyncRes.pfCallback, _uiLastRequestId);

                    Int32 iFinishWithFirstNode = 0;
                    if (bFinishWithFirstNode)
                        iFinishWithFirstNode = 1;

                    result = (ERROR)GatewayClient.Instance.BeginIncrementalResolveName3(stNodeName, _hGateway, uiTimeoutMs, iFinishWithFirstNode, System.UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3, ref _enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    // not available
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (BeginIncrementalResolveName)");
                }

                return CheckResult(result);
            }
        }

        #endregion

        /// <summary>
        /// Called inside the lock by each discovery Begin method. PENDING returns the stored
        /// request. INVALID_STATE drops the request, marks the connection closed and throws. Any
        /// other code drops the request and throws with the code in hex; for example, a value of
        /// 255 yields "Unknown error: 0xFF".
        /// </summary>
        private IAsyncResult CheckResult(ERROR result)
        {
            switch (result)
            {
                case ERROR.PENDING:
                    return _enumDevicesAsyncResult;
                case ERROR.INVALID_STATE:
                    _enumDevicesAsyncResult = null;
                    _hGateway = Utils.INVALID_HANDLE;
                    throw new GWException(Strings.ErrGwConnectionClosed);
                default:
                    _enumDevicesAsyncResult = null;
                    throw new GWException("Unknown error: 0x" + String.Format("{0:X}", (int)result));
            }
        }

		#region IDefaultGatewayConnection3 member (EndResolveName)

		/// <summary>
		/// Same wait-then-clear sequence as the other discovery End methods, working on the shared
		/// pending field and not on its argument.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public void EndResolveName(IAsyncResult asyncResult)
        {
            EnumDevicesAsyncResult result;
            lock (this)
            { // check and reset _enumDevicesAsyncResult
                if (_enumDevicesAsyncResult == null)
                    return;
                result = _enumDevicesAsyncResult;
            }
            // wait
            if (!result.IsCompleted)
            {
                // wait without timeout
                ActiveWait(result, System.Int32.MaxValue);
            }
            lock (this)
            {
                if (_enumDevicesAsyncResult == result)
                    _enumDevicesAsyncResult = null;
                if (result.HasWaitHandle)
                    result.AsyncWaitHandle.Close();
            }
        }

        #endregion        

        #endregion

		#region IGatewayConnection4 Members

		/// <summary>
		/// Refuses to start while a connect result is pending, meaning between BeginConnect and
		/// EndConnect. An 8-byte unmanaged block holding a new request id becomes pUser, which
		/// ConnectCallback matches to tell its request from stray callbacks. Any exception frees
		/// that block, clears the pending result and rethrows.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Reviewed.")]
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, UInt32 uiInactivityTimeoutMs, object state)
        {
            lock(this)
            { // check state
				if (_connectAsyncResult != null)
					throw new System.InvalidOperationException("Already connected");

				PARAMLIST paramList = new PARAMLIST();
                // The UIntPtr id is widened through ulong to the long that WriteInt64 stores.
                long lRequestId = (long)(ulong)CreateRequestId();
				try
				{   // make state persistent
					ulong hGateway = 0;
                    _connectAsyncResult = new ConnectAsyncResult(state, asyncCallback);
                    _connectAsyncResult._nativeAsyncRes = new ASYNCRESULT();
                    _connectAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ConnectCallback);
                    // Paired with the DeRegisterGcHandle call in ConnectCallback.
                    CallbackAdministrator.RegisterCallback(_connectAsyncResult._nativeAsyncRes.pfCallback);
                    _connectAsyncResult._nativeAsyncRes.pUser = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(lRequestId));
					System.Runtime.InteropServices.Marshal.WriteInt64(_connectAsyncResult._nativeAsyncRes.pUser, lRequestId);
                    // The native parameter list is built from the current driver parameters and
                    // released in the finally block on every path.
                    _driver.BuildParamsList(this.DriverParams, ref paramList);
					// May start the local gateway service before the native connect so that a
					// localhost connection has something to reach.
					this.StartLocalGateway(_driver);

					ERROR result;
                    // BeginConnectToGateway2 is used only when the library is 1.9 or later and a
                    // non-zero inactivity timeout was requested. Otherwise the older call runs
                    // without that timeout.
                    if (_client.CheckVersion(1, 9) && uiInactivityTimeoutMs > 0)
                    {
						result = (ERROR)GatewayClient.Instance.BeginConnectToGateway2(_driver.Id, paramList.nNumParams, paramList.paramsList, uiInactivityTimeoutMs, ref hGateway, ref _connectAsyncResult._nativeAsyncRes);
                    }
                    else
                    {
						result = (ERROR)GatewayClient.Instance.BeginConnectToGateway(_driver.Id, paramList.nNumParams, paramList.paramsList, out hGateway, ref _connectAsyncResult._nativeAsyncRes);
                    }

					// A synchronous OK records the handle on the result, but _hGateway is still
					// only set when EndConnect runs.
					if (result == ERROR.OK)
						_connectAsyncResult.GatewayHandle = hGateway;
					_connectAsyncResult.Result = result;
					// Any code other than PENDING, including a failure, counts as synchronous
					// completion, since no native callback will follow.
					_connectAsyncResult.CompletedSynchronously = !(result == ERROR.PENDING);

					return _connectAsyncResult;
				}
				catch
				{  // cleanup
					// Frees the request id block when it was allocated, then clears the pending
					// result so a new BeginConnect can be tried.
					if (_connectAsyncResult._nativeAsyncRes.pUser != System.IntPtr.Zero)
						System.Runtime.InteropServices.Marshal.FreeHGlobal(_connectAsyncResult._nativeAsyncRes.pUser);
					_connectAsyncResult._nativeAsyncRes.pUser = System.IntPtr.Zero;
					_connectAsyncResult = null;
					throw;
				}
				finally
				{
					paramList.Dispose();
				}
            }
        }

        /// <summary>
        /// Stored without the lock or range checks. EndConnect applies it only when it is 40 or
        /// more.
        /// </summary>
        public void SetCustomConnectionTimeout(int nTimeoutSeconds)
        {
            _nCustomTimeoutSeconds = nTimeoutSeconds;
        }

        #endregion
    }
}
