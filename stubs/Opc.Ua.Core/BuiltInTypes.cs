// Stand-in for the OPC UA .NET stack (assembly Opc.Ua.Core), which no registry serves here: the
// built-in data types of the OPC UA specification (node ids, names, texts, status codes, variants,
// data values) with the members the parts call, written from their callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Opc.Ua
{
    public enum NodeClass
    {
        Unspecified = 0,
        Object = 1,
        Variable = 2,
        Method = 4,
        ObjectType = 8,
        VariableType = 16,
        ReferenceType = 32,
        DataType = 64,
        View = 128
    }

    public enum IdType
    {
        Numeric = 0,
        String = 1,
        Guid = 2,
        Opaque = 3
    }

    public enum BuiltInType
    {
        Null = 0, Boolean = 1, SByte = 2, Byte = 3, Int16 = 4, UInt16 = 5, Int32 = 6, UInt32 = 7,
        Int64 = 8, UInt64 = 9, Float = 10, Double = 11, String = 12, DateTime = 13, Guid = 14,
        ByteString = 15, XmlElement = 16, NodeId = 17, ExpandedNodeId = 18, StatusCode = 19,
        QualifiedName = 20, LocalizedText = 21, ExtensionObject = 22, DataValue = 23, Variant = 24,
        DiagnosticInfo = 25, Number = 26, Integer = 27, UInteger = 28, Enumeration = 29
    }

    /// <summary>The identifier of a node: namespace index and a numeric, string, guid or opaque id.</summary>
    public class NodeId : IComparable, IFormattable
    {
        public static readonly NodeId Null = new NodeId(0u, 0);

        public NodeId(uint value, ushort namespaceIndex = 0) { NamespaceIndex = namespaceIndex; IdType = IdType.Numeric; Identifier = value; }
        public NodeId(string value, ushort namespaceIndex) { NamespaceIndex = namespaceIndex; IdType = IdType.String; Identifier = value; }
        public NodeId(Guid value, ushort namespaceIndex = 0) { NamespaceIndex = namespaceIndex; IdType = IdType.Guid; Identifier = value; }
        public NodeId(byte[] value, ushort namespaceIndex = 0) { NamespaceIndex = namespaceIndex; IdType = IdType.Opaque; Identifier = value; }

        /// <summary>An identifier of any kind, as it is held by another node id.</summary>
        public NodeId(object value, ushort namespaceIndex)
        {
            NamespaceIndex = namespaceIndex;
            Identifier = value;
            // Anything other than a uint, Guid or byte[] becomes a String id, so a Uuid, an int or
            // null is stored as it is under IdType.String; the stack's constructor turns a Uuid
            // into a Guid id and rejects unsupported identifier types with an ArgumentException.
            IdType = value is uint ? IdType.Numeric : value is Guid ? IdType.Guid : value is byte[] ? IdType.Opaque : IdType.String;
        }

        /// <summary>Parses the text form ("ns=1;i=5", "s=Name", ...).</summary>
        public NodeId(string text)
        {
            var parsed = Parse(text);
            NamespaceIndex = parsed.NamespaceIndex;
            IdType = parsed.IdType;
            Identifier = parsed.Identifier;
        }

        public ushort NamespaceIndex { get; }
        public IdType IdType { get; }
        public object Identifier { get; }

        public bool IsNullNodeId
        {
            get
            {
                if (NamespaceIndex != 0) return false;
                switch (IdType)
                {
                    case IdType.Numeric: return (uint)Identifier == 0;
                    case IdType.String: return string.IsNullOrEmpty((string)Identifier);
                    case IdType.Guid: return (Guid)Identifier == Guid.Empty;
                    default: return Identifier == null || ((byte[])Identifier).Length == 0;
                }
            }
        }

        public static bool IsNull(NodeId nodeId) => nodeId == null || nodeId.IsNullNodeId;

        public static implicit operator NodeId(uint value) => new NodeId(value);

        public static NodeId Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return Null;
            ushort ns = 0;
            string rest = text;
            if (rest.StartsWith("ns=", StringComparison.Ordinal))
            {
                int semi = rest.IndexOf(';');
                if (semi < 0) throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid node id: " + text);
                ns = ushort.Parse(rest.Substring(3, semi - 3), CultureInfo.InvariantCulture);
                rest = rest.Substring(semi + 1);
            }
            if (rest.Length < 2 || rest[1] != '=') throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid node id: " + text);
            string value = rest.Substring(2);
            // Bad numbers, guids or base64 text, here and in the namespace index above, escape as
            // the parser's own FormatException or OverflowException, while the stack wraps every
            // parse failure in a ServiceResultException with BadNodeIdInvalid, as thrown here only
            // for a missing ';', a missing '=' or an unknown id letter.
            switch (rest[0])
            {
                case 'i': return new NodeId(uint.Parse(value, CultureInfo.InvariantCulture), ns);
                case 's': return new NodeId(value, ns);
                case 'g': return new NodeId(new Guid(value), ns);
                case 'b': return new NodeId(Convert.FromBase64String(value), ns);
                default: throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid node id: " + text);
            }
        }

        public static ExpandedNodeId ToExpandedNodeId(NodeId nodeId, NamespaceTable namespaceTable)
        {
            if (nodeId == null) return null;
            var uri = nodeId.NamespaceIndex > 0 ? namespaceTable?.GetString(nodeId.NamespaceIndex) : null;
            return uri == null ? new ExpandedNodeId(nodeId) : new ExpandedNodeId(nodeId.Identifier, 0, uri, 0);
        }

        internal string IdentifierText()
        {
            switch (IdType)
            {
                case IdType.Numeric: return "i=" + ((uint)Identifier).ToString(CultureInfo.InvariantCulture);
                case IdType.String: return "s=" + Identifier;
                case IdType.Guid: return "g=" + Identifier;
                default: return "b=" + Convert.ToBase64String((byte[])Identifier ?? new byte[0]);
            }
        }

        public string Format() => NamespaceIndex == 0 ? IdentifierText() : "ns=" + NamespaceIndex.ToString(CultureInfo.InvariantCulture) + ";" + IdentifierText();

        public override string ToString() => Format();

        public string ToString(string format, IFormatProvider formatProvider) => Format();

        internal static bool IdentifierEquals(object a, object b)
        {
            if (a is byte[] ba && b is byte[] bb) return ba.SequenceEqual(bb);
            return Equals(a, b);
        }

        public override bool Equals(object obj)
        {
            if (obj is ExpandedNodeId expanded)
            {
                if (expanded.NamespaceUri != null || expanded.ServerIndex != 0) return false;
                obj = expanded.InnerNodeId;
            }
            if (!(obj is NodeId other)) return false;
            if (IsNullNodeId && other.IsNullNodeId) return true;
            return NamespaceIndex == other.NamespaceIndex && IdType == other.IdType && IdentifierEquals(Identifier, other.Identifier);
        }

        public override int GetHashCode()
        {
            if (IsNullNodeId) return 0;
            int idHash = Identifier is byte[] bytes ? bytes.Aggregate(17, (h, b) => h * 31 + b) : Identifier.GetHashCode();
            return (NamespaceIndex * 397) ^ idHash;
        }

        /// <summary>
        /// Orders by the ordinal text form, so "i=10" comes before "i=9" because '1' sorts below
        /// '9'; the stack compares namespace index, id type and then the identifier values, putting
        /// i=9 first.
        /// </summary>
        public int CompareTo(object obj) => string.CompareOrdinal(Format(), obj is NodeId other ? other.Format() : obj?.ToString());

        public static bool operator ==(NodeId a, object b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(NodeId a, object b) => !(a == b);
    }

    /// <summary>A node id that may name its namespace by URI (and its server) instead of by index.</summary>
    public class ExpandedNodeId : IFormattable
    {
        public static readonly ExpandedNodeId Null = new ExpandedNodeId(NodeId.Null);

        public ExpandedNodeId(NodeId nodeId) { InnerNodeId = nodeId ?? NodeId.Null; }

        public ExpandedNodeId(object identifier, ushort namespaceIndex, string namespaceUri, uint serverIndex)
        {
            InnerNodeId = new NodeId(identifier, namespaceIndex);
            NamespaceUri = namespaceUri;
            ServerIndex = serverIndex;
        }

        internal NodeId InnerNodeId { get; }
        public ushort NamespaceIndex => InnerNodeId.NamespaceIndex;
        public IdType IdType => InnerNodeId.IdType;
        public object Identifier => InnerNodeId.Identifier;
        public string NamespaceUri { get; }
        public uint ServerIndex { get; }
        public bool IsAbsolute => NamespaceUri != null || ServerIndex > 0;
        public bool IsNull => string.IsNullOrEmpty(NamespaceUri) && InnerNodeId.IsNullNodeId;

        public static bool IsNullExpandedNodeId(ExpandedNodeId id) => id == null || id.IsNull;

        public static implicit operator ExpandedNodeId(NodeId nodeId) => nodeId == null ? null : new ExpandedNodeId(nodeId);

        public static ExpandedNodeId Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return Null;
            uint server = 0;
            string rest = text;
            if (rest.StartsWith("svr=", StringComparison.Ordinal))
            {
                int semi = rest.IndexOf(';');
                server = uint.Parse(rest.Substring(4, semi - 4), CultureInfo.InvariantCulture);
                rest = rest.Substring(semi + 1);
            }
            if (rest.StartsWith("nsu=", StringComparison.Ordinal))
            {
                int semi = rest.IndexOf(';');
                if (semi < 0) throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Invalid expanded node id: " + text);
                string uri = Uri.UnescapeDataString(rest.Substring(4, semi - 4));
                var inner = NodeId.Parse(rest.Substring(semi + 1));
                return new ExpandedNodeId(inner.Identifier, 0, uri, server);
            }
            var nodeId = NodeId.Parse(rest);
            return server == 0 ? new ExpandedNodeId(nodeId) : new ExpandedNodeId(nodeId.Identifier, nodeId.NamespaceIndex, null, server);
        }

        /// <summary>The local node id, with a namespace URI looked up in the table; null where the table lacks it.</summary>
        public static NodeId ToNodeId(ExpandedNodeId id, NamespaceTable namespaceTable)
        {
            if (id == null) return null;
            if (id.ServerIndex != 0) return null;
            if (string.IsNullOrEmpty(id.NamespaceUri)) return id.InnerNodeId;
            int index = namespaceTable?.GetIndex(id.NamespaceUri) ?? -1;
            return index < 0 ? null : new NodeId(id.Identifier, (ushort)index);
        }

        public string Format()
        {
            // The namespace URI is written unescaped although Parse unescapes it, so a URI holding
            // "%20" reads back as one with a space; the stack's Format percent-escapes such
            // characters so the text parses back to the same URI.
            string text = NamespaceUri != null ? "nsu=" + NamespaceUri + ";" + InnerNodeId.IdentifierText() : InnerNodeId.Format();
            return ServerIndex > 0 ? "svr=" + ServerIndex.ToString(CultureInfo.InvariantCulture) + ";" + text : text;
        }

        public override string ToString() => Format();

        public string ToString(string format, IFormatProvider formatProvider) => Format();

        public override bool Equals(object obj)
        {
            if (obj is NodeId nodeId) return NamespaceUri == null && ServerIndex == 0 && InnerNodeId.Equals(nodeId);
            if (!(obj is ExpandedNodeId other)) return false;
            return NamespaceUri == other.NamespaceUri && ServerIndex == other.ServerIndex && InnerNodeId.Equals(other.InnerNodeId);
        }

        public override int GetHashCode() => InnerNodeId.GetHashCode() ^ (NamespaceUri?.GetHashCode() ?? 0);

        public static bool operator ==(ExpandedNodeId a, object b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(ExpandedNodeId a, object b) => !(a == b);
    }

    /// <summary>A name qualified by a namespace index ("1:Name").</summary>
    public class QualifiedName : IFormattable
    {
        public QualifiedName(string name, ushort namespaceIndex = 0) { Name = name; NamespaceIndex = namespaceIndex; }

        public ushort NamespaceIndex { get; }
        public string Name { get; }

        public static bool IsNull(QualifiedName name) => name == null || string.IsNullOrEmpty(name.Name);

        public static QualifiedName Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return new QualifiedName(string.Empty);
            int colon = text.IndexOf(':');
            if (colon > 0 && ushort.TryParse(text.Substring(0, colon), NumberStyles.None, CultureInfo.InvariantCulture, out var ns))
            {
                return new QualifiedName(text.Substring(colon + 1), ns);
            }
            return new QualifiedName(text);
        }

        public static implicit operator QualifiedName(string name) => new QualifiedName(name);

        public override string ToString() => NamespaceIndex == 0 ? Name ?? string.Empty : NamespaceIndex.ToString(CultureInfo.InvariantCulture) + ":" + Name;
        public string ToString(string format, IFormatProvider formatProvider) => ToString();

        public override bool Equals(object obj) => obj is QualifiedName other && other.NamespaceIndex == NamespaceIndex && other.Name == Name;
        public override int GetHashCode() => (Name?.GetHashCode() ?? 0) ^ NamespaceIndex;
        public static bool operator ==(QualifiedName a, QualifiedName b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(QualifiedName a, QualifiedName b) => !(a == b);
    }

    /// <summary>A text with its locale.</summary>
    public class LocalizedText : IFormattable
    {
        public LocalizedText(string text) : this(null, text) { }
        public LocalizedText(string locale, string text) { Locale = locale; Text = text; }

        public string Locale { get; }
        public string Text { get; }

        public static bool IsNullOrEmpty(LocalizedText text) => text == null || string.IsNullOrEmpty(text.Text);
        public static LocalizedText ToLocalizedText(string text) => new LocalizedText(text);
        public static implicit operator LocalizedText(string text) => new LocalizedText(text);

        public override string ToString() => Text ?? string.Empty;
        public string ToString(string format, IFormatProvider formatProvider) => ToString();
        public override bool Equals(object obj) => obj is LocalizedText other && other.Text == Text && other.Locale == Locale;
        public override int GetHashCode() => Text?.GetHashCode() ?? 0;
    }

    /// <summary>A 32 bit status code: its two top bits tell good, uncertain or bad.</summary>
    public struct StatusCode
    {
        public StatusCode(uint code) { Code = code; }

        public uint Code { get; set; }

        public static implicit operator StatusCode(uint code) => new StatusCode(code);
        public static implicit operator uint(StatusCode code) => code.Code;

        public static bool IsGood(StatusCode code) => (code.Code & 0xC0000000) == 0;
        public static bool IsBad(StatusCode code) => (code.Code & 0x80000000) != 0;
        public static bool IsNotGood(StatusCode code) => (code.Code & 0xC0000000) != 0;
        public static bool IsUncertain(StatusCode code) => (code.Code & 0xC0000000) == 0x40000000;

        public override string ToString()
        {
            // Only the constants listed in StatusCodes below have names, so an unlisted code such
            // as 0x80FF0000 prints as "0x80FF0000"; the stack's StatusCodes names every code the
            // specification defines.
            var name = StatusCodes.GetName(Code);
            return name ?? string.Format(CultureInfo.InvariantCulture, "0x{0:X8}", Code);
        }
    }

    /// <summary>The status codes the parts name, with their numbers from the specification.</summary>
    public static class StatusCodes
    {
        public const uint Good = 0x00000000;
        public const uint Bad = 0x80000000;
        public const uint BadUnexpectedError = 0x80010000;
        public const uint BadInternalError = 0x80020000;
        public const uint BadCommunicationError = 0x80050000;
        public const uint BadTimeout = 0x800A0000;
        public const uint BadServiceUnsupported = 0x800B0000;
        public const uint BadNothingToDo = 0x800F0000;
        public const uint BadCertificateUntrusted = 0x801A0000;
        public const uint BadIdentityTokenInvalid = 0x80200000;
        public const uint BadSessionIdInvalid = 0x80250000;
        public const uint BadNoSubscription = 0x80790000;
        public const uint BadNodeIdInvalid = 0x80330000;
        public const uint BadNodeIdUnknown = 0x80340000;
        public const uint BadUserAccessDenied = 0x801F0000;
        public const uint BadTooManySessions = 0x80560000;
        public const uint BadNotConnected = 0x808A0000;
        public const uint BadNoCommunication = 0x80310000;
        public const uint BadMaxConnectionsReached = 0x80B70000;
        public const uint BadInvalidArgument = 0x80AB0000;
        public const uint BadTcpEndpointUrlInvalid = 0x80830000;
        public const uint BadNotWritable = 0x803B0000;

        public static string GetName(uint code) =>
            typeof(StatusCodes).GetFields().FirstOrDefault(f => f.IsLiteral && (uint)f.GetRawConstantValue() == code)?.Name;
    }

    public static class ValueRanks
    {
        public const int ScalarOrOneDimension = -3;
        public const int Any = -2;
        public const int Scalar = -1;
        public const int OneOrMoreDimensions = 0;
        public const int OneDimension = 1;
        public const int TwoDimensions = 2;
    }

    public static class Attributes
    {
        public const uint NodeId = 1;
        public const uint NodeClass = 2;
        public const uint BrowseName = 3;
        public const uint DisplayName = 4;
        public const uint Description = 5;
        public const uint Value = 13;
        public const uint DataType = 14;
        public const uint ValueRank = 15;
    }

    /// <summary>The built-in type and value rank of a value.</summary>
    public class TypeInfo
    {
        public static readonly TypeInfo Unknown = new TypeInfo(BuiltInType.Null, ValueRanks.Any);

        public TypeInfo(BuiltInType builtInType, int valueRank) { BuiltInType = builtInType; ValueRank = valueRank; }

        public BuiltInType BuiltInType { get; }
        public int ValueRank { get; }

        /// <summary>The type info of a .NET value: scalars, one-dimensional arrays and matrices.</summary>
        public static TypeInfo Construct(object value)
        {
            if (value == null) return Unknown;
            if (value is Matrix matrix) return new TypeInfo(matrix.TypeInfo.BuiltInType, matrix.Dimensions.Length);
            if (value is byte[]) return new TypeInfo(BuiltInType.ByteString, ValueRanks.Scalar);
            var type = value.GetType();
            if (type.IsArray)
            {
                return new TypeInfo(GetBuiltInType(type.GetElementType()), type.GetArrayRank());
            }
            return new TypeInfo(GetBuiltInType(type), ValueRanks.Scalar);
        }

        internal static BuiltInType GetBuiltInType(Type type)
        {
            if (type == typeof(bool)) return BuiltInType.Boolean;
            if (type == typeof(sbyte)) return BuiltInType.SByte;
            if (type == typeof(byte)) return BuiltInType.Byte;
            if (type == typeof(short)) return BuiltInType.Int16;
            if (type == typeof(ushort)) return BuiltInType.UInt16;
            if (type == typeof(int)) return BuiltInType.Int32;
            if (type == typeof(uint)) return BuiltInType.UInt32;
            if (type == typeof(long)) return BuiltInType.Int64;
            if (type == typeof(ulong)) return BuiltInType.UInt64;
            if (type == typeof(float)) return BuiltInType.Float;
            if (type == typeof(double)) return BuiltInType.Double;
            if (type == typeof(string)) return BuiltInType.String;
            if (type == typeof(DateTime)) return BuiltInType.DateTime;
            if (type == typeof(Guid) || type == typeof(Uuid)) return BuiltInType.Guid;
            if (type == typeof(byte[])) return BuiltInType.ByteString;
            if (typeof(XmlElement).IsAssignableFrom(type)) return BuiltInType.XmlElement;
            if (type == typeof(NodeId)) return BuiltInType.NodeId;
            if (type == typeof(ExpandedNodeId)) return BuiltInType.ExpandedNodeId;
            if (type == typeof(StatusCode)) return BuiltInType.StatusCode;
            if (type == typeof(QualifiedName)) return BuiltInType.QualifiedName;
            if (type == typeof(LocalizedText)) return BuiltInType.LocalizedText;
            if (type == typeof(ExtensionObject)) return BuiltInType.ExtensionObject;
            if (type == typeof(DataValue)) return BuiltInType.DataValue;
            if (type == typeof(Variant)) return BuiltInType.Variant;
            if (type.IsEnum) return BuiltInType.Enumeration;
            // Every other type ends here as Null, IEncodeable structures such as Argument among
            // them; the stack's TypeInfo gives an IEncodeable type the ExtensionObject built-in
            // type.
            return BuiltInType.Null;
        }
    }

    /// <summary>A Guid as the stack's own value type.</summary>
    public struct Uuid
    {
        public Uuid(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public static implicit operator Guid(Uuid uuid) => uuid.Guid;
        public override string ToString() => Guid.ToString();
    }

    /// <summary>A multi-dimensional array value: its elements flat, and the length of each dimension.</summary>
    public class Matrix
    {
        public Matrix(Array elements, BuiltInType builtInType, params int[] dimensions)
        {
            // The element count is not checked against the dimensions, so 5 elements with
            // dimensions 2 and 3 are kept; the stack's Matrix throws ArgumentException when the
            // count differs from the product of the dimensions.
            Elements = elements;
            Dimensions = dimensions;
            TypeInfo = new TypeInfo(builtInType, dimensions.Length);
        }

        public Array Elements { get; }
        public int[] Dimensions { get; }
        public TypeInfo TypeInfo { get; }
    }

    /// <summary>A value of any built-in type, with its type info.</summary>
    public struct Variant
    {
        public static readonly Variant Null = new Variant(null);

        public Variant(object value)
        {
            Value = value;
            TypeInfo = TypeInfo.Construct(value);
        }

        public Variant(object value, TypeInfo typeInfo)
        {
            Value = value;
            TypeInfo = typeInfo ?? TypeInfo.Construct(value);
        }

        public object Value { get; }
        public TypeInfo TypeInfo { get; }

        public override string ToString() => Value?.ToString() ?? string.Empty;
    }

    /// <summary>A value with its status and time stamps.</summary>
    public class DataValue
    {
        public DataValue() { }
        public DataValue(Variant value) { WrappedValue = value; }
        public DataValue(StatusCode statusCode) { StatusCode = statusCode; }

        public Variant WrappedValue { get; set; }
        public object Value { get => WrappedValue.Value; set => WrappedValue = new Variant(value); }
        public StatusCode StatusCode { get; set; }
        public DateTime SourceTimestamp { get; set; }
        public DateTime ServerTimestamp { get; set; }
    }

    /// <summary>A structure that can be written in the binary encoding.</summary>
    public interface IEncodeable
    {
        ExpandedNodeId TypeId { get; }
        ExpandedNodeId BinaryEncodingId { get; }
        ExpandedNodeId XmlEncodingId { get; }
        void Encode(IEncoder encoder);
    }

    /// <summary>A structure value: a decoded body (IEncodeable), its binary bytes or its XML.</summary>
    public class ExtensionObject
    {
        public ExtensionObject() { }
        public ExtensionObject(object body) { Body = body; TypeId = (body as IEncodeable)?.TypeId ?? ExpandedNodeId.Null; }
        public ExtensionObject(ExpandedNodeId typeId, object body) { TypeId = typeId; Body = body; }

        public ExpandedNodeId TypeId { get; set; } = ExpandedNodeId.Null;
        public object Body { get; set; }

        /// <summary>The size of the binary encoded body, as found in a message (0 where it was not decoded from one).</summary>
        public int BodySize { get; set; }

        public static bool IsNull(ExtensionObject value) => value == null || value.Body == null;

        public static object ToEncodeable(ExtensionObject value) => value?.Body as IEncodeable;

        /// <summary>The body written with the binary encoder.</summary>
        public byte[] GetBinaryEncodedValue(ServiceMessageContext context)
        {
            var encoder = new BinaryEncoder(context);
            if (Body is byte[] bytes) return bytes;
            if (Body is IEncodeable encodeable) encodeable.Encode(encoder);
            else if (Body is XmlElement xml) encoder.WriteXmlElement(null, xml);
            return encoder.CloseAndReturnBuffer();
        }
    }

    /// <summary>A read-only view of a list (array dimensions and the like).</summary>
    public class ReadOnlyList<T> : IList<T>
    {
        private readonly IList<T> _items;

        public ReadOnlyList(IList<T> items) { _items = items ?? new T[0]; }
        public ReadOnlyList(IEnumerable<T> items) { _items = items?.ToList() ?? new List<T>(); }

        public static implicit operator ReadOnlyList<T>(T[] items) => new ReadOnlyList<T>((IList<T>)items);

        public T this[int index] { get => _items[index]; set => throw new NotSupportedException(); }
        public int Count => _items.Count;
        public bool IsReadOnly => true;
        public void Add(T item) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        public bool Contains(T item) => _items.Contains(item);
        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        public int IndexOf(T item) => _items.IndexOf(item);
        public void Insert(int index, T item) => throw new NotSupportedException();
        public bool Remove(T item) => throw new NotSupportedException();
        public void RemoveAt(int index) => throw new NotSupportedException();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The namespace URIs a node set or server uses: an index per URI, 0 for the UA namespace.</summary>
    public class NamespaceTable
    {
        public const string OpcUaNamespaceUri = "http://opcfoundation.org/UA/";

        private readonly List<string> _uris = new List<string> { OpcUaNamespaceUri };

        public NamespaceTable() { }
        public NamespaceTable(IEnumerable<string> uris) { Update(uris); }

        public int Count => _uris.Count;

        public int GetIndex(string uri) => uri == null ? -1 : _uris.IndexOf(uri);

        public ushort GetIndexOrAppend(string uri)
        {
            int index = GetIndex(uri);
            if (index < 0)
            {
                _uris.Add(uri);
                index = _uris.Count - 1;
            }
            return (ushort)index;
        }

        public string GetString(uint index) => index < _uris.Count ? _uris[(int)index] : null;

        public void Update(IEnumerable<string> uris)
        {
            // Takes the list as given: null leaves just the UA namespace, and ["urn:a"] puts that
            // URI at index 0 with the UA namespace left out; the stack's table throws
            // ArgumentNullException for null and ArgumentException unless the first URI is the UA
            // namespace.
            _uris.Clear();
            _uris.AddRange(uris ?? new[] { OpcUaNamespaceUri });
            if (_uris.Count == 0) _uris.Add(OpcUaNamespaceUri);
        }

        public string[] ToArray() => _uris.ToArray();
    }

    /// <summary>The argument of a method: name, data type and array form.</summary>
    public class Argument : IEncodeable
    {
        public Argument() { }
        public Argument(string name, NodeId dataType, int valueRank, string description)
        {
            Name = name; DataType = dataType; ValueRank = valueRank; Description = description;
        }

        public string Name { get; set; }
        public NodeId DataType { get; set; } = NodeId.Null;
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public UInt32Collection ArrayDimensions { get; set; } = new UInt32Collection();
        public LocalizedText Description { get; set; }

        public ExpandedNodeId TypeId => DataTypeIds.Argument;
        public ExpandedNodeId BinaryEncodingId => ObjectIds.Argument_Encoding_DefaultBinary;
        public ExpandedNodeId XmlEncodingId => ObjectIds.Argument_Encoding_DefaultXml;

        public void Encode(IEncoder encoder)
        {
            encoder.WriteString("Name", Name);
            encoder.WriteNodeId("DataType", DataType);
            encoder.WriteInt32("ValueRank", ValueRank);
            encoder.WriteUInt32Array("ArrayDimensions", ArrayDimensions);
            encoder.WriteLocalizedText("Description", Description);
        }
    }

    public class UInt32Collection : List<uint>
    {
        public UInt32Collection() { }
        public UInt32Collection(IEnumerable<uint> items) : base(items) { }
    }

    /// <summary>A field of a structure data type.</summary>
    public class StructureField : IEncodeable
    {
        public string Name { get; set; }
        public LocalizedText Description { get; set; }
        public NodeId DataType { get; set; } = NodeId.Null;
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public UInt32Collection ArrayDimensions { get; set; } = new UInt32Collection();
        public uint MaxStringLength { get; set; }
        public bool IsOptional { get; set; }

        public ExpandedNodeId TypeId => DataTypeIds.StructureField;
        public ExpandedNodeId BinaryEncodingId => ObjectIds.StructureField_Encoding_DefaultBinary;
        /// <summary>
        /// Fixed at ExpandedNodeId.Null here and in StructureDefinition, EnumField, EnumDefinition
        /// and EnumValueType, while Argument gives its XML encoding; in the stack each of these
        /// types returns its own DefaultXml encoding id.
        /// </summary>
        public ExpandedNodeId XmlEncodingId => ExpandedNodeId.Null;

        public void Encode(IEncoder encoder)
        {
            encoder.WriteString("Name", Name);
            encoder.WriteLocalizedText("Description", Description);
            encoder.WriteNodeId("DataType", DataType);
            encoder.WriteInt32("ValueRank", ValueRank);
            encoder.WriteUInt32Array("ArrayDimensions", ArrayDimensions);
            encoder.WriteUInt32("MaxStringLength", MaxStringLength);
            encoder.WriteBoolean("IsOptional", IsOptional);
        }
    }

    public class StructureFieldCollection : List<StructureField> { }

    public class EnumFieldCollection : List<EnumField> { }

    public enum StructureType
    {
        Structure = 0,
        StructureWithOptionalFields = 1,
        Union = 2
    }

    /// <summary>The definition of a structure data type: its fields.</summary>
    public class StructureDefinition : IEncodeable
    {
        public NodeId DefaultEncodingId { get; set; } = NodeId.Null;
        public NodeId BaseDataType { get; set; } = NodeId.Null;
        public StructureType StructureType { get; set; }
        public StructureFieldCollection Fields { get; set; } = new StructureFieldCollection();

        public ExpandedNodeId TypeId => DataTypeIds.StructureDefinition;
        public ExpandedNodeId BinaryEncodingId => ObjectIds.StructureDefinition_Encoding_DefaultBinary;
        public ExpandedNodeId XmlEncodingId => ExpandedNodeId.Null;

        public void Encode(IEncoder encoder)
        {
            encoder.WriteNodeId("DefaultEncodingId", DefaultEncodingId);
            encoder.WriteNodeId("BaseDataType", BaseDataType);
            encoder.WriteInt32("StructureType", (int)StructureType);
            encoder.WriteInt32("NoOfFields", Fields.Count);
            foreach (var field in Fields) field.Encode(encoder);
        }
    }

    /// <summary>A value of an enumeration data type.</summary>
    public class EnumField : IEncodeable
    {
        public long Value { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public string Name { get; set; }

        public ExpandedNodeId TypeId => DataTypeIds.EnumField;
        public ExpandedNodeId BinaryEncodingId => ObjectIds.EnumField_Encoding_DefaultBinary;
        public ExpandedNodeId XmlEncodingId => ExpandedNodeId.Null;

        public void Encode(IEncoder encoder)
        {
            encoder.WriteInt64("Value", Value);
            encoder.WriteLocalizedText("DisplayName", DisplayName);
            encoder.WriteLocalizedText("Description", Description);
            encoder.WriteString("Name", Name);
        }
    }

    /// <summary>The definition of an enumeration data type: its fields.</summary>
    public class EnumDefinition : IEncodeable
    {
        public EnumFieldCollection Fields { get; set; } = new EnumFieldCollection();

        public ExpandedNodeId TypeId => DataTypeIds.EnumDefinition;
        public ExpandedNodeId BinaryEncodingId => ObjectIds.EnumDefinition_Encoding_DefaultBinary;
        public ExpandedNodeId XmlEncodingId => ExpandedNodeId.Null;

        public void Encode(IEncoder encoder)
        {
            encoder.WriteInt32("NoOfFields", Fields.Count);
            foreach (var field in Fields) field.Encode(encoder);
        }
    }

    /// <summary>A value of an enumeration that has EnumValues (value, display name, description).</summary>
    public class EnumValueType : IEncodeable
    {
        public long Value { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }

        public ExpandedNodeId TypeId => DataTypeIds.EnumValueType;
        public ExpandedNodeId BinaryEncodingId => ObjectIds.EnumValueType_Encoding_DefaultBinary;
        public ExpandedNodeId XmlEncodingId => ExpandedNodeId.Null;

        public void Encode(IEncoder encoder)
        {
            encoder.WriteInt64("Value", Value);
            encoder.WriteLocalizedText("DisplayName", DisplayName);
            encoder.WriteLocalizedText("Description", Description);
        }
    }

    /// <summary>The outcome of a service call: its status code.</summary>
    public class ServiceResult
    {
        public ServiceResult(uint code) { Code = code; }

        public uint Code { get; }

        public StatusCode StatusCode => new StatusCode(Code);

        public override string ToString() => StatusCode.ToString();
    }

    /// <summary>An error of a service call, with its status code.</summary>
    public class ServiceResultException : Exception
    {
        public ServiceResultException(uint statusCode) : this(statusCode, new StatusCode(statusCode).ToString()) { }
        public ServiceResultException(uint statusCode, string message) : base(message) { StatusCode = statusCode; }
        public ServiceResultException(uint statusCode, string message, Exception innerException) : base(message, innerException) { StatusCode = statusCode; }

        public uint StatusCode { get; }

        public ServiceResult Result => new ServiceResult(StatusCode);
    }

    public static class Utils
    {
        public static string Format(string text, params object[] args) => string.Format(CultureInfo.InvariantCulture, text, args);
    }

    public static class BuiltInTypes
    {
        /// <summary>The boolean a value stands for: a bool itself, a non-zero number, or the text "true".</summary>
        public static bool GetBoolValue(object value)
        {
            switch (value)
            {
                case null: return false;
                case bool b: return b;
                case string s: return bool.TryParse(s, out var parsed) && parsed;
                default: return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            }
        }
    }
}
