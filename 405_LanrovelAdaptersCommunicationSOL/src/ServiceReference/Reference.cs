// The data contracts of the SOLTANO service as its clients see them (the service reference's data types).
// Written from this adapter's callers; names, members and namespace match Soltano.Service.Contracts on the wire.
namespace Lanrovel.Adapters.Communication.SOLTANO.ServiceReference {
    using System.Runtime.Serialization;

    [DataContract(Name = "ServerResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ServerResult {
        /// <summary>
        /// No DataMember name is given, so the wire element is the property name itself.
        /// DataContractSerializer writes base-class members before a derived class's own, and
        /// within each class in alphabetical order. Every result type below therefore starts with
        /// Error, then Success. A reply without this element reads as false.
        /// </summary>
        [DataMember] public bool Success { get; set; }
        /// <summary>
        /// Without IsRequired, a missing Error element leaves this null after deserialization, so a
        /// caller must check it for null before reading ErrorClass or ErrorCode, even when Success
        /// is false.
        /// </summary>
        [DataMember] public Error Error { get; set; }
    }

    [DataContract(Name = "Error", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class Error {
        /// <summary>
        /// Both codes are uint, from 0 to 4294967295. This contract gives no meaning to particular
        /// values, so they pass through as raw numbers.
        /// </summary>
        [DataMember] public uint ErrorClass { get; set; }
        [DataMember] public uint ErrorCode { get; set; }
    }

    [DataContract(Name = "HandleResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class HandleResult : ServerResult {
        /// <summary>
        /// HandleResult adds one handle to Error and Success. AddMonitoringParameterResult and
        /// OpenSingleConnectionResult derive from it, so each of their entries carries its own
        /// success flag and handle. If the element is absent, the handle reads as 0.
        /// </summary>
        [DataMember] public uint Handle { get; set; }
    }

    [DataContract(Name = "Parameter", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class Parameter {
        [DataMember] public uint HandleConnection { get; set; }
        /// <summary>
        /// Index is a ushort (0 to 65535) and SubIndex is a byte (0 to 255). A wider int must be
        /// cast to fit, and an unchecked cast wraps: 256 cast to byte becomes 0, and 65536 cast to
        /// ushort becomes 0.
        /// </summary>
        [DataMember] public ushort Index { get; set; }
        [DataMember] public byte SubIndex { get; set; }
        /// <summary>
        /// DataType travels as a bare ushort. The contract neither constrains it nor ties it to the
        /// runtime type of any Value sent alongside this Parameter.
        /// </summary>
        [DataMember] public ushort DataType { get; set; }
    }

    [DataContract(Name = "AddMonitoringParameterRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class AddMonitoringParameterRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
        /// <summary>
        /// A single Parameter, unlike the array in AddMonitoringParametersRequest. With the default
        /// EmitDefaultValue, a null reference is still written, as a nil element, not left out.
        /// </summary>
        [DataMember] public Parameter MonitoringParameter { get; set; }
    }

    [DataContract(Name = "AddMonitoringParameterResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class AddMonitoringParameterResult : HandleResult {
        /// <summary>
        /// On the wire this class orders Error and Success (from ServerResult), then Handle (from
        /// HandleResult), and last its own Parameter.
        /// </summary>
        [DataMember] public Parameter Parameter { get; set; }
    }

    [DataContract(Name = "AddMonitoringParametersRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class AddMonitoringParametersRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
        /// <summary>
        /// Null and empty arrays differ on the wire. A null array is written as a nil element; an
        /// empty one is written as an element with no items. Both round-trip as written.
        /// </summary>
        [DataMember] public Parameter[] MonitoringParameters { get; set; }
    }

    [DataContract(Name = "AddMonitoringParametersResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class AddMonitoringParametersResult : ServerResult {
        /// <summary>
        /// Each entry is a full AddMonitoringParameterResult with its own Error and Success,
        /// besides the outer flag inherited here. Nothing in the contract ties the entry count or
        /// order to the request's MonitoringParameters array.
        /// </summary>
        [DataMember] public AddMonitoringParameterResult[] AddResults { get; set; }
    }

    [DataContract(Name = "AvailableDriversResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class AvailableDriversResult : ServerResult {
        /// <summary>
        /// Plain strings. If the element is absent, the array is null rather than empty.
        /// </summary>
        [DataMember] public string[] AvailableDrivers { get; set; }
    }

    [DataContract(Name = "ClientLifetimeRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ClientLifetimeRequest {
        [DataMember] public uint HandleClient { get; set; }
    }

    [DataContract(Name = "ClientLogRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ClientLogRequest {
        /// <summary>
        /// Txt is sent unchanged. A null string is written as nil, which is not the same as an
        /// empty string.
        /// </summary>
        [DataMember] public string Txt { get; set; }
    }

    [DataContract(Name = "CloseChannelRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class CloseChannelRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleChannel { get; set; }
    }

    [DataContract(Name = "CloseConnectionRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class CloseConnectionRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleConnection { get; set; }
    }

    [DataContract(Name = "CloseConnectionRequests", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class CloseConnectionRequests {
        [DataMember] public uint HandleClient { get; set; }
        /// <summary>
        /// Takes several connection handles in one request. CloseConnectionsResult returns
        /// CloseSingleConnectionResult entries, and each carries a whole CloseConnectionRequest
        /// with a single handle, not a position in this array.
        /// </summary>
        [DataMember] public uint[] HandleConnections { get; set; }
    }

    [DataContract(Name = "CloseConnectionsResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class CloseConnectionsResult : ServerResult {
        [DataMember] public CloseSingleConnectionResult[] SingleConnectionResults { get; set; }
    }

    [DataContract(Name = "CloseMonitoringGroupRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class CloseMonitoringGroupRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
    }

    [DataContract(Name = "CloseSingleConnectionResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class CloseSingleConnectionResult : ServerResult {
        /// <summary>
        /// Derives directly from ServerResult, so an entry has Error, Success and Request but no
        /// Handle.
        /// </summary>
        [DataMember] public CloseConnectionRequest Request { get; set; }
    }

    [DataContract(Name = "ConfigureDeviceRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ConfigureDeviceRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleChannel { get; set; }
        /// <summary>
        /// The values are typed as object, so DataContractSerializer must be able to resolve each
        /// runtime type. Primitives and strings serialize directly; any other type has to be a
        /// declared known type, or serialization fails. The dictionary travels as a list of
        /// key/value pairs.
        /// </summary>
        [DataMember] public System.Collections.Generic.Dictionary<string, object> ConfigData { get; set; }
    }

    [DataContract(Name = "CreateMonitoringGroupRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class CreateMonitoringGroupRequest {
        [DataMember] public uint HandleClient { get; set; }
        /// <summary>
        /// RefreshTime is unsigned, and the contract states no unit for it. Zero is valid for the
        /// type and is sent as is.
        /// </summary>
        [DataMember] public uint RefreshTime { get; set; }
    }

    [DataContract(Name = "DeleteClientInfoRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class DeleteClientInfoRequest {
        [DataMember] public uint HandleClient { get; set; }
    }

    [DataContract(Name = "GetAvailableDriversRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class GetAvailableDriversRequest {
        [DataMember] public uint HandleClient { get; set; }
    }

    [DataContract(Name = "GetMonitoringGroupRefreshTimeRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class GetMonitoringGroupRefreshTimeRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
    }

    [DataContract(Name = "GetMonitoringGroupStateRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class GetMonitoringGroupStateRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
    }

    [DataContract(Name = "GetMonitoringUpdatesOverrunDataRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class GetMonitoringUpdatesOverrunDataRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
    }

    [DataContract(Name = "GetMonitoringUpdatesOverrunDataRequestWithPreRxItemsCnt", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class GetMonitoringUpdatesOverrunDataRequestWithPreRxItemsCnt : GetMonitoringUpdatesOverrunDataRequest {
        /// <summary>
        /// Inherits HandleClient and HandleGroup and adds this signed count, so it may be negative.
        /// Sending it where the base request type is declared works only if the serializer knows
        /// this derived contract.
        /// </summary>
        [DataMember] public int PreRxItemsCnt { get; set; }
    }

    [DataContract(Name = "GetMonitoringUpdatesRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class GetMonitoringUpdatesRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
    }

    [DataContract(Name = "ListParametersInMonitoringGroupRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ListParametersInMonitoringGroupRequest {
        /// <summary>
        /// Unlike the other group requests here, this one carries only HandleGroup, with no
        /// HandleClient.
        /// </summary>
        [DataMember] public uint HandleGroup { get; set; }
    }

    [DataContract(Name = "MonitoringGroupRefreshTimeResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class MonitoringGroupRefreshTimeResult : ServerResult {
        [DataMember] public uint RefreshTime { get; set; }
    }

    [DataContract(Name = "MonitoringGroupStateResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class MonitoringGroupStateResult : ServerResult {
        [DataMember] public bool IsActive { get; set; }
    }

    [DataContract(Name = "WriteParameterResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class WriteParameterResult : ServerResult {
        [DataMember] public Parameter Parameter { get; set; }
    }

    [DataContract(Name = "ReadParameterResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ReadParameterResult : WriteParameterResult {
        /// <summary>
        /// ReadParameterResult extends WriteParameterResult, so a read result carries Error,
        /// Success, Parameter and this Value. Because Value is typed as object, its runtime type
        /// must be one the serializer can resolve.
        /// </summary>
        [DataMember] public object Value { get; set; }
    }

    [DataContract(Name = "MonitoringParameterResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class MonitoringParameterResult : ReadParameterResult {
        [DataMember] public uint HandleMonitoringParameter { get; set; }
        /// <summary>
        /// This is the end of the chain ServerResult, WriteParameterResult, ReadParameterResult. A
        /// DateTime is serialized together with its Kind, so a local time and a UTC time with the
        /// same clock reading differ on the wire.
        /// </summary>
        [DataMember] public System.DateTime TimeStamp { get; set; }
    }

    [DataContract(Name = "MonitoringResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class MonitoringResult : ServerResult {
        [DataMember] public MonitoringParameterResult[] MonitoringResults { get; set; }
    }

    [DataContract(Name = "MonitoringResultWithOverrun", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class MonitoringResultWithOverrun : MonitoringResult {
        /// <summary>
        /// Adds only this flag to MonitoringResult. ReadParametersResult declares its own
        /// DataOverrun instead of deriving from this class.
        /// </summary>
        [DataMember] public bool DataOverrun { get; set; }
    }

    [DataContract(Name = "OpenChannelRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class OpenChannelRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public string IdDriver { get; set; }
    }

    [DataContract(Name = "OpenConnectionRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class OpenConnectionRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleChannel { get; set; }
        /// <summary>
        /// OpenConnectionRequest has its own HandleClient. OpenConnectionsRequest also carries one
        /// outside its ConnRequests array, so each nested entry repeats the field.
        /// </summary>
        [DataMember] public string IdConnection { get; set; }
    }

    [DataContract(Name = "OpenConnectionsRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class OpenConnectionsRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public OpenConnectionRequest[] ConnRequests { get; set; }
    }

    [DataContract(Name = "OpenConnectionsResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class OpenConnectionsResult : ServerResult {
        [DataMember] public OpenSingleConnectionResult[] SingleConnectionResults { get; set; }
    }

    [DataContract(Name = "OpenSingleConnectionResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class OpenSingleConnectionResult : HandleResult {
        /// <summary>
        /// Beside the inherited Handle, each entry holds a whole OpenConnectionRequest. The
        /// contract adds no index that links an entry back to a position in ConnRequests.
        /// </summary>
        [DataMember] public OpenConnectionRequest Request { get; set; }
    }

    [DataContract(Name = "ReadParameterRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ReadParameterRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public Parameter Parameter { get; set; }
    }

    [DataContract(Name = "ReadParametersOverrunDataRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ReadParametersOverrunDataRequest {
        [DataMember] public uint HandleClient { get; set; }
    }

    [DataContract(Name = "ReadParametersRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ReadParametersRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public Parameter[] Parameters { get; set; }
    }

    [DataContract(Name = "ReadParametersResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ReadParametersResult : ServerResult {
        [DataMember] public ReadParameterResult[] ReadResults { get; set; }
        /// <summary>
        /// A second flag beside the inherited Success. It is a separate member, so it can be true
        /// while Success is either true or false.
        /// </summary>
        [DataMember] public bool DataOverrun { get; set; }
    }

    [DataContract(Name = "RegisterClientRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class RegisterClientRequest {
        [DataMember] public string ClientId { get; set; }
        /// <summary>
        /// TimeoutLifetime is a uint, and the contract gives no unit for it.
        /// </summary>
        [DataMember] public uint TimeoutLifetime { get; set; }
    }

    [DataContract(Name = "RemoveMonitoringParameterRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class RemoveMonitoringParameterRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
        [DataMember] public uint HandleMonitoringParameter { get; set; }
    }

    [DataContract(Name = "RemoveMonitoringParameterResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class RemoveMonitoringParameterResult : ServerResult {
        /// <summary>
        /// Derives from ServerResult and declares its own Handle, rather than deriving from
        /// HandleResult. It therefore cannot be assigned to HandleResult, even though the two have
        /// the same members.
        /// </summary>
        [DataMember] public uint Handle { get; set; }
    }

    [DataContract(Name = "RemoveMonitoringParametersRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class RemoveMonitoringParametersRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
        /// <summary>
        /// An array of uint handles. A null array and an empty one are written differently, as
        /// described for the other array members.
        /// </summary>
        [DataMember] public uint[] HandleMonitoringParameters { get; set; }
    }

    [DataContract(Name = "RemoveMonitoringParametersResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class RemoveMonitoringParametersResult : ServerResult {
        [DataMember] public RemoveMonitoringParameterResult[] RemoveResults { get; set; }
    }

    [DataContract(Name = "ScanRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ScanRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleChannel { get; set; }
        /// <summary>
        /// ConfigData here is a single string, whereas ConfigureDeviceRequest sends a dictionary
        /// under the same member name.
        /// </summary>
        [DataMember] public string ConfigData { get; set; }
    }

    [DataContract(Name = "ScanResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ScanResult : ServerResult {
        [DataMember] public string[] AvailableConnections { get; set; }
    }

    [DataContract(Name = "ScanResultEntry", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ScanResultEntry {
        /// <summary>
        /// Values are typed as object, so the known-type rule that applies to
        /// ConfigureDeviceRequest.ConfigData applies here too.
        /// </summary>
        [DataMember] public System.Collections.Generic.Dictionary<string, object> Items { get; set; }
    }

    [DataContract(Name = "ScanResultExtended", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class ScanResultExtended : ServerResult {
        [DataMember] public ScanResultEntry[] Entries { get; set; }
    }

    [DataContract(Name = "SetClientInfoRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class SetClientInfoRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public string Info { get; set; }
    }

    [DataContract(Name = "SetMonitoringGroupRefreshTimeRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class SetMonitoringGroupRefreshTimeRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
        [DataMember] public uint RefreshTime { get; set; }
    }

    [DataContract(Name = "SetMonitoringGroupStateRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class SetMonitoringGroupStateRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public uint HandleGroup { get; set; }
        /// <summary>
        /// A plain bool. If the element is absent on receipt, it reads as false.
        /// </summary>
        [DataMember] public bool IsActive { get; set; }
    }

    [DataContract(Name = "UnregisterClientRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class UnregisterClientRequest {
        [DataMember] public uint HandleClient { get; set; }
    }

    [DataContract(Name = "WriteParameterRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class WriteParameterRequest {
        [DataMember] public uint HandleClient { get; set; }
        [DataMember] public Parameter Parameter { get; set; }
        /// <summary>
        /// Typed as object. Its runtime type must be resolvable by the serializer, and nothing in
        /// the contract checks it against Parameter.DataType.
        /// </summary>
        [DataMember] public object Value { get; set; }
    }

    [DataContract(Name = "WriteParametersRequest", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class WriteParametersRequest {
        [DataMember] public uint HandleClient { get; set; }
        /// <summary>
        /// Serialized as a sequence of key/value entries. Each key is a full Parameter element, so
        /// HandleConnection, Index, SubIndex and DataType travel with every entry.
        /// </summary>
        [DataMember] public System.Collections.Generic.Dictionary<Parameter, object> ParameterValues { get; set; }
    }

    [DataContract(Name = "WriteParametersResult", Namespace = "http://schemas.datacontract.org/2004/07/Soltano.Service.Contracts")]
    public partial class WriteParametersResult : ServerResult {
        /// <summary>
        /// Each WriteParameterResult has its own Error and Success and echoes a Parameter, but,
        /// unlike ReadParameterResult, it has no Value.
        /// </summary>
        [DataMember] public WriteParameterResult[] WriteResults { get; set; }
    }

}
