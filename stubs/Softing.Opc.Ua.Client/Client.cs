// Stand-in for the OPC UA client toolkit (Softing.Opc.Ua.Client), which no registry serves: the
// application, sessions, subscriptions, monitored items and methods the OPC UA client (599) calls.
// There is no server to reach: discovery and connecting fail as a client's do when no server
// answers (BadNotConnected), a session that is not connected refuses its services, and the
// toolkit's licence check refuses every key. Called members only; no network is touched.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Opc.Ua;

namespace Softing.Opc.Ua.Client
{
    public enum LicenseFeature
    {
        Client,
        Server
    }

    public enum LicensingStatus
    {
        Ok,
        Expired,
        Invalid
    }

    public enum State
    {
        Disconnected,
        Connected,
        Active
    }

    public enum SecurityPolicy
    {
        None,
        Basic128Rsa15,
        Basic256,
        Basic256Sha256
    }

    public enum MessageEncoding
    {
        Binary,
        Xml
    }

    public class ClientToolkitConfiguration
    {
        /// <summary>Whether structures of custom data types are decoded (into StructuredValue).</summary>
        public bool DecodeCustomDataTypes { get; set; } = true;
    }

    /// <summary>What a browse follows: reference type, direction and node classes.</summary>
    public class BrowseDescriptionEx
    {
        public NodeId ReferenceTypeId { get; set; }
        public BrowseDirection BrowseDirection { get; set; }
        public uint NodeClassMask { get; set; }
    }

    /// <summary>An endpoint a server offers.</summary>
    public class EndpointDescriptionEx
    {
        public string EndpointUrl { get; set; }
        public string ProductUri { get; set; }
        public string SecurityPolicy { get; set; }
        public MessageSecurityMode SecurityMode { get; set; }
    }

    /// <summary>A value read, with its status.</summary>
    public class DataValueEx
    {
        public object Value { get; set; }
        public StatusCode StatusCode { get; set; }
    }

    /// <summary>A reference found by browsing.</summary>
    public class ReferenceDescriptionEx
    {
        public ExpandedNodeId NodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public ExpandedNodeId TypeId { get; set; }
    }

    /// <summary>The client application: its configuration, the endpoints of a server, its sessions.</summary>
    public class UaApplication
    {
        private UaApplication(ApplicationConfiguration configuration) { Configuration = configuration; }

        public ApplicationConfiguration Configuration { get; }

        public ClientToolkitConfiguration ClientToolkitConfiguration { get; } = new ClientToolkitConfiguration();

        public static Task<UaApplication> Create(ApplicationConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));
            return Task.FromResult(new UaApplication(configuration));
        }

        /// <summary>The toolkit's licence check: no licence is installed here, so every key is refused.</summary>
        public LicensingStatus ActivateLicense(LicenseFeature feature, string licenseKey) => LicensingStatus.Invalid;

        /// <summary>Discovery of a server's endpoints: no server answers here.</summary>
        public IList<EndpointDescriptionEx> GetEndpoints(string discoveryUrl)
        {
            CheckUrl(discoveryUrl);
            throw new ServiceResultException(StatusCodes.BadNotConnected, "No server answers at " + discoveryUrl + ".");
        }

        public ClientSession CreateSession(string url, MessageSecurityMode securityMode, SecurityPolicy securityPolicy, MessageEncoding encoding, UserIdentity userIdentity, IList<string> preferredLocales)
        {
            return new ClientSession(this, url, userIdentity);
        }

        internal static void CheckUrl(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.Scheme != "opc.tcp")
                throw new ServiceResultException(StatusCodes.BadTcpEndpointUrlInvalid, "Invalid endpoint URL: " + url);
        }
    }

    public class KeepAliveEventArgs : EventArgs
    {
        public KeepAliveEventArgs(ServiceResult status) { Status = status; }

        public ServiceResult Status { get; }
    }

    /// <summary>A session with a server; it refuses its services until it is connected, which no server here lets it be.</summary>
    public class ClientSession : IDisposable
    {
        private readonly UaApplication _application;
        private State _state = State.Disconnected;

        internal ClientSession(UaApplication application, string url, UserIdentity userIdentity)
        {
            _application = application;
            Url = url;
            UserIdentity = userIdentity;
        }

        public string Url { get; }
        public UserIdentity UserIdentity { get; }
        public string SessionName { get; set; }
        public NodeId Id { get; private set; } = NodeId.Null;
        public int KeepAliveInterval { get; set; }
        public bool TypeDictionariesLoaded { get; private set; }
        public string[] NamespaceUris { get; private set; } = new string[0];
        public IList<ClientSubscription> Subscriptions { get; } = new List<ClientSubscription>();
        public State CurrentState => _state;

        public event EventHandler<KeepAliveEventArgs> KeepAlive;

        /// <summary>Connects to the server of the URL; with no server to reach it fails as a client does.</summary>
        public void Connect(bool bDeep, bool bActivate)
        {
            UaApplication.CheckUrl(Url);
            throw new ServiceResultException(StatusCodes.BadNotConnected, "No server answers at " + Url + ".");
        }

        public void Disconnect(bool bDeep)
        {
            _state = State.Disconnected;
            foreach (var subscription in Subscriptions)
                subscription.Disconnect();
        }

        private void CheckConnected()
        {
            if (_state == State.Disconnected)
                throw new ServiceResultException(StatusCodes.BadNotConnected, "The session is not connected.");
        }

        public IList<ReferenceDescriptionEx> Browse(NodeId node) => Browse(node, new BrowseDescriptionEx { ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences });

        public IList<ReferenceDescriptionEx> Browse(NodeId node, BrowseDescriptionEx browseDescription)
        {
            CheckConnected();
            return new List<ReferenceDescriptionEx>();
        }

        public StatusCode Call(NodeId objectId, NodeId methodId, IList<object> inputArguments, out IList<object> outputArguments)
        {
            CheckConnected();
            outputArguments = new List<object>();
            return new StatusCode(StatusCodes.BadNotConnected);
        }

        public DataValueEx Read(ReadValueId nodeToRead)
        {
            CheckConnected();
            return new DataValueEx { StatusCode = StatusCodes.BadNotConnected };
        }

        public IList<DataValueEx> Read(IList<ReadValueId> nodesToRead, double maxAge, TimestampsToReturn timestampsToReturn)
        {
            CheckConnected();
            return nodesToRead.Select(n => new DataValueEx { StatusCode = StatusCodes.BadNotConnected }).ToList();
        }

        public IList<StatusCode> Write(IList<WriteValue> valuesToWrite)
        {
            CheckConnected();
            return valuesToWrite.Select(v => new StatusCode(StatusCodes.BadNotConnected)).ToList();
        }

        public void FetchDataDictionaries()
        {
            CheckConnected();
        }

        public void Dispose() => Disconnect(true);
    }

    /// <summary>A method of an object on the server.</summary>
    public class ClientMethod
    {
        private readonly ClientSession _session;
        private readonly NodeId _objectId;
        private readonly NodeId _methodId;

        public ClientMethod(ClientSession session, NodeId objectId, NodeId methodId, string displayName)
        {
            _session = session;
            _objectId = objectId;
            _methodId = methodId;
            DisplayName = displayName;
        }

        public string DisplayName { get; }

        public StatusCode Call(IList<object> inputArguments, out IList<object> outputArguments) => _session.Call(_objectId, _methodId, inputArguments, out outputArguments);
    }

    public class DataChangeNotification
    {
        public ClientMonitoredItem MonitoredItem { get; set; }
        public DataValueEx Value { get; set; }
    }

    public class EventNotification
    {
        public ClientMonitoredItem MonitoredItem { get; set; }
        public IList<object> EventFields { get; set; } = new List<object>();
    }

    public class DataChangesNotificationEventArgs : EventArgs
    {
        public IList<DataChangeNotification> DataChangeNotifications { get; } = new List<DataChangeNotification>();
    }

    public class EventsNotificationEventArgs : EventArgs
    {
        public IList<EventNotification> EventNotifications { get; } = new List<EventNotification>();
    }

    /// <summary>A subscription of a session: its monitored items and their notifications.</summary>
    public class ClientSubscription
    {
        private readonly ClientSession _session;

        public ClientSubscription(ClientSession session, string displayName)
        {
            _session = session;
            DisplayName = displayName;
            session.Subscriptions.Add(this);
        }

        public string DisplayName { get; }
        public uint Id { get; private set; }
        public double PublishingInterval { get; set; }
        public State CurrentState => _session.CurrentState;
        public IList<ClientMonitoredItem> MonitoredItems { get; } = new List<ClientMonitoredItem>();

        public event EventHandler<DataChangesNotificationEventArgs> DataChangesReceived;
        public event EventHandler<EventsNotificationEventArgs> EventsReceived;

        public void DeleteItems(IList<ClientMonitoredItem> monitoredItems)
        {
            foreach (var item in monitoredItems)
                MonitoredItems.Remove(item);
        }

        internal void Disconnect() => MonitoredItems.Clear();

        /// <summary>Deletes the subscription from its session.</summary>
        public void Delete()
        {
            Disconnect();
            _session.Subscriptions.Remove(this);
        }
    }

    /// <summary>A node value watched by a subscription; a client handle is given to each.</summary>
    public class ClientMonitoredItem
    {
        private static uint s_nextClientHandle;
        private readonly ClientSubscription _subscription;

        public ClientMonitoredItem(ClientSubscription subscription, NodeId nodeId, string displayName, uint attributeId, object filter)
        {
            _subscription = subscription;
            NodeId = nodeId;
            DisplayName = displayName;
            ClientHandle = ++s_nextClientHandle;
            // Creating the item on the server needs a connected session.
            Error = subscription.CurrentState == State.Disconnected ? new StatusCode(StatusCodes.BadNotConnected) : new StatusCode(StatusCodes.Good);
            LastValue = new DataValueEx { StatusCode = Error };
            if (StatusCode.IsGood(Error))
                subscription.MonitoredItems.Add(this);
        }

        public NodeId NodeId { get; }
        public string DisplayName { get; }
        public uint ClientHandle { get; }
        public StatusCode Error { get; }
        public DataValueEx LastValue { get; }

        public DataValueEx Read() => new DataValueEx { StatusCode = _subscription.CurrentState == State.Disconnected ? StatusCodes.BadNotConnected : LastValue.StatusCode };

        public StatusCode Write(DataValue value) => new StatusCode(_subscription.CurrentState == State.Disconnected ? StatusCodes.BadNotConnected : StatusCodes.BadNotWritable);

        /// <summary>Creates the item on the server again; that needs a connected session.</summary>
        public void Connect(bool bDeep, bool bActive)
        {
            if (_subscription.CurrentState == State.Disconnected)
                throw new ServiceResultException(StatusCodes.BadNotConnected, "The session is not connected.");
        }

        public static IList<DataValueEx> Read(IList<ClientMonitoredItem> monitoredItems) => monitoredItems.Select(m => m.Read()).ToList();
    }
}

namespace Softing.Opc.Ua.Client.Types
{
    /// <summary>A structure value decoded with its type's field list.</summary>
    public class StructuredValue
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public IList<StructuredField> Fields { get; } = new List<StructuredField>();

        public object this[string fieldName]
        {
            get => _values.TryGetValue(fieldName, out object value) ? value : null;
            set => _values[fieldName] = value;
        }
    }

    public class StructuredField
    {
        public string Name { get; set; }
    }
}

namespace Opc.Ua.Client
{
    // Named in a using line of the OPC UA client (599); its types are the toolkit's here.
    internal static class NamespaceDoc { }
}
