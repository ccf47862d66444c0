/*
 * Manages one logical channel to a device through the native gateway client. BeginConnect and
 * EndConnect open a channel handle over an existing DefaultGatewayConnection, and BeginDisconnect
 * and EndDisconnect close it. Requests are written into NativeHeapOutStream buffers from
 * CreateRequestStream, passed to the native BeginSendRequest, and tracked in a table keyed by
 * native request id so the native callbacks can complete them. Once a TLS validator is assigned,
 * each request is instead encrypted by an SslStream over InternalSecureStream, carried as an
 * ordinary request on this same channel, and its reply decrypted; only one encrypted request runs
 * at a time while later ones queue. Defining DEBUG keeps the Debug.Assert in BeginWriteSslStream
 * compiled into every build.
 */
#define DEBUG

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Online.GwClient;
    using PELTELOR.ElreVia.Core.Security;
    using PELTELOR.ElreVia.Security.Common.TLS;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Security;
    using System.Runtime.InteropServices;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;

    /// <summary>
    /// Two locks guard the state: lock(this) covers the channel handle, the sizes and the plain
    /// request table, and LOCK_SECURE_ASYNC_RESULT covers the encrypted queue. The encrypted path
    /// takes the secure lock and then, through the inner plain send, lock(this), so an encrypted
    /// request is carried by an inner SendRequestAsyncResult stored in _htSendRequestAsyncResults
    /// like any other.
    /// </summary>
    public class Channel : IChannel4, IChannel3, IChannel2, IChannel, ISecureChannel, IDisposable
    {

        /// <summary>
        /// The close callback delegate is created once and pinned through _gcHandleDisconnect, so
        /// the native side can call it for every close. Dispose frees the handle.
        /// </summary>
        private PFASYNCCALLBACK _cbDisconnect;
        private GCHandle _gcHandleDisconnect;
        /// <summary>
        /// _nCommBufferSize is the payload size reported to callers. _nRawCommBufferSize stays at
        /// the size the gateway negotiated, and the two differ only after
        /// RecalculateChannelBufferSize has run for TLS.
        /// </summary>
        private int _nCommBufferSize;
        private int _nRawCommBufferSize;
        private TargetByteOrder _targetByteOrder;
        /// <summary>
        /// INVALID_HANDLE marks the channel as closed; IsConnected compares against it.
        /// </summary>
        protected ulong _hChannel = Utils.INVALID_HANDLE;
        /// <summary>
        /// Maps the boxed native request id to its SendRequestAsyncResult. Begin methods add
        /// entries, the native callbacks look them up, and the End methods remove them.
        /// </summary>
        protected Hashtable _htSendRequestAsyncResults = new Hashtable();
        /// <summary>
        /// Only the most recent open and close results are kept, so EndConnect and EndDisconnect
        /// accept only the result their latest Begin call returned.
        /// </summary>
        private OpenChannelAsyncResult _openChannelAsyncResult;
        private CloseChannelAsyncResult _closeChannelAsyncResult;
        internal DefaultGatewayConnection _connection;
        protected IDeviceAddress _address;

        private string _stNodeName = string.Empty;
        private SslStream _sslStream;
        private InternalSecureStream _internalSecureStream;
        /// <summary>
        /// True from the moment an encrypted request is handed to BeginWriteSslStream until its
        /// outcome is consumed. While it is set, new encrypted requests only queue in
        /// _pendingRequestIDs.
        /// </summary>
        private bool _bBusy;
        private uint _uiCurrentSecureRequestID;
        /// <summary>
        /// The counter is incremented before each encrypted request, so ids start at 1;
        /// _uiCurrentSecureRequestID holds the id last written to the SslStream.
        /// </summary>
        private uint _uiNextSecureRequestID;
        /// <summary>
        /// Maps the secure request id to its SecureRequestAsyncResult until the End method consumes
        /// it.
        /// </summary>
        private Hashtable _htSecureSendRequestAsyncResults = new Hashtable();
        private object LOCK_SECURE_ASYNC_RESULT = new object();
        /// <summary>
        /// FIFO of the secure ids that arrived while _bBusy was set; the End methods start the head
        /// entry when the current request finishes.
        /// </summary>
        private List<uint> _pendingRequestIDs = new List<uint>();

        private ITlsCommunicationValidator _validator;


        /// <summary>
        /// Only stores the connection and address. Nothing is opened until BeginConnect runs and
        /// EndConnect succeeds.
        /// </summary>
        internal Channel(DefaultGatewayConnection connection, IDeviceAddress address)
        {
            this._connection = connection;
            this._address = address;
        }

        public IDeviceAddress Address
        {
            get
            {
                return this._address;
            }
        }

        /// <summary>
        /// Asks for a 2048000-byte communication buffer with an empty channel name; the gateway's
        /// real size, handle and byte order come back through EndConnect. If the native call
        /// returns anything but ERR_PENDING, the result is filled at once from the out values and
        /// marked synchronous. Replacing _openChannelAsyncResult makes any earlier open result
        /// invalid for EndConnect.
        /// </summary>
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {
                if (!this._connection.IsConnected)
                {
                    throw new GWNotConnectedException("No connection to gateway");
                }

                CHANNELQOS channelQoS = new CHANNELQOS();
                channelQoS.dwCommBufferSize = 2048000;
                channelQoS.stChannelName = "";
                OpenChannelAsyncResult asyncResult = new OpenChannelAsyncResult(state, asyncCallback);
                asyncResult._nativeAsyncResult.pfCallback = new PFASYNCCALLBACK(this.NativeOpenChannelCallback);
                asyncResult._nativeAsyncResult.pUser = IntPtr.Zero;
                ERROR result = GatewayClient.Instance.BeginOpenChannel2(this._connection.Handle, new PEERADDR(this._address), channelQoS, out ulong channelHandle, out uint commBufferSize, out byte targetByteOrder, ref asyncResult._nativeAsyncResult);
                if (result != ERROR.ERR_PENDING)
                {
                    asyncResult.SetResult(result, channelHandle, commBufferSize, targetByteOrder, true);
                }
                CallbackAdministrator.RegisterCallback(asyncResult._nativeAsyncResult.pfCallback);
                this._openChannelAsyncResult = asyncResult;
                return asyncResult;
            }
        }

        /// <summary>
        /// The identity check runs under the lock, but the wait runs outside it, because
        /// NativeOpenChannelCallback needs lock(this) to complete the result.
        /// </summary>
        public void EndConnect(IAsyncResult result)
        {
            lock (this)
            {
                if (!object.Equals((object)result, (object)this._openChannelAsyncResult))
                {
                    throw new ArgumentException("Invalid IAsyncResult");
                }
            }
            // A failed ActiveWait with limit 40 throws GWERR_OPERATION_TIMEOUT instead of reading
            // a result that is not ready.
            if (!result.IsCompleted && !DefaultGatewayConnection.ActiveWait(result, 40))
            {
                this.ThrowResultException(ERROR.GWERR_OPERATION_TIMEOUT);
            }
            lock (this)
            {
                ERROR result1 = this._openChannelAsyncResult.Result;
                if (result1 != ERROR.GWERR_SUCCESS)
                {
                    this.ThrowResultException(result1);
                    return;
                }
                // Both sizes start equal to the negotiated size. A validator assigned before this
                // point has its size reduction overwritten here, so TlsCommunicationValidator is
                // set after EndConnect.
                this._hChannel = this._openChannelAsyncResult.ChannelHandle;
                this._nCommBufferSize = (int)this._openChannelAsyncResult.CommBufferSize;
                this._nRawCommBufferSize = this._nCommBufferSize;
                // Only the value 1 selects most-significant-byte-first; 0, 2 or any other value
                // selects least-significant-byte-first.
                if (this._openChannelAsyncResult.TargetByteOrder == (byte)1)
                {
                    this._targetByteOrder = TargetByteOrder.MostSignificantByteFirst;
                }
                else
                {
                    this._targetByteOrder = TargetByteOrder.LeastSignificantByteFirst;
                }
            }
        }

        public bool IsConnected
        {
            get
            {
                // Monitor locks are reentrant, so methods that already hold lock(this) can call
                // this property.
                lock (this)
                {
                    return (long)this._hChannel != (long)Utils.INVALID_HANDLE;
                }
            }
        }
        /// <summary>
        /// A second close while one is pending, or a close on a closed channel, gets a fresh result
        /// marked complete and not stored, so EndDisconnect then returns without changing anything.
        /// </summary>
        public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
        {
            lock (this)
            {
                CloseChannelAsyncResult asyncResult = new CloseChannelAsyncResult(state, asyncCallback);
                if (this._closeChannelAsyncResult != null || !this.IsConnected)
                {
                    asyncResult.CompletedSynchronously = true;
                    asyncResult.IsCompleted = true;
                    return asyncResult;
                }
                if (this.IsConnected)
                {
                    if (this._cbDisconnect == null)
                    {
                        this._cbDisconnect = new PFASYNCCALLBACK(this.NativeCloseChannelCallback);
                        this._gcHandleDisconnect = GCHandle.Alloc((object)this._cbDisconnect);
                    }
                    asyncResult._nativeAsyncResult.pfCallback = this._cbDisconnect;
                    asyncResult._nativeAsyncResult.pUser = IntPtr.Zero;
                    // Any nonzero return marks the close complete at once. The result is still
                    // stored, so EndDisconnect resets the handle on that synchronous path.
                    if (GatewayClient.Instance.BeginCloseChannel(this._connection.Handle, this._hChannel, ref asyncResult._nativeAsyncResult) != 0)
                    {
                        asyncResult.CompletedSynchronously = true;
                        asyncResult.IsCompleted = true;
                    }
                    this._closeChannelAsyncResult = asyncResult;
                }
                return (IAsyncResult)asyncResult;
            }
        }

        public void EndDisconnect(IAsyncResult result)
        {
            if (!(result is CloseChannelAsyncResult ar))
            {
                throw new ArgumentException("Invalid IAsyncResult");
            }
            // Results that completed synchronously have nothing to wait for. One that was stored
            // without a native close pending still resets the close state and the handle.
            if (ar.CompletedSynchronously)
            {
                lock (this)
                {
                    if (object.Equals((object)result, (object)this._closeChannelAsyncResult))
                    {
                        this._closeChannelAsyncResult = null;
                        this._hChannel = Utils.INVALID_HANDLE;
                    }
                }
                return;
            }
            lock (this)
            {
                if (!object.Equals((object)result, (object)this._closeChannelAsyncResult))
                {
                    throw new ArgumentException("Invalid IAsyncResult");
                }
            }
            // The outcome of the wait is not checked. The close state and handle are cleared
            // whether or not the native close has called back.
            if (!result.IsCompleted)
            {
                DefaultGatewayConnection.ActiveWait(result, 40);
            }
            lock (this)
            {
                this._closeChannelAsyncResult = null;
                this._hChannel = Utils.INVALID_HANDLE;
            }
        }

        /// <summary>
        /// Read without the lock. Plain request streams and reply buffers are sized by this value,
        /// not by the reduced TLS payload size.
        /// </summary>
        internal int RawCommunicationBufferSize
        {
            get { return this._nRawCommBufferSize; }
        }

        public int CommunicationBufferSize
        {
            get
            {
                lock (this)
                {
                    return this._nCommBufferSize;
                }
            }
        }

        /// <summary>
        /// Turns the negotiated size into the plaintext that fits in one encrypted request. It
        /// reserves 24 bytes, then counts whole 16384-byte blocks; with none, 344 more bytes are
        /// reserved, otherwise each block yields CMPOPENSSL_MAX_PAYLOAD_SIZE bytes. Example: 1000
        /// gives 976 usable and 0 blocks, so 632; 2048000 gives 2047976 usable and 124 blocks. Its
        /// input is the current _nCommBufferSize, which EndConnect set equal to the raw size.
        /// </summary>
        private void RecalculateChannelBufferSize()
        {
            int usablebuffersize = 0;
            int nrOfUsableBlocks = 0;

            // Below 368 the overhead leaves nothing: 368 - 24 - 344 = 0. Both sizes become 0.
            if (_nCommBufferSize < 368)
            {
                _nCommBufferSize = 0;
                _nRawCommBufferSize = 0;
                return;
            }
            usablebuffersize = _nCommBufferSize - 24;
            nrOfUsableBlocks = usablebuffersize / 16384;
            if (nrOfUsableBlocks == 0)
            {
                _nCommBufferSize = usablebuffersize - 344;
            }
            else
            {
                _nCommBufferSize = (nrOfUsableBlocks * (int)Utils.CMPOPENSSL_MAX_PAYLOAD_SIZE);
            }
        }

        public TargetByteOrder ByteOrder
        {
            get
            {
                lock (this)
                {
                    return this._targetByteOrder;
                }
            }
        }
        /// <summary>
        /// The send methods accept only NativeHeapOutStream, so request streams come from here. The
        /// raw size is used even on TLS channels.
        /// </summary>
        public Stream CreateRequestStream()
        {
            lock (this)
            {
                if (!this.IsConnected)
                {
                    throw new OnlineManagerException("Channel not connected");
                }
                return new NativeHeapOutStream(RawCommunicationBufferSize);
            }
        }

        /// <summary>
        /// Routing depends on whether a validator is set now. The native request id from the plain
        /// path is dropped because EndSendRequest finds the entry through the result itself.
        /// </summary>
        public IAsyncResult BeginSendRequest(AsyncCallback asyncCallback, object state, Stream request)
        {
            if (this._validator != null)
            {
                return this.BeginSecureSendRequest(asyncCallback, state, request);
            }
            return this.BeginInternalSendRequest(asyncCallback, state, request, out uint _);
        }


        /// <summary>
        /// Dispatches on the result type rather than on the current validator, so a request ends on
        /// the same path it started on.
        /// </summary>
        public Stream EndSendRequest(IAsyncResult result)
        {
            return result is SecureRequestAsyncResult ? this.EndSecureSendRequest(result) : this.EndInternalSendRequest(result);
        }

        internal IAsyncResult BeginInternalSendRequest(AsyncCallback asyncCallback, object state, Stream request, out uint uiRequestID)
        {
            uiRequestID = 0U;
            // lock(this) is held across the native call and the table insert. A native callback
            // arriving on another thread therefore blocks at its own lock(this) until the entry
            // can be found.
            lock (this)
            {
                if (!this.IsConnected)
                {
                    throw new OnlineManagerException("Channel not connected");
                }
                if (!(request is NativeHeapOutStream))
                {
                    throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
                }
                NativeHeapOutStream nativeHeapOutStream = request as NativeHeapOutStream;
                // Flush runs before the PDU is handed to the native layer, so everything written
                // to the stream is included.
                nativeHeapOutStream.Flush();
                SendRequestAsyncResult asyncResult = new SendRequestAsyncResult(state, asyncCallback, nativeHeapOutStream, RawCommunicationBufferSize);
                asyncResult._nativeAsyncResult.pfCallback = new PFASYNCCALLBACK(this.NativeSendRequestCallback);
                CallbackAdministrator.RegisterCallback(asyncResult._nativeAsyncResult.pfCallback);
                ERROR result = GatewayClient.Instance.BeginSendRequest(this._connection.Handle, this._hChannel, asyncResult._pduRequest, ref asyncResult._pduReply, ref asyncResult._nativeAsyncResult);
                if (result != ERROR.ERR_PENDING)
                {
                    asyncResult.SetResult(result, true);
                }
                // The id is read after the native call, which fills it into _nativeAsyncResult; it
                // keys the table entry the callback looks up.
                uiRequestID = asyncResult._nativeAsyncResult.ulRequestId;
                this._htSendRequestAsyncResults[(object)uiRequestID] = (object)asyncResult;
                return (IAsyncResult)asyncResult;
            }
        }

        internal Stream EndInternalSendRequest(IAsyncResult result)
        {
            SendRequestAsyncResult asyncResult = result as SendRequestAsyncResult;
            uint ulRequestId = asyncResult._nativeAsyncResult.ulRequestId;
            lock (this)
            {
                if (asyncResult == null || !this._htSendRequestAsyncResults.ContainsKey((object)ulRequestId))
                {
                    throw new ArgumentException("Invalid IAsyncResult");
                }
            }
            // Waits with no practical limit (int.MaxValue) and outside the lock, so the native
            // callback can take lock(this) and finish the result.
            if (!result.IsCompleted)
            {
                DefaultGatewayConnection.ActiveWait(result, int.MaxValue);
            }
            lock (this)
            {
                this._htSendRequestAsyncResults.Remove((object)ulRequestId);
                if (asyncResult.Result != ERROR.GWERR_SUCCESS)
                {
                    // These four codes close this channel synchronously before the error is
                    // thrown; EndDisconnect re-enters lock(this), which the thread already holds.
                    // GWERR_COMM_CLOSED also starts a disconnect of the whole connection through
                    // ThrowResultException.
                    if (asyncResult.Result == ERROR.GWERR_PACKET_DELAYED ||
                        asyncResult.Result == ERROR.GWERR_OPERATION_CANCELED ||
                        asyncResult.Result == ERROR.GWERR_COMM_CLOSED ||
                        asyncResult.Result == ERROR.GWERR_NOT_FOUND)
                    {
                        //Channel is not working
                        //disconnect the physical connection
                        this.EndDisconnect(this.BeginDisconnect(null, null));
                    }
                    this.ThrowResultException(asyncResult.Result);
                }
                return asyncResult.Reply;
            }
        }

        /// <summary>
        /// Status comes from the native layer only when the CheckVersion(1, 5) test passes. Every
        /// other case returns status 0, scaling 0, 0 items done and -1 total.
        /// </summary>
        public void GetRequestStatus(IAsyncResult result, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
        {
            if (this._connection.Client.CheckVersion(1, (byte)5))
            {
                SendRequestAsyncResult requestAsyncResult = (SendRequestAsyncResult)null;
                if (result is SecureRequestAsyncResult s_result)
                {
                    // An encrypted request still queued or being written has no inner request yet,
                    // so there is nothing to query and the defaults are returned.
                    if (s_result.InternalRequestAsyncResult == null)
                    {
                        nStatus = 0;
                        byScalingFactor = (byte)0;
                        nItemsComplete = 0;
                        nTotalItems = -1;
                        return;
                    }
                    requestAsyncResult = s_result.InternalRequestAsyncResult;
                }
                else
                {
                    requestAsyncResult = result as SendRequestAsyncResult;
                }
                if (requestAsyncResult == null)
                {
                    throw new ArgumentException("result");
                }
                // A zero return means the native query filled the outputs; any other value falls
                // through to the defaults below.
                if (GatewayClient.Instance.GetRequestStatus(ref requestAsyncResult._nativeAsyncResult, out ushort nStatus1, out byScalingFactor, out nItemsComplete, out nTotalItems) == 0)
                {
                    nStatus = (int)nStatus1;
                    return;
                }
            }
            nStatus = 0;
            byScalingFactor = (byte)0;
            nItemsComplete = 0;
            nTotalItems = -1;
        }

        /// <summary>
        /// Encrypted threaded sends run only when the customization setting
        /// DefaultGatewayClient/ThreadedEncryptedServiceSupport is true. With no customization
        /// environment, enabled stays false and the call throws.
        /// </summary>
        public IAsyncResult BeginThreadedSendRequest(AsyncCallback asyncCallback, object state, Stream stream)
        {
            if (this._validator != null)
            {
                bool enabled = false;
                APEnvironment.EnvironmentForCustomization?.TryGetValue<bool>("DefaultGatewayClient", "ThreadedEncryptedServiceSupport", out enabled);
                if (enabled)
                {
                    return this.BeginInternalThreadedSecureSendRequest(asyncCallback, state, stream);
                }
                throw new InvalidOperationException("Encrypted communication is only supported for calls on the main thread!");
            }
            return this.BeginInternalThreadedSendRequest(asyncCallback, state, stream);
        }

        /// <summary>
        /// Same flow as BeginSecureSendRequest, except that ThreadedCallback is set:
        /// TlsDataWrittenCallback then sends the encrypted data through the threaded plain path,
        /// and the user callback is called directly instead of through the execution context.
        /// </summary>
        protected IAsyncResult BeginInternalThreadedSecureSendRequest(AsyncCallback asyncOnlineDeviceCallback, object stateOnlineDevice, Stream request)
        {
            // check if node name is set and if validator is set
            if (this._validator == null || string.IsNullOrEmpty(this._stNodeName))
            {
                throw new TlsCommunicationException("No TLS Validator or hostname!");
            }

            //check if channel is connected
            if (!this.IsConnected)
            {
                throw new OnlineManagerException("Channel not connected");
            }

            //check request stream
            if (!(request is NativeHeapOutStream))
            {
                throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
            }

            // The TLS session is created lazily by the first encrypted request and shared by all
            // later ones. Creating it under the secure lock means concurrent first requests cannot
            // both start a handshake.
            lock (this.LOCK_SECURE_ASYNC_RESULT)
            {
                //only initialize once
                if (this._sslStream == null)
                {
                    // TLS 1.2 only. Parsing the name gives the same value as SslProtocols.Tls12.
                    SslProtocols tlsProtocol = (SslProtocols)Enum.Parse(typeof(SslProtocols), "Tls12");
                    try
                    {
                        this._internalSecureStream = new InternalSecureStream(this);
                        // leaveInnerStreamOpen is true, so closing the SslStream does not close
                        // InternalSecureStream; the failure path closes both. Certificate checks
                        // and client certificate choice are delegated to the validator.
                        this._sslStream = new SslStream(this._internalSecureStream, true,
                                                          new RemoteCertificateValidationCallback(ValidateServerCertificate),
                                                          new LocalCertificateSelectionCallback(SelectLocalCertficate));
                        string stCustomNodeName = string.Empty;
                        // A validator that supports it may give another name for the handshake. An
                        // empty custom name falls back to NodeName, and CheckTlsStream always gets
                        // NodeName.
                        if (this._validator is ITlsCommunicationValidator2 tlsValidator2)
                        {
                            stCustomNodeName = tlsValidator2.GetCustomNodeNameForClientAuthentication(this._stNodeName);
                            if (!string.IsNullOrEmpty(stCustomNodeName))
                            {
                                // The last argument turns on certificate revocation checking.
                                this._sslStream.AuthenticateAsClient(stCustomNodeName, null, tlsProtocol, true);
                            }
                            else
                            {
                                this._sslStream.AuthenticateAsClient(this._stNodeName, null, tlsProtocol, true);
                            }
                        }
                        else
                        {
                            this._sslStream.AuthenticateAsClient(this._stNodeName, null, tlsProtocol, true);
                        }
                        this._validator.CheckTlsStream(this._stNodeName, this._sslStream);
                        // force validation of context / data
                        this._internalSecureStream.ReadEncryptedResponseFinish();

                    }
                    catch (Exception ex)
                    {
                        // After a failed handshake the streams are closed and the fields cleared,
                        // so a later request sets up the session again.
                        this._sslStream.Close();
                        this._internalSecureStream.Close();
                        this._sslStream = null;
                        this._internalSecureStream = null;
                        // Handshake failures are turned into TlsCommunicationException: a
                        // terminated connection or an AuthenticationException becomes
                        // ErrTls_FailedToInit, an IOException becomes ErrTls_NotSupported, other
                        // exceptions keep their message, and a TlsCommunicationException is
                        // rethrown as is.
                        if (ex is DeviceConnectionTerminatedException || ex is AuthenticationException)
                        {
                            throw new TlsCommunicationException(Strings.ErrTls_FailedToInit);
                        }
                        else if (ex is IOException)
                        {
                            throw new TlsCommunicationException(Strings.ErrTls_NotSupported);
                        }
                        else if (!(ex is TlsCommunicationException))
                        {
                            throw new TlsCommunicationException(ex.Message);
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                }
                this._uiNextSecureRequestID++;
                // create Secure result, containing normal async result:
                SecureRequestAsyncResult secureAsyncResult = new SecureRequestAsyncResult(stateOnlineDevice, asyncOnlineDeviceCallback, ((NativeHeapOutStream)request), CommunicationBufferSize, _uiNextSecureRequestID);
                // The request is sized by CommunicationBufferSize, the reduced plaintext size.
                secureAsyncResult.ThreadedCallback = true;
                PFASYNCCALLBACK pfCallback = this.NativeSendRequestThreadedCallback;
                secureAsyncResult._nativeAsyncResult.pfCallback = pfCallback;
                this._htSecureSendRequestAsyncResults[this._uiNextSecureRequestID] = (object)secureAsyncResult;
                // Only one encrypted request may be in the SslStream at a time. If one is running,
                // this id waits in the queue until an End method starts it.
                if (!this._bBusy)
                {
                    this._bBusy = true;
                    this.BeginWriteSslStream(secureAsyncResult);
                }
                else
                {
                    this._pendingRequestIDs.Add(this._uiNextSecureRequestID);
                }
                return ((IAsyncResult)secureAsyncResult);
            }
        }

        /// <summary>
        /// Same as BeginInternalSendRequest, except completion goes through
        /// NativeSendRequestThreadedCallback, which runs the user callback on a thread-pool thread.
        /// </summary>
        protected IAsyncResult BeginInternalThreadedSendRequest(AsyncCallback asyncCallback, object state, Stream request)
        {
            lock (this)
            {
                if (!IsConnected)
                {
                    throw new OnlineManagerException("Channel not connected");
                }
                if (!(request is NativeHeapOutStream))
                {
                    throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
                }
                NativeHeapOutStream nativeHeapOutStream = request as NativeHeapOutStream;
                nativeHeapOutStream.Flush();
                SendRequestAsyncResult asyncResult = new SendRequestAsyncResult(state, asyncCallback, nativeHeapOutStream, RawCommunicationBufferSize);
                PFASYNCCALLBACK pfCallback = NativeSendRequestThreadedCallback;
                asyncResult._nativeAsyncResult.pfCallback = pfCallback;
                CallbackAdministrator.RegisterCallback(asyncResult._nativeAsyncResult.pfCallback);
                ERROR result = GatewayClient.Instance.BeginSendRequest(_connection.Handle, _hChannel, asyncResult._pduRequest, ref asyncResult._pduReply, ref asyncResult._nativeAsyncResult);
                if (result != ERROR.ERR_PENDING)
                {
                    asyncResult.SetResult(result, true);
                }
                _htSendRequestAsyncResults[asyncResult._nativeAsyncResult.ulRequestId] = asyncResult;
                return asyncResult;
            }
        }

        /// <summary>
        /// Result types other than these two return null rather than throwing.
        /// </summary>
        public Stream EndSendRequestWithoutActiveWait(IAsyncResult result, int nTimeoutSeconds)
        {
            if (result is SendRequestAsyncResult)
            {
                return this.EndInternalSendRequestWithoutActiveWait(result, nTimeoutSeconds);
            }
            return result is SecureRequestAsyncResult ? this.EndInternalSecureSendRequestWithoutActiveWait(result, nTimeoutSeconds) : (Stream)null;
        }


        /// <summary>
        /// Returns null, without an error, for an unknown result or a timeout below 10 seconds; for
        /// example, 9 gives null. It polls every 10 ms instead of calling ActiveWait and throws
        /// GWERR_TIMEOUT after nTimeoutSeconds. Errors go straight to Utils.ThrowResultException,
        /// so this path neither closes the channel nor disconnects the connection.
        /// </summary>
        private Stream EndInternalSendRequestWithoutActiveWait(IAsyncResult result, int nTimeoutSeconds)
        {
            SendRequestAsyncResult sendRequestAsyncResult = result as SendRequestAsyncResult;
            lock (this)
            {
                if (sendRequestAsyncResult == null || !this._htSendRequestAsyncResults.ContainsKey((object)sendRequestAsyncResult._nativeAsyncResult.ulRequestId) || nTimeoutSeconds < 10)
                {
                    return (Stream)null;
                }
            }

            TimeSpan timeSpan = new TimeSpan(0, 0, nTimeoutSeconds);
            DateTime now = DateTime.Now;
            while (!result.IsCompleted)
            {
                Thread.Sleep(10);
                if ((DateTime.Now - now) > timeSpan)
                {
                    Utils.ThrowResultException(ERROR.GWERR_TIMEOUT);
                }
            }
            lock (this)
            {
                // On timeout the throw comes before this line, so the table entry stays
                // registered.
                this._htSendRequestAsyncResults.Remove((object)sendRequestAsyncResult._nativeAsyncResult.ulRequestId);
                if (sendRequestAsyncResult.Result != ERROR.GWERR_SUCCESS)
                {
                    Utils.ThrowResultException(sendRequestAsyncResult.Result);
                }
                return sendRequestAsyncResult.Reply;
            }
        }

        /// <summary>
        /// Mirrors EndSecureSendRequest, with the same 10 ms polling and timeout as the plain
        /// variant. An unknown result throws here instead of returning null.
        /// </summary>
        private Stream EndInternalSecureSendRequestWithoutActiveWait(IAsyncResult result, int nTimeoutSeconds)
        {
            SecureRequestAsyncResult secureAsyncResult = result as SecureRequestAsyncResult;
            lock (this.LOCK_SECURE_ASYNC_RESULT)
            {
                if (secureAsyncResult == null || !this._htSecureSendRequestAsyncResults.ContainsKey(secureAsyncResult.SecureRequestID))
                {
                    throw new ArgumentException("Invalid IAsyncResult in EndInternalSecureSendRequestWithoutActiveWait");
                }
            }

            TimeSpan timeSpan = new TimeSpan(0, 0, nTimeoutSeconds);
            DateTime now = DateTime.Now;
            while (!result.IsCompleted)
            {
                Thread.Sleep(10);
                if ((DateTime.Now - now) > timeSpan)
                {
                    Utils.ThrowResultException(ERROR.GWERR_TIMEOUT);
                }
            }

            SecureRequestAsyncResult nextSecureRequestAsyncResult = null;
            MemoryStream retStream = null;
            lock (this.LOCK_SECURE_ASYNC_RESULT)
            {
                if (secureAsyncResult.Result != ERROR.GWERR_SUCCESS)
                {
                    // If the request failed, it is removed from the table and the next queued
                    // encrypted request is started before the error is thrown.
                    this._htSecureSendRequestAsyncResults.Remove(secureAsyncResult.SecureRequestID);
                    // The next request starts only if _bBusy is clear.
                    // EncryptedSendRequestCallback clears it on failure, so a failed request
                    // releases the queue.
                    if (!this._bBusy && this._pendingRequestIDs.Count > 0 && this._htSecureSendRequestAsyncResults.ContainsKey(this._pendingRequestIDs[0]))
                    {
                        nextSecureRequestAsyncResult = (SecureRequestAsyncResult)this._htSecureSendRequestAsyncResults[this._pendingRequestIDs[0]];
                        this._pendingRequestIDs.RemoveAt(0);
                        this._bBusy = true;
                        this.BeginWriteSslStream(nextSecureRequestAsyncResult);
                    }
                    this.ThrowResultException(secureAsyncResult.Result);
                }
                // convert buffer to stream
                retStream = new MemoryStream(secureAsyncResult.Buffer, 0, secureAsyncResult.Length, false, true);
                this._htSecureSendRequestAsyncResults.Remove(secureAsyncResult.SecureRequestID);

                // On success the busy flag passes straight to the next queued request; it is
                // cleared only when the queue head is absent.
                if (this._pendingRequestIDs.Count > 0 && this._htSecureSendRequestAsyncResults.ContainsKey(this._pendingRequestIDs[0]))
                {
                    nextSecureRequestAsyncResult = (SecureRequestAsyncResult)this._htSecureSendRequestAsyncResults[this._pendingRequestIDs[0]];
                    this._pendingRequestIDs.RemoveAt(0);
                }
                else
                {
                    this._bBusy = false;
                }
                if (nextSecureRequestAsyncResult != null)
                {
                    this.BeginWriteSslStream(nextSecureRequestAsyncResult);
                }
                return retStream;
            }
        }

        /// <summary>
        /// An unknown request id is ignored. The table entry is not removed here; the End method
        /// removes it.
        /// </summary>
        internal void NativeSendRequestThreadedCallback(ref ASYNCRESULT pAsyncRes)
        {
            SendRequestAsyncResult sendRequestAsyncResult = null;
            lock (this)
            {
                CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                sendRequestAsyncResult = (SendRequestAsyncResult)_htSendRequestAsyncResults[pAsyncRes.ulRequestId];
            }
            if (sendRequestAsyncResult != null)
            {
                ERROR result = GatewayClient.Instance.EndSendRequest(ref pAsyncRes, ref sendRequestAsyncResult._pduReply);
                sendRequestAsyncResult.SetResult(result, false);
                sendRequestAsyncResult.SetWaitHandle();
                if (sendRequestAsyncResult.Callback != null)
                {
                    // The user callback goes to the thread pool through Worker, so it does not run
                    // on the native callback thread.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(Worker), sendRequestAsyncResult);
                }
            }
        }

        public void Worker(object state)
        {
            SendRequestAsyncResult sendRequestAsyncResult = state as SendRequestAsyncResult;
            if (sendRequestAsyncResult != null)
                sendRequestAsyncResult.Callback((IAsyncResult)sendRequestAsyncResult);
        }

        /// <summary>
        /// The user callback runs while lock(this) is held. Because Monitor is reentrant, calling
        /// EndConnect from it on the same thread does not deadlock.
        /// </summary>
        internal void NativeOpenChannelCallback(ref ASYNCRESULT pAsyncRes)
        {
            lock (this)
            {
                CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                if (this._openChannelAsyncResult == null)
                {
                    return;
                }
                ERROR resulterr = GatewayClient.Instance.EndOpenChannel(ref pAsyncRes, out ulong channelhandle, out uint commbuffersize, out byte targetbyteorder);
                this._openChannelAsyncResult.SetResult(resulterr, channelhandle, commbuffersize, targetbyteorder, false);
                this._openChannelAsyncResult.SetWaitHandle();
                if (this._openChannelAsyncResult.Callback == null)
                {
                    return;
                }
                this._openChannelAsyncResult.Callback((IAsyncResult)this._openChannelAsyncResult);
            }
        }

        /// <summary>
        /// No DeRegisterGcHandle here, because this delegate is the shared one pinned by
        /// _gcHandleDisconnect. The handle itself is cleared by EndDisconnect, not here.
        /// </summary>
        internal void NativeCloseChannelCallback(ref ASYNCRESULT pAsyncRes)
        {
            lock (this)
            {
                if (this._closeChannelAsyncResult == null)
                {
                    return;
                }
                GatewayClient.Instance.EndCloseChannel(ref pAsyncRes);
                this._closeChannelAsyncResult.IsCompleted = true;
                this._closeChannelAsyncResult.SetWaitHandle();
                if (this._closeChannelAsyncResult.Callback == null)
                {
                    return;
                }
                this._closeChannelAsyncResult.Callback((IAsyncResult)this._closeChannelAsyncResult);
            }
        }

        /// <summary>
        /// Completes a plain request. The user callback goes through the execution-context
        /// environment when one exists; otherwise it runs directly on the native callback thread.
        /// </summary>
        internal void NativeSendRequestCallback(ref ASYNCRESULT pAsyncRes)
        {
            SendRequestAsyncResult sendRequestAsyncResult;
            lock (this)
            {
                CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                sendRequestAsyncResult = (SendRequestAsyncResult)this._htSendRequestAsyncResults[pAsyncRes.ulRequestId];
            }
            if (sendRequestAsyncResult == null)
            {
                return;
            }
            ERROR resulterr = GatewayClient.Instance.EndSendRequest(ref pAsyncRes, ref sendRequestAsyncResult._pduReply);
            sendRequestAsyncResult.SetResult(resulterr, false);
            sendRequestAsyncResult.SetWaitHandle();
            if (sendRequestAsyncResult.Callback == null)
            {
                return;
            }
            if (APEnvironment.EnvironmentForExecutionContext != null)
            {
                APEnvironment.EnvironmentForExecutionContext.InvokeCallback((Delegate)sendRequestAsyncResult.Callback, new object[] { sendRequestAsyncResult }, true);
            }
            else
            {
                sendRequestAsyncResult.Callback((IAsyncResult)sendRequestAsyncResult);
            }
        }

        /// <summary>
        /// GWERR_COMM_CLOSED starts a disconnect of the whole connection without waiting for it,
        /// and then the error is thrown as usual.
        /// </summary>
        protected void ThrowResultException(ERROR result)
        {
            if (result == ERROR.GWERR_COMM_CLOSED)
            {
                _connection.BeginDisconnect(null, null);
            }
            Utils.ThrowResultException(result);
        }
        /// <summary>
        /// Dispose only frees the pinned close delegate; the channel handle and the TLS streams are
        /// not closed here. Freeing a GCHandle that was never allocated, or was already freed,
        /// throws InvalidOperationException, which the empty catch swallows.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this._gcHandleDisconnect != null)
                    this._gcHandleDisconnect.Free();
            }
            catch
            {
            }
        }

        public uint CurrentSecureRequestID
        {
            get { return this._uiCurrentSecureRequestID; }
        }

        /// <summary>
        /// Validates the input, creates the TLS session on first use, then assigns the next secure
        /// id and either starts the write or queues it. Completion flows through
        /// BeginWriteSslStream, TlsDataWrittenCallback, an inner plain request, and
        /// EncryptedSendRequestCallback.
        /// </summary>
        protected IAsyncResult BeginSecureSendRequest(AsyncCallback asyncOnlineDeviceCallback, object stateOnlineDevice, Stream request)
        {
            // check if node name is set and if validator is set
            if (this._validator == null || string.IsNullOrEmpty(this._stNodeName))
            {
                throw new TlsCommunicationException("No TLS Validator or hostname!");
            }
            //check if channel is connected
            if (!this.IsConnected)
            {
                throw new OnlineManagerException("Channel not connected");
            }
            //check request stream
            if (!(request is NativeHeapOutStream))
            {
                throw new ArgumentException("'request' must be a stream created by CreateRequestStream()");
            }

            lock (this.LOCK_SECURE_ASYNC_RESULT)
            {
                //only initialize once
                if (this._sslStream == null)
                {
                    SslProtocols tlsProtocol = (SslProtocols)Enum.Parse(typeof(SslProtocols), "Tls12");
                    try
                    {
                        this._internalSecureStream = new InternalSecureStream(this);
                        this._sslStream = new SslStream(this._internalSecureStream, true,
                                                          new RemoteCertificateValidationCallback(ValidateServerCertificate),
                                                          new LocalCertificateSelectionCallback(SelectLocalCertficate));
                        string stCustomNodeName = string.Empty;
                        if (this._validator is ITlsCommunicationValidator2 tlsValidator2)
                        {
                            stCustomNodeName = tlsValidator2.GetCustomNodeNameForClientAuthentication(this._stNodeName);
                            if (!string.IsNullOrEmpty(stCustomNodeName))
                            {
                                this._sslStream.AuthenticateAsClient(stCustomNodeName, null, tlsProtocol, true);
                            }
                            else
                            {
                                this._sslStream.AuthenticateAsClient(this._stNodeName, null, tlsProtocol, true);
                            }
                        }
                        else
                        {
                            this._sslStream.AuthenticateAsClient(this._stNodeName, null, tlsProtocol, true);
                        }
                        this._validator.CheckTlsStream(this._stNodeName, this._sslStream);
                        // force validation of context / data
                        this._internalSecureStream.ReadEncryptedResponseFinish();
                    }
                    catch (Exception ex)
                    {
                        // As in the threaded variant, the streams are closed and cleared, so the
                        // next request starts a new handshake.
                        this._sslStream.Close();
                        this._internalSecureStream.Close();
                        this._sslStream = null;
                        this._internalSecureStream = null;
                        if (ex is DeviceConnectionTerminatedException || ex is AuthenticationException)
                        {
                            throw new TlsCommunicationException(Strings.ErrTls_FailedToInit);
                        }
                        if (ex is IOException)
                        {
                            throw new TlsCommunicationException(Strings.ErrTls_NotSupported);
                        }
                        if (!(ex is TlsCommunicationException))
                        {
                            throw new TlsCommunicationException(ex.Message);
                        }
                        throw ex;
                    }
                }
                this._uiNextSecureRequestID++;


                //create Secure result, containing normal async result:
                SecureRequestAsyncResult secureAsyncResult = new SecureRequestAsyncResult(stateOnlineDevice, asyncOnlineDeviceCallback, ((NativeHeapOutStream)request), CommunicationBufferSize, _uiNextSecureRequestID);
                this._htSecureSendRequestAsyncResults[this._uiNextSecureRequestID] = (object)secureAsyncResult;
                if (!this._bBusy)
                {
                    this._bBusy = true;
                    this.BeginWriteSslStream(secureAsyncResult);
                }
                else
                {
                    this._pendingRequestIDs.Add(this._uiNextSecureRequestID);
                }
                return (IAsyncResult)secureAsyncResult;
            }
        }

        /// <summary>
        /// The caller holds LOCK_SECURE_ASYNC_RESULT and has set _bBusy. Position is the number of
        /// bytes written into the native buffer, so only those bytes are copied into the managed
        /// array that SslStream encrypts.
        /// </summary>
        internal void BeginWriteSslStream(SecureRequestAsyncResult secureAsyncResult)
        {
            this._uiCurrentSecureRequestID = secureAsyncResult.SecureRequestID;
            byte[] nativeToManagedBuffer = new byte[secureAsyncResult.RequestStream.Position];
            Marshal.Copy(secureAsyncResult.RequestStream.Buffer, nativeToManagedBuffer, 0, (int)secureAsyncResult.RequestStream.Position);
            IAsyncResult lazyResult = this._sslStream.BeginWrite(nativeToManagedBuffer, 0, nativeToManagedBuffer.Length, new AsyncCallback(TlsDataWrittenCallback), secureAsyncResult);
            // The write is expected to finish inside BeginWrite, having already started the inner
            // request. If that inner request has already failed, meaning its result is neither
            // success nor pending, the error is thrown to the caller of the Begin method.
            if (secureAsyncResult == null || secureAsyncResult.InternalRequestAsyncResult?.Result != ERROR.GWERR_SUCCESS && (secureAsyncResult == null || secureAsyncResult.InternalRequestAsyncResult?.Result != ERROR.ERR_PENDING))
            {
                Utils.ThrowResultException(secureAsyncResult.InternalRequestAsyncResult.Result);
            }
            Debug.Assert(lazyResult.CompletedSynchronously, "LazyDotNetResult should have completed syncronously!");
        }

        /// <summary>
        /// EndWrite surfaces SslStream write errors. The encrypted bytes that InternalSecureStream
        /// gathered for this secure id then become a normal request stream on this channel,
        /// completing in EncryptedSendRequestCallback with the secure result as state.
        /// </summary>
        internal void TlsDataWrittenCallback(IAsyncResult lazyAsyncResult)
        {
            if (lazyAsyncResult == null || !lazyAsyncResult.IsCompleted)
            {
                return;
            }
            this._sslStream.EndWrite(lazyAsyncResult);
            SecureRequestAsyncResult secureAsyncResult = (SecureRequestAsyncResult)lazyAsyncResult.AsyncState;
            Stream writeStream = this._internalSecureStream.CreateEncryptedSendStream(secureAsyncResult.SecureRequestID);
            if (secureAsyncResult.ThreadedCallback)
            {
                // The inner result is stored so GetRequestStatus and BeginWriteSslStream can
                // inspect it.
                secureAsyncResult.InternalRequestAsyncResult = this.BeginInternalThreadedSendRequest(new AsyncCallback(EncryptedSendRequestCallback), secureAsyncResult, writeStream) as SendRequestAsyncResult;
            }
            else
            {
                secureAsyncResult.InternalRequestAsyncResult = this.BeginInternalSendRequest(new AsyncCallback(EncryptedSendRequestCallback), secureAsyncResult, writeStream, out uint _) as SendRequestAsyncResult;
            }
        }

        /// <summary>
        /// Runs when the inner request's reply arrives. ReadEncryptedResponseStart prepares the
        /// reply for decryption and returns its header; the decrypted bytes are read from the
        /// SslStream into a buffer of the raw size. Success or failure is recorded on the secure
        /// result, and any user callback runs afterwards.
        /// </summary>
        internal void EncryptedSendRequestCallback(IAsyncResult result)
        {
            if (!(result is SendRequestAsyncResult) || !result.IsCompleted)
            {
                return;
            }
            int readbytes = 0;
            byte[] readbuffer = new byte[RawCommunicationBufferSize];
            SecureRequestAsyncResult secureRequestAsyncResult = result.AsyncState as SecureRequestAsyncResult;
            try
            {
                CryptHeader cHead = this._internalSecureStream.ReadEncryptedResponseStart(result);
                readbytes = EncryptedSendRequestCallback_ReadFromStream(readbytes, readbuffer, cHead);
                //check context data
                this._internalSecureStream.ReadEncryptedResponseFinish();
                secureRequestAsyncResult.SetResult(readbytes, readbuffer, ERROR.GWERR_SUCCESS, true);
                secureRequestAsyncResult.SetWaitHandle();
            }
            catch (Exception ex)
            {
                // Only the failure path clears the busy flag, before the result completes. On
                // success the End method does that and starts the next queued request.
                this._bBusy = false;
                EncryptedSendRequestCallback_HandleException(readbytes, readbuffer, secureRequestAsyncResult, ex);
            }
            finally
            {
                // The user callback runs whenever one is set, whether or not a state object was
                // given.
                if (secureRequestAsyncResult.Callback != null)
                {
                    // Threaded results already run on a thread-pool thread through Worker, so
                    // their callback is called directly; others go through the execution context
                    // when one exists.
                    if (APEnvironment.EnvironmentForExecutionContext != null && !secureRequestAsyncResult.ThreadedCallback)
                    {
                        APEnvironment.EnvironmentForExecutionContext.InvokeCallback((Delegate)secureRequestAsyncResult.Callback, new object[] { secureRequestAsyncResult }, true);
                    }
                    else
                    {
                        secureRequestAsyncResult.Callback((IAsyncResult)secureRequestAsyncResult);
                    }
                }
            }

        }

        /// <summary>
        /// A reply of one TLS block is read with a single Read of up to the buffer length. Longer
        /// replies are read in chunks of at most 16384 bytes, limited to the room left, until
        /// ServiceLength is reached or Read returns 0. Example: ServiceLength 40000 takes 16384,
        /// 16384 and then the remaining 7232 bytes. nPosition starts at 0 from the caller.
        /// </summary>
        private int EncryptedSendRequestCallback_ReadFromStream(int nPosition, byte[] buffer, CryptHeader header)
        {
            if (header.TlsBlockCount == 1)
            {
                nPosition = this._sslStream.Read(buffer, 0, buffer.Length);
                return nPosition;
            }
            while (nPosition < header.ServiceLength)
            {
                int chunksize = 16384;
                if (nPosition + chunksize > buffer.Length)
                {
                    chunksize = buffer.Length - nPosition;
                }
                int chunksizeread = this._sslStream.Read(buffer, nPosition, chunksize);
                if (chunksizeread == 0)
                {
                    break;
                }
                nPosition += chunksizeread;
            }
            return nPosition;
        }

        /// <summary>
        /// Maps the failure to a gateway error: not connected becomes GWERR_EXECUTION_FAILED, a
        /// terminated or disconnected device becomes GWERR_COMM_BROKEN_PIPE, and anything else
        /// becomes GWERR_SSL_ERROR. Bytes read before the failure stay in the result, and the wait
        /// handle is signalled so End callers wake up.
        /// </summary>
        private void EncryptedSendRequestCallback_HandleException(int nPosition, byte[] buffer, SecureRequestAsyncResult secureRequestAsyncResult, Exception ex)
        {
            if (ex is GWNotConnectedException)
            {
                secureRequestAsyncResult.SetResult(nPosition, buffer, ERROR.GWERR_EXECUTION_FAILED, true);
            }
            else if (ex is DeviceConnectionTerminatedException || ex is DeviceNotConnectedException)
            {
                secureRequestAsyncResult.SetResult(nPosition, buffer, ERROR.GWERR_COMM_BROKEN_PIPE, true);
            }
            else
            {
                secureRequestAsyncResult.SetResult(nPosition, buffer, ERROR.GWERR_SSL_ERROR, true);
            }
            secureRequestAsyncResult.SetWaitHandle();
        }

        /// <summary>
        /// Waits with no practical limit through ActiveWait, then removes the entry and hands the
        /// busy flag to the queued request as in the polling variant. Errors go through
        /// ThrowResultException, so GWERR_COMM_CLOSED also starts a disconnect of the connection.
        /// </summary>
        protected Stream EndSecureSendRequest(IAsyncResult result)
        {
            SecureRequestAsyncResult sendRequestAsyncResult = result as SecureRequestAsyncResult;
            lock (this.LOCK_SECURE_ASYNC_RESULT)
            {
                if (sendRequestAsyncResult == null || !this._htSecureSendRequestAsyncResults.ContainsKey(sendRequestAsyncResult.SecureRequestID))
                {
                    throw new ArgumentException("Invalid IAsyncResult in EndSecureRequest");
                }
            }
            if (!result.IsCompleted)
            {
                DefaultGatewayConnection.ActiveWait(result, int.MaxValue);
            }
            SecureRequestAsyncResult nextSecureRequestAsyncResult = null;
            MemoryStream retStream = null;
            lock (this.LOCK_SECURE_ASYNC_RESULT)
            {
                if (sendRequestAsyncResult.Result != ERROR.GWERR_SUCCESS)
                {
                    this._htSecureSendRequestAsyncResults.Remove(sendRequestAsyncResult.SecureRequestID);
                    if (!this._bBusy && this._pendingRequestIDs.Count > 0 && this._htSecureSendRequestAsyncResults.ContainsKey(this._pendingRequestIDs[0]))
                    {
                        nextSecureRequestAsyncResult = (SecureRequestAsyncResult)this._htSecureSendRequestAsyncResults[this._pendingRequestIDs[0]];
                        this._pendingRequestIDs.RemoveAt(0);
                        this._bBusy = true;
                        this.BeginWriteSslStream(nextSecureRequestAsyncResult);
                    }
                    this.ThrowResultException(sendRequestAsyncResult.Result);
                }
                // convert buffer to stream
                retStream = new MemoryStream(sendRequestAsyncResult.Buffer, 0, sendRequestAsyncResult.Length, false, true);

                this._htSecureSendRequestAsyncResults.Remove(sendRequestAsyncResult.SecureRequestID);
                if (this._pendingRequestIDs.Count > 0 && this._htSecureSendRequestAsyncResults.ContainsKey(this._pendingRequestIDs[0]))
                {
                    nextSecureRequestAsyncResult = (SecureRequestAsyncResult)this._htSecureSendRequestAsyncResults[this._pendingRequestIDs[0]];
                    this._pendingRequestIDs.RemoveAt(0);
                }
                else
                {
                    this._bBusy = false;
                }
                if (nextSecureRequestAsyncResult != null)
                {
                    this.BeginWriteSslStream(nextSecureRequestAsyncResult);
                }
                return retStream;
            }
        }

        /// <summary>
        /// Same as CreateRequestStream: sized to the raw buffer, although only
        /// CommunicationBufferSize bytes of plaintext fit in one encrypted request.
        /// </summary>
        public Stream CreateSecureRequestStream()
        {
            lock (this)
            {
                if (!this.IsConnected)
                {
                    throw new OnlineManagerException("Channel not connected");
                }
                return new NativeHeapOutStream(RawCommunicationBufferSize);
            }
        }

        public ITlsCommunicationValidator TlsCommunicationValidator
        {
            get
            {
                return this._validator;
            }
            // A non-null validator switches BeginSendRequest to TLS. Every assignment, including
            // null, runs RecalculateChannelBufferSize again on the current size. An SslStream that
            // already exists stays in use.
            set
            {
                this._validator = value;
                this.RecalculateChannelBufferSize();
            }
        }

        /// <summary>
        /// The handshake host and the name given to the validator; it must be non-empty before any
        /// encrypted send.
        /// </summary>
        public string NodeName
        {
            get
            {
                return this._stNodeName;
            }
            set
            {
                this._stNodeName = value;
            }
        }

        /// <summary>
        /// Called by SslStream during the handshake; the validator decides, using NodeName rather
        /// than any custom handshake name.
        /// </summary>
        private bool ValidateServerCertificate(object sender, X509Certificate certificate,
            X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            return _validator.ValidateServerCert(this._stNodeName, certificate, chain, sslPolicyErrors);
        }

        /// <summary>
        /// stServerName is the host SslStream authenticates against, which is the custom name when
        /// the validator supplied one.
        /// </summary>
        private X509Certificate SelectLocalCertficate(object sender, string stServerName,
            X509CertificateCollection localCertificates, X509Certificate remoteCertificate,
            string[] acceptableIssuers)
        {
            return this._validator.SelectCertForClientAuthentication(stServerName, localCertificates,
                remoteCertificate, acceptableIssuers);
        }
    }
}
