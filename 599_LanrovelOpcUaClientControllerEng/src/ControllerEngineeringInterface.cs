/*
 * Connects an OPC UA client to controller servers and gives callers parameter reads and writes,
 * monitoring, file transfer and EtherCAT bus scans over one ControllerSession per session key.
 * InitUaClient must run first. ConnectServer then stores an endpoint per IP, and CreateSession or
 * GetConnectedEcatConnectionIds open and store the session that the other methods look up.
 * Parameters become server Pari nodes through an AddPariNodes call, are cached per connection id,
 * and can be watched as monitored items of a per-connection default subscription whose client
 * handles serve as server handles. Connection loss and CloseSession clear the shared dictionaries
 * and raise MonitorItemChanged and ConnectionLost.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.OpcUaClient.ControllerEngineeringInterface.Helpers;
using Lanrovel.OpcUaClient.Contracts;
using Lanrovel.OpcUaClient.Errors;
using log4net;
using log4net.Config;
using Opc.Ua;
using Softing.Opc.Ua.Client;
using Softing.Opc.Ua.Client.Types;

namespace Lanrovel.OpcUaClient.ControllerEngineeringInterface
{
    public partial class ControllerEngineeringInterface : IOpcUaAdapterClient
    {
        // ReSharper disable once InconsistentNaming
        public static string SessionNameVersion = "01";

        #region public Fields

        /// <summary>
        /// Fixed display name reported through the adapter interface; it does not depend on the
        /// arguments passed to InitUaClient.
        /// </summary>
        public string Name => "EASY OPC UA";

        #endregion public Fields

        #region private Fields

        /// <summary>
        /// Endpoint found by ConnectServer, keyed by the raw server IP passed there. Later calls
        /// check it with ConnectionIdHandler.GetSessionIp(connectionId), so a connection id only
        /// works once its session key matches an IP that ConnectServer already resolved. The first
        /// endpoint per IP is kept, and repeated ConnectServer calls do not replace it.
        /// </summary>
        private readonly IDictionary<string, Endpoint> endpointManagement = new Dictionary<string, Endpoint>();
        /// <summary>
        /// Live ControllerSession per session key (GetSessionIp of the connection id). Every
        /// connection id that yields the same key shares one OPC UA session, its device and gateway
        /// state, and its subscriptions. Entries are added only after a successful CreateSession or
        /// a scan that found slaves. CloseSession removes them once neither DeviceInit nor EcatInit
        /// is set.
        /// </summary>
        private readonly IDictionary<string, ControllerSession> sessionManagement = new Dictionary<string, ControllerSession>();
        /// <summary>
        /// One logger for all instances; every call site uses the null-conditional operator, so a
        /// null logger only suppresses output.
        /// </summary>
        private static readonly ILog Logger = log4net.LogManager.GetLogger(typeof(ControllerEngineeringInterface));

        /// <summary>
        /// Starts true, so data changes are forwarded immediately until a caller sets
        /// MonitorHandlerActive to false.
        /// </summary>
        private bool monitorHandlerActive = true;
        /// <summary>
        /// Holds MonitoringEvents received while MonitorHandlerActive is false, in first-in
        /// first-out order; the queue object is also the lock for enqueueing and draining.
        /// </summary>
        private readonly Queue<MonitoringEvent> MonitoringDelayQueue = new Queue<MonitoringEvent>();

        /// <summary>
        /// Created by InitUaClient. ConnectServer and the ControllerSession constructors use it, so
        /// InitUaClient must succeed before any connection call.
        /// </summary>
        private UaApplication application;

        /// <summary>
        /// Per connection id, the Pari nodes already created on the server, keyed by the name
        /// Index_SubIndex_dDataType (for example 1000_2_d7). AddNodes consults it so a parameter is
        /// created once and later reused with Existed set; DeleteNodes, CloseSession and connection
        /// loss remove entries.
        /// </summary>
        private IDictionary<string, IDictionary<string, NodeId>> NodeConnectionManagement = new Dictionary<string, IDictionary<string, NodeId>>();

        /// <summary>
        /// Per connection id, the monitored items created by AddNodesAndSubscribe, keyed by each
        /// item's ClientHandle. That handle is what callers receive as ServerHandle and pass back
        /// to ReadNode, ReadNodes, WriteNodes and RemoveNodesAndUnsubscribe. In those two subscribe
        /// methods this dictionary's lock also covers SubscriptionMonitoredNodesManagement.
        /// </summary>
        private IDictionary<string, IDictionary<uint, ClientMonitoredItem>> MonitoredItemSessionManagement = new Dictionary<string, IDictionary<uint, ClientMonitoredItem>>();

        /// <summary>
        /// Per connection id, which monitored items watch each Pari node. RemoveNodesAndUnsubscribe
        /// deletes a node on the server only when its list becomes empty, so two subscriptions on
        /// one parameter keep the node until both are removed. AddNodes creates the empty list for
        /// each newly created node.
        /// </summary>
        private readonly IDictionary<string, IDictionary<NodeId, IList<ClientMonitoredItem>>> SubscriptionMonitoredNodesManagement =
            new Dictionary<string, IDictionary<NodeId, IList<ClientMonitoredItem>>>();

        #endregion private Fields

        #region public Methods

        /// <summary>
        /// Sets up logging, builds and validates the client configuration, creates the application,
        /// activates the client license and clears all connection state, in that order. Returns
        /// false when creation or licensing fails. The asynchronous toolkit calls are waited on
        /// synchronously, so this blocks the calling thread until each step completes.
        /// </summary>
        public bool InitUaClient(string companyName, string productName, ICertificatesProvider certificatesProvider)
        {
            InitLogging(companyName);
            Logger?.InfoFormat("1 - Create an Application Configuration.");

            // 1 - Create an Application Configuration.
            Logger?.InfoFormat("Step 1 - Create application configuration and certificate.");
            var configuration = CreateApplicationConfiguration(companyName, productName, certificatesProvider);

            // validate the application configuration.
            Logger?.InfoFormat("Step 1a - Validate application configuration.");
            // Validation runs before UaApplication.Create so the application is built from a
            // checked configuration. GetAwaiter().GetResult() blocks and rethrows the original
            // exception rather than wrapping it in an AggregateException.
            configuration.Validate(ApplicationType.Client).GetAwaiter().GetResult();

            Logger?.InfoFormat("Step 1b - create application.");
            // Result blocks until creation completes; a failure surfaces as an AggregateException,
            // which this method does not catch.
            application = UaApplication.Create(configuration).Result;

            // Copies the URI built in CreateApplicationConfiguration onto the created
            // application's configuration, so both carry the same application URI.
            application.Configuration.ApplicationUri = configuration.ApplicationUri;

            if (application == null)
            {
                Logger?.InfoFormat("Step 1b - could not create application.");
                return false;
            }

            // Activates the client feature. Any status other than Ok is logged and makes
            // InitUaClient return false, with application already assigned.
            var licenseState = application.ActivateLicense(LicenseFeature.Client, "YOUR-LICENSE-KEY");
            if (licenseState != LicensingStatus.Ok)
            {
                Logger?.InfoFormat($"Licensing Status probelem: {licenseState}");
                return false;
            }

            // Clears every connection dictionary, so a repeated initialisation starts with no
            // endpoints, sessions, nodes or monitored items.
            InitReconnectHandling();

            return true;
        }

        /// <summary>
        /// Clears the bookkeeping dictionaries through InitReconnectHandling. It calls no
        /// Disconnect on the sessions it drops, so server-side session teardown happens only
        /// through CloseSession beforehand.
        /// </summary>
        public void DeInitUaClient()
        {
            InitReconnectHandling();
        }

        /// <summary>
        /// Each dictionary is cleared under its own lock, one after another, so another thread can
        /// briefly see some maps empty while others still hold entries.
        /// </summary>
        private void InitReconnectHandling()
        {
            lock (sessionManagement)
            {
                sessionManagement.Clear();
            }

            lock (endpointManagement)
            {
                endpointManagement.Clear();
            }

            lock (NodeConnectionManagement)
            {
                NodeConnectionManagement.Clear();
            }

            lock (MonitoredItemSessionManagement)
            {
                MonitoredItemSessionManagement.Clear();
            }

            lock (SubscriptionMonitoredNodesManagement)
            {
                SubscriptionMonitoredNodesManagement.Clear();
            }
        }

        /// <summary>
        /// Builds the client configuration. The URIs strip spaces from the company name: for host
        /// pc1 and company "My Co", the application URI becomes urn:pc1:MyCo:&lt;clientName&gt; and
        /// the product URI urn:MyCo:&lt;clientName&gt;. The application name keeps the spaces and
        /// joins company and product with one space.
        /// </summary>
        private static ApplicationConfiguration CreateApplicationConfiguration(string companyName, string productName, ICertificatesProvider certificatesProvider)
        {
            var clientName = "EASYStarter";

            var applicationUri = Utils.Format("urn:{0}:{1}:{2}", Dns.GetHostName(), companyName.Replace(" ", ""), clientName);

            var productUri = Utils.Format("urn:{0}:{1}", companyName.Replace(" ", ""), clientName);

            // OperationTimeout and DefaultSessionTimeout are milliseconds in the OPC UA stack, so
            // each service call waits up to 15 s and sessions are requested with a 60 s timeout.
            // The empty transport collection and trace configuration leave those parts at stack
            // defaults.
            var applicationConfiguration = new ApplicationConfiguration
            {
                ApplicationName = companyName + " " + productName,
                ApplicationUri = applicationUri,
                ApplicationType = ApplicationType.Client,
                ProductUri = productUri,
                SecurityConfiguration = CreateSecurityConfiguration(certificatesProvider, applicationUri),
                TransportConfigurations = new TransportConfigurationCollection(),
                TransportQuotas = new TransportQuotas
                {
                    OperationTimeout = 15000
                },
                ClientConfiguration = new ClientConfiguration
                {
                    DefaultSessionTimeout = 60000
                },
                TraceConfiguration = new TraceConfiguration()
            };
            return applicationConfiguration;
        }

        /// <summary>
        /// Maps the provider's four certificate locations onto the stack's security configuration.
        /// The application certificate is looked up by thumbprint when the provider has one,
        /// otherwise by subject name, in the same store type and path either way.
        /// </summary>
        private static SecurityConfiguration CreateSecurityConfiguration(ICertificatesProvider certificatesProvider, string applicationUri)
        {
            CertificateIdentifier applicationCertificate;
            if (certificatesProvider.ApplicationCertificate.Thumbprint != null)
            {
                applicationCertificate = new CertificateIdentifier
                {
                    StoreType = certificatesProvider.ApplicationCertificate.StoreTypeName,
                    StorePath = certificatesProvider.ApplicationCertificate.Path,
                    Thumbprint = certificatesProvider.ApplicationCertificate.Thumbprint.ToString()
                };
            }
            else
            {
                applicationCertificate = new CertificateIdentifier
                {
                    StoreType = certificatesProvider.ApplicationCertificate.StoreTypeName,
                    StorePath = certificatesProvider.ApplicationCertificate.Path,
                    SubjectName = certificatesProvider.ApplicationCertificate.SubjectName
                };
            }

            // Untrusted peer certificates are accepted automatically and SHA-1 signed ones are
            // rejected. Keys shorter than 1024 bits are refused, and the application's own
            // certificate is not added to the trusted store.
            var securityConfiguration = new SecurityConfiguration
            {
                ApplicationCertificate = applicationCertificate,
                TrustedIssuerCertificates = new CertificateTrustList
                {
                    StoreType = certificatesProvider.TrustedIssuerCertificates.StoreTypeName,
                    StorePath = certificatesProvider.TrustedIssuerCertificates.Path
                },
                TrustedPeerCertificates = new CertificateTrustList
                {
                    StoreType = certificatesProvider.TrustedPeerCertificates.StoreTypeName,
                    StorePath = certificatesProvider.TrustedPeerCertificates.Path
                },
                RejectedCertificateStore = new CertificateTrustList
                {
                    StoreType = certificatesProvider.RejectedCertificates.StoreTypeName,
                    StorePath = certificatesProvider.RejectedCertificates.Path
                },
                AutoAcceptUntrustedCertificates = true,
                RejectSHA1SignedCertificates = true,
                MinimumCertificateKeySize = 1024,
                AddAppCertToTrustedStore = false
            };

            return securityConfiguration;
        }

        /// <summary>
        /// Sets log4net's LogPath global property before loading the XML configuration, so a
        /// configuration that references that property sees the value. The base folder is the
        /// user's Personal folder, or the executing assembly's directory when that is empty. For
        /// company MyCo the log folder becomes &lt;base&gt;\MyCo\Logs\ControllerEngineeringItf.
        /// </summary>
        private static void InitLogging(string companyName)
        {
            var logsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (string.IsNullOrEmpty(logsPath))
            {
                var info = new FileInfo(Assembly.GetExecutingAssembly().Location);
                // If the assembly location has no directory, logsPath stays empty, and
                // Path.Combine then yields only the relative inner path.
                if (info.Directory != null)
                {
                    logsPath = info.Directory.FullName;
                }
            }

            var innerPath = string.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0}\Logs\ControllerEngineeringItf", companyName);
            GlobalContext.Properties["LogPath"] = Path.Combine(logsPath, innerPath);
            XmlConfigurator.Configure();
        }

        #endregion public Methods

        #region [OnCertificateValidating]event

        /// <summary>
        /// Raised through OnCertificateValidating, which is passed as a callback into every
        /// ControllerSession this class creates.
        /// </summary>
        public event EventHandler<CertificateValidatingArgs> CertificateValidating;

        #endregion [OnCertificateValidating]event

        #region IOpcUaAdapterClient impl

        /// <summary>
        /// Carries value updates and error statuses for monitored items, identified by the
        /// ClientHandle that AddNodesAndSubscribe returned as ServerHandle. It is raised from
        /// subscription callbacks, from the delayed-queue thread and on connection loss.
        /// </summary>
        public event EventHandler<MonitoringEvent> MonitorItemChanged;

        /// <summary>
        /// Resolves the endpoint for an IP through ControllerSession.EndpointUrl and remembers it.
        /// Returns the endpoint URL, or an empty string when none is found; in that case nothing is
        /// stored, and later session calls for that IP return NoConnection.
        /// </summary>
        public string ConnectServer(string serverIp)
        {
            var endpoint = ControllerSession.EndpointUrl(application, serverIp);

            Logger?.InfoFormat("2 - Discover endpoints of {0}.", endpoint.Url);

            if (string.IsNullOrEmpty(endpoint.Url))
            {
                Logger?.InfoFormat("No valid url for ip: " + serverIp);
                return string.Empty;
            }

            Logger?.InfoFormat("Selected endpoint of '{0} - {1}' uses: {2}", endpoint.ProductUri, endpoint.Url, endpoint.SecurityPolicy.ToString());

            // The first endpoint stored for an IP wins. A repeated call returns the newly resolved
            // URL but keeps the older endpoint in the map.
            lock (endpointManagement)
            {
                if (!endpointManagement.ContainsKey(serverIp))
                {
                    endpointManagement.Add(serverIp, endpoint);
                }
            }

            return endpoint.Url;
        }

        /// <summary>
        /// Scans the EtherCAT bus behind a controller and returns one connection id per external
        /// slave. It reuses the stored session after checking credentials, or opens a scan session
        /// that is stored only if the scan finds at least one slave; otherwise the finally block
        /// disconnects it. Type dictionaries are loaded once per session, the Etc1 side is
        /// connected when its state requires it, and the ScanBus output is decoded into slave
        /// entries.
        /// </summary>
        public ScanResult GetConnectedEcatConnectionIds(string serverIp, string username, string password)
        {
            lock (endpointManagement)
            {
                // Requires ConnectServer to have resolved the endpoint for this session key first.
                if (!endpointManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(serverIp)))
                {
                    return new ScanResult("NoConnection", ErrorGroup.CommunicationError);
                }
            }

            Logger?.InfoFormat("x - GetConnectedEcatConnectionId");

            ControllerSession session = null;
            try
            {
                lock (sessionManagement)
                {
                    if (sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(serverIp)))
                    {
                        session = sessionManagement[ConnectionIdHandler.GetSessionIp(serverIp)];

                        // A null stored session is reported as Unknown rather than replaced.
                        if (session == null)
                        {
                            return new ScanResult("Unknown", ErrorGroup.ApplicationSpecific);
                        }

                        // A stored session is reused only for the same user name and password. A
                        // mismatch returns AccessError and leaves the session untouched.
                        if (!session.CheckIdentity(username, password))
                        {
                            Logger?.InfoFormat("User Identity error");
                            return new ScanResult("NoAccessToEngineeringModel", ErrorGroup.AccessError);
                        }
                    }
                    else
                    {
                        // A new scan session must connect, expose the engineering interface model
                        // and be browsable; otherwise its Error is returned. Because it is not yet
                        // in sessionManagement, the finally block closes it on those returns.
                        session = new ControllerSession(SessionPurpose.Scan, application, serverIp, new UserIdentity(username, password), Logger, OnCertificateValidating);

                        if (!session.Connected)
                        {
                            return new ScanResult(session.Error);
                        }

                        if (!session.HasEngineeringInterfaceModel())
                        {
                            return new ScanResult(session.Error);
                        }

                        if (!session.BrowseEngineeringInterfaceModel())
                        {
                            return new ScanResult(session.Error);
                        }

                        // The handlers are attached before the session is stored; the finally
                        // block detaches them again if the session is never stored.
                        session.ConnectionLost += ControllerSessionOnConnectionLost;
                        session.SignalConnectionLost += ControllerSessionSignalConnectionLost;
                    }
                }

                // The structured types must be loaded so the ScanBus outputs decode into
                // StructuredValue bodies. FindEncodedTypeIds walks the binary type system, and
                // data dictionaries are fetched explicitly when the toolkit does not decode custom
                // types itself. The loop then polls TypeDictionariesLoaded up to 5 times at 500 ms
                // (about 2.5 s at most) and sets TypesLoaded even if loading has not finished.
                if (!session.TypesLoaded)
                {
                    var dynamicTypes = new Dictionary<QualifiedName, NodeId>();
                    FindEncodedTypeIds(session.Session, ObjectIds.OPCBinarySchema_TypeSystem, ref dynamicTypes);

                    if (!application.ClientToolkitConfiguration.DecodeCustomDataTypes)
                    {
                        session.Session.FetchDataDictionaries();
                    }

                    for (var retry = 0u; !session.Session.TypeDictionariesLoaded && retry < 5u; retry++)
                    {
                        Task.Delay(500).Wait();
                    }

                    session.TypesLoaded = true;
                }

                // Reads the Etc1 device state; a failed read (non-Good status) returns null, which
                // is treated as 0. Value 2 goes straight to the scan, 3 calls the Etc1 Connect
                // method first, and any other value, 0 included, is logged as busy and reported as
                // Unknown.
                var stateValue = ReadNode(session.Session, session.Etc1DeviceState);
                var state = 0;
                if (stateValue != null)
                {
                    // The cast unboxes, so the value must be a boxed Int32. Any other type throws
                    // InvalidCastException, which the outer catch turns into an Unknown result.
                    state = (int)stateValue;
                }

                if (state != 2)
                {
                    if (state == 3)
                    {
                        try
                        {
                            Logger?.InfoFormat("Calling method: ETC1 - Connect");
                            session.Session.Call(session.Etc1Root, session.Etc1MethodConnect, null, out var connectOutputs);
                        }
                        catch (Exception exception)
                        {
                            // Takes the status from a ServiceResultException, either direct or as
                            // the inner exception, so the returned error carries the OPC UA status
                            // code when one exists.
                            var svcEx = exception as ServiceResultException ?? exception.InnerException as ServiceResultException;
                            Logger?.InfoFormat("Method called - Exception: " + exception.Message);
                            return new ScanResult("Unknown", ErrorGroup.ApplicationSpecific, svcEx?.Result?.Code);
                        }
                    }
                    else
                    {
                        Logger?.InfoFormat("Device Ethercat 1 'Busy' - during scan");
                        return new ScanResult("Unknown", ErrorGroup.ApplicationSpecific);
                    }
                }

                // Calls the Etc1 ScanBus method without input arguments. Its outputs hold arrays
                // of ExtensionObjects whose bodies are decoded with the loaded types.
                new ClientMethod(session.Session, session.Etc1Root, session.Etc1MethodScanBus, "ECT1_ScanBus").Call(null, out var outputs);

                var result = new ScanResult();

                foreach (var output in outputs)
                {
                    // Only ExtensionObject arrays are examined; other output types just produce
                    // the log line below.
                    if (output is ExtensionObject[] extensionObjects)
                    {
                        foreach (var eco in extensionObjects)
                        {
                            if (eco.Body is StructuredValue slaveInfos)
                            {
                                // ProductCode stays 0 when the field is missing or is not a uint.
                                // Zero passes the filter below, so such slaves are kept.
                                var productCode = 0u;
                                foreach (var field in slaveInfos.Fields)
                                {
                                    Logger?.InfoFormat("Field: {0} Value:{1} Type:{2} ", field.Name, slaveInfos[field.Name], slaveInfos[field.Name].GetType().Name);

                                    if (field.Name.Equals("ProductCode") && slaveInfos[field.Name] is uint productCodeValue)
                                    {
                                        productCode = productCodeValue;
                                    }
                                }

                                // Bits 12 and 13 of ProductCode decide removal: only bit 13 set
                                // with bit 12 clear drops the slave as internal. For 0x2105 the
                                // mask gives 0x2000, so it is skipped. For 0x3105 it gives 0x3000
                                // and for 0x0105 it gives 0, so both are kept.
                                if ((productCode & 0x3000) == 0x2000)
                                {
                                    Logger?.InfoFormat("Internal EtherCat Slave is removed from scan result");
                                    continue;
                                }

                                // Connection ids are built from the server IP with dots replaced
                                // by underscores, plus the slave's FixedAddress. Server a.b.c.d
                                // with FixedAddress 1001 gives IPC:a_b_c_d.ECAT.ecat1_dev1001, and
                                // each entry starts with no error.
                                result.Add(new EtherCATSlaveInfo($"IPC:{serverIp.Replace('.', '_')}.ECAT.ecat1_dev{slaveInfos["FixedAddress"]}", new OpcUaError("Unknown", ErrorGroup.None, null)));
                            }
                        }
                    }

                    Logger?.InfoFormat($"Method output: {outputs}");
                }

                // Stores the scan session only if no other thread stored one meanwhile and at
                // least one slave was found. An empty scan leaves it unstored, so the finally
                // block disconnects it.
                lock (sessionManagement)
                {
                    if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(serverIp)) && result.InfosCount != 0)
                    {
                        sessionManagement.Add(ConnectionIdHandler.GetSessionIp(serverIp), session);
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                // Any failure, including type or cast errors, becomes an Unknown result, with the
                // OPC UA status code when the exception or its inner exception carries one.
                var svcEx = e as ServiceResultException ?? e.InnerException as ServiceResultException;
                Logger?.Error(e.ToString());
                return new ScanResult("Unknown", ErrorGroup.ApplicationSpecific, svcEx?.Result?.Code);
            }
            finally
            {
                // Runs on every exit path. A session that did not end up in sessionManagement is
                // disconnected, disposed and detached from the loss handlers. That covers a new
                // session rejected early and a scan that found no slaves.
                if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(serverIp)))
                {
                    session?.Session?.Disconnect(true);
                    session?.Session?.Dispose();

                    if (session != null)
                    {
                        session.ConnectionLost -= ControllerSessionOnConnectionLost;
                        session.SignalConnectionLost -= ControllerSessionSignalConnectionLost;
                    }
                }
            }
        }

        /// <summary>
        /// Opens or joins the controller session for a connection id and prepares the device side
        /// (Pm1), or the Etc1 side for gateway ids. A stored session is reused after
        /// SetCheckPurpose and the identity check; a new one must connect and browse the
        /// engineering model. A default subscription is created when that purpose is not yet
        /// initialised, and the device is connected if its state calls for it. The session is
        /// stored only when every step succeeds.
        /// </summary>
        public OpcUaResult CreateSession(string connectionId, string username, string password)
        {
            lock (endpointManagement)
            {
                if (!endpointManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
                {
                    return new OpcUaResult("NoConnection", ErrorGroup.CommunicationError);
                }
            }

            // Parsed once; IsGatewayConnection and Purpose choose between the device path and the
            // Etc1 gateway path throughout this method.
            var connectionIdHandler = new ConnectionIdHandler(connectionId);

            Logger?.InfoFormat(
                !connectionIdHandler.IsGatewayConnection ? "3 - Create a session with Lanrovel Controller OPC UA server." : "3 - Create a gateway session with Lanrovel Controller OPC UA server.");

            ControllerSession session = null;
            try
            {
                lock (sessionManagement)
                {
                    if (sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
                    {
                        session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)];
                        var subscriptionName = string.Empty;
                        // On a reused session a default subscription is created only for a purpose
                        // not yet initialised: the _eCat one for gateways without EcatInit, the
                        // plain one for devices without DeviceInit. An empty name means that
                        // subscription already exists.
                        if (connectionIdHandler.IsGatewayConnection && !session.EcatInit)
                        {
                            subscriptionName = $"DefaultMonitor_{ConnectionIdHandler.GetSessionIp(connectionId)}_eCat";
                        }

                        if (!connectionIdHandler.IsGatewayConnection && !session.DeviceInit)
                        {
                            subscriptionName = $"DefaultMonitor_{ConnectionIdHandler.GetSessionIp(connectionId)}";
                        }

                        // SetCheckPurpose registers the requested purpose and connection id on the
                        // shared session; a refusal is reported as Unknown.
                        if (!session.SetCheckPurpose(connectionIdHandler.Purpose, connectionId))
                        {
                            return new OpcUaResult("Unknown", ErrorGroup.ApplicationSpecific);
                        }

                        if (!session.CheckIdentity(username, password))
                        {
                            // Reset is called for the purpose just registered before the access
                            // error is returned.
                            session.Reset(connectionIdHandler.Purpose, connectionId);
                            return new OpcUaResult("NoAccessToEngineeringModel", ErrorGroup.AccessError);
                        }

                        if (!string.IsNullOrEmpty(subscriptionName))
                        {
                            // Publishes every 200 ms. Data changes go to
                            // Subscription_DataChangesReceived, and events are only logged.
                            // GetClientSubscription later finds the subscription by this display
                            // name.
                            var subscription = new ClientSubscription(session.Session, subscriptionName)
                            {
                                PublishingInterval = 200
                            };

                            subscription.EventsReceived += SubscriptionOnEventsReceived;
                            subscription.DataChangesReceived += Subscription_DataChangesReceived;
                        }
                    }
                    else
                    {
                        // A new session needs a reachable server and a browsable engineering
                        // model. Only a failed connect returns the session's own Error; the other
                        // two failures map to NoAccessToEngineeringModel.
                        session = new ControllerSession(connectionIdHandler.Purpose, application, connectionId, new UserIdentity(username, password), Logger, OnCertificateValidating);

                        if (!session.Connected)
                        {
                            return new OpcUaResult(session.Error);
                        }

                        if (!session.HasEngineeringInterfaceModel())
                        {
                            return new OpcUaResult("NoAccessToEngineeringModel", ErrorGroup.AccessError);
                        }

                        if (!session.BrowseEngineeringInterfaceModel())
                        {
                            return new OpcUaResult("NoAccessToEngineeringModel", ErrorGroup.AccessError);
                        }

                        session.ConnectionLost += ControllerSessionOnConnectionLost;
                        session.SignalConnectionLost += ControllerSessionSignalConnectionLost;

                        // Device ids get DefaultMonitor_<key> and gateway ids
                        // DefaultMonitor_<key>_eCat, the names GetClientSubscription and
                        // CloseSession search for.
                        var subscriptionName = $"DefaultMonitor_{ConnectionIdHandler.GetSessionIp(connectionId)}";
                        if (connectionIdHandler.IsGatewayConnection)
                        {
                            subscriptionName = subscriptionName + "_eCat";
                        }

                        var subscription = new ClientSubscription(session.Session, subscriptionName)
                        {
                            PublishingInterval = 200
                        };

                        subscription.EventsReceived += SubscriptionOnEventsReceived;
                        subscription.DataChangesReceived += Subscription_DataChangesReceived;
                    }
                }

                // Uses the same state rule as the scan: 2 continues, 3 calls Connect on the Pm1
                // root (the Etc1 root for gateways), and any other value returns Unknown as busy.
                // A failed state read counts as 0, so it is also treated as busy.
                if (!connectionIdHandler.IsGatewayConnection)
                {
                    var method = ReadNode(session.Session, session.Pm1DeviceState);
                    var state = 0;
                    if (method != null)
                    {
                        state = (int)method;
                    }

                    if (state != 2)
                    {
                        if (state == 3)
                        {
                            try
                            {
                                Logger?.InfoFormat("Calling method: Connect");
                                session.Session.Call(session.Pm1Root, session.Pm1MethodConnect, null, out var outputs);
                            }
                            catch (Exception exception)
                            {
                                var svcEx = exception as ServiceResultException ?? exception.InnerException as ServiceResultException;
                                Logger?.InfoFormat("Method called - Exception: " + exception.Message);
                                return new OpcUaResult("Unknown", ErrorGroup.ApplicationSpecific, svcEx?.Result?.Code);
                            }
                        }
                        else
                        {
                            Logger?.InfoFormat("Device ParameterManager 'Busy'");
                            return new OpcUaResult("Unknown", ErrorGroup.ApplicationSpecific);
                        }
                    }
                }
                else
                {
                    var method = ReadNode(session.Session, session.Etc1DeviceState);
                    var state = 0;
                    if (method != null)
                    {
                        state = (int)method;
                    }

                    if (state != 2)
                    {
                        if (state == 3)
                        {
                            try
                            {
                                Logger?.InfoFormat("Calling method: ETC1 - Connect");
                                session.Session.Call(session.Etc1Root, session.Etc1MethodConnect, null, out var outputs);
                            }
                            catch (Exception exception)
                            {
                                var svcEx = exception as ServiceResultException ?? exception.InnerException as ServiceResultException;
                                Logger?.InfoFormat("Method called - Exception: " + exception.Message);
                                return new OpcUaResult("Unknown", ErrorGroup.ApplicationSpecific, svcEx?.Result?.Code);
                            }
                        }
                        else
                        {
                            Logger?.InfoFormat("Device Ethercat 1 'Busy'");
                            return new OpcUaResult("Unknown", ErrorGroup.ApplicationSpecific);
                        }
                    }
                }

                // The session is stored only after the state step succeeded. An early return
                // leaves a new session unstored, so the finally block disconnects it; a reused
                // session is already present and is not disconnected here.
                lock (sessionManagement)
                {
                    if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
                    {
                        sessionManagement.Add(ConnectionIdHandler.GetSessionIp(connectionId), session);
                    }
                }

                return new OpcUaResult();
            }
            finally
            {
                // There is no catch in this method, so exceptions reach the caller after this
                // cleanup runs.
                if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
                {
                    session?.Session?.Disconnect(true);
                    session?.Session?.Dispose();

                    if (session != null)
                    {
                        session.ConnectionLost -= ControllerSessionOnConnectionLost;
                        session.SignalConnectionLost -= ControllerSessionSignalConnectionLost;
                    }
                }
            }
        }

        /// <summary>
        /// Handles a ControllerSession's ConnectionLost. First every monitored item of every
        /// subscription is reported as BadNoCommunication. Then the device key and each ECAT
        /// address are dropped from the node, monitored-item and link maps and reset on the
        /// session. The server handles of the dropped items are collected per key and passed to
        /// ConnectionLost together with the list of lost keys.
        /// </summary>
        private void ControllerSessionOnConnectionLost(object sender, EventArgs e)
        {
            var deviceNodeStopped = false;
            var ECATNodeStopped = false;

            if (sender is ControllerSession session)
            {
                //// Notify HMIIM if service sets bad on monitor items
                foreach (var subscription in session.Session.Subscriptions)
                {
                    foreach (var subscriptionMonitoredItem in subscription.MonitoredItems)
                    {
                        // The error flag true marks the event as a status rather than a value.
                        MonitorItemChanged?.Invoke(this, new MonitoringEvent(subscriptionMonitoredItem.ClientHandle, StatusCodes.BadNoCommunication, true));
                    }
                }

                var connectionLosts = new List<string>();

                var subscribedServerHandlesByIp = new Dictionary<string, IList<uint>>();

                if (session.DeviceInit)
                {
                    connectionLosts.Add(session.SessionIp);
                    subscribedServerHandlesByIp.Add(session.SessionIp, new List<uint>());

                    lock (NodeConnectionManagement)
                    {
                        NodeConnectionManagement.Remove(session.SessionIp);
                    }

                    lock (MonitoredItemSessionManagement)
                    {
                        // Handles are collected before the entry is removed, so subscribers learn
                        // which server handles became invalid. A key with no items still appears,
                        // with an empty list.
                        if (MonitoredItemSessionManagement.ContainsKey(session.SessionIp) && MonitoredItemSessionManagement[session.SessionIp].Any())
                        {
                            deviceNodeStopped = true;

                            foreach (var kvp in MonitoredItemSessionManagement[session.SessionIp])
                            {
                                subscribedServerHandlesByIp[session.SessionIp].Add(kvp.Key);
                            }
                        }

                        MonitoredItemSessionManagement.Remove(session.SessionIp);
                    }

                    lock (SubscriptionMonitoredNodesManagement)
                    {
                        SubscriptionMonitoredNodesManagement.Remove(session.SessionIp);
                    }

                    // Reset clears the device purpose on the session after its bookkeeping has
                    // been removed.
                    session.Reset(SessionPurpose.Device, session.SessionIp);
                }

                if (session.EcatInit)
                {
                    // Each address in EcatAddresses is treated as a separate connection id, with
                    // its own entry in connectionLosts and its own handle list.
                    foreach (var etcAddress in session.EcatAddresses)
                    {
                        connectionLosts.Add(etcAddress);
                        subscribedServerHandlesByIp.Add(etcAddress, new List<uint>());

                        lock (NodeConnectionManagement)
                        {
                            NodeConnectionManagement.Remove(etcAddress);
                        }

                        lock (MonitoredItemSessionManagement)
                        {
                            if (MonitoredItemSessionManagement.ContainsKey(etcAddress) && MonitoredItemSessionManagement[etcAddress].Any())
                            {
                                ECATNodeStopped = true;

                                foreach (var kvp in MonitoredItemSessionManagement[etcAddress])
                                {
                                    subscribedServerHandlesByIp[etcAddress].Add(kvp.Key);
                                }
                            }

                            MonitoredItemSessionManagement.Remove(etcAddress);
                        }

                        lock (SubscriptionMonitoredNodesManagement)
                        {
                            SubscriptionMonitoredNodesManagement.Remove(etcAddress);
                        }

                        session.Reset(SessionPurpose.Ecat, etcAddress);
                    }
                }

                Logger?.InfoFormat($"Start connection lost handler: {deviceNodeStopped || ECATNodeStopped}");

                // Raised once with all lost keys. Nothing is removed from sessionManagement, so
                // the ControllerSession object stays registered under its key.
                ConnectionLost?.Invoke(connectionLosts, subscribedServerHandlesByIp);
            }
        }

        /// <summary>
        /// Signal-only loss notification: it reports every monitored item as BadNoCommunication but
        /// leaves all maps and session purposes in place.
        /// </summary>
        private void ControllerSessionSignalConnectionLost(object sender, EventArgs e)
        {
            if (sender is ControllerSession session)
            {
                //// Notify HMIIM if service sets bad on monitor items
                foreach (var subscription in session.Session.Subscriptions)
                {
                    foreach (var subscriptionMonitoredItem in subscription.MonitoredItems)
                    {
                        MonitorItemChanged?.Invoke(this, new MonitoringEvent(subscriptionMonitoredItem.ClientHandle, StatusCodes.BadNoCommunication, true));
                    }
                }
            }
        }

        /// <summary>
        /// Walks the binary type system four levels deep to collect data types that have encodings.
        /// Layer 0 follows HasComponent from the type system to its dictionaries, and layer 1
        /// follows HasComponent to their descriptions. Layer 2 follows inverse HasDescription to
        /// the encoding nodes, and layer 3 follows inverse HasEncoding to the data types. A layer
        /// above 3 throws ArgumentOutOfRangeException.
        /// </summary>
        private void FindEncodedTypeIds(ClientSession session, NodeId root, ref Dictionary<QualifiedName, NodeId> dynamicTypes, int layer = 0)
        {
            if (dynamicTypes == null)
            {
                return;
            }

            BrowseDirection direction;
            NodeId nodeId;
            switch (layer)
            {
                case 0:
                    direction = BrowseDirection.Forward;
                    nodeId = ReferenceTypeIds.HasComponent;
                    break;
                case 1:
                    direction = BrowseDirection.Forward;
                    nodeId = ReferenceTypeIds.HasComponent;
                    break;
                case 2:
                    direction = BrowseDirection.Inverse;
                    nodeId = ReferenceTypeIds.HasDescription;
                    break;
                case 3:
                    direction = BrowseDirection.Inverse;
                    nodeId = ReferenceTypeIds.HasEncoding;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // NodeClassMask 0 means no node-class filter in OPC UA browsing, so targets of every
            // class are returned.
            var references = session.Browse(root, new BrowseDescriptionEx
            {
                ReferenceTypeId = nodeId,
                BrowseDirection = direction,
                NodeClassMask = 0
            });

            // A NamespaceTable built from the session's URIs converts each ExpandedNodeId result
            // into a local NodeId.
            var namespaces = new NamespaceTable();
            namespaces.Update(session.NamespaceUris);

            foreach (var reference in references)
            {
                var nodeId1 = ExpandedNodeId.ToNodeId(reference.NodeId, namespaces);
                // Layers below 3 recurse into each target with the next layer. At layer 3 the
                // target data type is recorded under its browse name.
                if (layer < 3)
                {
                    FindEncodedTypeIds(session, nodeId1, ref dynamicTypes, layer + 1);
                }
                else if (!dynamicTypes.ContainsKey(reference.BrowseName.Name))
                {
                    dynamicTypes.Add(reference.BrowseName, nodeId1);
                }
            }
        }

        /// <summary>
        /// Runs on its own thread, started when MonitorHandlerActive becomes true. It holds the
        /// queue lock for the whole drain, so data changes that arrive meanwhile with the flag
        /// false wait for the lock, while those arriving with it true skip the queue. Events are
        /// raised in arrival order. If no handler is attached when an event is dequeued, that event
        /// is dropped and draining stops.
        /// </summary>
        private void DelayedDataChangeEvents()
        {
            lock (MonitoringDelayQueue)
            {
                if (MonitoringDelayQueue.Count > 0)
                {
                    // Read the empty queue after MonitorHandlerActive is set to true
                    Thread.Sleep(50);

                    while (MonitoringDelayQueue.Count > 0)
                    {
                        var monRes = MonitoringDelayQueue.Dequeue();
                        Logger?.InfoFormat($"MonitoringDelayQueue - Dequeue: {monRes.ServerHandle}");
                        if (MonitorItemChanged == null)
                        {
                            return;
                        }

                        // Locking on the delegate instance serialises handler calls with the
                        // direct path in Subscription_DataChangesReceived. Both use the same
                        // object only while the subscriber list is unchanged, because delegates
                        // are immutable and subscribing creates a new instance.
                        lock (MonitorItemChanged)
                        {
                            MonitorItemChanged(this, monRes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While 'MonitorHandlerActive' is false, all incomming monitoring events will be placed in the 'MonitoringDelayQueue'
        /// After calling 'MonitorHandlerActive = true' the monitoring delay is finished and all incomming events will be invoked directly
        /// In case that some monitoring events exists in the queue. Will be pulled off async / background
        /// </summary>
        public bool MonitorHandlerActive
        {
            get => monitorHandlerActive;

            set
            {
                // The flag is written before the queue check, so notifications arriving from now
                // on are delivered directly.
                monitorHandlerActive = value;

                // Setting true starts a new thread on each call that finds the queue non-empty;
                // setting false only redirects later notifications into the queue.
                if (value)
                {
                    lock (MonitoringDelayQueue)
                    {
                        if (MonitoringDelayQueue.Count > 0)
                        {
                            var thread = new Thread(DelayedDataChangeEvents);
                            thread.Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Toolkit callback for the default subscriptions. Each notification becomes a
        /// MonitoringEvent keyed by the item's ClientHandle. An item error becomes an error event;
        /// otherwise the item's LastValue is used. The direct path also turns a bad LastValue
        /// status into an error event, while the queued path enqueues LastValue.Value whenever the
        /// item has no error.
        /// </summary>
        private void Subscription_DataChangesReceived(object sender, DataChangesNotificationEventArgs e)
        {
            foreach (var subscriptionMonitoredItem in e.DataChangeNotifications)
            {
                Logger?.InfoFormat($"Subscription_DataChangesReceived: {subscriptionMonitoredItem.MonitoredItem.ClientHandle} - {subscriptionMonitoredItem.MonitoredItem.DisplayName}");

                if (!MonitorHandlerActive)
                {
                    lock (MonitoringDelayQueue)
                    {
                        if (StatusCode.IsNotGood(subscriptionMonitoredItem.MonitoredItem.Error))
                        {
                            MonitoringDelayQueue.Enqueue(new MonitoringEvent(subscriptionMonitoredItem.MonitoredItem.ClientHandle, subscriptionMonitoredItem.MonitoredItem.Error.Code, true));
                            Logger?.InfoFormat($"MonitoringDelayQueue - Enqueue: {subscriptionMonitoredItem.MonitoredItem.ClientHandle}");
                        }
                        else
                        {
                            MonitoringDelayQueue.Enqueue(new MonitoringEvent(subscriptionMonitoredItem.MonitoredItem.ClientHandle, subscriptionMonitoredItem.MonitoredItem.LastValue.Value, false));
                            Logger?.InfoFormat($"MonitoringDelayQueue - Enqueue: {subscriptionMonitoredItem.MonitoredItem.ClientHandle}");
                        }
                    }
                }
                else
                {
                    if (MonitorItemChanged != null)
                    {
                        lock (MonitorItemChanged)
                        {
                            if (StatusCode.IsNotGood(subscriptionMonitoredItem.MonitoredItem.Error))
                            {
                                MonitorItemChanged.Invoke(this, new MonitoringEvent(subscriptionMonitoredItem.MonitoredItem.ClientHandle, subscriptionMonitoredItem.MonitoredItem.Error.Code, true));
                            }
                            else
                            {
                                // The value status is checked only after the item error, so a
                                // monitored-item error takes precedence over a bad value.
                                if (StatusCode.IsNotGood(subscriptionMonitoredItem.MonitoredItem.LastValue.StatusCode))
                                {
                                    MonitorItemChanged.Invoke(
                                        this,
                                        new MonitoringEvent(
                                            subscriptionMonitoredItem.MonitoredItem.ClientHandle, subscriptionMonitoredItem.MonitoredItem.LastValue.StatusCode.Code,
                                            true));
                                }
                                else
                                {
                                    Logger?.InfoFormat(
                                        $"Subscription_DataChangesReceived - Value / LastValue: {subscriptionMonitoredItem.Value} {subscriptionMonitoredItem.MonitoredItem.LastValue.Value}");
                                    MonitorItemChanged.Invoke(this, new MonitoringEvent(subscriptionMonitoredItem.MonitoredItem.ClientHandle, subscriptionMonitoredItem.MonitoredItem.LastValue.Value, false));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event notifications are only logged; no MonitoringEvent is raised for them.
        /// </summary>
        private void SubscriptionOnEventsReceived(object sender, EventsNotificationEventArgs e)
        {
            foreach (var eventFieldList in e.EventNotifications)
            {
                Logger?.InfoFormat($"SubscriptionOnEventsReceived: {eventFieldList.MonitoredItem.ClientHandle}");
            }
        }

        /// <summary>
        /// Ends the device (Pm1) or ECT1 gateway (Etc1) use of a session. Depending on the device
        /// state, it clears this connection's nodes and monitoring, deletes all Pari nodes and
        /// calls Disconnect on the device object. It then disconnects the whole OPC UA session once
        /// neither DeviceInit nor EcatInit remains. Returns false for an unknown session key, a
        /// busy device or a failed method call.
        /// </summary>
        public bool CloseSession(string connectionId)
        {
            Logger?.InfoFormat("CloseSession: " + connectionId);

            ControllerSession session;

            lock (sessionManagement)
            {
                if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
                {
                    return false;
                }

                session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)];
            }

            var connectionIdHandler = new ConnectionIdHandler(connectionId);

            var rootNode = session.Pm1Root;
            var stateNode = session.Pm1DeviceState;
            var methodNode = session.Pm1MethodDisconnect;
            var methodNodeParDelete = session.Pm1ParameterRoot;
            var methodNodeMethodDeleteAllParameters = session.Pm1ParameterMethodDeleteAllPariNodes;
            // Only gateway ids whose FieldBusApapter is ECT1 switch to the Etc1 nodes. Other
            // gateway ids keep the Pm1 nodes but still take the gateway branch below.
            if (connectionIdHandler.IsGatewayConnection && connectionIdHandler.FieldBusApapter == FiledBusApapter.ECT1)
            {
                rootNode = session.Etc1Root;
                stateNode = session.Etc1DeviceState;
                methodNode = session.Etc1MethodDisconnect;
                methodNodeParDelete = session.Etc1ParameterRoot;
                methodNodeMethodDeleteAllParameters = session.Etc1ParameterMethodDeleteAllPariNodes;
            }

            var deviceNodeState = 0;

            try
            {
                var method = ReadNode(session.Session, stateNode);

                if (method != null)
                {
                    deviceNodeState = (int)method;
                }
            }
            catch (Exception)
            {
                // A thrown read counts as state 3, which skips all server calls and goes straight
                // to the session-level disconnect check. A non-Good read without an exception
                // yields 0 instead.
                deviceNodeState = 3;
            }

            // States 0 and 2 run the teardown, 3 skips it, and any other value returns false with
            // nothing changed.
            switch (deviceNodeState)
            {
                case 0:
                case 2:
                    try
                    {
                        IList<object> outputs;
                        if (!connectionIdHandler.IsGatewayConnection)
                        {
                            // Reset runs before the method calls; the final DeviceInit/EcatInit
                            // check reads the session after it.
                            session.Reset(connectionIdHandler.Purpose, connectionId);

                            lock (NodeConnectionManagement)
                            {
                                // NodeConnectionManagement and MonitoredItemSessionManagement are
                                // keyed by the full connection id, unlike sessionManagement, which
                                // uses the session key.
                                if (NodeConnectionManagement.ContainsKey(connectionId))
                                {
                                    NodeConnectionManagement.Remove(connectionId);
                                }
                            }

                            lock (MonitoredItemSessionManagement)
                            {
                                if (MonitoredItemSessionManagement.ContainsKey(connectionId))
                                {
                                    MonitoredItemSessionManagement.Remove(connectionId);
                                }

                                ClientSubscription defaultSubscription = null;
                                // Searches for the default subscription by the display name
                                // CreateSession gave it, and deletes it when found.
                                foreach (var subscription in session.Session.Subscriptions)
                                {
                                    if (subscription.DisplayName != null && string.CompareOrdinal(subscription.DisplayName, $"DefaultMonitor_{ConnectionIdHandler.GetSessionIp(connectionId)}") == 0)
                                    {
                                        defaultSubscription = subscription;
                                        break;
                                    }
                                }

                                defaultSubscription?.Delete();
                            }

                            // DeleteAllPariNodes on the parameter root runs before Disconnect on
                            // the device root. If either call throws, the catch returns false and
                            // the session is kept.
                            session.Session.Call(methodNodeParDelete, methodNodeMethodDeleteAllParameters, null, out outputs);
                            session.Session.Call(rootNode, methodNode, null, out outputs);

                            Logger?.InfoFormat("Calling method: Disconnect");
                        }
                        else
                        {
                            session.Reset(connectionIdHandler.Purpose, connectionId);

                            lock (NodeConnectionManagement)
                            {
                                if (NodeConnectionManagement.ContainsKey(connectionId))
                                {
                                    NodeConnectionManagement.Remove(connectionId);
                                }
                            }

                            // If the session still reports EcatInit, the connection's monitored
                            // items are removed through RemoveNodesAndUnsubscribe, which also
                            // deletes their nodes; no Disconnect method is called on that path.
                            // The keys are copied with ToArray because that method removes entries
                            // from the same dictionary. C# locks are re-entrant, so its nested
                            // lock on MonitoredItemSessionManagement does not block this thread.
                            if (session.EcatInit)
                            {
                                lock (MonitoredItemSessionManagement)
                                {
                                    if (MonitoredItemSessionManagement.ContainsKey(connectionId))
                                    {
                                        RemoveNodesAndUnsubscribe(connectionId, MonitoredItemSessionManagement[connectionId].Keys.ToArray());
                                    }
                                }
                            }
                            else
                            {
                                lock (MonitoredItemSessionManagement)
                                {
                                    if (MonitoredItemSessionManagement.ContainsKey(connectionId))
                                    {
                                        MonitoredItemSessionManagement.Remove(connectionId);
                                    }

                                    ClientSubscription defaultSubscription = null;
                                    foreach (var subscription in session.Session.Subscriptions)
                                    {
                                        if (subscription.DisplayName != null && string.CompareOrdinal(subscription.DisplayName, $"DefaultMonitor_{ConnectionIdHandler.GetSessionIp(connectionId)}_eCat") == 0)
                                        {
                                            defaultSubscription = subscription;
                                            break;
                                        }
                                    }

                                    defaultSubscription?.Delete();
                                }

                                session.Session.Call(methodNodeParDelete, methodNodeMethodDeleteAllParameters, null, out outputs);
                                session.Session.Call(rootNode, methodNode, null, out outputs);

                                Logger?.InfoFormat("Calling method: Disconnect - ECAT");
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger?.InfoFormat("Method called - Exception: " + exception.Message);
                        return false;
                    }

                    break;

                case 3:
                    break;

                default:
                    //// Not able to get deleted if busy
                    return false;
            }

            Logger?.InfoFormat($"Close session - before Disconnect {session.DeviceInit} - {session.EcatInit}");
            // The OPC UA session is closed only when no purpose remains. Detaching the handlers
            // and removing the entry make later calls for this key find no session.
            if (!session.DeviceInit && !session.EcatInit)
            {
                Logger?.InfoFormat("Close session - Disconnect");
                session.Session.Disconnect(true);
                session.Session.Dispose();
                session.ConnectionLost -= ControllerSessionOnConnectionLost;
                session.SignalConnectionLost -= ControllerSessionSignalConnectionLost;

                sessionManagement.Remove(ConnectionIdHandler.GetSessionIp(connectionId));
            }

            return true;
        }

        /// <summary>
        /// Raised by ControllerSessionOnConnectionLost with the lost keys and, per key, the server
        /// handles that became invalid.
        /// </summary>
        public event ConnectionLostEventHandler ConnectionLost;

        /// <summary>
        /// Reads a node's Value attribute once. Any status code other than Good itself returns
        /// null, which callers treat as state 0.
        /// </summary>
        private object ReadNode(ClientSession session, NodeId nodeId)
        {
            var readValueId = new ReadValueId
            {
                NodeId = nodeId,
                AttributeId = Attributes.Value
            };

            var result = session.Read(readValueId);

            if (result.StatusCode != StatusCodes.Good)
            {
                return null;
            }

            return result.Value;
        }

        /// <summary>
        /// Makes sure a server-side Pari node exists for each parameter and reports one
        /// AddPariResult per parameter. Cached parameters are answered with Existed true; new ones
        /// go to the AddPariNodes method in chunks of up to 32 and are cached on success. Within a
        /// chunk, results list cached entries first, then each requested name followed by its
        /// duplicates. The device address is 0 for device ids and UnderlayingdeviceAddress for
        /// gateway ids.
        /// </summary>
        private IList<AddPariResult> AddNodes(string connectionId, IList<ParameterInformation> parameters)
        {
            var result = new List<AddPariResult>();

            // Without a session every parameter is reported as an error with no node.
            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                foreach (var parameter in parameters)
                {
                    result.Add(new AddPariResult(parameter) { Error = true, ClientHandle = parameter.ClientHandle, Node = null, Existed = true });
                }

                return result;
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)];
            var rootNode = session.Pm1ParameterRoot;
            var methodNode = session.Pm1ParameterMethodAddPariNodes;
            var deviceAddress = 0u;

            var connectionIdHandler = new ConnectionIdHandler(connectionId);

            // Gateway ids always send UnderlayingdeviceAddress; only ECT1 adapters also switch to
            // the Etc1 parameter root and method.
            if (connectionIdHandler.IsGatewayConnection)
            {
                deviceAddress = connectionIdHandler.UnderlayingdeviceAddress;
                if (connectionIdHandler.FieldBusApapter == FiledBusApapter.ECT1)
                {
                    rootNode = session.Etc1ParameterRoot;
                    methodNode = session.Etc1ParameterMethodAddPariNodes;
                }
            }

            Logger?.InfoFormat("AddNodes - Session: '" + session.Session.SessionName + "' - Connection: '" + connectionId + "'");

            // The whole chunk loop runs under this lock, server calls included, so concurrent
            // AddNodes and DeleteNodes calls for any connection wait for each other.
            // SubscriptionMonitoredNodesManagement is modified here under this lock rather than
            // its own.
            lock (NodeConnectionManagement)
            {
                if (!NodeConnectionManagement.ContainsKey(connectionId))
                {
                    NodeConnectionManagement.Add(connectionId, new Dictionary<string, NodeId>());
                }

                var connectionNodesDictionary = NodeConnectionManagement[connectionId];

                if (!SubscriptionMonitoredNodesManagement.ContainsKey(connectionId))
                {
                    SubscriptionMonitoredNodesManagement.Add(connectionId, new Dictionary<NodeId, IList<ClientMonitoredItem>>());
                }

                var subscriptionToNodes = SubscriptionMonitoredNodesManagement[connectionId];

                //// The parameters are passed to the server in chunks of at most 32 entries
                var parameterChunks = new List<IList<ParameterInformation>>();
                // An empty list returns an empty result after the per-connection maps have been
                // created.
                if (parameters.Count <= 0)
                {
                    return result;
                }

                // Chunking example: 70 parameters give fullChunks 2 and remainder 6, so chunks of
                // 32, 32 and 6. Twenty parameters give one chunk holding the original list, and 64
                // give two chunks with no remainder.
                var fullChunks = parameters.Count / 32;
                var remainder = parameters.Count % 32;
                if (fullChunks == 0)
                {
                    parameterChunks.Add(parameters);
                }
                else
                {
                    for (var chunk = 0; chunk < fullChunks; chunk++)
                    {
                        parameterChunks.Add(parameters.Skip(chunk * 32).Take(32).ToList());
                    }

                    if (remainder > 0)
                    {
                        parameterChunks.Add(parameters.Skip(fullChunks * 32).Take(remainder).ToList());
                    }
                }

                foreach (var parameterChunk in parameterChunks)
                {
                    var monitoredNodesNameList = new List<string>();
                    var nodeDict = new Dictionary<string, ParameterInformation>();
                    var nametoNodeCount = new Dictionary<string, int>();
                    var clistrLstIndex = new List<uint>();
                    var clistrLstSubIndex = new List<uint>();
                    var clistrLstDataType = new List<uint>();
                    var clistrLstDevice = new List<uint>();

                    foreach (var monitoredParameter in parameterChunk)
                    {
                        // The name links a parameter to its node: Index 1000, SubIndex 2 and
                        // DataType 7 give 1000_2_d7, the same key DeleteNodes rebuilds from a node
                        // identifier. ClientHandle is not part of it, so parameters that differ
                        // only in handle share one node.
                        var nodeName = $"{monitoredParameter.Index}_{monitoredParameter.SubIndex}_d{monitoredParameter.DataType}";

                        Logger?.InfoFormat("AddNodes: Parameter " + nodeName);
                        // A name cached by an earlier call is answered at once with Existed true
                        // and is not sent to the server.
                        if (connectionNodesDictionary.ContainsKey(nodeName))
                        {
                            Logger?.InfoFormat($"AddNodes: Parameter already added {nodeName} - {connectionNodesDictionary[nodeName]}");
                            var n = new AddPariResult(monitoredParameter) { Node = connectionNodesDictionary[nodeName], Error = false, ClientHandle = monitoredParameter.ClientHandle, Existed = true };
                            result.Add(n);
                        }
                        else if (monitoredNodesNameList.Contains(nodeName))
                        {
                            // A repeat of a name already requested in this chunk is not sent
                            // again, only counted. After the call it receives a copy of the first
                            // occurrence's result with Existed true, carrying that first
                            // parameter's ClientHandle.
                            if (nametoNodeCount.ContainsKey(nodeName))
                            {
                                nametoNodeCount[nodeName]++;
                            }
                            else
                            {
                                nametoNodeCount.Add(nodeName, 1);
                            }
                        }
                        else
                        {
                            // The four arrays share indexes: position k describes the k-th new
                            // name in monitoredNodesNameList, and returned nodes are matched back
                            // by that position.
                            monitoredNodesNameList.Add(nodeName);
                            nodeDict.Add(nodeName, monitoredParameter);
                            clistrLstDevice.Add(deviceAddress);
                            clistrLstIndex.Add((uint)monitoredParameter.Index);
                            clistrLstSubIndex.Add((uint)monitoredParameter.SubIndex);
                            clistrLstDataType.Add((uint)monitoredParameter.DataType);
                        }
                    }

                    // The argument order is device addresses, indexes, subindexes and data types,
                    // each a uint array of equal length. A chunk whose names are all cached still
                    // calls the method, with empty arrays.
                    var inputArguments = new List<object>
                    {
                        clistrLstDevice.ToArray(),
                        clistrLstIndex.ToArray(),
                        clistrLstSubIndex.ToArray(),
                        clistrLstDataType.ToArray()
                    };

                    try
                    {
                        Logger?.InfoFormat($"Calling 'AddPariNodes' method for: #{monitoredNodesNameList.Count}");
                        var status = session.Session.Call(rootNode, methodNode, inputArguments, out var outputs);
                        if (StatusCode.IsGood(status.Code))
                        {
                            //// Examine the results. Output argument is returning the pari nodes.
                            if (outputs == null || !outputs.Any())
                            {
                                // A Good status without output arguments marks every new name in
                                // the chunk, and its duplicates, as failed. The method then
                                // returns without sending later chunks.
                                Logger?.InfoFormat($"Calling 'AddPariNode' method failed:  {status.Code}");

                                foreach (var nameItem in monitoredNodesNameList)
                                {
                                    if (nodeDict.ContainsKey(nameItem))
                                    {
                                        var nodeInfo = nodeDict[nameItem];
                                        result.Add(new AddPariResult(nodeInfo) { Node = null, Error = true, ClientHandle = nodeInfo.ClientHandle, Existed = false });

                                        if (nametoNodeCount.ContainsKey(nameItem))
                                        {
                                            for (var i = 0; i < nametoNodeCount[nameItem]; i++)
                                            {
                                                result.Add(new AddPariResult(nodeInfo) { Node = null, Error = true, ClientHandle = nodeInfo.ClientHandle, Existed = true });
                                            }
                                        }
                                    }
                                }

                                return result;
                            }

                            // The first output must be a NodeId array. Any other type ends
                            // AddNodes with the results gathered so far, so this chunk's new names
                            // get no entries.
                            var returnNodes = outputs[0] as NodeId[];

                            if (returnNodes == null)
                            {
                                return result;
                            }

                            var indexMark = 0;

                            //// Usually the same returned nodes will be added to the outputs
                            foreach (var node in returnNodes)
                            {
                                // Matching is by position: node k belongs to the k-th requested
                                // name. More nodes than names would push the index past the list
                                // and throw.
                                var name = monitoredNodesNameList[indexMark];
                                indexMark++;

                                var nodeInfo = nodeDict[name];

                                // A null NodeId fails only its own name and that name's
                                // duplicates; the rest of the chunk continues.
                                if (node == null || node.IsNullNodeId)
                                {
                                    Logger?.InfoFormat($"Calling 'AddPariNode' method failed:  {status.Code}");
                                    result.Add(new AddPariResult(nodeInfo) { Node = null, Error = true, ClientHandle = nodeInfo.ClientHandle, Existed = false });

                                    if (nametoNodeCount.ContainsKey(name))
                                    {
                                        for (var i = 0; i < nametoNodeCount[name]; i++)
                                        {
                                            result.Add(new AddPariResult(nodeInfo) { Node = null, Error = true, ClientHandle = nodeInfo.ClientHandle, Existed = true });
                                        }
                                    }
                                }
                                else
                                {
                                    // The node is cached under its name so later AddNodes calls
                                    // reuse it, and it gets an empty monitored-item list that
                                    // AddNodesAndSubscribe appends to.
                                    connectionNodesDictionary.Add(name, node);

                                    if (!subscriptionToNodes.ContainsKey(node))
                                    {
                                        subscriptionToNodes.Add(node, new List<ClientMonitoredItem>());
                                    }

                                    Logger?.InfoFormat($"Added node {node.Identifier}");
                                    var i = new AddPariResult(nodeInfo) { Node = node, Error = false, ClientHandle = nodeInfo.ClientHandle, Existed = false };
                                    result.Add(i);

                                    if (nametoNodeCount.ContainsKey(name))
                                    {
                                        for (var i1 = 0; i1 < nametoNodeCount[name]; i1++)
                                        {
                                            result.Add(new AddPariResult(nodeInfo) { Node = node, Error = false, ClientHandle = nodeInfo.ClientHandle, Existed = true });
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A bad method status fails every new name of the chunk and stops
                            // there; earlier chunks keep their successful entries.
                            Logger?.InfoFormat($"Calling 'AddPariNode' method failed:  {status.Code}");

                            foreach (var nameItem in monitoredNodesNameList)
                            {
                                if (nodeDict.ContainsKey(nameItem))
                                {
                                    var nodeInfo = nodeDict[nameItem];
                                    result.Add(new AddPariResult(nodeInfo) { Node = null, Error = true, ClientHandle = nodeInfo.ClientHandle, Existed = false });

                                    if (nametoNodeCount.ContainsKey(nameItem))
                                    {
                                        for (var i = 0; i < nametoNodeCount[nameItem]; i++)
                                        {
                                            result.Add(new AddPariResult(nodeInfo) { Node = null, Error = true, ClientHandle = nodeInfo.ClientHandle, Existed = true });
                                        }
                                    }
                                }
                            }

                            return result;
                        }
                    }
                    catch (Exception exception)
                    {
                        // An exception from the call is handled like a bad status. Cached entries
                        // added before the call stay in the result.
                        Logger?.InfoFormat("Method called - Exception: " + exception.Message);
                        foreach (var nameItem in monitoredNodesNameList)
                        {
                            if (nodeDict.ContainsKey(nameItem))
                            {
                                var nodeInfo = nodeDict[nameItem];
                                result.Add(new AddPariResult(nodeInfo) { Node = null, Error = true, ClientHandle = nodeInfo.ClientHandle, Existed = false });

                                if (nametoNodeCount.ContainsKey(nameItem))
                                {
                                    for (var i = 0; i < nametoNodeCount[nameItem]; i++)
                                    {
                                        result.Add(new AddPariResult(nodeInfo) { Node = null, Error = true, ClientHandle = nodeInfo.ClientHandle, Existed = true });
                                    }
                                }
                            }
                        }

                        return result;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes Pari nodes on the server. It rebuilds each node's index, subindex and data type
        /// from its identifier and calls the DeletePariNodes method in chunks of up to 32. Each
        /// node's name leaves NodeConnectionManagement before the call, whatever the outcome.
        /// Returns one bool per node in input order, all true or all false per chunk, or null when
        /// the session or the connection's node map is missing.
        /// </summary>
        private IList<bool> DeleteNodes(string connectionId, IList<NodeId> nodes)
        {
            var result = new List<bool>();

            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                return null;
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)];
            var rootNode = session.Pm1ParameterRoot;
            var methodNode = session.Pm1ParameterMethodDeletePariNodes;
            var deviceAddress = 0u;

            var connectionIdHandler = new ConnectionIdHandler(connectionId);

            // The address and method choice match AddNodes, so deletion reaches the same device
            // and parameter root that created the nodes.
            if (connectionIdHandler.IsGatewayConnection)
            {
                deviceAddress = connectionIdHandler.UnderlayingdeviceAddress;
                if (connectionIdHandler.FieldBusApapter == FiledBusApapter.ECT1)
                {
                    rootNode = session.Etc1ParameterRoot;
                    methodNode = session.Etc1ParameterMethodDeletePariNodes;
                }
            }

            //// The nodes are passed to the server in chunks of at most 32 entries
            var nodeChunks = new List<IList<NodeId>>();
            if (nodes.Count <= 0)
            {
                return result;
            }

            // Chunks are cut exactly as in AddNodes: 70 nodes give 32, 32 and 6.
            var fullChunks = nodes.Count / 32;
            var remainder = nodes.Count % 32;
            if (fullChunks == 0)
            {
                nodeChunks.Add(nodes);
            }
            else
            {
                for (var chunk = 0; chunk < fullChunks; chunk++)
                {
                    nodeChunks.Add(nodes.Skip(chunk * 32).Take(32).ToList());
                }

                if (remainder > 0)
                {
                    nodeChunks.Add(nodes.Skip(fullChunks * 32).Take(remainder).ToList());
                }
            }

            Logger?.InfoFormat("DeleteNodes - Session: " + session.Session.SessionName + " - connection: " + connectionId);

            foreach (var nodeChunk in nodeChunks)
            {
                var clistrLstDevice = new List<uint>();
                var clistrLstIndex = new List<uint>();
                var clistrLstSubIndex = new List<uint>();
                var clistrLstDataType = new List<uint>();
                var monitoredNodesNameList = new List<string>();

                lock (NodeConnectionManagement)
                {
                    // A connection without a node map yields null, and results of any earlier
                    // chunks are discarded.
                    if (!NodeConnectionManagement.ContainsKey(connectionId))
                    {
                        return null;
                    }

                    var connectionNodesDictionary = NodeConnectionManagement[connectionId];

                    foreach (var node in nodeChunk)
                    {
                        var parameterInfo = GetParameterInfoFromNode(node);

                        Logger?.InfoFormat($"Deleting nodes: {node} {parameterInfo}");

                        // The name is rebuilt so it matches the key AddNodes stored for the same
                        // parameter.
                        var nodeName = $"{parameterInfo.Index}_{parameterInfo.SubIndex}_d{parameterInfo.DataType}";

                        if (connectionNodesDictionary.ContainsKey(nodeName))
                        {
                            connectionNodesDictionary.Remove(nodeName);
                        }

                        monitoredNodesNameList.Add(nodeName);
                        clistrLstDevice.Add(deviceAddress);
                        clistrLstIndex.Add((uint)parameterInfo.Index);
                        clistrLstSubIndex.Add((uint)parameterInfo.SubIndex);
                        clistrLstDataType.Add((uint)parameterInfo.DataType);
                    }

                    var inputArguments = new List<object>
                    {
                        clistrLstDevice.ToArray(),
                        clistrLstIndex.ToArray(),
                        clistrLstSubIndex.ToArray(),
                        clistrLstDataType.ToArray()
                    };

                    try
                    {
                        Logger?.InfoFormat($"Calling 'DeletePariNode' method for: #{monitoredNodesNameList.Count}");

                        var status = session.Session.Call(rootNode, methodNode, inputArguments, out var outputs);
                        if (StatusCode.IsGood(status.Code))
                        {
                            // Success is reported for every node of the chunk; the method's
                            // outputs are not examined per node.
                            for (var i = 0; i < monitoredNodesNameList.Count; i++)
                            {
                                result.Add(true);
                            }

                            Logger?.InfoFormat($"Succeeded deleting nodes: #{monitoredNodesNameList.Count} - {status.Code}");
                        }
                        else
                        {
                            for (var i = 0; i < monitoredNodesNameList.Count; i++)
                            {
                                result.Add(false);
                            }

                            Logger?.InfoFormat($"Error deleting nodes: #{monitoredNodesNameList.Count} - {status.Code}");
                        }
                    }
                    catch (Exception exception)
                    {
                        Logger?.InfoFormat("Method called - Exception: " + exception.Message);
                        for (var i = 0; i < monitoredNodesNameList.Count; i++)
                        {
                            result.Add(false);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Parses a Pari node identifier. The text before "pari" must end in an integer after its
        /// last dot, and the text after it must split on 's' and 'd' into exactly three integers.
        /// An identifier ending in .3pari1000s2d7 gives Index 1000, SubIndex 2 and DataType 7; any
        /// mismatch returns null. The leading number is only checked, not stored.
        /// </summary>
        private ParameterInformation GetParameterInfoFromNode(NodeId node)
        {
            var parameterInfo = new ParameterInformation();
            var split = node.Identifier.ToString().Split(new[] { "pari" }, StringSplitOptions.None);
            if (split.Length > 1)
            {
                var indexPre = split[0].LastIndexOf('.');

                if (!int.TryParse(split[0].Substring(indexPre + 1), out var device))
                {
                    return null;
                }

                var split2 = split[1].Split(new[] { 's', 'd' }, StringSplitOptions.None);
                if (split2.Length != 3)
                {
                    return null;
                }

                if (!int.TryParse(split2[0], out var index))
                {
                    return null;
                }

                if (!int.TryParse(split2[1], out var subIndex))
                {
                    return null;
                }

                if (!int.TryParse(split2[2], out var dataType))
                {
                    return null;
                }

                parameterInfo.Index = index;
                parameterInfo.SubIndex = subIndex;
                parameterInfo.DataType = dataType;

                return parameterInfo;
            }

            return null;
        }

        /// <summary>
        /// Returns the Size of the file node named by path in the file-system root's namespace.
        /// Unlike the other file methods, it throws: KeyNotFoundException for an unknown session,
        /// and any toolkit exception after logging it.
        /// </summary>
        public ulong GetFileSize(string connectionId, string path)
        {
            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                throw new KeyNotFoundException("Session not found: " + connectionId);
            }

            ulong fileSize;
            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)];
            var clientSession = session.Session;

            Logger?.InfoFormat($"Get file size: Session: {clientSession.SessionName} - Connection: {connectionId} - File path: {path}");

            try
            {
                var nodeIdToEdit = new NodeId(path, session.FsRoot.NamespaceIndex);

                Logger?.InfoFormat("Browse FS root node");

                // Browses the file-system root before building the file helper, as ReadFile and
                // WriteFile also do; the browse result is discarded.
                clientSession.Browse(session.FsRoot);

                var fileStateHelper = new FileStateHelper(clientSession, nodeIdToEdit);

                fileSize = fileStateHelper.Size;

                Logger?.InfoFormat($"File size result: {fileSize}");
            }
            catch (Exception exception)
            {
                Logger?.ErrorFormat("Get file size error: " + exception.Message);
                throw;
            }

            return fileSize;
        }

        /// <summary>
        /// Reads a whole file through the OPC UA file object. It opens the file for reading, reads
        /// chunks no larger than MaxByteStringLength until Size bytes are copied, reports progress
        /// after each chunk and closes the file. Returns null on a missing session, any bad status,
        /// a short chunk or an exception. A zero-size file returns an empty array after open and
        /// close.
        /// </summary>
        public byte[] ReadFile(string connectionId, string path, IProgress<Engineering.Infrastructure.ProgressNotification.Percentage> progress)
        {
            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                return null;
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)];
            var clientSession = session.Session;
            // The session's MaxByteStringLength, cast to int, is the largest request sent per Read
            // call.
            var readChunkSize = (int)session.MaxByteStringLength;

            Logger?.InfoFormat($"Read File: Session: {clientSession.SessionName} | Connection: {connectionId} | File path: {path} | Readchunksize: {readChunkSize}");

            var readBuffer = new byte[0];
            try
            {
                var nodeIdToEdit = new NodeId(path, session.FsRoot.NamespaceIndex);

                Logger?.InfoFormat("Browse FS root node");
                clientSession.Browse(session.FsRoot);

                var fileStateHelper = new FileStateHelper(clientSession, nodeIdToEdit);

                //// Open file
                var resultWrite = fileStateHelper.Open(FileStateMode.Read);

                if (Opc.Ua.StatusCode.IsBad(resultWrite))
                {
                    Logger?.ErrorFormat($"'Open' file state status code is: {resultWrite}");
                    return null;
                }

                var streamLength = fileStateHelper.Size;

                var offset = 0ul;

                // ReadBuffer is getting resized to pass back a buffer, which is exactly the size of the given file
                Array.Resize(ref readBuffer, (int)streamLength);

                // With Size 10000 and chunk size 4096, the requests are 4096, 4096 and 1808 bytes,
                // and progress reports 40.96, 81.92 and 100 percent. Each chunk is copied at the
                // current offset, which then advances by the requested count.
                while (offset < streamLength)
                {
                    // The number of bytes to be requested (depending on size to be written)
                    var cReadByte = streamLength - offset > (ulong)readChunkSize ? readChunkSize : (int)(streamLength - offset);

                    // The read also returns how many bytes were read.
                    var resultRead = fileStateHelper.Read(cReadByte, out var readChunkBuffer);

                    if (Opc.Ua.StatusCode.IsBad(resultRead))
                    {
                        // The file is closed before returning, so the open handle on the server is
                        // released.
                        fileStateHelper.Close();

                        Logger?.ErrorFormat($"'Read' file state status code is: {resultRead}");
                        return null;
                    }

                    Logger?.InfoFormat($"cRead size: {cReadByte} | Buffer size: {readChunkBuffer.Length} | cTotalRead size: {offset}");

                    // To make sure the read bytes are corresponding to the requested amount of bytes.
                    if (readChunkBuffer.Length != cReadByte)
                    {
                        // A chunk shorter than requested aborts the read instead of retrying,
                        // after closing the file.
                        Logger?.ErrorFormat($"'Read' returned only {readChunkBuffer.Length} of {cReadByte} bytes.");
                        fileStateHelper.Close();
                        return null;
                    }

                    readChunkBuffer.CopyTo(readBuffer, (int)offset);
                    offset += (ulong)cReadByte;

                    // The percentage is offset times 100 divided by Size as a double; Size is
                    // non-zero inside the loop.
                    progress?.Report(new Engineering.Infrastructure.ProgressNotification.Percentage(offset * 100D / streamLength));

                    Logger?.InfoFormat($"Reading {offset} bytes of {streamLength} - {(offset * 100D / streamLength)}% complete ");
                }

                //// Close file
                var resultClose = fileStateHelper.Close();
                if (Opc.Ua.StatusCode.IsBad(resultClose))
                {
                    Logger?.ErrorFormat($"Unable to close the file state: {resultClose}");
                    return null;
                }
            }
            catch (Exception exception)
            {
                Logger?.ErrorFormat("Read file error: " + exception.Message);
                return null;
            }

            Logger?.InfoFormat($"Read file successful - size: {readBuffer.Length}");
            return readBuffer;
        }

        /// <summary>
        /// Writes content to a file node, creating the file first when browsing its path fails. The
        /// directory's CreateFile method is found by browse name and called with the file name and
        /// false; its first output becomes the target node. The file is then opened with Write and
        /// Erase, written in chunks, closed, and true is returned. Empty content, a non-writable
        /// file, a missing node, a bad status or an exception returns false.
        /// </summary>
        public bool WriteFile(string connectionId, string path, byte[] content, IProgress<Engineering.Infrastructure.ProgressNotification.Percentage> progress)
        {
            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                return false;
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)];
            var clientSession = session.Session;
            var writeChunkSize = (int)session.MaxByteStringLength;

            // Splits off the directory with forward slashes and the bare file name: for
            // dir\sub\a.bin, _path is dir/sub and filename is a.bin.
            var _path = Path.GetDirectoryName(path)?.Replace("\\", "/");
            var filename = Path.GetFileName(path);

            Logger?.InfoFormat("Write File: Session: " + clientSession.SessionName + " - Connection: " + connectionId + " - File path: " + path);

            IList<object> output = null;

            Opc.Ua.NodeId nodeId = null;
            try
            {
                clientSession.Browse(session.FsRoot);

                try
                {
                    // Any exception while browsing the full path sends the method into the
                    // CreateFile branch below, as if the file did not exist.
                    clientSession.Browse(new NodeId(path.Replace("\\", "/"), session.FsRoot.NamespaceIndex));
                    nodeId = new NodeId(path.Replace("\\", "/"), session.FsRoot.NamespaceIndex);
                }
                catch (Exception)
                {
                    // Invoke CreateFile method
                    var node = new NodeId(_path, session.FsRoot.NamespaceIndex);
                    var results = clientSession.Browse(node);

                    // Every reference named CreateFile is called, and a later successful call
                    // overwrites nodeId from an earlier one.
                    foreach (var rd in results)
                    {
                        Logger?.Info(rd.DisplayName);
                        if (rd.BrowseName.Name == "CreateFile")
                        {
                            var method = new NodeId(rd.NodeId.Identifier, rd.NodeId.NamespaceIndex);

                            Logger?.InfoFormat("Calling 'CreateFile' method for: " + path);
                            var inputArguments = new List<object>
                            {
                                filename,
                                false
                            };

                            // The arguments follow the OPC UA FileDirectory CreateFile signature:
                            // the file name, and false to ask that the file not be opened, because
                            // it is opened separately below.
                            var status = clientSession.Call(node, method, inputArguments, out output);

                            if (Opc.Ua.StatusCode.IsGood(status.Code))
                            {
                                Logger?.InfoFormat($"Calling 'CreateFile' method successful: {status.Code}");

                                if (output != null)
                                {
                                    if (output[0] != null && output[0] is NodeId)
                                    {
                                        nodeId = output[0] as NodeId;
                                    }
                                }
                            }
                            else
                            {
                                Logger?.InfoFormat($"Calling 'CreateFile' method failed: {status.Code}");
                            }
                        }
                    }
                }

                Logger?.InfoFormat("Browse FS root node");
                clientSession.Browse(session.FsRoot);

                // Exit early if no create file method node could be found. Should never happen and different threads try to read/write at the same time.
                if (nodeId == null)
                {
                    // Reached when the path browse failed and no CreateFile call produced a
                    // NodeId.
                    return false;
                }

                // Create StateMachine wrapper object
                var fileState = new FileStateHelper(clientSession, nodeId);

                // Check that the file state is writable.
                if (!fileState.Writable)
                {
                    Logger?.ErrorFormat("The file state writable property is false.");
                    return false;
                }

                var streamLength = (ulong)content.Length;
                var streamPostion = 0ul;
                // Empty content is refused before the file is opened, so an existing file is never
                // truncated to zero bytes here.
                if (streamLength == 0)
                {
                    Logger?.ErrorFormat($"The file can not be written because has the size 0.");
                    return false;
                }

                // Open file
                var resultWrite = fileState.Open(FileStateMode.Write | FileStateMode.Erase);
                // Erase in the open mode truncates the existing file, so the chunks below replace
                // its whole content instead of overwriting a prefix.
                if (Opc.Ua.StatusCode.IsBad(resultWrite))
                {
                    Logger?.ErrorFormat($"'Open' file state status code is: {resultWrite}");
                    return false;
                }

                // The BinaryReader over the content supplies consecutive chunks; each ReadBytes
                // call advances its position.
                var reader = new BinaryReader(new MemoryStream(content));

                do
                {
                    Opc.Ua.StatusCode resultClose;
                    // Full chunks are written while position plus chunk size fits, then one tail
                    // chunk. For 10000 bytes and chunk size 4096 the writes are 4096, 4096 and
                    // 1808, and the position jumps to the length on the last one.
                    if ((ulong)((long)streamPostion + writeChunkSize) <= streamLength)
                    {
                        // Write
                        resultClose = fileState.Write(reader.ReadBytes(writeChunkSize));
                        if (Opc.Ua.StatusCode.IsBad(resultClose))
                        {
                            // A bad write closes the file before returning false; chunks already
                            // written stay in the file.
                            fileState.Close();
                            Logger?.ErrorFormat($"'Write' file state status code is: {resultClose}");

                            return false;
                        }

                        streamPostion += (ulong)writeChunkSize;
                    }
                    else
                    {
                        // Write
                        resultClose = fileState.Write(reader.ReadBytes((int)(streamLength - streamPostion)));
                        if (Opc.Ua.StatusCode.IsBad(resultClose))
                        {
                            fileState.Close();
                            Logger?.ErrorFormat($"'Write' file state status code is: {resultClose}");

                            return false;
                        }

                        streamPostion = streamLength;
                    }

                    progress?.Report(new Engineering.Infrastructure.ProgressNotification.Percentage(streamPostion * 100D / streamLength));

                    Logger?.InfoFormat($"Writing {streamPostion} bytes of {streamLength} - {streamPostion * 100D / streamLength}% complete ");
                }
                while (streamPostion < streamLength);

                //// Close file
                var resultClose2 = fileState.Close();
                if (Opc.Ua.StatusCode.IsBad(resultClose2))
                {
                    Logger?.ErrorFormat($"Close status Code is: {resultClose2}");
                    return false;
                }

                Logger?.InfoFormat("The file was uploaded successfully.");
            }
            catch (Exception exception)
            {
                Logger?.ErrorFormat("Read file error: " + exception.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the current value of one monitored item by server handle through the item itself.
        /// Returns null for an unknown connection or handle, a null value, or a logged exception.
        /// Byte arrays are also logged as hex without padding, so {0x0A, 0xFF} logs as "A FF ".
        /// </summary>
        public object ReadNode(string connectionId, uint serverHandle)
        {
            lock (MonitoredItemSessionManagement)
            {
                if (!MonitoredItemSessionManagement.ContainsKey(connectionId))
                {
                    return null;
                }

                var connectionMonitoredItemsDictionary = MonitoredItemSessionManagement[connectionId];

                if (!connectionMonitoredItemsDictionary.ContainsKey(serverHandle))
                {
                    return null;
                }

                // The read runs while holding the monitored-item lock, so add, remove and write
                // calls for any connection wait for it.
                try
                {
                    var result = connectionMonitoredItemsDictionary[serverHandle].Read();
                    if (result?.Value != null)
                    {
                        Logger?.InfoFormat($"Read: {result.StatusCode} - {result.Value}");

                        if (result.Value is byte[])
                        {
                            var buffer = string.Empty;
                            foreach (var b in (byte[])result.Value)
                            {
                                buffer += $"{b:X} ";
                            }

                            Logger?.InfoFormat("Read: " + buffer);
                        }

                        return result.Value;
                    }

                    return null;
                }
                catch (Exception e)
                {
                    Logger?.InfoFormat(e.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads parameters that need not be monitored. AddNodes supplies a node per parameter, one
        /// service Read fetches all good ones, and nodes created only for this read are deleted
        /// afterwards. Entries for AddNodes errors come first with status Bad, followed by the read
        /// values in the order of the good AddNodes results.
        /// </summary>
        public IList<ReadResult> ReadNodes(string connectionId, IList<ParameterInformation> parametersInformation)
        {
            Logger?.InfoFormat($"ReadNodes by parameter infos - # {parametersInformation.Count}");

            var serverHandlesWithValue = new List<ReadResult>();

            // Without a session every parameter reports BadNoCommunication under its ClientHandle.
            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                foreach (var info in parametersInformation)
                {
                    serverHandlesWithValue.Add(new ReadResult((uint)info.ClientHandle, StatusCodes.BadNoCommunication, true));
                }

                return serverHandlesWithValue;
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)].Session;

            var result = AddNodes(connectionId, parametersInformation);

            var clientHandles = new List<int>();
            var nodesToRead = new List<ReadValueId>();
            var nodesAdded = new List<NodeId>();

            foreach (var addPariResult in result)
            {
                if (!addPariResult.Error)
                {
                    var readValueId = new ReadValueId
                    {
                        NodeId = addPariResult.Node,
                        AttributeId = Attributes.Value
                    };

                    nodesToRead.Add(readValueId);
                    clientHandles.Add(addPariResult.ClientHandle);

                    // Only nodes created by this call are marked for deletion; nodes taken from
                    // the cache stay for their earlier users.
                    if (!addPariResult.Existed)
                    {
                        nodesAdded.Add(addPariResult.Node);
                    }
                }
                else
                {
                    Logger?.InfoFormat($"Error adding node - #: {addPariResult.ClientHandle}");
                    serverHandlesWithValue.Add(new ReadResult((uint)addPariResult.ClientHandle, StatusCodes.Bad, true));
                }
            }

            IList<DataValueEx> results;

            if (!nodesToRead.Any())
            {
                results = new List<DataValueEx>();
                for (var i = 0; i < nodesToRead.Count; i++)
                {
                    results.Add(new DataValueEx { StatusCode = StatusCodes.Bad });
                }
            }
            else
            {
                try
                {
                    // A maxAge of 0 asks the server for a fresh value rather than a cached one,
                    // and both timestamps are returned.
                    results = session.Read(nodesToRead, 0, TimestampsToReturn.Both);
                }
                catch (ServiceResultException exception)
                {
                    // A service-level failure gives every requested node that exception's status
                    // code.
                    results = new List<DataValueEx>();
                    for (var i = 0; i < nodesToRead.Count; i++)
                    {
                        results.Add(new DataValueEx { StatusCode = exception.StatusCode });
                    }
                }
            }

            var index = 0;
            foreach (var dataValue in results)
            {
                // Results are paired with clientHandles by position. If the server returns more
                // values than were requested, the whole list becomes null.
                if (clientHandles.Count > index)
                {
                    if (Opc.Ua.StatusCode.IsGood(dataValue.StatusCode))
                    {
                        Logger?.InfoFormat($"Value handle {clientHandles[index]} = {dataValue.Value}");
                        var clientValue = new ReadResult((uint)clientHandles[index], dataValue.Value, false);
                        serverHandlesWithValue.Add(clientValue);
                    }
                    else
                    {
                        Logger?.InfoFormat($"Error reading handle {clientHandles[index]} = {dataValue.StatusCode}");
                        var clientValue = new ReadResult((uint)clientHandles[index], dataValue.StatusCode, true);
                        serverHandlesWithValue.Add(clientValue);
                    }

                    index++;
                }
                else
                {
                    Logger?.InfoFormat($"Error reading handle {dataValue.StatusCode}");

                    serverHandlesWithValue = null;
                    break;
                }
            }

            // Temporary nodes are deleted whatever the read outcome, and the DeleteNodes results
            // are ignored.
            if (nodesAdded.Any())
            {
                DeleteNodes(connectionId, nodesAdded);
            }

            return serverHandlesWithValue;
        }

        /// <summary>
        /// Reads monitored items by server handle with one ClientMonitoredItem.Read call. Unknown
        /// handles are skipped and get no entry, so the result can be shorter than the input. A
        /// missing session or connection map gives BadNoCommunication for every handle. Each entry
        /// comes from the item's LastValue after the read: the value when Good, the status
        /// otherwise.
        /// </summary>
        public IList<ReadResult> ReadNodes(string connectionId, IList<uint> serverHandles)
        {
            Logger?.InfoFormat($"ReadNodes: {serverHandles.Count}");

            var serverHandlesWithValue = new List<ReadResult>();

            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                return GetErrorReadResults(serverHandles);
            }

            var monitoredItems = new List<ClientMonitoredItem>();

            lock (MonitoredItemSessionManagement)
            {
                if (!MonitoredItemSessionManagement.ContainsKey(connectionId))
                {
                    return GetErrorReadResults(serverHandles);
                }

                var connectionMonitoredItemsDictionary = MonitoredItemSessionManagement[connectionId];

                foreach (var serverHandle in serverHandles)
                {
                    if (connectionMonitoredItemsDictionary.ContainsKey(serverHandle))
                    {
                        monitoredItems.Add(connectionMonitoredItemsDictionary[serverHandle]);
                    }
                }
            }

            var results = ClientMonitoredItem.Read(monitoredItems);

            // If Read returns null, no entries are produced and an empty list is returned.
            if (results != null)
            {
                foreach (var monitoredItem in monitoredItems)
                {
                    Logger?.InfoFormat($"Read result: {monitoredItem.ClientHandle} - {monitoredItem.LastValue.StatusCode}");

                    serverHandlesWithValue.Add(
                        Opc.Ua.StatusCode.IsGood(monitoredItem.LastValue.StatusCode)
                            ? new ReadResult(monitoredItem.ClientHandle, monitoredItem.LastValue.Value, false)
                            : new ReadResult(monitoredItem.ClientHandle, monitoredItem.LastValue.StatusCode, true));
                }
            }

            return serverHandlesWithValue;
        }

        /// <summary>
        /// Writes values through the monitored items named by server handle, one Write per item. It
        /// then asks the server to resend the connection's subscription data, so subscribers get
        /// fresh values. Unknown handles are skipped without an entry, and a missing session or
        /// connection map returns null. An Uncertain status sets neither the success flag nor the
        /// bad flag of a WriteResult.
        /// </summary>
        public IList<WriteResult> WriteNodes(string connectionId, IDictionary<uint, object> serverHandlesWithValue)
        {
            var writeResultList = new List<WriteResult>();

            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                return null;
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)];

            lock (MonitoredItemSessionManagement)
            {
                if (!MonitoredItemSessionManagement.ContainsKey(connectionId))
                {
                    return null;
                }

                var connectionMonitoredItemsDictionary = MonitoredItemSessionManagement[connectionId];

                var monitoredItemStatusCodes = new List<StatusCode>();
                var writtenHandles = new List<uint>();

                foreach (var serverHandle in serverHandlesWithValue)
                {
                    if (connectionMonitoredItemsDictionary.ContainsKey(serverHandle.Key))
                    {
                        // Each item writes its own node. The DataValue carries only the value, so
                        // no status or timestamps are sent.
                        monitoredItemStatusCodes.Add(connectionMonitoredItemsDictionary[serverHandle.Key].Write(new Opc.Ua.DataValue { Value = serverHandle.Value }));
                        writtenHandles.Add(serverHandle.Key);

                        if (serverHandle.Value is byte[])
                        {
                            var buffer = string.Empty;
                            foreach (var b in (byte[])serverHandle.Value)
                            {
                                buffer += $"{b:X} ";
                            }

                            Logger?.InfoFormat("Write: " + buffer);
                        }
                    }
                }

                var _index = 0;

                foreach (var code in monitoredItemStatusCodes)
                {
                    // writtenHandles and the status codes share indexes, which pairs each result
                    // with its handle.
                    Logger?.InfoFormat($"Write node: {writtenHandles[_index]} - {code}");
                    var writeResult = new WriteResult(writtenHandles[_index], Opc.Ua.StatusCode.IsGood(code), Opc.Ua.StatusCode.IsBad(code));
                    writeResultList.Add(writeResult);
                    _index++;
                }

                // Re-send all subscribed nodes
                var subscription = GetClientSubscription(connectionId, session.Session);
                if (subscription != null)
                {
                    ReSendData(session.Session, subscription.Id);
                }
            }

            return writeResultList;
        }

      /// <summary>
      /// Calls Connect(false, false) on every monitored item of the connection's default
      /// subscription; ResumedDataChange makes the same calls with true as the second argument.
      /// Nothing happens when the session, its subscriptions or the default subscription is
      /// missing.
      /// </summary>
      public void SuspendDataChange(string connectionId)
      {
         if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
         {
            return;
         }

         var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)].Session;
         if (session.Subscriptions == null || !session.Subscriptions.Any())
         {
            return;
         }

         var subscription = GetClientSubscription(connectionId, session);
         if (subscription != null)
         {
            //// Stop publishing for each nodes
            if (subscription.MonitoredItems.Any())
            {
               foreach (var monitoredNode in subscription.MonitoredItems)
               {
                  monitoredNode.Connect(false, false);
               }
            }
         }
      }

      /// <summary>
      /// Counterpart of SuspendDataChange, with the same lookups and the same silent returns,
      /// passing true as the second Connect argument for every item.
      /// </summary>
      public void ResumedDataChange(string connectionId)
      {
         if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
         {
            return;
         }

         var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)].Session;
         if (session.Subscriptions == null || !session.Subscriptions.Any())
         {
            return;
         }

         var subscription = GetClientSubscription(connectionId, session);
         if (subscription != null)
         {
            //// Resume publishing for each nodes
            if (subscription.MonitoredItems.Any())
            {
               foreach (var monitoredNode in subscription.MonitoredItems)
               {
                  monitoredNode.Connect(false, true);
               }
            }
         }
      }

      /// <summary>
      /// Writes parameters without monitoring them. Values are keyed by ClientHandle, AddNodes
      /// provides the nodes, one service Write sends all good ones, the default subscription is
      /// asked to resend, and nodes created only for this write are deleted. ClientHandles must be
      /// unique, because a duplicate makes Dictionary.Add throw. Parameters whose node could not be
      /// added get no WriteResult.
      /// </summary>
      public IList<WriteResult> WriteNodes(string connectionId, IDictionary<ParameterInformation, object> parametersInformationWithValue)
        {
            var writeResultList = new List<WriteResult>();

            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                return null;
            }

            var handleToValueDictionary = new Dictionary<int, object>();

            foreach (var monitoredParameter in parametersInformationWithValue)
            {
                handleToValueDictionary.Add(monitoredParameter.Key.ClientHandle, monitoredParameter.Value);
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)].Session;

            var result = AddNodes(connectionId, parametersInformationWithValue.Keys.ToList());

            var clientHandles = new List<int>();
            var valuesToWrite = new WriteValueCollection();
            var nodesAdded = new List<NodeId>();

            foreach (var addPariResult in result)
            {
                if (!addPariResult.Error)
                {
                    // The value is looked up by ClientHandle because AddNodes can return results
                    // in a different order from its input.
                    var valueToWrite = new WriteValue
                    {
                        NodeId = addPariResult.Node,
                        AttributeId = Attributes.Value,
                        Value = new DataValue { Value = handleToValueDictionary[addPariResult.ClientHandle] }
                    };

                    clientHandles.Add(addPariResult.ClientHandle);

                    if (!addPariResult.Existed)
                    {
                        nodesAdded.Add(addPariResult.Node);
                    }

                    valuesToWrite.Add(valueToWrite);
                }
                else
                {
                    Logger?.InfoFormat($"Error adding node - #: {addPariResult.ClientHandle}");
                }
            }

            var resultCodes = session.Write(valuesToWrite);

            // Result codes are paired with clientHandles by position, in the order values were
            // added to valuesToWrite.
            var index = 0;
            foreach (var code in resultCodes)
            {
                Logger?.InfoFormat($"Write result for handle: {clientHandles[index]} = {code}");
                var writeValue = new WriteResult((uint)clientHandles[index], Opc.Ua.StatusCode.IsGood(code), Opc.Ua.StatusCode.IsBad(code));
                writeResultList.Add(writeValue);
                index++;
            }

            //// Re-send all monitored nodes
            var subscription = GetClientSubscription(connectionId, session);
            if (subscription != null)
            {
                ReSendData(session, subscription.Id);
            }

            // Temporary nodes are deleted after the resend request, whatever the write outcome.
            if (nodesAdded.Any())
            {
                DeleteNodes(connectionId, nodesAdded);
            }

            return writeResultList;
        }

      /// <summary>
      /// Creates or reuses Pari nodes through AddNodes and adds one monitored item per good node to
      /// the connection's default subscription. The item's ClientHandle is returned as
      /// ServerHandle. It is recorded in MonitoredItemSessionManagement and in the node's list in
      /// SubscriptionMonitoredNodesManagement. A missing session or subscription makes every
      /// parameter an error, with BadNoCommunication or BadNoSubscription.
      /// </summary>
      public IList<AddNodeResult> AddNodesAndSubscribe(string connectionId, IList<ParameterInformation> parameters)
        {
            var nodeAddResultList = new List<AddNodeResult>();

            // AddNodes runs before the session check. Without a session it returns only errors,
            // and the check below then reports BadNoCommunication for all parameters.
            var addPariResult = AddNodes(connectionId, parameters);

            //// Unable to create session
            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                return GetErrorAddNodeResults(parameters, StatusCodes.BadNoCommunication);
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)].Session;

            //// No subscription available
            if (session.Subscriptions == null || !session.Subscriptions.Any())
            {
                return GetErrorAddNodeResults(parameters, StatusCodes.BadNoSubscription);
            }

            var subscription = GetClientSubscription(connectionId, session);
            if (subscription == null)
            {
                return GetErrorAddNodeResults(parameters, StatusCodes.BadNoSubscription);
            }

            Logger?.InfoFormat($"Number of monitored nodes (before add): {subscription.DisplayName} - #{subscription.MonitoredItems.Count}");

            lock (MonitoredItemSessionManagement)
            {
                if (!MonitoredItemSessionManagement.ContainsKey(connectionId))
                {
                    MonitoredItemSessionManagement.Add(connectionId, new Dictionary<uint, ClientMonitoredItem>());
                }

                var connectionMonitoredItemsDictionary = MonitoredItemSessionManagement[connectionId];

                // AddNodes creates this link map whenever a session exists, so its absence means
                // AddNodes stopped before that point for this connection.
                if (!SubscriptionMonitoredNodesManagement.ContainsKey(connectionId))
                {
                    return GetErrorAddNodeResults(parameters, StatusCodes.BadNoSubscription);
                }

                var subscriptionToNodes = SubscriptionMonitoredNodesManagement[connectionId];

                foreach (var addResult in addPariResult)
                {
                    var nodeAddResult = new AddNodeResult(addResult.ParameterInfo);
                    if (addResult.Error)
                    {
                        Logger?.InfoFormat($"AddNodes error before creating monitor item: {addResult.Node}");

                        nodeAddResult.Error = true;
                        nodeAddResultList.Add(nodeAddResult);
                    }
                    else
                    {
                        // Each item watches the node's Value attribute with the node identifier as
                        // display name; the ClientHandle read from it afterwards becomes the
                        // server handle.
                        var monitoredItem = new ClientMonitoredItem(subscription, addResult.Node, addResult.Node.Identifier.ToString(), Attributes.Value, null);

                        if (Opc.Ua.StatusCode.IsGood(monitoredItem.Error))
                        {
                            Logger?.InfoFormat($"new ClientMonitoredItem - Subscription: {subscription.DisplayName} Node: {addResult.Node.Identifier} --> ClientHandle: {monitoredItem.ClientHandle}");

                            // A handle already registered for this connection skips the parameter
                            // entirely, with no AddNodeResult, so the result list can be shorter
                            // than the input.
                            if (connectionMonitoredItemsDictionary.ContainsKey(monitoredItem.ClientHandle))
                            {
                                Logger?.InfoFormat($"Item already added ! {monitoredItem.ClientHandle} - {monitoredItem.NodeId}");
                                continue;
                            }

                            Logger?.InfoFormat($"Created 'ClientMonitoredItem': {monitoredItem.ClientHandle} - {monitoredItem.NodeId}");
                            connectionMonitoredItemsDictionary.Add(monitoredItem.ClientHandle, monitoredItem);

                            if (subscriptionToNodes.ContainsKey(addResult.Node))
                            {
                                subscriptionToNodes[addResult.Node].Add(monitoredItem);
                            }
                            else
                            {
                                subscriptionToNodes.Add(addResult.Node, new[] { monitoredItem });
                            }

                            nodeAddResult.Error = false;
                            nodeAddResult.ServerHandle = monitoredItem.ClientHandle;
                            nodeAddResultList.Add(nodeAddResult);
                        }
                        else
                        {
                            Logger?.InfoFormat($"Create ClientMonitoredItem failed:  {monitoredItem.Error} - {monitoredItem.NodeId}");

                            //// Don't remove node in case of error
                            nodeAddResult.Error = true;
                            // A failed monitored item reports ServerHandle 0, and its node stays
                            // in the cache.
                            nodeAddResult.ServerHandle = 0;
                            nodeAddResultList.Add(nodeAddResult);
                        }
                    }
                }
            }

            Logger?.InfoFormat($"Number of monitored nodes (after add): {subscription.DisplayName} - #{subscription.MonitoredItems.Count}");

            return nodeAddResultList;
        }

      /// <summary>
      /// Removes monitored items by server handle from the default subscription and deletes Pari
      /// nodes that no item watches any more. Returns one bool per handle: true if the handle was
      /// registered for the connection, false otherwise. Any missing session, subscription or map
      /// makes all of them false. Bookkeeping is updated under the lock, and the server calls
      /// follow after it is released.
      /// </summary>
      public IList<bool> RemoveNodesAndUnsubscribe(string connectionId, IList<uint> serverHandles)
        {
            var result = new List<bool>();

            if (!sessionManagement.ContainsKey(ConnectionIdHandler.GetSessionIp(connectionId)))
            {
                return GetErrorResultList(serverHandles);
            }

            var session = sessionManagement[ConnectionIdHandler.GetSessionIp(connectionId)].Session;

            //// No subscription available
            if (session.Subscriptions == null || !session.Subscriptions.Any())
            {
                return GetErrorResultList(serverHandles);
            }

            var subscription = GetClientSubscription(connectionId, session);
            if (subscription == null)
            {
                return GetErrorResultList(serverHandles);
            }

            Logger?.InfoFormat($"Number of monitored nodes (before remove): {subscription.DisplayName} - #{subscription.MonitoredItems.Count}");

            var monitoredItemsToRemove = new List<ClientMonitoredItem>();
            var nodesOfMonitoredItemsToRemove = new List<NodeId>();

            //// clientMonitoringItemId is the serverHandle already given to HMIIM
            lock (MonitoredItemSessionManagement)
            {
                if (!MonitoredItemSessionManagement.ContainsKey(connectionId))
                {
                    return GetErrorResultList(serverHandles);
                }

                var connectionMonitoredItemsDictionary = MonitoredItemSessionManagement[connectionId];

                if (!SubscriptionMonitoredNodesManagement.ContainsKey(connectionId))
                {
                    return GetErrorResultList(serverHandles);
                }

                var subscriptionToNodes = SubscriptionMonitoredNodesManagement[connectionId];

                foreach (var serverHandle in serverHandles)
                {
                    if (connectionMonitoredItemsDictionary.ContainsKey(serverHandle))
                    {
                        result.Add(true);

                        var monitoredItem = connectionMonitoredItemsDictionary[serverHandle];

                        Logger?.InfoFormat($"RemoveNodesAndUnsubscribe {serverHandle} {monitoredItem.NodeId}");

                        monitoredItemsToRemove.Add(monitoredItem);

                        // The item list acts as a reference count for the node: only when the last
                        // item for a node is removed is the node scheduled for deletion and its
                        // entry dropped.
                        if (subscriptionToNodes.ContainsKey(monitoredItem.NodeId))
                        {
                            var monitoredItems = subscriptionToNodes[monitoredItem.NodeId];
                            if (monitoredItems.Contains(monitoredItem))
                            {
                                monitoredItems.Remove(monitoredItem);
                            }

                            if (!monitoredItems.Any())
                            {
                                nodesOfMonitoredItemsToRemove.Add(monitoredItem.NodeId);

                                subscriptionToNodes.Remove(monitoredItem.NodeId);
                            }
                        }

                        connectionMonitoredItemsDictionary.Remove(serverHandle);
                    }
                    else
                    {
                        result.Add(false);
                    }
                }
            }

            // Items are deleted from the subscription only when it is not Disconnected. The local
            // maps are already updated either way, and node deletion still goes ahead.
            if (subscription.CurrentState != State.Disconnected)
            {
                subscription.DeleteItems(monitoredItemsToRemove);
                Logger?.InfoFormat($"Number of monitored nodes: {subscription.DisplayName} - #{subscription.MonitoredItems.Count}");
            }

            if (nodesOfMonitoredItemsToRemove.Any())
            {
                DeleteNodes(connectionId, nodesOfMonitoredItemsToRemove);
            }

            Logger?.InfoFormat($"Number of monitored nodes (after remove): {subscription.DisplayName} - #{subscription.MonitoredItems.Count}");

            return result;
        }

        /// <summary>
        /// Finds the connection's default subscription by exact ordinal display name:
        /// DefaultMonitor_&lt;key&gt; for device ids and DefaultMonitor_&lt;key&gt;_eCat for
        /// gateway ids, where key is GetSessionIp of the id. Returns null when none matches.
        /// </summary>
        private ClientSubscription GetClientSubscription(string connectionId, ClientSession session)
        {
            var connectionIdHandler = new ConnectionIdHandler(connectionId);
            if (!connectionIdHandler.IsGatewayConnection)
            {
                foreach (var subscription in session.Subscriptions)
                {
                    if (subscription.DisplayName != null && string.CompareOrdinal(subscription.DisplayName, $"DefaultMonitor_{ConnectionIdHandler.GetSessionIp(connectionId)}") == 0)
                    {
                        return subscription;
                    }
                }
            }
            else
            {
                foreach (var subscription in session.Subscriptions)
                {
                    if (subscription.DisplayName != null && string.CompareOrdinal(subscription.DisplayName, $"DefaultMonitor_{ConnectionIdHandler.GetSessionIp(connectionId)}_eCat") == 0)
                    {
                        return subscription;
                    }
                }
            }

            return null;
        }

        // Call Server_ResendData method with the SubscriptionId parameter
        private void ReSendData(ClientSession session, uint subscriptionId)
        {
            // ResendData is a standard method of the Server object; the server then sends the
            // current values of every monitored item in the given subscription on its next
            // publish. Failures are logged and not rethrown, so callers never see them.
            var server = ObjectIds.Server;

            try
            {
                Logger?.InfoFormat("Calling method: ReSendData");
                var inputArguments = new List<object>
                {
                    subscriptionId
                };

                var status = session.Call(server, MethodIds.Server_ResendData, inputArguments, out var outputs);
                Logger?.InfoFormat($"Method called 'ReSendData' - Result: {status}");
            }
            catch (Exception exception)
            {
                Logger?.InfoFormat("Method called 'ReSendData' - Exception: " + exception.Message);
            }
        }

        /// <summary>
        /// Builds one error AddNodeResult per parameter with the given status code, in input order.
        /// </summary>
        private IList<AddNodeResult> GetErrorAddNodeResults(IList<ParameterInformation> parameters, uint errorCode)
        {
            var result = new List<AddNodeResult>();
            foreach (var monitoredParameter in parameters)
            {
                result.Add(new AddNodeResult(monitoredParameter) { Error = true, ErrorCode = errorCode });
            }

            return result;
        }

        /// <summary>
        /// Returns one false per handle, with the same length and order as the input.
        /// </summary>
        private IList<bool> GetErrorResultList(IList<uint> serverHandles)
        {
            var statusCodes = new List<bool>();
            foreach (var serverHandle in serverHandles)
            {
                statusCodes.Add(false);
            }

            return statusCodes;
        }

        /// <summary>
        /// Returns one BadNoCommunication error entry per handle, in input order.
        /// </summary>
        private IList<ReadResult> GetErrorReadResults(IList<uint> serverHandles)
        {
            var serverHandlesWithValue = new List<ReadResult>();
            foreach (var serverHandle in serverHandles)
            {
                serverHandlesWithValue.Add(new ReadResult(serverHandle, StatusCodes.BadNoCommunication, true));
            }

            return serverHandlesWithValue;
        }

        /// <summary>
        /// Passed as a callback into each new ControllerSession; it forwards certificate checks to
        /// CertificateValidating subscribers and does nothing when none are attached. Being
        /// virtual, it can be overridden in a derived class to handle validation before or instead
        /// of raising the event.
        /// </summary>
        protected virtual void OnCertificateValidating(CertificateValidatingArgs e)
        {
            CertificateValidating?.Invoke(this, e);
        }

        #endregion IOpcUaAdapterClient impl
    }
}
