using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// class OnlineDevice
    /// Implements the different interfaces of the online manager to handle
    /// online connections to devices.
    /// </summary>
    [TypeGuid("{4D2C137C-D33F-4E7D-8B71-84205E7C716A}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Will be processed further with FENVAVEL-78279")]
    public partial class OnlineDevice:
        IOnlineDevice25,
        IOnlineX509CertificateAgent2,
        IOnlineDeviceSecurity3,
        ICanHandleAddressChangeWarningForNameTracking,
        ISupportsOnlineUserManagementItemsRefresh,
        IOnlineDeviceWithAdvancedServices,
        IOnlineDeviceWithVolatilePasswordPolicy
    {
        # region fields

        internal GatewayWrapper _gateway;
        internal const uint MAGIC_SESSION_ID = 17u;
        private const uint EXPIRED_SESSION_ID = 1u;
        private const uint SESS_INFO_CLIENT_TYPE_PROGRAMMING_SYSTEM = 3235795280u;
        private bool _bApplicationDownloaded;
        private bool _bConnected;
        private IChannel _channel;
        private uint _dwSessionId;
        private uint _tempSessionIdDuringLogin;
        private bool _duringLoginWithSession;
        private bool _newAuthentication;
        private bool _reLogin;
        private CryptType _cryptTypeToUse;
        private uint _dwChallenge;
        private bool _bUseVolatileCredentials;
        private bool _isWithinAuthenticationRequest;
        private bool _isWithinForcedDisconnect;
        private readonly IDeviceAddress _deviceAddress;
        private TargetProperties _flags;
        private RuntimePasswordPolicySettings _volatileRuntimePasswordPolicy;
        private IDeviceIdentification _explicitDeviceId;
        private bool _bDisposed;
        private bool _bInTimerElapsed;
        private bool _bInUpdatingOperatingMode;
        protected bool _bLoggedIn;
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
        private ProvideDeviceCredentialsArgs _provideCredentialsArgs;
        private IInteractiveLoginHandler _handler;
        private bool _bInDisconnect;
        private bool _bSuspendStatusAndMonitoring;
        private DeviceOperatingMode _operatingMode;
        private bool _bOperatingModeSupported;
        private Version _runtimeVersion;
        private ITargetDescription _targetDiscription;

        private const string COMMUNICATION_POLICY_NO_ENCRYPTION = "ONLY_PLAIN";
        private const string COMMUNICATION_POLICY_OPTIONAL_ENCRYPTION = "PLAIN_AND_ENCRYPTED";
        private const string COMMUNICATION_POLICY_ENFORCED_ENCRYPTION = "ONLY_ENCRYPTED";
        private const string CATEGORY_SECURITY = "SECURITY";
        private const string COMPONENT_SECURE_CH = "CmpSecureChannel";
        private const string SETTINGS_COMMUNICATION_MODE = "SECURITY.CommunicationMode";
        private const string COMPONENT_USER_MGMT = "CmpUserMgr";
        private const string SETTINGS_USER_MGMT_ENFORCEMENT = "SECURITY.UserMgmtEnforce";
        private const string USER_MGMT_ENFORCED = "YES";
        private const string USER_MGMT_OPTIONAL = "NO";
        private const string SETTINGS_USER_MGMT_ALLOW_ANONYMOUS = "SECURITY.UserMgmtAllowAnonymous";
        private const string USER_MGMT_ANONYMOUS_ALLOWED = "YES";
        private const string USER_MGMT_ANONYMOUS_FORBIDDEN = "NO";
        private const string COMPONENT_APPLICATION = "CmpApp";
        private const string SETTINGS_POLICY_CODEPROTECTION = "SECURITY.EnforceSignedCode";
        private const string CODEPROTECTION_SIGNED_ONLY = "YES";
        private const string CODEPROTECTION_OPTIONAL = "NO";

        private readonly string WINK_IDENTIFIER = "<WINK>";
        private Guid _guidDeviceObject = Guid.Empty;
        private readonly CryptType _supportedCryptType = CryptType.XorEncryption | CryptType.AsymmetricEncryption;
        private string _stUsername = "";
        private string _stPassword = "";
        private string _stUsernameLastValid = "";
        private string _stPasswordLastValid = "";
        private Guid _guidGateway = Guid.Empty;
        private readonly MonitoringHelper _monitoringHelper = new MonitoringHelper(TargetByteOrder.IntelByteOrder);
        private readonly DeviceOwnerList _owners = new DeviceOwnerList();
        private readonly Guid DEFAULT_INTERACTIVE_LOGIN_HANDLER = new Guid("{3C0BB3AA-A65C-4FC6-A854-93D44AD6D671}");
        private Guid _guidServiceInProgress = Guid.Empty;
        private readonly object _lockSyncState = new object();
        private long _nMonitoringTicks = 2000000L;
        private long _nLastTimerElapsed = DateTime.Now.Ticks;

        # endregion

        # region ctor

        /// <summary>
        /// standard constructor
        /// </summary>
        public OnlineDevice()
        {
        }

        # endregion

	    # region IOnlineDevice2 Members

        #region logon/logoff

        /// <summary>
		/// Opens the connection to the device for the given owner, if it is not connected yet.
		/// </summary>
		public void SharedConnect(object owner)
		{
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            // The owner is added before connecting so SharedDisconnect can count it, and removed
            // again if the connect throws so a failed connect leaves no owner behind.
            _owners.Add(owner);
            if (!_bConnected)
            {
                // Status and monitoring are resumed on every fresh connect; an already open
                // connection keeps its current state.
                _bSuspendStatusAndMonitoring = false;
                try
                {
                    DoConnect();
                }
                catch
                {
                    _owners.Remove(owner);
                    throw;
                }
            }
        }
        
        /// <summary>
		/// Opens the connection to the device.
		/// </summary>
		public virtual void Connect()
		{
			SharedConnect(this);
        }

        /// <summary>
        /// Starts the device communication asynchronously.
        /// </summary>
        /// <param name="callback">The delegate handling the communication events.</param>
        /// <param name="state">An arbitrary object the callback delegate can access.</param>
        /// <returns>The pending result of the operation.</returns>
        public virtual IAsyncResult BeginConnect(AsyncCallback callback, object state)
        {
            throw new NotImplementedException("This method will (hopefully) be implemented soon");
        }

        /// <summary>
        /// Completes an pending asynchronous connect
        /// </summary>
        /// <param name="asyncResult">The pending result of a connect</param>
        public virtual void EndConnect(IAsyncResult asyncResult)
        {
            throw new NotImplementedException("This method will (hopefully) be implemented soon");
        }
        
        /// <summary>
        /// Starts a shared connect operation.
        /// If there was no connection before, a new connection will be established. Note that the
        /// caller have to supply a unique reference to track a "connect-disconnect-pair".
        /// </summary>
        /// <param name="owner">Unique reference to owner</param>
        /// <param name="callback">The delegate handling the communication events.</param>
        /// <param name="state">An arbitrary object the callback delegate can access.</param>
        /// <returns>The pending result of the operation.</returns>
        public IAsyncResult BeginSharedConnect(object owner, AsyncCallback callback, object state)
        {
            throw new NotImplementedException("This method will (hopefully) be implemented soon");
        }
        
        /// <summary>
        /// Completes an pending asynchronous shared connect operation
        /// </summary>
        /// <param name="asyncResult">The pending result of a BeginSharedConnect</param>
        public void EndSharedConnect(IAsyncResult asyncResult)
        {
            throw new NotImplementedException("This method will (hopefully) be implemented soon");
        }
        
        /// <summary>
        /// Starts a shared disconnect operation.
        /// If all support objects are detached from the connection, a disconnect will be executed
        /// </summary>
        /// <param name="owner">Unique reference to owner handling the disconnect</param>
        /// <param name="callback">The delegate handling the communication events.</param>
        /// <param name="state">An arbitrary object the callback delegate can access.</param>
        /// <returns>The pending result of the operation.</returns>
        public IAsyncResult BeginSharedDisconnect(object owner, AsyncCallback callback, object state)
        {
            throw new NotImplementedException("This method will (hopefully) be implemented soon");
        }

        /// <summary>
        /// Completes an pending asynchronous shared disconnect.
        /// </summary>
        /// <param name="asyncResult">The pending result of a BeginSharedDisconnect</param>
        public void EndSharedDisconnect(IAsyncResult asyncResult)
        {
            throw new NotImplementedException("This method will (hopefully) be implemented soon");
        }
        
        /// <summary>
        /// Starts a shared disconnect operation.
        /// If all support objects are detached from the connection, a disconnect will be executed
        /// </summary>
        /// <param name="owner">Unique reference to owner handling the disconnect</param>
        public void SharedDisconnect(object owner)
        {
            // The real disconnect only happens once the last owner leaves; removing an unknown
            // owner still disconnects when the list is empty.
            _owners.Remove(owner);
            if (_owners.Count == 0)
                Disconnect(false, null);
        }

        /// <summary>
		/// Closes the connection to the device, if no other owner still uses it.
		/// </summary>
		public virtual void Disconnect()
        {
            SharedDisconnect(this);
        }

        /// <summary>
        /// Closes the device communication asynchronouly.
        /// </summary>
        /// <param name="callback">The delegate called when the disconnect was done</param>
        /// <param name="state">An arbitrary object the callback delegate can access.</param>
        /// <returns>The pending result of the disconnect operation.</returns>
        public virtual IAsyncResult BeginDisconnect(AsyncCallback callback, object state)
        {
            throw new NotImplementedException("This method will (hopefully) be implemented soon");
        }

        /// <summary>
        /// Completes an pending asynchronous disconnect
        /// </summary>
        /// <param name="asyncResult">The pending result of a connect</param>
        public virtual void EndDisconnect(IAsyncResult asyncResult)
        {
            throw new NotImplementedException("This method will (hopefully) be implemented soon");
        }

        /// <summary>
        /// Gets the boolean that indicates if the communication is open.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _channel != null && _channel.IsConnected;
            }
        }

        /// <summary>
        /// Gets the boolean that indicates if the user is logged in on the device.
        /// </summary>
        public bool IsLoggedIn
        {
            get
            {
                return _bLoggedIn;
            }
        }

        #endregion

        #region service mechanism and requests

        /// <summary>
        /// Creates a writer for a tagged service
        /// </summary>
        /// <param name="lCommandGroup">The category of the command</param>
        /// <param name="nCommand">The command identification</param>
        /// <returns>An instance of a service writer to build the request.</returns>
        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand)
        {
            return CreateService(lCommandGroup, nCommand, _dwSessionId);
        }

        /// <summary>
        /// Create a tagged service.
        /// </summary>
        /// <param name="lCommandGroup">Command group</param>
        /// <param name="nCommand">Command id</param>
        /// <param name="dwSessionId">Session ID</param>
        /// <returns>Service writer</returns>
        private ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, uint dwSessionId)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (!IsConnected)
                throw new DeviceNotConnectedException(Strings.DeviceNotLoggedIn);
            // The protocol id 0xCD55 is fixed for tagged services built here; the overload taking
            // nProtocolId lets callers choose another. The session id is passed through so login
            // code can build requests with a session other than the current one.
            return new TaggedServiceWriter(_channel.CommunicationBufferSize, 0xCD55,
                _channel.ByteOrder, lCommandGroup, (ushort)nCommand, dwSessionId);
        }

        /// <summary>
        /// Creates a writer for a tagged service
        /// </summary>
        /// <param name="lCommandGroup">The category of the command</param>
        /// <param name="nCommand">The command identification</param>
        /// <param name="nProtocolId">The protocol identification </param>
        /// <returns>An instance of a service writer to build the request.</returns>
        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (!IsConnected)
                throw new DeviceNotConnectedException(Strings.DeviceNotLoggedIn);
            return new TaggedServiceWriter(_channel.CommunicationBufferSize, (ushort)nProtocolId, _channel.ByteOrder, lCommandGroup, (ushort)nCommand, _dwSessionId);
        }

        /// <summary>
        /// Creates a writer for a custom service
        /// </summary>
        /// <param name="lCommandGroup">The category of the command</param>
        /// <param name="nCommand">The command identification</param>
        /// <param name="nProtocolId">The protocol identification </param>
        /// <returns>An instance of a service writer to build the request.</returns>
        public ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            if (!IsConnected)
                throw new DeviceNotConnectedException(Strings.DeviceNotLoggedIn);
            return new CustomServiceWriter(_channel.CommunicationBufferSize, (ushort)nProtocolId, _channel.ByteOrder, lCommandGroup, (ushort)nCommand, _dwSessionId);
        }

        /// <summary>
		/// Executes a request that was build using the service writer
		/// </summary>
		/// <param name="service">The request object.</param>
		/// <returns>The reply of the device as a service reader.</returns>
		public IServiceReader ExecuteService(IServiceWriter service)
		{
            // A synchronous call is refused while another service holds the channel, since it
            // would block waiting for a reply it cannot get.
            if (_guidServiceInProgress != Guid.Empty)
                throw new OnlineManagerException(Strings.ErrorSyncServiceFailedChannelIsBusy);
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            return EndExecuteService(BeginExecuteService(service, null, null));
		}
		
		/// <summary>
		/// Starts executing a request asynchronously, that was build using the service writer
		/// </summary>
		/// <param name="service">The request object.</param>
		/// <param name="callback">The delegate called when the reply from the device is received.</param>
		/// <param name="state">An arbitrary object the callback delegate can access.</param>
		/// <returns>The pending result of the request.</returns>
		public IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state)
		{
            if (_guidServiceInProgress != Guid.Empty)
                throw new OnlineManagerException(Strings.ErrorSyncServiceFailedChannelIsBusy);
            return BeginExecuteThreadedService(service, callback, state, -1);
		}
		
		/// <summary>
        /// Starts executing a request asynchronously, that was build using the service writer on the device giving the thread id or -1
        /// </summary>
        /// <param name="service">The request object.</param>
        /// <param name="callback">The delegate called when the reply from the device is received.</param>
        /// <param name="state">An arbitrary object the callback delegate can access.</param>
        /// <param name="nThreadID">Device calls wait for completition if this value is -1 or proxy blocks on dispatcher loop</param>
        /// <returns>The pending result of the request.</returns>
        public IAsyncResult BeginExecuteThreadedService(IServiceWriter service, AsyncCallback callback, object state, int nThreadID)
        {
            if (_bDisposed)
                throw new ObjectDisposedException(GetType().Name);
            // Session id 1 is the expired session, so without a login no request can be sent.
            if (_dwSessionId == 1 && !_bLoggedIn)
                throw new OnlineManagerException(Strings.DeviceNotLoggedIn);
            try
            {
                Stream req = CreateThreadedRequestStream(service);
                ExecuteServiceAsyncResult executeServiceAsyncResult = new ExecuteServiceAsyncResult(service, callback, state);
                BeginSendingServiceOnChannel(nThreadID, req, executeServiceAsyncResult);
                return executeServiceAsyncResult;
            }
            catch (GWNotConnectedException giex)
            {
                // The disconnect is only done when the caller is the UI thread or did not ask for
                // a thread; from a worker thread it is left out and only the exception goes on.
                if (nThreadID == -1 || (APEnvironment.FrameForm != null && APEnvironment.FrameForm.InvokeRequired == false))
                {
                    Disconnect(true, giex);
                }
                throw;
            }
            catch (DeviceNotConnectedException dnc)
            {
                if (nThreadID == -1 || (APEnvironment.FrameForm != null && APEnvironment.FrameForm.InvokeRequired == false))
                {
                    Disconnect(true, dnc);
                }
                throw;
            }
        }

        private void BeginSendingServiceOnChannel(int nThreadID, Stream req, ExecuteServiceAsyncResult executeServiceAsyncResult)
        {
            IAsyncResult channelAsyncResult;
            // Requests for no thread, or made on the UI thread, use the normal send with its
            // dispatcher wait; all others use the threaded send so the UI dispatcher is not used
            // from a worker thread.
            if (nThreadID == -1 || (APEnvironment.FrameForm != null && APEnvironment.FrameForm.InvokeRequired == false))
            {
                channelAsyncResult = _channel.BeginSendRequest(new AsyncCallback(OnExecuteService), executeServiceAsyncResult, req);
                executeServiceAsyncResult.ChannelAsyncResult = channelAsyncResult;
                // A send that finished at once does not call back on its own, so the reply handler
                // is called here with the synchronous flag.
                if (channelAsyncResult.CompletedSynchronously)
                {
                    OnExecuteService(channelAsyncResult, true);
                }
            }
            else // Threaded => meaning Dispatcher cannot be used for communication!
            {
                // Send request asynchronously, callback is invoked from same thread!
                channelAsyncResult = ((IChannel3)_channel).BeginThreadedSendRequest(new AsyncCallback(OnExecuteServiceWithoutActiveWait), executeServiceAsyncResult, req);
                executeServiceAsyncResult.ChannelAsyncResult = channelAsyncResult;
                if (channelAsyncResult.CompletedSynchronously)
                {
                    OnExecuteServiceWithoutActiveWait(channelAsyncResult, true);
                }
            }
        }

        private Stream CreateThreadedRequestStream(IServiceWriter service)
        {
            Stream req = _channel.CreateRequestStream();
            BinaryWriter wr = new BinaryWriter(req);
            ((IServiceNodeWriter)service).WriteTo(wr);
            wr.Flush();
            return req;
        }

        internal void OnExecuteServiceWithoutActiveWait(IAsyncResult asyncResult)
        {
            OnExecuteServiceWithoutActiveWait(asyncResult, false);
        }

        internal void OnExecuteServiceWithoutActiveWait(IAsyncResult asyncResult, bool bCompletedSynchronously)
        {
            ExecuteServiceAsyncResult executeServiceAsyncResult = asyncResult.AsyncState as ExecuteServiceAsyncResult;
            try
            {
                if (_channel == null)
                {
                    throw new DeviceNotConnectedException(Strings.DeviceNotLoggedIn);
                }
                Debug.Assert(_channel is IChannel4, "OnExecuteServiceSyncronously got called for an incompatible channel (!= IChannel4)");
                // Read request data from WindowHandlerThread, do not activate dispatcher loop for Windows!
                executeServiceAsyncResult.ReplyStream = new SeekableInputStream(((IChannel4)_channel).EndSendRequestWithoutActiveWait(asyncResult, 45));
                executeServiceAsyncResult.ByteOrder = _channel.ByteOrder;
                executeServiceAsyncResult.SetComplete(bCompletedSynchronously, null);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Syncronous Service Exception: " + ex.Message);
                // Errors while completing the result are swallowed so the channel callback never
                // throws.
                try
                {
                    if (executeServiceAsyncResult != null)
                    {
                        executeServiceAsyncResult.SetComplete(bCompletedSynchronously, ex);
                    }
                }
                catch { }
            }
        }

        internal void OnExecuteService(IAsyncResult asyncResult)
        {
            OnExecuteService(asyncResult, false);
        }

        internal void OnExecuteService(IAsyncResult asyncResult, bool bCompletedSynchronously)
		{
			ExecuteServiceAsyncResult	executeServiceAsyncResult = (ExecuteServiceAsyncResult)asyncResult.AsyncState;
            bool bAuthenticationRequestStarted = false;
            ERROR deviceLoginResult = ERROR.NotInitialized;
            try
            {
                // The reply is wrapped in a seekable stream because it is read twice: once here
                // for tags and again from position 0 by EndExecuteService.
                executeServiceAsyncResult.ReplyStream = new SeekableInputStream(_channel.EndSendRequest(asyncResult));

                executeServiceAsyncResult.ByteOrder = _channel.ByteOrder;

                string stObjectNameToBeInserted = null;
                uint dwRights = 0;

                bool bNeedReauthentication = false;
                // Custom service replies are not parsed for tags, so they never cause a new login.
                if (!(executeServiceAsyncResult.Service is ICustomServiceWriter))
                {
                    bool bHasCryptType = false;
                    bool bHasChallenge = false;
                    bool bHasResult = false;
                    bool bHasNewCryptType = false;
                    bool bHasNewChallenge = false;
                    bool bHasOwnSessionId = false;
                    ERROR eResult = ERROR.NoObject;

                    ServiceReader reader = new ServiceReader(executeServiceAsyncResult.ReplyStream, _channel.ByteOrder, true);
                    foreach (IServiceTagReader child in reader)
                    {
                        switch (child.TagId)
                        {
                            // Comm-Encrypted
                            case ElreViaTagProtocol.SERVICE_ENCODE_TYPE_TAG:  // 34
                                // The crypt type and challenge are stored on the instance straight
                                // away, so later login steps use them even if this reply does not
                                // end up needing a new login.
                                _cryptTypeToUse = (CryptType)child.ReadUInt();
                                bHasCryptType = true;
                                break;
                            case ElreViaTagProtocol.SERVICE_CHALLENGE_TAG:    // 35
                                _dwChallenge = child.ReadUInt();
                                bHasChallenge = true;
                                break;
                            // Only a result tag (32) is expected inside this node; on the first
                            // other tag the loop stops, and read errors are ignored so the reply
                            // can still be returned.
                            case 130:
                                try
                                {
                                    bool bOk = true;
                                    foreach (IServiceTagReader rsp in child)
                                    {
                                        if (rsp.TagId == 32)
                                        {
                                            eResult = (ERROR)rsp.ReadUShort();
                                            bHasResult = true;
                                        }
                                        else
                                            bOk = false;
                                        if (!bOk)
                                            break;
                                    }
                                }
                                catch { }
                                break;
                            // The text holds the context and the message split by '|'; with no '|'
                            // the second index throws, which the generic catch turns into a failed
                            // request and a disconnect. The request is always ended with a cancel
                            // after the notification.
                            case 65405:
                                {
                                    uint dwTimeout = child.ReadUInt();
                                    int nPriority = child.ReadInt();
                                    int nQuitType = child.ReadInt();
                                    int nDefault = child.ReadInt();
                                    string[] stTexts = child.ReadString(Encoding.ASCII).Split('|');
                                    string stPlcContext = stTexts[0];
                                    string stMessage = stTexts[1];
                                    APEnvironment.OnlineMgr.SendUserNotification(this, stPlcContext, dwTimeout,
                                        nPriority, nQuitType, nDefault, stMessage);
                                    throw new OperationCanceledByUserNotificationFromPlc(stMessage);
                                }
                            case ElreViaTagProtocol.RESULT_NEW_CHALLENGE_REQUEST_TAG: // 131
                                try
                                {
                                    // Object names and rights in this tag are only read from
                                    // runtimes at or above RTS_VERSION_35120; older ones leave
                                    // them null and 0.
                                    if (RuntimeSystemVersion == null ||
                                        RuntimeSystemVersion < Constants.RTS_VERSION_35120)
                                        break;
                                    foreach (IServiceTagReader rsp in child)
                                    {
                                        switch (rsp.TagId)
                                        {
                                            case 3:
                                                stObjectNameToBeInserted = rsp.ReadString(Encoding.ASCII);
                                                break;
                                            case 8:
                                                dwRights = rsp.ReadUInt();
                                                break;
                                        }
                                    }
                                }
                                catch
                                {
                                    stObjectNameToBeInserted = null;
                                }
                                break;
                            case ElreViaTagProtocol.SERVICE_RESULT_AND_POLICY_TAG: // 65410
                                {
                                    try
                                    {
                                        foreach (IServiceTagReader rsp in child)
                                        {
                                            switch(rsp.TagId)
                                            {
                                                case 32:
                                                    eResult = (ERROR)rsp.ReadUShort();
                                                    bHasResult = true;
                                                    break;
                                                case 42:
                                                    // A fresh policy object is made for every tag 42, so
                                                    // values from an older reply never mix in. Bits:
                                                    // 0x01 active, 0x02 lowercase, 0x04 uppercase, 0x08
                                                    // digits, 0x10 special, 0x20 no username; for
                                                    // example flags 0x0B means active, lowercase and
                                                    // digits.
                                                    _volatileRuntimePasswordPolicy = new RuntimePasswordPolicySettings();
                                                    _volatileRuntimePasswordPolicy.PasswordLength = rsp.ReadInt();
                                                    _volatileRuntimePasswordPolicy.PasswordUniqueCharacters = rsp.ReadInt();
                                                    uint flags = rsp.ReadUInt();
                                                    _volatileRuntimePasswordPolicy.PasswordPolicyActive = ((flags & 0x0001) > 0);
                                                    _volatileRuntimePasswordPolicy.PasswordRequiresLowercase = ((flags & 0x0002) > 0);
                                                    _volatileRuntimePasswordPolicy.PasswordRequiresUppercase = ((flags & 0x0004) > 0);
                                                    _volatileRuntimePasswordPolicy.PasswordRequiresDigits = ((flags & 0x0008) > 0);
                                                    _volatileRuntimePasswordPolicy.PasswordRequiresSpecial = ((flags & 0x0010) > 0);
                                                    _volatileRuntimePasswordPolicy.PasswordNoUsername = ((flags & 0x0020) > 0);
                                                    break;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        // nothing to do here.. leave values untouched
                                    }
                                    break;
                                }
                            case ElreViaTagProtocol.SERVICE_ADD_OBJECT_NAME_TAG: // 65411
                                try
                                {
                                    foreach (IServiceTagReader rsp in child)
                                    {
                                        switch (rsp.TagId)
                                        {
                                            case 3:
                                                stObjectNameToBeInserted = rsp.ReadString(Encoding.ASCII);
                                                break;
                                            case 8:
                                                dwRights = rsp.ReadUInt();
                                                break;
                                        }
                                    }
                                }
                                catch
                                {
                                    stObjectNameToBeInserted = null;
                                }
                                break;
                            // Comm-Encrypted
                            case AESEncryptionProtocol.SERVICE_OWN_ENCRYPT_CHALLENGE_TAG: // 38
                                // Only the presence of this tag counts; its bytes are read just to
                                // move past them.
                                child.ReadBytes();
                                bHasOwnSessionId = true;
                                break;
                            case AESEncryptionProtocol.SERVICE_NEW_ENCRYPTION_TYPE_TAG: // 65314
                                _cryptTypeToUse = (CryptType)child.ReadUInt();
                                bHasNewCryptType = true;
                                break;
                            case AESEncryptionProtocol.SERVICE_NEW_CHALLENGE_TAG: // 65315
                                _dwChallenge = child.ReadUInt();
                                bHasNewChallenge = true;
                                break;
                        }
                    }
                    // A reply asks for a new login when it carries a crypt type, a challenge and a
                    // non-zero result together; either the old tag pair (34/35) or the newer pair
                    // (65314/65315) is enough.
                    bNeedReauthentication = (bHasCryptType && bHasChallenge && bHasResult && eResult != (ERROR)0);
                    if (!bNeedReauthentication)
                        bNeedReauthentication = (bHasNewCryptType && bHasNewChallenge && bHasResult && eResult != (ERROR)0);
                    // While a login with a temporary session id runs under the newer
                    // authentication, any failing result without an own-encryption tag also forces
                    // a new login, even if no crypt type or challenge was sent.
                    if (_tempSessionIdDuringLogin != 0 && _newAuthentication)
                    {
                        if (bHasResult && eResult != (ERROR)0 && !bHasOwnSessionId)
                        {
                            bNeedReauthentication = true;
                        }
                    }
                    if (bHasResult)
                    {
                        // These three results always force a new login, whatever other tags the
                        // reply held.
                        if (eResult == ERROR.Reauthenticate || eResult == ERROR.Relogin || eResult == ERROR.NoAccessRights)
                            bNeedReauthentication = true;
                    }
                    deviceLoginResult = eResult;
                }


                // When user management must be activated or is absent, no credentials are asked
                // for; an absent user management is handled just below by logging in again with
                // empty credentials.
                if (deviceLoginResult == ERROR.ActivateUserMgt || deviceLoginResult == ERROR.NoUserMgmt)
                    bNeedReauthentication = false;

                // relogin immediately if user management is deactivated
                if (deviceLoginResult == ERROR.NoUserMgmt)
                {
                    // The last valid credentials are cleared as well, so a later cancel does not
                    // restore a user that no longer exists on the device.
                    SetCredentialsInternally(string.Empty, string.Empty);
                    _stUsernameLastValid = "";
                    _stPasswordLastValid = "";

                    ERROR relogin = DeviceReLogin();
                    if (relogin == ERROR.TooManyRetries)
                        throw new InvalidOperationException(Strings.Err_OperationAborted_TooManyRetries);

                    if (relogin == ERROR.ActivateUserMgt)
                        _provideCredentialsArgs.Exception = new OnlineManager2Exception(Strings.Err_EnforcedUsermanagementNotActivated, 70);
                }

                // relogin if needed and not already in process
                if (bNeedReauthentication && !_isWithinAuthenticationRequest && !_isWithinForcedDisconnect)
                {
                    _isWithinAuthenticationRequest = true;
                    // Only the call that set _isWithinAuthenticationRequest clears it in the
                    // finally block, so an inner call cannot reset the flag of an outer one.
                    bAuthenticationRequestStarted = true;
                    _provideCredentialsArgs.Exception = null;
                    _provideCredentialsArgs.ObjectName = stObjectNameToBeInserted;
                    _provideCredentialsArgs.ObjectRights = dwRights;

                    // volatile credentials are only used once, afterwards use standard user handling
                    if (_bUseVolatileCredentials && _provideCredentialsArgs.Credentials is UserPasswordCredentials volatileUserPasswordCredentials)
                    {
                        _bUseVolatileCredentials = false;
                        SetCredentialsInternally(volatileUserPasswordCredentials.Username, volatileUserPasswordCredentials.Password);
                    }
                    else
                    {
                        // raise ProvideCredentials event
                        RaiseProvideCredentials();
                    }

                    ExecuteService_HandleReloginDuringAuthentication(executeServiceAsyncResult, bCompletedSynchronously, deviceLoginResult);
                }
                else
                {
                    // no relogin needed - we are done
                    TryToCompleteAsyncResult(executeServiceAsyncResult, bCompletedSynchronously, null);
                }
            }
            catch (GWNotConnectedException wnce)
            {
                Disconnect(true, wnce);
                executeServiceAsyncResult.SetComplete(bCompletedSynchronously, wnce);
            }
            catch (DeviceNotConnectedException dnc)
            {
                Disconnect(true, dnc);
                executeServiceAsyncResult.SetComplete(bCompletedSynchronously, dnc);
            }
            catch (Exception ex) when (ex is OperationCanceledException || ex is CancelledByUserException)
            {
                ExecuteService_Handle_Cancellation(bCompletedSynchronously, executeServiceAsyncResult, deviceLoginResult, ex);
            }
            catch (Exception genericEx)
            {
                // On any other error the credentials are dropped before the result is completed
                // and the connection closed.
                SetCredentialsInternally(string.Empty, string.Empty);
                TryToCompleteAsyncResult(executeServiceAsyncResult, bCompletedSynchronously, genericEx);
                Disconnect(true, null);
            }
            finally
            {
                if (bAuthenticationRequestStarted)
                {
                    _isWithinAuthenticationRequest = false;
                }
            }
        }

        private void ExecuteService_HandleReloginDuringAuthentication(ExecuteServiceAsyncResult executeServiceAsyncResult, bool bCompletedSynchronously, ERROR deviceLoginResult)
        {
            if (_bLoggedIn)
            {
                ExecuteService_HandleReloginDuringAuthentication_LoggedIn(executeServiceAsyncResult, bCompletedSynchronously, deviceLoginResult);
                return;
            }
            ExecuteService_HandleReloginDuringAuthentication_Offline(executeServiceAsyncResult, bCompletedSynchronously);
        }

        private void ExecuteService_HandleReloginDuringAuthentication_LoggedIn(ExecuteServiceAsyncResult executeServiceAsyncResult, bool bCompletedSynchronously, ERROR deviceLoginResult)
        {
            ERROR re = DeviceReLogin();
            // A new login that finds no valid session after a missing-rights reply is treated as
            // done; the first request is not sent again and its reply stays as received.
            if ((re == ERROR.InvalidSessionId) && (deviceLoginResult == ERROR.NoAccessRights))
            {
                // we got notification about missing rights
                // no additional login handling, but rights cannot be changed dynamically anyway .. 
                // for now signal success, but actual service request is not resent
                TryToCompleteAsyncResult(executeServiceAsyncResult, bCompletedSynchronously, null);
                return;
            }
            if (re == ERROR.TooManyRetries)
                throw new InvalidOperationException(Strings.Err_OperationAborted_TooManyRetries);
            if (re == ERROR.PasswordChangeRequired)
                _provideCredentialsArgs.Exception = new PasswordExpiredException(Strings.ErrPasswordExpired);
            else if (re == ERROR.NoAccessRights)
                throw new AuthenticationFailedException(Strings.InvalidUserAuthentication);
            // For a login request the login itself was the service, so it is not resent; every
            // other request is sent again once with the new session, and its reply goes through
            // this same check.
            if (!(executeServiceAsyncResult.AsyncState is DeviceLoginState))
            {
                Stream req = _channel.CreateRequestStream();
                BinaryWriter wr = new BinaryWriter(req);
                ((IServiceNodeWriter)executeServiceAsyncResult.Service).WriteTo(wr);
                wr.Flush();
                IAsyncResult channelAsyncResult = _channel.BeginSendRequest(new AsyncCallback(OnExecuteService), executeServiceAsyncResult, req);
                executeServiceAsyncResult.ChannelAsyncResult = channelAsyncResult;
                if (channelAsyncResult.CompletedSynchronously)
                {
                    OnExecuteService(channelAsyncResult, true);
                }
            }
            else
            {
                TryToCompleteAsyncResult(executeServiceAsyncResult, bCompletedSynchronously, null);
            }
        }

        private void ExecuteService_HandleReloginDuringAuthentication_Offline(ExecuteServiceAsyncResult executeServiceAsyncResult, bool bCompletedSynchronously)
        {
            ERROR deviceLoginResult = DeviceReLogin();
            // After one failed missing-rights login with credentials reused once, the user is
            // asked a single more time before giving up.
            if (deviceLoginResult == ERROR.NoAccessRights && _provideCredentialsArgs.NumberOfReuses == 1)
            {
                RaiseProvideCredentials();
                deviceLoginResult = DeviceReLogin();
            }
            if (deviceLoginResult == ERROR.TooManyRetries)
                throw new InvalidOperationException(Strings.Err_OperationAborted_TooManyRetries);
            if (deviceLoginResult == ERROR.PasswordChangeRequired)
                _provideCredentialsArgs.Exception = new PasswordExpiredException(Strings.ErrPasswordExpired);
            else if (deviceLoginResult == ERROR.NoAccessRights)
                throw new AuthenticationFailedException(Strings.InvalidUserAuthentication);
            TryToCompleteAsyncResult(executeServiceAsyncResult, bCompletedSynchronously, null);
        }

        private void ExecuteService_Handle_Cancellation(bool bCompletedSynchronously, ExecuteServiceAsyncResult executeServiceAsyncResult, ERROR deviceLoginResult, Exception ex)
        {
            // Cancelling restores the last credentials that worked, so a cancelled prompt does not
            // leave half-typed ones in place.
            SetCredentialsInternally(_stUsernameLastValid, _stPasswordLastValid);
            TryToCompleteAsyncResult(executeServiceAsyncResult, bCompletedSynchronously, ex);
            // A user who cancels after a missing-rights reply while logged in is disconnected, so
            // the session does not go on with too few rights.
            if (ex is CancelledByUserException && deviceLoginResult == ERROR.NoAccessRights && _stUsernameLastValid != string.Empty && IsLoggedIn)
                    Disconnect(true, null);
            // if username is empty, means username is not choosed before! So disconnect, such that we can connect to another device
            if(_stUsernameLastValid == "" && ex is CancelledByUserException)
            {
                if (!IsLoggedIn)
                {
                    Disconnect(true, null);
                }
            }
        }

        /// <summary>
        /// Completing can throw if the result was already completed; that is ignored so error paths
        /// keep running.
        /// </summary>
        private void TryToCompleteAsyncResult(ExecuteServiceAsyncResult executeServiceAsyncResult, bool bCompletedSynchronously, Exception ex)
        {
            try
            {
                executeServiceAsyncResult.SetComplete(bCompletedSynchronously, ex);
            }
            catch
            {
            }
        }

        private void RaiseProvideCredentials()
        {
            // The event must be handled, must set no exception, and must give user and password
            // credentials; otherwise the login fails.
            if (!APEnvironment.OnlineMgr.RaiseProvideCredentials(this, _provideCredentialsArgs))
                throw new AuthenticationFailedException(Strings.InvalidUserAuthentication);
            if (_provideCredentialsArgs.Exception != null)
                throw _provideCredentialsArgs.Exception;
            if (!(_provideCredentialsArgs.Credentials is UserPasswordCredentials userPasswordCredentials))
                throw new AuthenticationFailedException(Strings.InvalidUserAuthentication);
            SetCredentialsInternally(userPasswordCredentials.Username, userPasswordCredentials.Password);
        }

        private void SetCredentialsInternally(string name, string passw0rd)
        {
            SetUserNameAndTriggerUpdateEvent(name);
            _stPassword = passw0rd;
        }

        /// <summary>
		/// Waits for the reply of the request and returns it
		/// </summary>
		/// <param name="asyncResult">The pending result of the request.</param>
		/// <returns>The reply of the device as a service reader.</returns>
		public IServiceReader EndExecuteService(IAsyncResult asyncResult)
		{
			// The wait only happens if the result is not complete; results finished synchronously
			// return at once.
			if (!asyncResult.IsCompleted)
				asyncResult.AsyncWaitHandle.WaitOne();
			ExecuteServiceAsyncResult	executeServiceAsyncResult = (ExecuteServiceAsyncResult)asyncResult;
			if (executeServiceAsyncResult.Exception != null)
				throw executeServiceAsyncResult.Exception;
			if (executeServiceAsyncResult.ReplyStream == null)
				throw new OnlineManagerException(Strings.InvalidResultPackage);
            // Ensure that we start reading at the start of the stream
            executeServiceAsyncResult.ReplyStream.Position = 0;
            return new ServiceReader(executeServiceAsyncResult.ReplyStream, executeServiceAsyncResult.ByteOrder);
		}

        /// <summary>
        /// Gets the actual processing status of a request.
        /// </summary>
        /// <param name="asyncres">The pending request to check the status for.</param>
        /// <param name="nStatus">Returns the status of the request.</param>
        /// <param name="byScalingFactor">Returns the scaling factor uses for the below two parameters</param>
        /// <param name="nItemsComplete">Returns the numbers of items that are done.</param>
        /// <param name="nTotalItems">Returns the total number of items (e.g. bytes) the request will process.</param>
        public void GetServiceStatus(IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
        {
            // Channels without IChannel2 give Unknown status with total -1, meaning the size is
            // not known.
            IChannel2 channel2 = _channel as IChannel2;
            if (channel2 != null)
            {
                ExecuteServiceAsyncResult res = asyncres as ExecuteServiceAsyncResult;
                if (res != null)
                    channel2.GetRequestStatus(res.ChannelAsyncResult, out nStatus, out byScalingFactor, out nItemsComplete, out nTotalItems);
                else
                    channel2.GetRequestStatus(asyncres, out nStatus, out byScalingFactor, out nItemsComplete, out nTotalItems);
            }
            else
            {
                nStatus = (int)ServiceStatus.Unknown;
                byScalingFactor = 0;
                nItemsComplete = 0;
                nTotalItems = -1;
            }
        }

        #endregion

        #endregion
    }
}
