// The project's own XML model of the OPC UA node set file format (the public UANodeSet schema,
// namespace http://opcfoundation.org/UA/2011/03/UANodeSet.xsd), which no part holds. Written from the
// callers in 552/550/600: the elements and attributes they read and write.
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace OpcInformationModel
{
    /// <summary>
    /// Every type of the model carries the UANodeSet schema namespace, so only elements in that
    /// namespace are matched on reading and all are written in it.
    /// </summary>
    [XmlType(Namespace = UANodeSet.Xmlns)]
    [XmlRoot("UANodeSet", Namespace = UANodeSet.Xmlns, IsNullable = false)]
    public class UANodeSet
    {
        internal const string Xmlns = "http://opcfoundation.org/UA/2011/03/UANodeSet.xsd";

        /// <summary>
        /// XmlArrayItem gives a wrapper element named after the property with one Uri child per
        /// entry; in the node set format, ns=1 in a node id refers to the first entry.
        /// </summary>
        [XmlArrayItem("Uri", IsNullable = false)]
        public string[] NamespaceUris { get; set; }

        [XmlArrayItem("Uri", IsNullable = false)]
        public string[] ServerUris { get; set; }

        [XmlArrayItem("Model", IsNullable = false)]
        public ModelTableEntry[] Models { get; set; }

        /// <summary>
        /// Each Alias child names a node id by its Alias attribute, with the node id itself as
        /// element text (see NodeIdAlias).
        /// </summary>
        [XmlArrayItem("Alias", IsNullable = false)]
        public NodeIdAlias[] Aliases { get; set; }

        [XmlArrayItem("Extension", IsNullable = false)]
        public XmlElement[] Extensions { get; set; }

        /// <summary>
        /// Without an XmlArray wrapper, the nodes sit directly under the root, and each element
        /// name selects the subclass created; child elements with other names are not read into
        /// Items.
        /// </summary>
        [XmlElement("UAObject", typeof(UAObject))]
        [XmlElement("UAVariable", typeof(UAVariable))]
        [XmlElement("UAMethod", typeof(UAMethod))]
        [XmlElement("UAView", typeof(UAView))]
        [XmlElement("UAObjectType", typeof(UAObjectType))]
        [XmlElement("UAVariableType", typeof(UAVariableType))]
        [XmlElement("UADataType", typeof(UADataType))]
        [XmlElement("UAReferenceType", typeof(UAReferenceType))]
        public UANode[] Items { get; set; }

        [XmlAttribute]
        public DateTime LastModified { get; set; }

        /// <summary>
        /// XmlSerializer's Specified pattern: LastModified is written only while this is true, and
        /// reading sets it when the attribute is present, so a new node set omits the attribute.
        /// </summary>
        [XmlIgnore]
        public bool LastModifiedSpecified { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class ModelTableEntry
    {
        /// <summary>
        /// Required models reuse this type and repeat as RequiredModel elements without a wrapper.
        /// </summary>
        [XmlElement("RequiredModel")]
        public ModelTableEntry[] RequiredModel { get; set; }

        [XmlAttribute]
        public string ModelUri { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public DateTime PublicationDate { get; set; }

        /// <summary>
        /// Same Specified pattern as LastModified on UANodeSet.
        /// </summary>
        [XmlIgnore]
        public bool PublicationDateSpecified { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class NodeIdAlias
    {
        [XmlAttribute]
        public string Alias { get; set; }

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class LocalizedText
    {
        /// <summary>
        /// The initializer and DefaultValue agree: an absent attribute leaves the empty string, and
        /// an empty locale is not written. The same pairing holds for every defaulted member below.
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        public string Locale { get; set; } = "";

        [XmlText]
        public string Value { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class Reference
    {
        [XmlAttribute]
        public string ReferenceType { get; set; }

        /// <summary>
        /// Only inverse references get an IsForward attribute, set to false.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool IsForward { get; set; } = true;

        /// <summary>
        /// The target node id, as element text.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    /// <summary>
    /// XmlInclude tells the serializer of the derived types it may meet behind a UANode reference.
    /// </summary>
    [XmlInclude(typeof(UAInstance))]
    [XmlInclude(typeof(UAType))]
    [XmlType(Namespace = UANodeSet.Xmlns)]
    public abstract class UANode
    {
        /// <summary>
        /// Repeated without wrapper, one element per locale.
        /// </summary>
        [XmlElement("DisplayName")]
        public LocalizedText[] DisplayName { get; set; }

        [XmlElement("Description")]
        public LocalizedText[] Description { get; set; }

        [XmlElement("Category")]
        public string[] Category { get; set; }

        public string Documentation { get; set; }

        /// <summary>
        /// A References wrapper with one Reference child each; a null array writes no wrapper.
        /// </summary>
        [XmlArrayItem("Reference", IsNullable = false)]
        public Reference[] References { get; set; }

        [XmlArrayItem("Extension", IsNullable = false)]
        public XmlElement[] Extensions { get; set; }

        [XmlAttribute]
        public string NodeId { get; set; }

        [XmlAttribute]
        public string BrowseName { get; set; }

        /// <summary>
        /// Zero masks are left out of the output.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(typeof(uint), "0")]
        public uint WriteMask { get; set; }

        [XmlAttribute]
        [DefaultValue(typeof(uint), "0")]
        public uint UserWriteMask { get; set; }

        [XmlAttribute]
        public string SymbolicName { get; set; }
    }

    [XmlInclude(typeof(UAObject))]
    [XmlInclude(typeof(UAVariable))]
    [XmlInclude(typeof(UAMethod))]
    [XmlInclude(typeof(UAView))]
    [XmlType(Namespace = UANodeSet.Xmlns)]
    public abstract class UAInstance : UANode
    {
        [XmlAttribute]
        public string ParentNodeId { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class UAObject : UAInstance
    {
        [XmlAttribute]
        [DefaultValue(typeof(byte), "0")]
        public byte EventNotifier { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class UAVariable : UAInstance
    {
        /// <summary>
        /// The value is kept as a raw XmlElement; the serializer does not interpret its content.
        /// </summary>
        public XmlElement Value { get; set; }

        /// <summary>
        /// Written only when it differs from this default string; an absent attribute reads back as
        /// the same default.
        /// </summary>
        [XmlAttribute]
        [DefaultValue("i=24")]
        public string DataType { get; set; } = "i=24";

        [XmlAttribute]
        [DefaultValue(-1)]
        public int ValueRank { get; set; } = -1;

        /// <summary>
        /// Kept as text here, unlike the integer ArrayDimensions of DataTypeField.
        /// </summary>
        [XmlAttribute]
        [DefaultValue("")]
        public string ArrayDimensions { get; set; } = "";

        /// <summary>
        /// Both access levels default to 1 and are omitted at that value.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(typeof(byte), "1")]
        public byte AccessLevel { get; set; } = 1;

        [XmlAttribute]
        [DefaultValue(typeof(byte), "1")]
        public byte UserAccessLevel { get; set; } = 1;

        /// <summary>
        /// DefaultValue(0D) is a double, matching the property, so a zero interval is omitted.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(0D)]
        public double MinimumSamplingInterval { get; set; }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool Historizing { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class UAMethod : UAInstance
    {
        [XmlAttribute]
        public string MethodDeclarationId { get; set; }

        /// <summary>
        /// Methods count as executable unless the attribute says false.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(true)]
        public bool Executable { get; set; } = true;

        [XmlAttribute]
        [DefaultValue(true)]
        public bool UserExecutable { get; set; } = true;
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class UAView : UAInstance
    {
        [XmlAttribute]
        [DefaultValue(false)]
        public bool ContainsNoLoops { get; set; }

        [XmlAttribute]
        [DefaultValue(typeof(byte), "0")]
        public byte EventNotifier { get; set; }
    }

    [XmlInclude(typeof(UAObjectType))]
    [XmlInclude(typeof(UAVariableType))]
    [XmlInclude(typeof(UADataType))]
    [XmlInclude(typeof(UAReferenceType))]
    [XmlType(Namespace = UANodeSet.Xmlns)]
    public abstract class UAType : UANode
    {
        /// <summary>
        /// Written only for abstract types.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsAbstract { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class UAObjectType : UAType
    {
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class UAVariableType : UAType
    {
        /// <summary>
        /// Mirrors UAVariable's Value, DataType, ValueRank and ArrayDimensions with the same
        /// defaults.
        /// </summary>
        public XmlElement Value { get; set; }

        [XmlAttribute]
        [DefaultValue("i=24")]
        public string DataType { get; set; } = "i=24";

        [XmlAttribute]
        [DefaultValue(-1)]
        public int ValueRank { get; set; } = -1;

        [XmlAttribute]
        [DefaultValue("")]
        public string ArrayDimensions { get; set; } = "";
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class UADataType : UAType
    {
        /// <summary>
        /// Optional; a data type with no definition writes no Definition element.
        /// </summary>
        public DataTypeDefinition Definition { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class UAReferenceType : UAType
    {
        /// <summary>
        /// Repeated per locale like DisplayName.
        /// </summary>
        [XmlElement("InverseName")]
        public LocalizedText[] InverseName { get; set; }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool Symmetric { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class DataTypeDefinition
    {
        /// <summary>
        /// Fields repeat as Field elements directly inside Definition, in document order.
        /// </summary>
        [XmlElement("Field")]
        public DataTypeField[] Field { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string SymbolicName { get; set; }

        [XmlAttribute]
        public string BaseType { get; set; }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsUnion { get; set; }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsOptionSet { get; set; }
    }

    [XmlType(Namespace = UANodeSet.Xmlns)]
    public class DataTypeField
    {
        [XmlElement("DisplayName")]
        public LocalizedText[] DisplayName { get; set; }

        [XmlElement("Description")]
        public LocalizedText[] Description { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string SymbolicName { get; set; }

        [XmlAttribute]
        [DefaultValue("i=24")]
        public string DataType { get; set; } = "i=24";

        [XmlAttribute]
        [DefaultValue(-1)]
        public int ValueRank { get; set; } = -1;

        /// <summary>
        /// An integer here, and zero is omitted, unlike the string ArrayDimensions of variables.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(0)]
        public int ArrayDimensions { get; set; }

        /// <summary>
        /// A field read without a Value attribute gets -1, and -1 is never written.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(-1)]
        public int Value { get; set; } = -1;

        /// <summary>
        /// Written only for optional fields.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsOptional { get; set; }
    }
}
