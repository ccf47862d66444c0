// Stand-in for the OPC UA .NET stack (assembly Opc.Ua.Core): the in-memory nodes of an address
// space (node states) with their attributes and references, the context they are read in and the
// binary encoder, with the members the parts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Opc.Ua
{
    /// <summary>A reference from a node: its type, direction and target.</summary>
    public interface IReference
    {
        NodeId ReferenceTypeId { get; }
        bool IsInverse { get; }
        ExpandedNodeId TargetId { get; }
    }

    public class NodeStateReference : IReference
    {
        public NodeStateReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            ReferenceTypeId = referenceTypeId;
            IsInverse = isInverse;
            TargetId = targetId;
        }

        public NodeId ReferenceTypeId { get; }
        public bool IsInverse { get; }
        public ExpandedNodeId TargetId { get; }
    }

    public interface ISystemContext
    {
        NamespaceTable NamespaceUris { get; }
    }

    public class SystemContext : ISystemContext
    {
        public NamespaceTable NamespaceUris { get; set; } = new NamespaceTable();
    }

    public class ServiceMessageContext
    {
        public NamespaceTable NamespaceUris { get; set; } = new NamespaceTable();
        public int MaxStringLength { get; set; }
        public int MaxByteStringLength { get; set; }
    }

    /// <summary>A node of an address space with its attributes and the references it holds.</summary>
    public abstract class NodeState
    {
        private readonly List<IReference> _references = new List<IReference>();

        protected NodeState(NodeClass nodeClass) { NodeClass = nodeClass; }

        public NodeClass NodeClass { get; }
        public NodeId NodeId { get; set; } = NodeId.Null;
        public QualifiedName BrowseName { get; set; } = new QualifiedName(string.Empty);
        public LocalizedText DisplayName { get; set; } = new LocalizedText(string.Empty);
        public LocalizedText Description { get; set; }
        public string SymbolicName { get; set; }
        public uint WriteMask { get; set; }
        public object Handle { get; set; }

        public void AddReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            _references.Add(new NodeStateReference(referenceTypeId, isInverse, targetId));
        }

        public bool RemoveReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            return _references.RemoveAll(r => r.ReferenceTypeId == referenceTypeId && r.IsInverse == isInverse && r.TargetId == targetId) > 0;
        }

        /// <summary>Adds the node's references, those it holds and those its attributes stand for, to the list.</summary>
        public void GetReferences(ISystemContext context, IList<IReference> references)
        {
            foreach (var reference in _references)
            {
                references.Add(reference);
            }
            PopulateReferences(references);
        }

        /// <summary>The references that attributes of the node stand for (type definition, modelling rule, supertype).</summary>
        protected virtual void PopulateReferences(IList<IReference> references) { }

        public override string ToString() => DisplayName?.Text ?? BrowseName?.ToString();
    }

    public class NodeStateCollection : List<NodeState>
    {
    }

    public abstract class BaseInstanceState : NodeState
    {
        protected BaseInstanceState(NodeClass nodeClass, NodeState parent) : base(nodeClass) { Parent = parent; }

        public NodeState Parent { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public NodeId TypeDefinitionId { get; set; } = NodeId.Null;
        public NodeId ModellingRuleId { get; set; } = NodeId.Null;

        protected override void PopulateReferences(IList<IReference> references)
        {
            if (!NodeId.IsNull(TypeDefinitionId))
                references.Add(new NodeStateReference(ReferenceTypeIds.HasTypeDefinition, false, TypeDefinitionId));
            if (!NodeId.IsNull(ModellingRuleId))
                references.Add(new NodeStateReference(ReferenceTypeIds.HasModellingRule, false, ModellingRuleId));
        }
    }

    public class BaseObjectState : BaseInstanceState
    {
        public BaseObjectState(NodeState parent) : base(NodeClass.Object, parent) { }

        public byte EventNotifier { get; set; }
    }

    public class FolderState : BaseObjectState
    {
        public FolderState(NodeState parent) : base(parent) { }
    }

    public class BaseVariableState : BaseInstanceState
    {
        public BaseVariableState(NodeState parent) : base(NodeClass.Variable, parent) { }

        public NodeId DataType { get; set; } = NodeId.Null;
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public ReadOnlyList<uint> ArrayDimensions { get; set; } = new ReadOnlyList<uint>(new uint[0]);
        public Variant WrappedValue { get; set; }
        public object Value { get => WrappedValue.Value; set => WrappedValue = new Variant(value); }
        public byte AccessLevel { get => (byte)(AccessLevelEx & 0xFF); set => AccessLevelEx = (AccessLevelEx & 0xFFFFFF00) | value; }
        public uint AccessLevelEx { get; set; } = 1;
        public byte UserAccessLevel { get; set; } = 1;
        public double MinimumSamplingInterval { get; set; }
        public bool Historizing { get; set; }
    }

    public class BaseDataVariableState : BaseVariableState
    {
        public BaseDataVariableState(NodeState parent) : base(parent) { }
    }

    public class PropertyState : BaseVariableState
    {
        public PropertyState(NodeState parent) : base(parent) { }
    }

    public class MethodState : NodeState
    {
        public MethodState(NodeState parent) : base(NodeClass.Method) { Parent = parent; }

        public NodeState Parent { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public NodeId TypeDefinitionId { get; set; } = NodeId.Null;
        public NodeId ModellingRuleId { get; set; } = NodeId.Null;
        public bool Executable { get; set; } = true;
        public bool UserExecutable { get; set; } = true;

        protected override void PopulateReferences(IList<IReference> references)
        {
            if (!NodeId.IsNull(ModellingRuleId))
                references.Add(new NodeStateReference(ReferenceTypeIds.HasModellingRule, false, ModellingRuleId));
        }
    }

    public class ViewState : NodeState
    {
        public ViewState() : base(NodeClass.View) { }

        public bool ContainsNoLoops { get; set; }
        public byte EventNotifier { get; set; }
    }

    public abstract class BaseTypeState : NodeState
    {
        protected BaseTypeState(NodeClass nodeClass) : base(nodeClass) { }

        public NodeId SuperTypeId { get; set; } = NodeId.Null;
        public bool IsAbstract { get; set; }

        protected override void PopulateReferences(IList<IReference> references)
        {
            if (!NodeId.IsNull(SuperTypeId))
                references.Add(new NodeStateReference(ReferenceTypeIds.HasSubtype, true, SuperTypeId));
        }
    }

    public class BaseObjectTypeState : BaseTypeState
    {
        public BaseObjectTypeState() : base(NodeClass.ObjectType) { }
    }

    public class BaseVariableTypeState : BaseTypeState
    {
        public BaseVariableTypeState() : base(NodeClass.VariableType) { }

        public NodeId DataType { get; set; } = NodeId.Null;
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public ReadOnlyList<uint> ArrayDimensions { get; set; } = new ReadOnlyList<uint>(new uint[0]);
        public Variant WrappedValue { get; set; }
        public object Value { get => WrappedValue.Value; set => WrappedValue = new Variant(value); }
    }

    public class BaseDataVariableTypeState : BaseVariableTypeState
    {
    }

    public class DataTypeState : BaseTypeState
    {
        public DataTypeState() : base(NodeClass.DataType) { }

        /// <summary>A structure or enumeration definition in an extension object; its body is null where the type has none.</summary>
        public ExtensionObject DataTypeDefinition { get; set; } = new ExtensionObject();
    }

    public class ReferenceTypeState : BaseTypeState
    {
        public ReferenceTypeState() : base(NodeClass.ReferenceType) { }

        public LocalizedText InverseName { get; set; }
        public bool Symmetric { get; set; }
    }

    /// <summary>Writes values in the OPC UA binary encoding.</summary>
    public interface IEncoder
    {
        void WriteBoolean(string fieldName, bool value);
        void WriteInt32(string fieldName, int value);
        void WriteUInt32(string fieldName, uint value);
        void WriteInt64(string fieldName, long value);
        void WriteString(string fieldName, string value);
        void WriteByteString(string fieldName, byte[] value);
        void WriteXmlElement(string fieldName, XmlElement value);
        void WriteNodeId(string fieldName, NodeId value);
        void WriteLocalizedText(string fieldName, LocalizedText value);
        void WriteUInt32Array(string fieldName, IList<uint> values);
        void WriteEncodeable(string fieldName, IEncodeable value, Type systemType);
    }

    public class BinaryEncoder : IEncoder, IDisposable
    {
        private readonly MemoryStream _stream = new MemoryStream();
        private readonly BinaryWriter _writer;

        public BinaryEncoder(ServiceMessageContext context)
        {
            Context = context;
            _writer = new BinaryWriter(_stream);
        }

        public ServiceMessageContext Context { get; }

        public void WriteBoolean(string fieldName, bool value) => _writer.Write(value ? (byte)1 : (byte)0);
        public void WriteInt32(string fieldName, int value) => _writer.Write(value);
        public void WriteUInt32(string fieldName, uint value) => _writer.Write(value);
        public void WriteInt64(string fieldName, long value) => _writer.Write(value);

        /// <summary>
        /// Unlike the stack's encoder, which throws when a string or byte string is longer than the
        /// context's MaxStringLength or MaxByteStringLength, this stub never reads those limits and
        /// writes values of any length.
        /// </summary>
        public void WriteString(string fieldName, string value) => WriteByteString(fieldName, value == null ? null : Encoding.UTF8.GetBytes(value));

        public void WriteByteString(string fieldName, byte[] value)
        {
            if (value == null)
            {
                _writer.Write(-1);
                return;
            }
            _writer.Write(value.Length);
            _writer.Write(value);
        }

        public void WriteXmlElement(string fieldName, XmlElement value) => WriteString(fieldName, value?.OuterXml);

        /// <summary>The compact forms of the encoding: two bytes, four bytes, or the full numeric, string, guid or opaque form.</summary>
        public void WriteNodeId(string fieldName, NodeId value)
        {
            value = value ?? NodeId.Null;
            switch (value.IdType)
            {
                case IdType.Numeric:
                    uint id = (uint)value.Identifier;
                    if (value.NamespaceIndex == 0 && id <= byte.MaxValue)
                    {
                        _writer.Write((byte)0x00);
                        _writer.Write((byte)id);
                    }
                    else if (value.NamespaceIndex <= byte.MaxValue && id <= ushort.MaxValue)
                    {
                        _writer.Write((byte)0x01);
                        _writer.Write((byte)value.NamespaceIndex);
                        _writer.Write((ushort)id);
                    }
                    else
                    {
                        _writer.Write((byte)0x02);
                        _writer.Write(value.NamespaceIndex);
                        _writer.Write(id);
                    }
                    break;
                case IdType.String:
                    _writer.Write((byte)0x03);
                    _writer.Write(value.NamespaceIndex);
                    WriteString(null, (string)value.Identifier);
                    break;
                case IdType.Guid:
                    _writer.Write((byte)0x04);
                    _writer.Write(value.NamespaceIndex);
                    _writer.Write(((Guid)value.Identifier).ToByteArray());
                    break;
                default:
                    _writer.Write((byte)0x05);
                    _writer.Write(value.NamespaceIndex);
                    WriteByteString(null, (byte[])value.Identifier);
                    break;
            }
        }

        public void WriteLocalizedText(string fieldName, LocalizedText value)
        {
            byte mask = 0;
            if (!string.IsNullOrEmpty(value?.Locale)) mask |= 0x01;
            if (value?.Text != null) mask |= 0x02;
            _writer.Write(mask);
            if ((mask & 0x01) != 0) WriteString(null, value.Locale);
            if ((mask & 0x02) != 0) WriteString(null, value.Text);
        }

        public void WriteUInt32Array(string fieldName, IList<uint> values)
        {
            if (values == null)
            {
                _writer.Write(-1);
                return;
            }
            _writer.Write(values.Count);
            foreach (var value in values) _writer.Write(value);
        }

        /// <summary>
        /// Given a null value, the stack's encoder creates a default instance of systemType and
        /// encodes that, so the field still takes bytes; this stub writes no bytes at all for a
        /// null value.
        /// </summary>
        public void WriteEncodeable(string fieldName, IEncodeable value, Type systemType) => value?.Encode(this);

        public byte[] CloseAndReturnBuffer()
        {
            _writer.Flush();
            return _stream.ToArray();
        }

        public void Dispose() => _writer.Dispose();
    }
}
