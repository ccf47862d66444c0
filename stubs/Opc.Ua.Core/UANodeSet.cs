// Stand-in for the OPC UA .NET stack (assembly Opc.Ua.Core, namespace Opc.Ua.Export): the reader of
// node set files in the public UANodeSet XML schema. Read parses a file, Import turns its nodes into
// node states of a context, the file's namespace indices mapped onto the context's table; variable
// values in the UA types schema (scalars, lists, arguments, enum values) and data type definitions
// are decoded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Opc.Ua.Export
{
    public class UANodeSet
    {
        private const string NodeSetXmlns = "http://opcfoundation.org/UA/2011/03/UANodeSet.xsd";
        private const string TypesXmlns = "http://opcfoundation.org/UA/2008/02/Types.xsd";
        private static readonly XNamespace Ns = NodeSetXmlns;

        private XElement _root;

        public string[] NamespaceUris { get; set; }

        public static UANodeSet Read(Stream istrm)
        {
            // The stack deserializes the stream with an XmlSerializer, which throws
            // InvalidOperationException when the root element is not the expected one; this stub
            // throws ServiceResultException with BadInvalidArgument instead.
            var root = XDocument.Load(istrm).Root;
            if (root == null || root.Name != Ns + "UANodeSet")
            {
                throw new ServiceResultException(StatusCodes.BadInvalidArgument, "The stream holds no UANodeSet.");
            }
            return new UANodeSet
            {
                _root = root,
                NamespaceUris = root.Element(Ns + "NamespaceUris")?.Elements(Ns + "Uri").Select(e => e.Value).ToArray()
            };
        }

        /// <summary>Adds the file's nodes to the collection as node states of the context.</summary>
        public void Import(ISystemContext context, NodeStateCollection nodes)
        {
            var reader = new NodeReader(context, NamespaceUris, _root);
            foreach (var element in _root.Elements())
            {
                var node = reader.ReadNode(element);
                if (node != null)
                {
                    nodes.Add(node);
                }
            }
        }

        /// <summary>Reads the nodes of one file: aliases and namespace indices resolved.</summary>
        private class NodeReader
        {
            private readonly ushort[] _namespaceMap;
            private readonly Dictionary<string, string> _aliases;

            public NodeReader(ISystemContext context, string[] namespaceUris, XElement root)
            {
                var uris = namespaceUris ?? new string[0];
                _namespaceMap = new ushort[uris.Length + 1];
                for (int i = 0; i < uris.Length; i++)
                {
                    _namespaceMap[i + 1] = context.NamespaceUris.GetIndexOrAppend(uris[i]);
                }
                _aliases = (root.Element(Ns + "Aliases")?.Elements(Ns + "Alias") ?? Enumerable.Empty<XElement>())
                    .GroupBy(a => (string)a.Attribute("Alias"))
                    .ToDictionary(g => g.Key, g => g.First().Value.Trim());
            }

            private ushort MapIndex(ushort index)
            {
                if (index >= _namespaceMap.Length)
                {
                    throw new ServiceResultException(StatusCodes.BadNodeIdInvalid, "Namespace index " + index + " is not in the node set's namespace table.");
                }
                return _namespaceMap[index];
            }

            public NodeId ToNodeId(string text)
            {
                if (string.IsNullOrWhiteSpace(text)) return NodeId.Null;
                text = text.Trim();
                if (_aliases.TryGetValue(text, out var aliased)) text = aliased;
                var id = NodeId.Parse(text);
                return id.NamespaceIndex == 0 ? id : new NodeId(id.Identifier, MapIndex(id.NamespaceIndex));
            }

            private QualifiedName ToQualifiedName(string text)
            {
                var name = QualifiedName.Parse(text);
                return name.NamespaceIndex == 0 ? name : new QualifiedName(name.Name, MapIndex(name.NamespaceIndex));
            }

            private static LocalizedText ToLocalizedText(XElement element) =>
                element == null ? null : new LocalizedText((string)element.Attribute("Locale"), element.Value);

            private static T Attr<T>(XElement element, string name, T defaultValue, Func<string, T> parse)
            {
                var attribute = element.Attribute(name);
                return attribute == null ? defaultValue : parse(attribute.Value);
            }

            private static bool ToBool(string text) => XmlConvert.ToBoolean(text.Trim());
            private static int ToInt(string text) => int.Parse(text, CultureInfo.InvariantCulture);

            private static uint[] ToDimensions(string text) =>
                string.IsNullOrWhiteSpace(text) ? new uint[0] : text.Split(',').Select(t => uint.Parse(t.Trim(), CultureInfo.InvariantCulture)).ToArray();

            public NodeState ReadNode(XElement element)
            {
                NodeState node;
                var references = (element.Element(Ns + "References")?.Elements(Ns + "Reference") ?? Enumerable.Empty<XElement>())
                    .Select(r => new
                    {
                        Type = ToNodeId((string)r.Attribute("ReferenceType")),
                        IsForward = Attr(r, "IsForward", true, ToBool),
                        Target = ToNodeId(r.Value)
                    }).ToList();
                NodeId typeDefinition = references.FirstOrDefault(r => r.IsForward && r.Type == ReferenceTypeIds.HasTypeDefinition)?.Target;

                switch (element.Name.LocalName)
                {
                    case "UAObject":
                        node = new BaseObjectState(null) { EventNotifier = Attr(element, "EventNotifier", (byte)0, t => byte.Parse(t, CultureInfo.InvariantCulture)) };
                        break;
                    case "UAVariable":
                        var variable = typeDefinition == VariableTypeIds.PropertyType ? (BaseVariableState)new PropertyState(null) : new BaseDataVariableState(null);
                        variable.DataType = ToNodeId(Attr(element, "DataType", "i=24", t => t));
                        variable.ValueRank = Attr(element, "ValueRank", ValueRanks.Scalar, ToInt);
                        variable.ArrayDimensions = new ReadOnlyList<uint>(ToDimensions((string)element.Attribute("ArrayDimensions")));
                        variable.AccessLevelEx = Attr(element, "AccessLevel", 1u, t => uint.Parse(t, CultureInfo.InvariantCulture));
                        variable.UserAccessLevel = Attr(element, "UserAccessLevel", (byte)1, t => byte.Parse(t, CultureInfo.InvariantCulture));
                        variable.Historizing = Attr(element, "Historizing", false, ToBool);
                        variable.WrappedValue = ReadValue(element.Element(Ns + "Value"));
                        node = variable;
                        break;
                    case "UAMethod":
                        node = new MethodState(null) { Executable = Attr(element, "Executable", true, ToBool), UserExecutable = Attr(element, "UserExecutable", true, ToBool) };
                        break;
                    case "UAView":
                        node = new ViewState { ContainsNoLoops = Attr(element, "ContainsNoLoops", false, ToBool) };
                        break;
                    case "UAObjectType":
                        node = new BaseObjectTypeState();
                        break;
                    case "UAVariableType":
                        node = new BaseDataVariableTypeState
                        {
                            DataType = ToNodeId(Attr(element, "DataType", "i=24", t => t)),
                            ValueRank = Attr(element, "ValueRank", ValueRanks.Scalar, ToInt),
                            ArrayDimensions = new ReadOnlyList<uint>(ToDimensions((string)element.Attribute("ArrayDimensions"))),
                            WrappedValue = ReadValue(element.Element(Ns + "Value"))
                        };
                        break;
                    case "UADataType":
                        node = new DataTypeState();
                        break;
                    case "UAReferenceType":
                        node = new ReferenceTypeState
                        {
                            Symmetric = Attr(element, "Symmetric", false, ToBool),
                            InverseName = ToLocalizedText(element.Element(Ns + "InverseName"))
                        };
                        break;
                    default:
                        return null;
                }

                node.NodeId = ToNodeId((string)element.Attribute("NodeId"));
                node.BrowseName = ToQualifiedName((string)element.Attribute("BrowseName"));
                node.SymbolicName = (string)element.Attribute("SymbolicName") ?? node.BrowseName.Name;
                node.DisplayName = ToLocalizedText(element.Element(Ns + "DisplayName")) ?? new LocalizedText(node.BrowseName.Name);
                node.Description = ToLocalizedText(element.Element(Ns + "Description"));
                if (node is BaseTypeState type)
                {
                    type.IsAbstract = Attr(element, "IsAbstract", false, ToBool);
                }

                foreach (var reference in references)
                {
                    if (node is BaseTypeState typeState && !reference.IsForward && reference.Type == ReferenceTypeIds.HasSubtype && NodeId.IsNull(typeState.SuperTypeId))
                    {
                        typeState.SuperTypeId = reference.Target;
                    }
                    else if (node is BaseInstanceState instance && reference.IsForward && reference.Type == ReferenceTypeIds.HasTypeDefinition)
                    {
                        instance.TypeDefinitionId = reference.Target;
                    }
                    else if (node is BaseInstanceState ruled && reference.IsForward && reference.Type == ReferenceTypeIds.HasModellingRule)
                    {
                        ruled.ModellingRuleId = reference.Target;
                    }
                    else if (node is MethodState method && reference.IsForward && reference.Type == ReferenceTypeIds.HasModellingRule)
                    {
                        method.ModellingRuleId = reference.Target;
                    }
                    else
                    {
                        node.AddReference(reference.Type, !reference.IsForward, reference.Target);
                    }
                }

                if (node is DataTypeState dataType)
                {
                    dataType.DataTypeDefinition = ReadDefinition(element.Element(Ns + "Definition"), dataType.SuperTypeId);
                }
                return node;
            }

            /// <summary>An enumeration's fields carry values; any other definition is a structure's.</summary>
            private ExtensionObject ReadDefinition(XElement definition, NodeId superTypeId)
            {
                if (definition == null) return new ExtensionObject();
                var fields = definition.Elements(Ns + "Field").ToList();
                if (superTypeId == DataTypeIds.Enumeration || fields.Any(f => f.Attribute("Value") != null))
                {
                    var enumDefinition = new EnumDefinition();
                    enumDefinition.Fields.AddRange(fields.Select(f => new EnumField
                    {
                        Name = (string)f.Attribute("Name"),
                        Value = Attr(f, "Value", -1L, t => long.Parse(t, CultureInfo.InvariantCulture)),
                        DisplayName = ToLocalizedText(f.Element(Ns + "DisplayName")) ?? new LocalizedText((string)f.Attribute("Name")),
                        Description = ToLocalizedText(f.Element(Ns + "Description"))
                    }));
                    return new ExtensionObject(DataTypeIds.EnumDefinition, enumDefinition);
                }

                bool isUnion = Attr(definition, "IsUnion", false, ToBool);
                var structure = new StructureDefinition
                {
                    BaseDataType = superTypeId,
                    StructureType = isUnion ? StructureType.Union
                        : fields.Any(f => Attr(f, "IsOptional", false, ToBool)) ? StructureType.StructureWithOptionalFields : StructureType.Structure
                };
                structure.Fields.AddRange(fields.Select(f => new StructureField
                {
                    Name = (string)f.Attribute("Name"),
                    DataType = ToNodeId(Attr(f, "DataType", "i=24", t => t)),
                    ValueRank = Attr(f, "ValueRank", ValueRanks.Scalar, ToInt),
                    ArrayDimensions = new UInt32Collection(ToDimensions((string)f.Attribute("ArrayDimensions"))),
                    MaxStringLength = Attr(f, "MaxStringLength", 0u, t => uint.Parse(t, CultureInfo.InvariantCulture)),
                    IsOptional = Attr(f, "IsOptional", false, ToBool),
                    Description = ToLocalizedText(f.Element(Ns + "Description"))
                }));
                return new ExtensionObject(DataTypeIds.StructureDefinition, structure);
            }

            /// <summary>The value of a variable as the UA types schema writes it: one scalar or one ListOf element.</summary>
            private Variant ReadValue(XElement value)
            {
                var content = value?.Elements().FirstOrDefault();
                if (content == null) return Variant.Null;
                string name = content.Name.LocalName;
                if (name.StartsWith("ListOf", StringComparison.Ordinal))
                {
                    string itemName = name.Substring("ListOf".Length);
                    var builtInType = (BuiltInType)Enum.Parse(typeof(BuiltInType), itemName == "Guid" ? "Guid" : itemName);
                    var items = content.Elements().Select(ReadScalar).ToList();
                    Array array = Array.CreateInstance(ElementType(builtInType), items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return new Variant(array, new TypeInfo(builtInType, ValueRanks.OneDimension));
                }
                var scalar = ReadScalar(content);
                var scalarType = (BuiltInType)Enum.Parse(typeof(BuiltInType), name);
                return new Variant(scalar, new TypeInfo(scalarType, ValueRanks.Scalar));
            }

            private static Type ElementType(BuiltInType type)
            {
                switch (type)
                {
                    case BuiltInType.Boolean: return typeof(bool);
                    case BuiltInType.SByte: return typeof(sbyte);
                    case BuiltInType.Byte: return typeof(byte);
                    case BuiltInType.Int16: return typeof(short);
                    case BuiltInType.UInt16: return typeof(ushort);
                    case BuiltInType.Int32: return typeof(int);
                    case BuiltInType.UInt32: return typeof(uint);
                    case BuiltInType.Int64: return typeof(long);
                    case BuiltInType.UInt64: return typeof(ulong);
                    case BuiltInType.Float: return typeof(float);
                    case BuiltInType.Double: return typeof(double);
                    case BuiltInType.String: return typeof(string);
                    case BuiltInType.DateTime: return typeof(DateTime);
                    case BuiltInType.Guid: return typeof(Uuid);
                    case BuiltInType.ByteString: return typeof(byte[]);
                    case BuiltInType.XmlElement: return typeof(XmlElement);
                    case BuiltInType.NodeId: return typeof(NodeId);
                    case BuiltInType.ExpandedNodeId: return typeof(ExpandedNodeId);
                    case BuiltInType.StatusCode: return typeof(StatusCode);
                    case BuiltInType.QualifiedName: return typeof(QualifiedName);
                    case BuiltInType.LocalizedText: return typeof(LocalizedText);
                    case BuiltInType.ExtensionObject: return typeof(ExtensionObject);
                    default: return typeof(object);
                }
            }

            private static XElement Child(XElement element, string name) => element.Elements().FirstOrDefault(e => e.Name.LocalName == name);

            private object ReadScalar(XElement element)
            {
                string text = element.Value.Trim();
                switch (element.Name.LocalName)
                {
                    case "Boolean": return XmlConvert.ToBoolean(text);
                    case "SByte": return sbyte.Parse(text, CultureInfo.InvariantCulture);
                    case "Byte": return byte.Parse(text, CultureInfo.InvariantCulture);
                    case "Int16": return short.Parse(text, CultureInfo.InvariantCulture);
                    case "UInt16": return ushort.Parse(text, CultureInfo.InvariantCulture);
                    case "Int32": return int.Parse(text, CultureInfo.InvariantCulture);
                    case "UInt32": return uint.Parse(text, CultureInfo.InvariantCulture);
                    case "Int64": return long.Parse(text, CultureInfo.InvariantCulture);
                    case "UInt64": return ulong.Parse(text, CultureInfo.InvariantCulture);
                    case "Float": return float.Parse(text, CultureInfo.InvariantCulture);
                    case "Double": return double.Parse(text, CultureInfo.InvariantCulture);
                    case "String": return element.Value;
                    case "DateTime": return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Utc);
                    case "Guid": return new Uuid(new Guid(Child(element, "String")?.Value.Trim() ?? text));
                    case "ByteString": return Convert.FromBase64String(text);
                    case "NodeId": return ToNodeId(Child(element, "Identifier")?.Value);
                    case "ExpandedNodeId": return new ExpandedNodeId(ToNodeId(Child(element, "Identifier")?.Value));
                    case "StatusCode": return new StatusCode(uint.Parse(Child(element, "Code")?.Value.Trim() ?? "0", CultureInfo.InvariantCulture));
                    case "QualifiedName":
                        return new QualifiedName(Child(element, "Name")?.Value,
                            MapIndex(ushort.Parse(Child(element, "NamespaceIndex")?.Value.Trim() ?? "0", CultureInfo.InvariantCulture)));
                    case "LocalizedText": return new LocalizedText(Child(element, "Locale")?.Value, Child(element, "Text")?.Value);
                    case "XmlElement": return ToXmlElement(element.Elements().FirstOrDefault());
                    case "ExtensionObject": return ReadExtensionObject(element);
                    // Element names that have no case here, such as Variant, DataValue or
                    // DiagnosticInfo, are kept as an XmlElement in this stub, whereas the stack's
                    // XML decoder decodes them into their types.
                    default: return ToXmlElement(element);
                }
            }

            private static XmlElement ToXmlElement(XElement element)
            {
                if (element == null) return null;
                var document = new XmlDocument();
                document.LoadXml(element.ToString());
                return document.DocumentElement;
            }

            /// <summary>The bodies of the types the stack knows (arguments, enum values) are decoded; others stay XML.</summary>
            private ExtensionObject ReadExtensionObject(XElement element)
            {
                var typeId = ToNodeId(Child(Child(element, "TypeId") ?? new XElement("TypeId"), "Identifier")?.Value);
                var body = Child(element, "Body")?.Elements().FirstOrDefault();
                if (body == null) return new ExtensionObject(typeId, null);
                // The stack decodes the body of any type its encodeable factory knows; this stub
                // decodes only Argument and EnumValueType bodies and keeps every other body as an
                // XmlElement.
                switch (body.Name.LocalName)
                {
                    case "Argument":
                        var dimensions = Child(body, "ArrayDimensions")?.Elements().Select(e => uint.Parse(e.Value.Trim(), CultureInfo.InvariantCulture)) ?? Enumerable.Empty<uint>();
                        var description = Child(body, "Description");
                        return new ExtensionObject(typeId, new Argument
                        {
                            Name = Child(body, "Name")?.Value,
                            DataType = ToNodeId(Child(Child(body, "DataType") ?? new XElement("DataType"), "Identifier")?.Value),
                            ValueRank = int.Parse(Child(body, "ValueRank")?.Value.Trim() ?? "-1", CultureInfo.InvariantCulture),
                            ArrayDimensions = new UInt32Collection(dimensions),
                            Description = description == null ? null : new LocalizedText(Child(description, "Locale")?.Value, Child(description, "Text")?.Value)
                        });
                    case "EnumValueType":
                        var displayName = Child(body, "DisplayName");
                        var enumDescription = Child(body, "Description");
                        return new ExtensionObject(typeId, new EnumValueType
                        {
                            Value = long.Parse(Child(body, "Value")?.Value.Trim() ?? "0", CultureInfo.InvariantCulture),
                            DisplayName = displayName == null ? null : new LocalizedText(Child(displayName, "Locale")?.Value, Child(displayName, "Text")?.Value),
                            Description = enumDescription == null ? null : new LocalizedText(Child(enumDescription, "Locale")?.Value, Child(enumDescription, "Text")?.Value)
                        });
                    default:
                        return new ExtensionObject(typeId, ToXmlElement(body));
                }
            }
        }
    }
}
