/*
 * Opens and tracks one OPC UA client session to a controller, chosen from the endpoints the server
 * offers, and finds the engineering-interface nodes in its address space. The constructor picks an
 * endpoint with EndpointUrl and hooks certificate validation for the duration of construction, so
 * a server certificate the caller approves can trigger one connection retry. It then connects and
 * stores connect failures in Error instead of throwing them. A connected session can serve several
 * purposes: SetCheckPurpose and Reset keep DeviceInit, EcatInit and EcatAddresses in step, and
 * Session_KeepAlive turns keep-alive status changes into the ConnectionLost and
 * SignalConnectionLost events. BrowseEngineeringInterfaceModel must run before the PM1, ETC1 and
 * FS node properties hold anything.
 */
namespace Lanrovel.OpcUaClient.ControllerEngineeringInterface
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Security.Cryptography.X509Certificates;
    using Lanrovel.OpcUaClient.Contracts;
    using Lanrovel.OpcUaClient.Errors;
    using log4net;
    using Opc.Ua;
    using Opc.Ua.Client;
    using Softing.Opc.Ua.Client;
    /// <summary>
    /// Owns the ClientSession and detaches its keep-alive handler on Dispose; Error and Connected
    /// report the outcome of construction, so a caller checks them instead of catching exceptions
    /// from connect failures.
    /// </summary>
    public class ControllerSession : IDisposable
    {
        /// <summary>
        /// Kept for the certificate callback, which opens this application's trusted issuer store
        /// when the caller trusts a server certificate.
        /// </summary>
        private readonly UaApplication application;

        /// <summary>
        /// Caller's decision hook: it receives the server certificate and sets IsTrusted, which
        /// becomes the validator's Accept result.
        /// </summary>
        private readonly Action<CertificateValidatingArgs> onCertificateValidating;

        /// <summary>
        /// Set only by the certificate callback when the caller trusts the certificate; it allows a
        /// single reconnect attempt in the constructor and is cleared again in the constructor's
        /// finally block.
        /// </summary>
        private bool retrySessionConnect = false;

        /// <summary>
        /// Null until BrowseEngineeringInterfaceModel finds Objects/EngineeringItf/PM/PM1; the PM1
        /// method and parameter ids below come from the same walk and stay null for any child the
        /// server does not expose.
        /// </summary>
        public NodeId Pm1Root { get; private set; }

        public NodeId Pm1MethodConnect { get; private set; }

        public NodeId Pm1MethodDisconnect { get; private set; }

        public NodeId Pm1DeviceState { get; private set; }

        public NodeId Pm1ParameterRoot { get; private set; }

        public NodeId Pm1ParameterMethodAddPariNode { get; private set; }

        public NodeId Pm1ParameterMethodAddPariNodes { get; private set; }

        public NodeId Pm1ParameterMethodDeleteAllPariNodes { get; private set; }

        public NodeId Pm1ParameterMethodDeletePariNode { get; private set; }

        public NodeId Pm1ParameterMethodDeletePariNodes { get; private set; }

        /// <summary>
        /// Null until the browse walk finds Objects/EngineeringItf/ETC/ETC1; the ETC1 ids below,
        /// including ScanBus, are filled the same way as the PM1 ones.
        /// </summary>
        public NodeId Etc1Root { get; private set; }

        public NodeId Etc1MethodConnect { get; private set; }

        public NodeId Etc1MethodDisconnect { get; private set; }

        public NodeId Etc1MethodScanBus { get; private set; }

        public NodeId Etc1DeviceState { get; private set; }

        public NodeId Etc1ParameterRoot { get; private set; }

        public NodeId Etc1ParameterMethodAddPariNode { get; private set; }

        public NodeId Etc1ParameterMethodAddPariNodes { get; private set; }

        public NodeId Etc1ParameterMethodDeleteAllPariNodes { get; private set; }

        public NodeId Etc1ParameterMethodDeletePariNode { get; private set; }

        public NodeId Etc1ParameterMethodDeletePariNodes { get; private set; }

        /// <summary>
        /// Set when EngineeringItf has a child named FS; that child is recorded but not browsed
        /// further.
        /// </summary>
        public NodeId FsRoot { get; private set; }

        /// <summary>
        /// Resolves the endpoint from the connection id, creates and connects the session, and on
        /// success records the purpose and reads the byte-string limit. Connect failures do not
        /// throw: they end in Error with Connected false and an early return, so DeviceInit,
        /// EcatInit and MaxByteStringLength keep their default values.
        /// </summary>
        public ControllerSession(SessionPurpose purpose, UaApplication application, string deviceConnectionId, UserIdentity userIdentity, ILog logger, Action<CertificateValidatingArgs> onCertificateValidating)
        {
            this.application = application;
            this.onCertificateValidating = onCertificateValidating;
            this.Error = null;
            try
            {
                // Created before any connect attempt, so SetCheckPurpose and Reset can use the
                // list even on a session whose connect failed.
                this.EcatAddresses = new List<string>();
                this.Logger = logger;
                if (this.Logger != null)
                {
                    this.Logger.InfoFormat(string.Format("New ControllerSession: Purpose: {0} - Connection ID: {1}", purpose, deviceConnectionId));
                }

                try
                {
                    var serverIp = ConnectionIdHandler.GetSessionIp(deviceConnectionId);
                    var endpoint = ControllerSession.EndpointUrl(application, serverIp);
                    // Only a secured endpoint gets the certificate handler attached; with
                    // SecurityPolicy None the retry path in this constructor cannot be armed.
                    if (endpoint.SecurityPolicy != SecurityPolicy.None)
                    {
                        application.Configuration.CertificateValidator.CertificateValidation += this.CertificateValidator_CertificateValidation;
                    }

                    this.SessionIp = serverIp;
                    // EndpointUrl returns an empty Url when no endpoint matched its rules; that
                    // value is passed on here unchanged.
                    this.Session = application.CreateSession(endpoint.Url, endpoint.SecurityMode, endpoint.SecurityPolicy, MessageEncoding.Binary, userIdentity, null);
                    // The session name joins the application URI and SessionNameVersion with a
                    // colon.
                    this.Session.SessionName = application.Configuration.ApplicationUri + ":" + ControllerEngineeringInterface.SessionNameVersion;
                    this.Session.Connect(false, true);
                    // KeepAliveState starts true so that the first BadNoCommunication keep-alive
                    // counts as a loss in Session_KeepAlive.
                    this.KeepAliveState = true;
                    this.Session.KeepAliveInterval = 2500;
                    this.Session.KeepAlive += this.Session_KeepAlive;
                    if (this.Logger != null)
                    {
                        this.Logger.InfoFormat("4 - Session name: " + this.Session.SessionName);
                    }
                }
                catch (ServiceResultException sre)
                {
                    this.Error = this.GetError(sre);
                    this.Connected = false;
                }
                catch (Exception exc)
                {
                    // An exception that wraps a ServiceResultException is unwrapped so GetError
                    // classifies the real status code; any other exception is wrapped as
                    // BadUnexpectedError, which GetErrorId names "BadUnexpectedError" and GetError
                    // puts in the SessionError group.
                    var se = exc.InnerException as ServiceResultException;
                    if (se != null)
                    {
                        this.Error = this.GetError(se);
                        this.Connected = false;
                    }
                    else
                    {
                        this.Error = this.GetError(new ServiceResultException(StatusCodes.BadUnexpectedError, exc.Message, exc));
                        this.Connected = false;
                    }
                }

                // Runs at most once, and only when CreateSession produced a session, the first
                // Connect failed, and the certificate callback accepted the server certificate in
                // the meantime; Error is cleared first so a successful retry continues to the
                // purpose step below.
                if (this.Error != null && this.Session != null && this.retrySessionConnect)
                {
                    try
                    {
                        this.Error = null;
                        this.Session.Connect(false, true);
                        this.KeepAliveState = true;
                        this.Session.KeepAliveInterval = 2500;
                        this.Session.KeepAlive += this.Session_KeepAlive;
                        if (this.Logger != null)
                        {
                            this.Logger.InfoFormat("4a - Session name (retry): " + this.Session.SessionName);
                        }
                    }
                    catch (ServiceResultException sre)
                    {
                        this.Error = this.GetError(sre);
                        this.Connected = false;
                    }
                    catch (Exception exc)
                    {
                        var se = exc.InnerException as ServiceResultException;
                        if (se != null)
                        {
                            this.Error = this.GetError(se);
                            this.Connected = false;
                        }
                        else
                        {
                            this.Error = this.GetError(new ServiceResultException(StatusCodes.BadUnexpectedError, exc.Message, exc));
                            this.Connected = false;
                        }
                    }
                }

                // Any error still present ends construction here; the finally block still runs and
                // detaches the certificate handler.
                if (this.Error != null)
                {
                    return;
                }

                // Records the purpose that created the session, so SetCheckPurpose later returns
                // false for the same Device purpose or the same Ecat connection id; other purpose
                // values record nothing.
                switch (purpose)
                {
                    case SessionPurpose.Device:
                        this.DeviceInit = true;
                        break;
                    case SessionPurpose.Ecat:
                        this.EcatAddresses.Add(deviceConnectionId);
                        this.EcatInit = true;
                        break;
                }

                // Called outside the connect try blocks, so an exception from this read leaves the
                // constructor instead of being stored in Error.
                this.MaxByteStringLength = this.GetMaxByteStringLength();
                this.Connected = true;
            }
            finally
            {
                // Runs on every exit, including the early return: the handler comes off the
                // application-wide validator so later validations for other sessions no longer
                // reach this instance's callback, and the retry flag cannot carry over.
                this.retrySessionConnect = false;
                application.Configuration.CertificateValidator.CertificateValidation -= this.CertificateValidator_CertificateValidation;
            }
        }

        public ClientSession Session { get; }

        public string SessionIp { get; }

        /// <summary>
        /// True only when construction reached the end without an error; keep-alive changes do not
        /// update it, KeepAliveState tracks those.
        /// </summary>
        public bool Connected { get; }

        /// <summary>
        /// Raised by Session_KeepAlive when a keep-alive without status arrives after
        /// KeepAliveState had gone false, that is, when communication returns.
        /// </summary>
        public event EventHandler<EventArgs> ConnectionLost;

        /// <summary>
        /// Raised once per loss: when a BadNoCommunication keep-alive arrives while KeepAliveState
        /// is still true.
        /// </summary>
        public event EventHandler<EventArgs> SignalConnectionLost;

        public bool KeepAliveState { get; private set; }

        public bool DeviceInit { get; private set; }

        public bool EcatInit { get; private set; }

        public bool TypesLoaded { get; set; }

        /// <summary>
        /// Connection ids whose Ecat purpose is active on this session; after Reset, EcatInit is
        /// true exactly when this list is non-empty.
        /// </summary>
        public IList<string> EcatAddresses { get; set; }

        /// <summary>
        /// Value read from the server during construction, or 8000 when it cannot be read or
        /// converted; it stays 0 when construction failed.
        /// </summary>
        public uint MaxByteStringLength { get; set; }

        private ILog Logger { get; }

        /// <summary>
        /// Null after a successful constructor, otherwise the classified connect failure produced
        /// by GetError.
        /// </summary>
        internal OpcUaError Error { get; }

        public static Endpoint EndpointUrl(UaApplication application, string serverIp)
        {
            // The defaults mean "no endpoint": empty Url and ProductUri with no security, returned
            // unchanged when application is null or nothing matches.
            var epp = new Endpoint();
            epp.Url = string.Empty;
            epp.SecurityPolicy = SecurityPolicy.None;
            epp.SecurityMode = MessageSecurityMode.None;
            epp.ProductUri = string.Empty;
            if (application == null)
            {
                return epp;
            }

            try
            {
                IList<EndpointDescriptionEx> endpoints = application.GetEndpoints(string.Format("opc.tcp://{0}:{1}", serverIp, 48010));
                if (endpoints != null && endpoints.Any())
                {
                    var endpointsWithProductUri = endpoints.Where(ePDesc => !string.IsNullOrEmpty(ePDesc.ProductUri));
                    try
                    {
                        // Single throws when there are zero or several matching endpoints, which
                        // sends control to the secured alternative in the catch.
                        EndpointDescriptionEx noneEndpoint = endpointsWithProductUri.Single(ne => ne.SecurityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.None));
                        epp.Url = string.Format("opc.tcp://{0}:{1}", serverIp, 48010);
                        epp.ProductUri = noneEndpoint.ProductUri;
                        return epp;
                    }
                    catch (Exception)
                    {
                        try
                        {
                            EndpointDescriptionEx signAndEncryptEndpoint = endpointsWithProductUri.Single(se => se.SecurityMode == MessageSecurityMode.SignAndEncrypt && se.SecurityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256));
                            epp.Url = string.Format("opc.tcp://{0}:{1}", serverIp, 48010);
                            epp.ProductUri = signAndEncryptEndpoint.ProductUri;
                            epp.SecurityMode = MessageSecurityMode.SignAndEncrypt;
                            epp.SecurityPolicy = SecurityPolicy.Basic256Sha256;
                            return epp;
                        }
                        catch (Exception)
                        {
                            // A non-empty list that matches neither rule returns the defaults from
                            // here, so port 4840 is not requested in that case.
                            return epp;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Reached only when the 48010 request threw or returned null or an empty list; the
            // same two selection rules are then applied to port 4840.
            try
            {
                IList<EndpointDescriptionEx> endpoints = application.GetEndpoints(string.Format("opc.tcp://{0}:{1}", serverIp, 4840));
                if (endpoints != null && endpoints.Any())
                {
                    var endpointsWithProductUri = endpoints.Where(ePDesc => !string.IsNullOrEmpty(ePDesc.ProductUri));
                    try
                    {
                        EndpointDescriptionEx noneEndpoint = endpointsWithProductUri.Single(ne => ne.SecurityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.None));
                        epp.Url = string.Format("opc.tcp://{0}:{1}", serverIp, 4840);
                        epp.ProductUri = noneEndpoint.ProductUri;
                        return epp;
                    }
                    catch (Exception)
                    {
                        try
                        {
                            EndpointDescriptionEx signAndEncryptEndpoint = endpointsWithProductUri.Single(se => se.SecurityMode == MessageSecurityMode.SignAndEncrypt && se.SecurityPolicy == SecurityPolicies.GetDisplayName(SecurityPolicies.Basic256Sha256));
                            epp.Url = string.Format("opc.tcp://{0}:{1}", serverIp, 4840);
                            epp.ProductUri = signAndEncryptEndpoint.ProductUri;
                            epp.SecurityMode = MessageSecurityMode.SignAndEncrypt;
                            epp.SecurityPolicy = SecurityPolicy.Basic256Sha256;
                            return epp;
                        }
                        catch (Exception)
                        {
                            return epp;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Neither port produced a usable list, so the caller gets the default endpoint with an
            // empty Url.
            return epp;
        }

        /// <summary>
        /// Logs the exception message and sorts the status code into an ErrorGroup: session or
        /// connection limits go to Communication, identity problems to UserIdentityOrPassword, an
        /// untrusted certificate to NotConnected, everything else to SessionError. The error id is
        /// the StatusCodes field name found by GetErrorId.
        /// </summary>
        private OpcUaError GetError(ServiceResultException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            if (this.Logger != null)
            {
                this.Logger.InfoFormat(exception.Message);
            }

            OpcUaError error;
            if (exception.Result?.Code == StatusCodes.BadTooManySessions || exception.Result?.Code == StatusCodes.BadMaxConnectionsReached)
            {
                error = new OpcUaError(GetErrorId(exception.Result.Code), ErrorGroup.Communication, exception.Result.Code);
            }
            else if (exception.Result?.Code == StatusCodes.BadIdentityTokenInvalid || (exception.Result?.Code == StatusCodes.BadUserAccessDenied && exception.Message == "BadUserAccessDenied"))
            {
                // Reached for BadIdentityTokenInvalid, or for BadUserAccessDenied only when the
                // message text is exactly "BadUserAccessDenied"; with any other message that code
                // falls through to SessionError.
                error = new OpcUaError(GetErrorId(exception.Result.Code), ErrorGroup.UserIdentityOrPassword, exception.Result.Code);
            }
            else if (exception.Result?.Code == StatusCodes.BadCertificateUntrusted)
            {
                error = new OpcUaError(GetErrorId(exception.Result.Code), ErrorGroup.NotConnected, exception.Result.Code);
            }
            else
            {
                error = new OpcUaError(GetErrorId(exception.Result.Code), ErrorGroup.SessionError, exception?.Result?.Code);
            }

            if (this.Logger != null)
            {
                this.Logger.InfoFormat(error.ToString());
            }

            return error;
        }

        /// <summary>
        /// Finds the name by reflecting over the public fields of StatusCodes and comparing each
        /// value with the code; the first match wins and "Unknown" is returned when none matches.
        /// Example: the value of StatusCodes.BadTooManySessions yields "BadTooManySessions". The
        /// whole scan repeats on every call.
        /// </summary>
        private static string GetErrorId(uint statusCode)
        {
            var statusCodes = typeof(StatusCodes).GetFields();
            foreach (var item in statusCodes)
            {
                if ((uint)item.GetValue(null) == statusCode)
                {
                    return item.Name.ToString();
                }
            }

            return "Unknown";
        }

        /// <summary>
        /// Passes the server certificate to the caller's onCertificateValidating hook and copies
        /// IsTrusted into e.Accept. A trusted certificate also arms the one-time connect retry in
        /// the constructor and is added to the trusted issuer store when no certificate with the
        /// same thumbprint is stored there yet.
        /// </summary>
        private void CertificateValidator_CertificateValidation(CertificateValidator sender, CertificateValidationEventArgs e)
        {
            var args = new CertificateValidatingArgs(e.Certificate);
            this.onCertificateValidating(args);
            e.Accept = args.IsTrusted;
            if (args.IsTrusted)
            {
                this.retrySessionConnect = true;
                try
                {
                    var store = this.application.Configuration.SecurityConfiguration.TrustedIssuerCertificates.OpenStore();
                    if (store != null)
                    {
                        // Blocks on the store's asynchronous lookup and add; failures here are
                        // swallowed, so the Accept decision already made still stands.
                        var certificates = store.FindByThumbprint(e.Certificate.Thumbprint).Result;
                        if (certificates == null || certificates.Count == 0)
                        {
                            store.Add(e.Certificate).Wait();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns true only when this call newly claims the purpose: Device once until Reset
        /// clears it, Ecat once per distinct connection id. Example: a session built for Ecat id A
        /// returns false for (Ecat, A) and true for (Ecat, B), after which EcatAddresses holds A
        /// and B. Unknown purposes return false and change nothing.
        /// </summary>
        public bool SetCheckPurpose(SessionPurpose purpose, string deviceConnectionId)
        {
            switch (purpose)
            {
                case SessionPurpose.Device:
                    if (this.DeviceInit)
                    {
                        return false;
                    }

                    this.DeviceInit = true;
                    return true;
                case SessionPurpose.Ecat:
                    if (this.EcatAddresses.Contains(deviceConnectionId))
                    {
                        return false;
                    }

                    this.EcatAddresses.Add(deviceConnectionId);
                    this.EcatInit = true;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Undoes a claim made by SetCheckPurpose or the constructor. For Ecat, EcatInit stays true
        /// while other ids remain: with A and B listed, resetting A leaves EcatInit true, and
        /// resetting B afterwards makes it false. An id that is not listed only causes EcatInit to
        /// be recomputed.
        /// </summary>
        public void Reset(SessionPurpose purpose, string deviceConnectionId)
        {
            switch (purpose)
            {
                case SessionPurpose.Device:
                    this.DeviceInit = false;
                    break;
                case SessionPurpose.Ecat:
                    if (this.EcatAddresses.Contains(deviceConnectionId))
                    {
                        this.EcatAddresses.Remove(deviceConnectionId);
                    }

                    this.EcatInit = this.EcatAddresses.Any();
                    break;
            }
        }

        /// <summary>
        /// Handles the KeepAlive event of the session.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The <see cref="KeepAliveEventArgs" /> instance containing the event data. </param>
        private void Session_KeepAlive(object sender, KeepAliveEventArgs e)
        {
            if (this.Logger != null)
            {
                this.Logger.InfoFormat(string.Format("KeepAlive - {0} - {1} - Keep alive: {2}", this.Session.Id.Identifier, e?.Status, this.KeepAliveState));
            }

            // check for error.
            if (e?.Status == null)
            {
                // A keep-alive without status after a loss means the server answers again:
                // KeepAliveState returns to true and ConnectionLost is raised. While the state is
                // already true, nothing is raised.
                if (!this.KeepAliveState)
                {
                    this.KeepAliveState = true;
                    if (this.Logger != null)
                    {
                        this.Logger.InfoFormat(string.Format("Keep alive: connection lost, but now session is restored - {0} - {1}", this.Session.Id.Identifier, DateTime.Now));
                    }

                    // The delegate is copied to a local so that an unsubscribe between the null
                    // check and the call cannot leave it null.
                    EventHandler<EventArgs> handler = this.ConnectionLost;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }

                return;
            }

            // check if communication is lost
            if (e.Status.Code == StatusCodes.BadNoCommunication && this.KeepAliveState)
            {
                // The state flips before the event is raised, so repeated BadNoCommunication
                // keep-alives signal nothing more until a keep-alive without status resets it;
                // other bad status codes change nothing.
                this.KeepAliveState = false;
                EventHandler<EventArgs> handler = this.SignalConnectionLost;
                if (handler == null)
                {
                    return;
                }

                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Checks two levels only: a top-level reference named Objects and, under it, a child named
        /// EngineeringItf. Any browse exception is logged and reported as false, the same as not
        /// finding the node.
        /// </summary>
        public bool HasEngineeringInterfaceModel()
        {
            try
            {
                // Browse(null) is treated as the list of top-level references; a null result gives
                // false.
                var root = this.Session.Browse(null);
                if (root != null)
                {
                    foreach (var node in root)
                    {
                        if (node.BrowseName.Name == "Objects")
                        {
                            // Rebuilt from identifier and namespace index into a NodeId so it can
                            // be browsed at the next level.
                            var ods = new NodeId(node.NodeId.Identifier, node.NodeId.NamespaceIndex);
                            var objectsDesc = this.Session.Browse(ods);
                            foreach (var objectDesc in objectsDesc)
                            {
                                if (objectDesc.BrowseName.Name == "EngineeringItf")
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                this.Logger?.InfoFormat("Browse Error: " + exc.Message);
                return false;
            }

            return false;
        }

        /// <summary>
        /// Walks the address space by browse names, logs each visited display name, and stores the
        /// node ids that other parts of the client use. Under Objects/EngineeringItf it follows
        /// PM/PM1 and ETC/ETC1 down to their Parameter children and records FS. Under
        /// Types/DataTypes/OPC Binary/TypeDictionary it only logs. It returns true whenever no
        /// exception occurs, even if nothing matched, so callers must check the node properties;
        /// after an exception, properties set before it keep their values.
        /// </summary>
        public bool BrowseEngineeringInterfaceModel()
        {
            try
            {
                this.Logger?.InfoFormat("This is the address space of server: {0}", this.Session.Url);
                var root = this.Session.Browse(null);
                if (root != null)
                {
                    foreach (var node in root)
                    {
                        this.Logger?.InfoFormat("  -" + node.DisplayName);

                        if (node.BrowseName.Name == "Objects")
                        {
                            var ods = new NodeId(node.NodeId.Identifier, node.NodeId.NamespaceIndex);
                            var objectsDesc = this.Session.Browse(ods);
                            foreach (var objectDesc in objectsDesc)
                            {
                                this.Logger?.InfoFormat("     -" + objectDesc.DisplayName);
                                if (objectDesc.BrowseName.Name == "EngineeringItf")
                                {
                                    ods = new NodeId(objectDesc.NodeId.Identifier, objectDesc.NodeId.NamespaceIndex);
                                    var engineeringItfDesc = this.Session.Browse(ods);
                                    foreach (var engineeringItfRef in engineeringItfDesc)
                                    {
                                        this.Logger?.InfoFormat("        -" + engineeringItfRef.DisplayName);
                                        if (engineeringItfRef.BrowseName.Name == "PM")
                                        {
                                            ods = new NodeId(engineeringItfRef.NodeId.Identifier, engineeringItfRef.NodeId.NamespaceIndex);
                                            var pmRefDesc = this.Session.Browse(ods);
                                            foreach (var pmReference in pmRefDesc)
                                            {
                                                this.Logger?.InfoFormat("            -" + pmReference.DisplayName);
                                                if (pmReference.BrowseName.Name == "PM1")
                                                {
                                                    // Each match assigns without checking, so a later
                                                    // sibling with the same browse name would overwrite
                                                    // this value.
                                                    this.Pm1Root = new NodeId(pmReference.NodeId.Identifier, pmReference.NodeId.NamespaceIndex);
                                                    var pm1RefDesc = this.Session.Browse(this.Pm1Root);
                                                    foreach (var pm1Reference in pm1RefDesc)
                                                    {
                                                        this.Logger?.InfoFormat("                -" + pm1Reference.DisplayName);
                                                        if (pm1Reference.BrowseName.Name == "DeviceState")
                                                        {
                                                            this.Pm1DeviceState = new NodeId(pm1Reference.NodeId.Identifier, pm1Reference.NodeId.NamespaceIndex);
                                                        }

                                                        // Separate if statements instead of else-if; a
                                                        // reference has a single browse name, so it matches
                                                        // at most one of them.
                                                        if (pm1Reference.BrowseName.Name == "Connect")
                                                        {
                                                            this.Pm1MethodConnect = new NodeId(pm1Reference.NodeId.Identifier, pm1Reference.NodeId.NamespaceIndex);
                                                        }

                                                        if (pm1Reference.BrowseName.Name == "Disconnect")
                                                        {
                                                            this.Pm1MethodDisconnect = new NodeId(pm1Reference.NodeId.Identifier, pm1Reference.NodeId.NamespaceIndex);
                                                        }

                                                        if (pm1Reference.BrowseName.Name == "Parameter")
                                                        {
                                                            this.Pm1ParameterRoot = new NodeId(pm1Reference.NodeId.Identifier, pm1Reference.NodeId.NamespaceIndex);
                                                            var pm1ParamRefDesc = this.Session.Browse(this.Pm1ParameterRoot);
                                                            foreach (var pm1ParamReference in pm1ParamRefDesc)
                                                            {
                                                                this.Logger?.InfoFormat("                  -" + pm1ParamReference.DisplayName);
                                                                if (pm1ParamReference.BrowseName.Name == "AddPariNode")
                                                                {
                                                                    this.Pm1ParameterMethodAddPariNode = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }

                                                                if (pm1ParamReference.BrowseName.Name == "AddPariNodes")
                                                                {
                                                                    this.Pm1ParameterMethodAddPariNodes = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }

                                                                if (pm1ParamReference.BrowseName.Name == "DeleteAllPariNodes")
                                                                {
                                                                    this.Pm1ParameterMethodDeleteAllPariNodes = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }

                                                                if (pm1ParamReference.BrowseName.Name == "DeletePariNode")
                                                                {
                                                                    this.Pm1ParameterMethodDeletePariNode = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }

                                                                if (pm1ParamReference.BrowseName.Name == "DeletePariNodes")
                                                                {
                                                                    this.Pm1ParameterMethodDeletePariNodes = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // ETC is checked in the same loop as PM; its ETC1 node
                                        // also exposes ScanBus, which PM1 does not.
                                        if (engineeringItfRef.BrowseName.Name == "ETC")
                                        {
                                            ods = new NodeId(engineeringItfRef.NodeId.Identifier, engineeringItfRef.NodeId.NamespaceIndex);
                                            var pmRefDesc = this.Session.Browse(ods);
                                            foreach (var pmReference in pmRefDesc)
                                            {
                                                this.Logger?.InfoFormat("        -" + pmReference.DisplayName);
                                                if (pmReference.BrowseName.Name == "ETC1")
                                                {
                                                    this.Etc1Root = new NodeId(pmReference.NodeId.Identifier, pmReference.NodeId.NamespaceIndex);
                                                    var pm1RefDesc = this.Session.Browse(this.Etc1Root);
                                                    foreach (var pm1Reference in pm1RefDesc)
                                                    {
                                                        this.Logger?.InfoFormat("           -" + pm1Reference.DisplayName);
                                                        if (pm1Reference.BrowseName.Name == "DeviceState")
                                                        {
                                                            this.Etc1DeviceState = new NodeId(pm1Reference.NodeId.Identifier, pm1Reference.NodeId.NamespaceIndex);
                                                        }

                                                        if (pm1Reference.BrowseName.Name == "Connect")
                                                        {
                                                            this.Etc1MethodConnect = new NodeId(pm1Reference.NodeId.Identifier, pm1Reference.NodeId.NamespaceIndex);
                                                        }

                                                        if (pm1Reference.BrowseName.Name == "Disconnect")
                                                        {
                                                            this.Etc1MethodDisconnect = new NodeId(pm1Reference.NodeId.Identifier, pm1Reference.NodeId.NamespaceIndex);
                                                        }

                                                        if (pm1Reference.BrowseName.Name == "ScanBus")
                                                        {
                                                            this.Etc1MethodScanBus = new NodeId(pm1Reference.NodeId.Identifier, pm1Reference.NodeId.NamespaceIndex);
                                                        }

                                                        if (pm1Reference.BrowseName.Name == "Parameter")
                                                        {
                                                            this.Etc1ParameterRoot = new NodeId(pm1Reference.NodeId.Identifier, pm1Reference.NodeId.NamespaceIndex);
                                                            var pm1ParamRefDesc = this.Session.Browse(this.Etc1ParameterRoot);
                                                            foreach (var pm1ParamReference in pm1ParamRefDesc)
                                                            {
                                                                this.Logger?.InfoFormat("                -" + pm1ParamReference.DisplayName);
                                                                if (pm1ParamReference.BrowseName.Name == "AddPariNode")
                                                                {
                                                                    this.Etc1ParameterMethodAddPariNode = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }

                                                                if (pm1ParamReference.BrowseName.Name == "AddPariNodes")
                                                                {
                                                                    this.Etc1ParameterMethodAddPariNodes = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }

                                                                if (pm1ParamReference.BrowseName.Name == "DeleteAllPariNodes")
                                                                {
                                                                    this.Etc1ParameterMethodDeleteAllPariNodes = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }

                                                                if (pm1ParamReference.BrowseName.Name == "DeletePariNode")
                                                                {
                                                                    this.Etc1ParameterMethodDeletePariNode = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }

                                                                if (pm1ParamReference.BrowseName.Name == "DeletePariNodes")
                                                                {
                                                                    this.Etc1ParameterMethodDeletePariNodes = new NodeId(pm1ParamReference.NodeId.Identifier, pm1ParamReference.NodeId.NamespaceIndex);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (engineeringItfRef.BrowseName.Name == "FS")
                                        {
                                            this.FsRoot = new NodeId(engineeringItfRef.NodeId.Identifier, engineeringItfRef.NodeId.NamespaceIndex);
                                        }
                                    }
                                }
                            }
                        }

                        // The Types branch stores nothing; it only logs the type dictionary
                        // entries with their node and type ids.
                        if (node.BrowseName.Name == "Types")
                        {
                            var ods = new NodeId(node.NodeId.Identifier, node.NodeId.NamespaceIndex);
                            var objectsDesc = this.Session.Browse(ods);
                            foreach (var objectDesc in objectsDesc)
                            {
                                this.Logger?.InfoFormat("     -" + objectDesc.DisplayName);
                                if (objectDesc.BrowseName.Name == "DataTypes")
                                {
                                    ods = new NodeId(objectDesc.NodeId.Identifier, objectDesc.NodeId.NamespaceIndex);
                                    var engineeringItfDesc = this.Session.Browse(ods);
                                    foreach (var engineeringItfRef in engineeringItfDesc)
                                    {
                                        this.Logger?.InfoFormat("     -" + engineeringItfRef.DisplayName);
                                        if (engineeringItfRef.BrowseName.Name == "OPC Binary")
                                        {
                                            ods = new NodeId(engineeringItfRef.NodeId.Identifier, engineeringItfRef.NodeId.NamespaceIndex);
                                            var pmRefDesc = this.Session.Browse(ods);
                                            foreach (var pmReference in pmRefDesc)
                                            {
                                                this.Logger?.InfoFormat("     -" + pmReference.DisplayName);
                                                if (pmReference.BrowseName.Name == "TypeDictionary")
                                                {
                                                    ods = new NodeId(pmReference.NodeId.Identifier, pmReference.NodeId.NamespaceIndex);
                                                    var pm1RefDesc = this.Session.Browse(ods);
                                                    foreach (var pm1Reference in pm1RefDesc)
                                                    {
                                                        this.Logger?.InfoFormat("     -" + pm1Reference.DisplayName + " - " + pm1Reference.NodeId + " - " + pm1Reference.TypeId);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Properties assigned before the failing browse call keep their values even though
                // false is returned.
                this.Logger?.InfoFormat("Browse Error: " + exc.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the Value attribute of node 12911 in namespace 0 and falls back to 8000 when the
        /// status is not Good or the value does not convert to uint. Example: a value of 65535 is
        /// returned as is, while a negative value makes Convert throw OverflowException and gives
        /// 8000. An exception from Read itself is not caught here.
        /// </summary>
        private uint GetMaxByteStringLength()
        {
            var nodeToRead = new ReadValueId { NodeId = new NodeId(12911, 0), AttributeId = Attributes.Value };
            var dv = this.Session.Read(nodeToRead);
            if (dv.StatusCode != StatusCodes.Good)
            {
                return 8000;
            }

            try
            {
                // Convert.ToUInt32 returns 0 for a null value, so a Good read without a value
                // gives 0, not 8000.
                return Convert.ToUInt32(dv.Value);
            }
            catch (Exception)
            {
                return 8000;
            }
        }

        /// <summary>
        /// Compares the given credentials with those the session was created with. It returns false
        /// for a missing session or identity, a token that is not a user-name token, or any
        /// mismatch; user name and decrypted password must both match exactly, case included.
        /// </summary>
        public bool CheckIdentity(string username, string password)
        {
            if (this.Session?.UserIdentity?.TokenType != UserTokenType.UserName)
            {
                return false;
            }

            var user = this.Session.UserIdentity.GetIdentityToken() as UserNameIdentityToken;
            if (user == null)
            {
                return false;
            }

            if (user.UserName != username || user.DecryptedPassword != password)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Detaches the keep-alive handler before disposing the session so no further keep-alive
        /// reaches this instance; with a null session nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (this.Session != null)
            {
                this.Session.KeepAlive -= this.Session_KeepAlive;
            }

            this.Session?.Dispose();
        }
    }
}
