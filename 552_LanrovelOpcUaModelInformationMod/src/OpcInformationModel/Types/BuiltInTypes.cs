/*
 * Plain classes and enums that XmlSerializer maps to elements of the OPC UA Types.xsd namespace,
 * so XML using these types can be read into objects and written out again. The classes hold
 * nothing but properties, and the XmlType attributes put their elements in the schema's namespace.
 * XmlRoot on some of them lets those be the root element of a document of their own. The types
 * refer to one another, such as NodeId inside ExtensionObject and Argument and StatusCode inside
 * DiagnosticInfo and the response header, so a single deserialization fills the whole object
 * graph.
 */
namespace OpcInformationModel.Types {
    using System.Xml;
    using System.Xml.Serialization;

    // The built-in and service types of the Types.xsd schema that the types in this folder and the
    // callers in 215/550 name (added: no file of the first commit held them).

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class NodeId {
        public string Identifier { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class LocalizedText {
        public string Locale { get; set; }

        public string Text { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [XmlRoot(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable = false)]
    public class ExtensionObject {
        public NodeId TypeId { get; set; }

        /// <summary>
        /// Holding the body as a raw XmlElement leaves its content unparsed XML; only TypeId tells
        /// what it holds.
        /// </summary>
        public XmlElement Body { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [XmlRoot(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable = false)]
    public class ListOfExtensionObject {
        /// <summary>
        /// XmlElement writes each item as a repeated ExtensionObject element directly inside the
        /// list, with no extra wrapping array element.
        /// </summary>
        [XmlElement("ExtensionObject")]
        public ExtensionObject[] ExtensionObject { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    [XmlRoot(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd", IsNullable = false)]
    public class Argument {
        public string Name { get; set; }

        public NodeId DataType { get; set; }

        public int ValueRank { get; set; }

        /// <summary>
        /// XmlSerializer's Specified rule: while false, ValueRank is not written, and on reading it
        /// turns true only if the element was present, so a ValueRank of 0 with this false means
        /// absent.
        /// </summary>
        [XmlIgnore]
        public bool ValueRankSpecified { get; set; }

        /// <summary>
        /// Each dimension becomes a UInt32 child element inside ArrayDimensions; for example {2, 3}
        /// is written as two UInt32 elements.
        /// </summary>
        [XmlArrayItem("UInt32")]
        public uint[] ArrayDimensions { get; set; }

        public LocalizedText Description { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class StatusCode {
        public uint Code { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class DiagnosticInfo {
        public string AdditionalInfo { get; set; }

        public StatusCode InnerStatusCode { get; set; }

        /// <summary>
        /// The chain nests as deep as the XML does and ends where this is null.
        /// </summary>
        public DiagnosticInfo InnerDiagnosticInfo { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class RequestHeader {
        public NodeId AuthenticationToken { get; set; }

        public uint RequestHandle { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class ResponseHeader {
        public uint RequestHandle { get; set; }

        public StatusCode ServiceResult { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class ApplicationDescription {
        public string ApplicationUri { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class MonitoringParameters {
        public uint ClientHandle { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class MonitoredItemCreateRequest {
        public MonitoringMode MonitoringMode { get; set; }

        public MonitoringParameters RequestedParameters { get; set; }
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public class MonitoredItemCreateResult {
        public StatusCode StatusCode { get; set; }

        public uint MonitoredItemId { get; set; }
    }

    /// <summary>
    /// With no XmlEnum attributes, each member is written by its name as it stands, so Both_2
    /// appears as "Both_2". Declaration order also gives each member the integer in its suffix
    /// (Both_2 is 2), so casts from numeric codes only line up while the order is kept.
    /// </summary>
    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public enum TimestampsToReturn {
        Source_0,
        Server_1,
        Both_2,
        Neither_3,
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public enum MonitoringMode {
        Disabled_0,
        Sampling_1,
        Reporting_2,
    }

    /// <summary>
    /// The same rule holds here: SignAndEncrypt_3 is written by name and has the value 3.
    /// </summary>
    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public enum MessageSecurityMode {
        Invalid_0,
        None_1,
        Sign_2,
        SignAndEncrypt_3,
    }

    [XmlType(Namespace = "http://opcfoundation.org/UA/2008/02/Types.xsd")]
    public enum AxisScaleEnumeration {
        Linear_0,
        Log_1,
        Ln_2,
    }
}
