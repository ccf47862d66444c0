// The contracts between the OPC UA communication adapter (002) and the OPC UA client
// implementations it loads from its folder (599 implements one), declared by no part: written from
// their callers in both.
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.OpcUaClient.Errors;

namespace Lanrovel.OpcUaClient.Contracts
{
    /// <summary>An OPC UA client the adapter drives: sessions to servers, their parameters and files.</summary>
    public interface IOpcUaAdapterClient
    {
        string Name { get; }

        /// <summary>While false, data changes are queued; setting it true hands them on.</summary>
        bool MonitorHandlerActive { get; set; }

        /// <summary>Raised for each data change of a subscribed parameter.</summary>
        event EventHandler<MonitoringEvent> MonitorItemChanged;

        bool InitUaClient(string companyName, string productName, ICertificatesProvider certificatesProvider);

        void DeInitUaClient();

        /// <summary>The endpoint of the server at the address; null or empty where none is reached.</summary>
        string ConnectServer(string serverIp);

        ScanResult GetConnectedEcatConnectionIds(string serverIp, string username, string password);

        OpcUaResult CreateSession(string connectionId, string username, string password);

        bool CloseSession(string connectionId);

        ulong GetFileSize(string connectionId, string path);

        byte[] ReadFile(string connectionId, string path, IProgress<Percentage> progress);

        bool WriteFile(string connectionId, string path, byte[] content, IProgress<Percentage> progress);

        bool DeleteFile(string connectionId, string path);

        object ReadNode(string connectionId, uint serverHandle);

        IList<ReadResult> ReadNodes(string connectionId, IList<ParameterInformation> parametersInformation);

        IList<ReadResult> ReadNodes(string connectionId, IList<uint> serverHandles);

        IList<WriteResult> WriteNodes(string connectionId, IDictionary<uint, object> serverHandlesWithValue);

        IList<WriteResult> WriteNodes(string connectionId, IDictionary<ParameterInformation, object> parametersInformationWithValue);

        void SuspendDataChange(string connectionId);

        void ResumedDataChange(string connectionId);

        IList<AddNodeResult> AddNodesAndSubscribe(string connectionId, IList<ParameterInformation> parameters);

        IList<bool> RemoveNodesAndUnsubscribe(string connectionId, IList<uint> serverHandles);
    }

    /// <summary>Where the client finds its application certificate and its trusted, issuer and rejected certificates.</summary>
    public interface ICertificatesProvider
    {
        CertificateIdentification ApplicationCertificate { get; }

        CertificatesListInfo TrustedIssuerCertificates { get; }

        CertificatesListInfo TrustedPeerCertificates { get; }

        CertificatesListInfo RejectedCertificates { get; }
    }

    public enum StoreType
    {
        Directory,
        X509Store
    }

    /// <summary>A certificate store: its type and path.</summary>
    public class CertificatesListInfo
    {
        public CertificatesListInfo(StoreType storeType, string path)
        {
            StoreType = storeType;
            Path = path;
        }

        public StoreType StoreType { get; }

        /// <summary>The store type as the OPC UA configuration names it.</summary>
        public string StoreTypeName => StoreType.ToString();

        public string Path { get; }
    }

    /// <summary>A certificate in a store, by subject name or thumbprint.</summary>
    public class CertificateIdentification : CertificatesListInfo
    {
        public CertificateIdentification(StoreType storeType, string path, string subjectName) : base(storeType, path)
        {
            SubjectName = subjectName;
        }

        public string SubjectName { get; }

        /// <summary>The thumbprint where the certificate is known by it; null to find it by subject name.</summary>
        public string Thumbprint { get; set; }
    }

    /// <summary>A parameter of a device (index, subindex, data type) and the client handle it is known by.</summary>
    public class ParameterInformation
    {
        public int Index { get; set; }

        public int SubIndex { get; set; }

        public int DataType { get; set; }

        public int ClientHandle { get; set; }

        public override bool Equals(object obj) =>
            obj is ParameterInformation other && other.Index == Index && other.SubIndex == SubIndex && other.DataType == DataType && other.ClientHandle == ClientHandle;

        public override int GetHashCode() => ((Index * 397 ^ SubIndex) * 397 ^ DataType) * 397 ^ ClientHandle;
    }

    /// <summary>The value read for a handle, or the status code of the failure.</summary>
    public class ReadResult
    {
        public ReadResult(uint handle, object value, bool hasError)
        {
            Handle = handle;
            Value = value;
            HasError = hasError;
        }

        public uint Handle { get; }

        public object Value { get; }

        public bool HasError { get; }
    }

    public class WriteResult
    {
        public WriteResult(uint handle, bool success, bool hasError)
        {
            Handle = handle;
            Success = success;
            HasError = hasError;
        }

        public uint Handle { get; }

        public bool Success { get; }

        public bool HasError { get; }
    }

    /// <summary>The outcome of subscribing a parameter: its server handle, or the error.</summary>
    public class AddNodeResult
    {
        public AddNodeResult(ParameterInformation parameterInfo)
        {
            ParameterInfo = parameterInfo;
        }

        public ParameterInformation ParameterInfo { get; }

        public uint ServerHandle { get; set; }

        public bool Error { get; set; }

        public uint ErrorCode { get; set; }
    }

    /// <summary>A data change of a subscribed handle: its new value, or the status code of the failure.</summary>
    public class MonitoringEvent : EventArgs
    {
        public MonitoringEvent(uint serverHandle, object value, bool hasError)
        {
            ServerHandle = serverHandle;
            Value = value;
            HasError = hasError;
        }

        /// <summary>The handle the adapter's item knows the parameter by.</summary>
        public uint ServerHandle { get; }

        public object Value { get; }

        public bool HasError { get; }
    }

    /// <summary>The result of a client call: success, or its error.</summary>
    public class OpcUaResult
    {
        public OpcUaResult() { }

        public OpcUaResult(OpcUaError error)
        {
            Error = error;
        }

        public OpcUaResult(string errorId, ErrorGroup errorGroup, uint? statusCode = null) : this(new OpcUaError(errorId, errorGroup, statusCode)) { }

        public bool Succeeded => Error == null;

        public OpcUaError Error { get; }
    }

    /// <summary>A slave found behind a gateway: its connection id, or the error met for it.</summary>
    public class EtherCATSlaveInfo
    {
        public EtherCATSlaveInfo(string connectionId, OpcUaError error)
        {
            ConnectionId = connectionId;
            Error = error;
        }

        public string ConnectionId { get; }

        public OpcUaError Error { get; }
    }

    /// <summary>The slaves found behind a gateway, or why none were.</summary>
    public class ScanResult : OpcUaResult
    {
        private readonly List<EtherCATSlaveInfo> _infos = new List<EtherCATSlaveInfo>();

        public ScanResult() { }

        public ScanResult(OpcUaError error) : base(error) { }

        public ScanResult(string errorId, ErrorGroup errorGroup, uint? statusCode = null) : base(errorId, errorGroup, statusCode) { }

        public IEnumerable<EtherCATSlaveInfo> Infos => _infos;

        public int InfosCount => _infos.Count;

        public void Add(EtherCATSlaveInfo info) => _infos.Add(info);
    }
}
