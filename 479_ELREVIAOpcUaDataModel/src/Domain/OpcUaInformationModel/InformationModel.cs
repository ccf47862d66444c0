/*
 * Holds a parsed OPC UA address space as a collection of node states together with its namespace
 * table, and answers lookups over it. Node sets are imported from XML or handed in ready-made.
 * Each import appends namespace URIs, adds nodes and rebuilds a content cache. That cache memoises
 * node lookups and inverse-only references, and records for each reference type the core reference
 * types in its supertype chain. Reference queries match through those aliases, so a request for
 * HierarchicalReferences also finds HasComponent and other subtypes.
 */
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using Opc.Ua.Export;
using ELREVIA.OpcUaInformationModelRepository;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel.Caching;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
	/// <summary>
	/// Read-only view of an OPC UA method Argument. Each property reads straight through to the
	/// wrapped argument.
	/// </summary>
	public class MethodArgument : IMethodArgument
	{
		private readonly Opc.Ua.Argument _argument;

		public MethodArgument(Opc.Ua.Argument arg)
		{
			_argument = arg;
		}

		public string Name => _argument.Name;

		/// <summary>
		/// Text form of the data type id, for example "i=1" for a numeric id in namespace 0.
		/// </summary>
		public string DataTypeIdFormatted => _argument.DataType.Format();

		public NodeId DataType => _argument.DataType;

		public int ValueRank => _argument.ValueRank;

		public IEnumerable<uint> ArrayDimensions => _argument.ArrayDimensions;
	}

	/// <summary>
	/// A directed reference made of source, destination and reference type. Equality compares all
	/// three ids.
	/// </summary>
	public struct NodeReference
	{
		public readonly NodeId SourceId;
		public readonly NodeId DestinationId;
		public readonly NodeId ReferenceTypeId;

		public NodeReference(NodeId source, IReference reference, InformationModel informationModel)
		{
			// Inverse references are turned around so that SourceId is the forward-direction
			// source. Example: an inverse HasComponent on a variable pointing to its object gives
			// SourceId = object and DestinationId = variable.
			if (reference.IsInverse)
			{
				DestinationId = source;
				// TargetId is an expanded id, so it is resolved to a local NodeId through the
				// model's namespace table.
				SourceId = informationModel.ToNodeId(reference.TargetId);
			}
			else
			{
				SourceId = source;
				DestinationId = informationModel.ToNodeId(reference.TargetId);
			}

			ReferenceTypeId = reference.ReferenceTypeId;
		}

		public NodeReference(NodeId source, NodeId dest, NodeId referenceType)
		{
			SourceId = source;
			DestinationId = dest;
			ReferenceTypeId = referenceType;
		}

		public override bool Equals(object obj)
		{
			if (!(obj is NodeReference))
			{
				return false;
			}

			var reference = (NodeReference)obj;
			return EqualityComparer<NodeId>.Default.Equals(SourceId, reference.SourceId) &&
				   EqualityComparer<NodeId>.Default.Equals(DestinationId, reference.DestinationId) &&
				   EqualityComparer<NodeId>.Default.Equals(ReferenceTypeId, reference.ReferenceTypeId);
		}

		/// <summary>
		/// Mixes the same three ids that Equals compares, so equal references get equal hash codes.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = 1446292750;
			hashCode = hashCode * -1521134295 + EqualityComparer<NodeId>.Default.GetHashCode(SourceId);
			hashCode = hashCode * -1521134295 + EqualityComparer<NodeId>.Default.GetHashCode(DestinationId);
			hashCode = hashCode * -1521134295 + EqualityComparer<NodeId>.Default.GetHashCode(ReferenceTypeId);
			return hashCode;
		}
	}
}

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
    /// <summary>
    /// This is a real model, not proxy, it is shared between MOs and contains the parsed information
    /// model
    /// </summary>
    public class InformationModel : IInformationModel, IExpandedNodeIdConverter
    {
        /// <summary>
        /// Node states of this model and of every node set imported into it. Lookups search it
        /// linearly with Find.
        /// </summary>
        private readonly NodeStateCollection _nodeSet = new NodeStateCollection();

        /// <summary>
        /// Ids of imported models that differ from Id. Importing the same id again adds it again.
        /// </summary>
        private readonly List<IOpcUaInformationModelIdentification> _referencedModelIds =
            new List<IOpcUaInformationModelIdentification>();

        /// <summary>
        /// Its namespace table gives each namespace index in _nodeSet its meaning. Indexes are
        /// assigned in the order URIs are first seen.
        /// </summary>
        internal SystemContext _systemContext;

        /// <summary>
        /// Replaced as a whole after each import, and when the model is built from node states, so
        /// cached lookups from the old node set are dropped.
        /// </summary>
        private InformationModelContentCache _modelContentCache = new InformationModelContentCache();

        /// <summary>
        /// Shares the namespace table with _systemContext, so binary encoding writes the same
        /// indexes the nodes use.
        /// </summary>
        internal ServiceMessageContext MessageContext { get; private set; }

        public IOpcUaInformationModelIdentification Id { get; }

        public IEnumerable<IOpcUaInformationModelIdentification> ReferencedModelIds => _referencedModelIds;

        public InformationModel(IOpcUaInformationModelIdentification modelId)
        {
            Id = modelId;
            CreateSystemContext();
        }

        public InformationModel(
            IOpcUaInformationModelIdentification modelId,
            IEnumerable<string> namespaceUris,
            object nodeStates)
        {
            Id = modelId;
            CreateSystemContext();

            // import namespace table
            foreach (var uri in namespaceUris)
            {
                // GetIndexOrAppend leaves a URI that is already present at its index, such as the
                // core OPC UA namespace a new table holds at index 0, and appends the rest.
                _systemContext.NamespaceUris.GetIndexOrAppend(uri);
            }

            // nodeStates must be a NodeStateCollection, otherwise the cast throws
            // InvalidCastException.
            _nodeSet = (NodeStateCollection)nodeStates;

            // Rebuilds the cache and the reference-type aliases for the supplied nodes.
            UpdateCachedInformation();
        }

        private void CreateSystemContext()
        {
            // A fresh SystemContext with its own NamespaceTable. MessageContext is given the same
            // table object, so later appends show in both.
            _systemContext = new SystemContext();
            _systemContext.NamespaceUris = new NamespaceTable();
            MessageContext = new ServiceMessageContext {NamespaceUris = _systemContext.NamespaceUris};
        }

        /// <summary>
        /// Returns nodes of the given node class in the namespace of modelId's URI. GetIndex gives
        /// -1 for an unknown URI, which matches no ushort index, so the result is then empty.
        /// </summary>
        internal IEnumerable<AddressSpaceNode> AllTopLevelTypes(
            IOpcUaInformationModelIdentification modelId,
            NodeClass eWhichNodeClass)
        {
            var result = new List<AddressSpaceNode>();
            var uriIdx = _systemContext.NamespaceUris.GetIndex(modelId.ModelUri);
            foreach (NodeState n in _nodeSet.Where(n => n.NodeId.NamespaceIndex == uriIdx).Where(n => n.NodeClass == eWhichNodeClass))
            {
                result.Add(NodeForId((n.NodeId)));
            }
            return result;
        }

        /// <summary>
        /// Same namespace filter without the node-class check, so it returns every node of the
        /// namespace, not just types.
        /// </summary>
        internal IEnumerable<AddressSpaceNode> AllTopLevelTypes(IOpcUaInformationModelIdentification modelId)
        {
            var result = new List<AddressSpaceNode>();
            var uriIdx = _systemContext.NamespaceUris.GetIndex(modelId.ModelUri);
            foreach (NodeState n in _nodeSet.Where(n => n.NodeId.NamespaceIndex == uriIdx))
            {
                result.Add(NodeForId((n.NodeId)));
            }
            return result;
        }

        /// <summary>
        /// Materialised with ToList, so the result does not grow with later imports.
        /// </summary>
        public IEnumerable<AddressSpaceNode> AllNodes(IOpcUaInformationModelIdentification modelId)
        {
            var uriIdx = _systemContext.NamespaceUris.GetIndex(modelId.ModelUri);
            return _nodeSet.Where(n => n.NodeId.NamespaceIndex == uriIdx)
                .Select(node => NodeForId(node.NodeId)).ToList();
        }

        public IEnumerable<NodeState> AllNodeStates(IOpcUaInformationModelIdentification modelId)
        {
            var uriIdx = _systemContext.NamespaceUris.GetIndex(modelId.ModelUri);
            return _nodeSet.Where(n => n.NodeId.NamespaceIndex == uriIdx).ToList();
        }

        public IEnumerable<NodeState> AllNodeStates()
        {
            // Returns the live collection, not a copy.
            return _nodeSet;
        }

        /// <summary>
        /// Encodes the value directly with a binary encoder, because the ExtensionObject.GetBinaryEncodedValue method causes an InvalidOperationException.
        /// </summary>
        public byte[] GetBinaryEncodedExtensionObjectValue(object extensionObjectValue)
        {
            // At most one branch writes, chosen by the runtime type of the value. For any other
            // value, including null, nothing is written before the buffer is returned.
            var encoder = new BinaryEncoder(MessageContext);
            var byteArray = extensionObjectValue as byte[];
            var xmlElement = extensionObjectValue as XmlElement;
            var enc = extensionObjectValue as IEncodeable;

            if (byteArray != null)
            {
                // The binary encoding carries no field names, hence the null name.
                encoder.WriteByteString(null, byteArray);
            }
            else if (xmlElement != null)
            {
                encoder.WriteXmlElement(null, xmlElement);
            }
            else if (enc != null)
            {
                encoder.WriteEncodeable(null, enc, null);
            }

            var buf = encoder.CloseAndReturnBuffer();
            return buf;
        }

        public IDictionary<ushort, string> NamespaceTable()
        {
            // Maps each index of the namespace table to its URI, for example index 0 to the core
            // OPC UA namespace URI.
            var uriTable = new Dictionary<ushort, string>(_systemContext.NamespaceUris.Count);
            foreach (var uri in _systemContext.NamespaceUris.ToArray())
            {
                uriTable.Add((ushort)_systemContext.NamespaceUris.GetIndex(uri), uri);
            }

            return uriTable;
        }

        /// <summary>
        /// The reverse of NamespaceTable(): it maps each URI to its index.
        /// </summary>
        public IDictionary<string, ushort> InverseNamespaceTable()
        {
            var uriTable = new Dictionary<string, ushort>(_systemContext.NamespaceUris.Count);
            foreach (var uri in _systemContext.NamespaceUris.ToArray())
            {
                uriTable.Add(uri, (ushort)_systemContext.NamespaceUris.GetIndex(uri));
            }

            return uriTable;
        }

        /// <summary>
        /// Builds a numeric id in this model's own namespace and searches the node set directly.
        /// Unlike NodeForId, it creates a new AddressSpaceNode on each call and bypasses the cache.
        /// It returns null when no node matches.
        /// </summary>
        public AddressSpaceNode NodeForLocalId(uint id)
        {
            var modelNamespaceIndex = _systemContext.NamespaceUris.GetIndex(Id.ModelUri);
            var predicateId = new NodeId(id, (ushort)modelNamespaceIndex);
            var ns = _nodeSet.Find(n => n.NodeId == predicateId);
            return ns != null ? new AddressSpaceNode(ns) : null;
        }

        public AddressSpaceNode NodeForId(NodeId id)
        {
            // A null id or a null NodeId gives null. Any other id goes through the ExpandedNodeId
            // overload, so both overloads share one cache.
            return id == null || id.IsNullNodeId ? null : NodeForId(ToExpandedNodeId(id));
        }
        

        /// <summary>
        /// This method doesn't check the server URI, attention!
        /// </summary>
        public AddressSpaceNode NodeForId(ExpandedNodeId eid)
        {
            if (eid == null || eid.IsNull)
            {
                return null;
            }

            // The namespace URI is mapped back to a local index through this model's table.
            var id = ExpandedNodeId.ToNodeId(eid, _systemContext.NamespaceUris);
            if (_modelContentCache.TryGetAddressSpaceNode(id, out var result))
            {
                return result;
            }

            // On a cache miss, the node set is searched linearly.
            var ns = _nodeSet.Find(n => n.NodeId == id);
            result = ns == null ? null : new AddressSpaceNode(ns);
            // A miss is stored as null too, so the next lookup of that id skips the scan, until
            // the cache is next rebuilt.
            _modelContentCache.AddAddressSpaceNode(id, result);
            return result;
        }

        public IAddressSpaceNode NodeForId(string nodeId)
        {
            // Expects the standard text form of a NodeId, such as "ns=2;i=5".
            var id = NodeId.Parse(nodeId);
            return NodeForId(id);
        }
        internal void Import(IOpcUaInformationModelIdentification modelId, Stream nodeSetXmlStream)
        {
            var nodeSet = UANodeSet.Read(nodeSetXmlStream);

            // import namespace table
            foreach (var uri in nodeSet.NamespaceUris ?? Array.Empty<string>())
            {
                _systemContext.NamespaceUris.GetIndexOrAppend(uri);
            }

            nodeSet.Import(_systemContext, _nodeSet);
            // Importing the model's own id does not list it as referenced.
            if (!modelId.Equals(Id))
            {
                _referencedModelIds.Add(modelId);
            }

            // The cache is rebuilt last, because the alias scan walks the supertype chains of the
            // nodes just added.
            UpdateCachedInformation();
        }

        private void UpdateCachedInformation()
        {
            _modelContentCache = new InformationModelContentCache();
            UpdateReferenceTypeLut();
        }

        /// <summary>
        /// searches all reference types for core alias types and updates the reference alias storage
        /// </summary>
        private void UpdateReferenceTypeLut()
        {
            // For each reference type, walks the type and its supertypes and keeps those
            // IsUaCoreType accepts. For a subtype of HasComponent this can give HasComponent,
            // Aggregates, HasChild, HierarchicalReferences and References, when those nodes are in
            // the set.
            foreach (NodeState n in _nodeSet.Where(n => n.NodeClass == NodeClass.ReferenceType))
            {
                ICollection<NodeId> foundCandidates = new HashSet<NodeId>();
                // NodeForId fills the freshly created node cache during this walk.
                for(var node = NodeForId(n.NodeId); node != null; node = NodeTypeService.Instance.BaseTypeOfNode(this, node))
                {
                    if (NodeTypeService.Instance.IsUaCoreType(node.NodeId))
                    {
                        foundCandidates.Add(node.NodeId);
                    }
                }

                // Keyed by the reference type's own id. The set includes that type itself when it
                // is a core type.
                _modelContentCache.AddReferenceTypeAliases(n.NodeId, foundCandidates);
            }
        }
        /// <summary>
        /// Reads every reference of the node in both directions and turns each into a forward
        /// NodeReference. The node must exist in the node set, because its state is dereferenced
        /// without a null check.
        /// </summary>
        internal IEnumerable<NodeReference> GetAllReferences(AddressSpaceNode node)
        {
            var refs = new List<IReference>();
            var nState = NodeStateForId(node.NodeId);
            nState.GetReferences(_systemContext, refs);
            var result = refs.Select(r => new NodeReference(node.NodeId, r, this)).ToLList();
            if (nState is BaseTypeState bts && bts.SuperTypeId != null)
            {
                // For a type with a SuperTypeId, adds a HasSubtype from the supertype to this
                // node.
                result.Add(new NodeReference(bts.SuperTypeId, node.NodeId, ReferenceTypeIds.HasSubtype));
            }

            return result;
        }

        /// <summary>
        /// Returns reference targets whose reference type has refTypeId among its aliases, as new
        /// AddressSpaceNode wrappers. The node argument must be an AddressSpaceNode, because it is
        /// cast to one.
        /// </summary>
        internal IEnumerable<AddressSpaceNode> GetReferences(IAddressSpaceNode node, NodeId refTypeId, bool isInverse = false)
        {
            var nState = NodeStateForId(((AddressSpaceNode) node).NodeId);
            return GetReferences(nState, refTypeId, isInverse).Select(refNodeState => new AddressSpaceNode(refNodeState));
        }

        internal IEnumerable<ReferencedNodeState> GetReferences(NodeState node, NodeId refTypeId, bool isInverse = false)
        {
            var foundForwardReferences = GetReferencesOfSimilarTypeTo(refTypeId, node, isInverse);
            // This part ignores isInverse. It always finds instances that hold an inverse
            // reference of this kind targeting node.
            var foundInverseOnlyReferences = GetInverseOnlyReferencesToNodeCached(node, refTypeId);

            var result = new List<ReferencedNodeState>(foundForwardReferences.Count());
            foreach (var forwardRef in foundForwardReferences)
            {
                // Each target is found by a linear scan. A target that is not in the node set is
                // dropped.
                var foundNode = _nodeSet.Find(ns => ns.NodeId == forwardRef.TargetId);
                if (foundNode != null)
                {
                    result.Add(new ReferencedNodeState(foundNode, forwardRef.ReferenceTypeId));
                }
            }
            // Distinct removes results found both ways, as ReferencedNodeState's equality defines
            // them.
            return result.Concat(foundInverseOnlyReferences).Distinct();
        }
        /// <summary>
        /// only allowed if the instance has a BrowseName (see OPC UA Online Reference Release 1.02 Part 4, Sect. 5.2.2.17 BrowseName)
        /// </summary>
        internal bool HasParent(AddressSpaceNode asn)
        {
            // Only Object nodes can have a parent here. Variables, methods and types give false.
            if(asn.NodeClass != NodeClass.Object)
            {
                return false;
            }

            // An Object node is assumed to be present and to have a BaseObjectState.
            var intermediate = (BaseObjectState)NodeStateForId(asn.NodeId);
            if (intermediate.Parent != null)
            {
                return true;
            }
            // Otherwise true if the node holds an inverse HasComponent, or a subtype of it,
            // pointing to an owner.
            return GetReferences(asn, ReferenceTypeIds.HasComponent, true).Any();
        }

        private IEnumerable<ReferencedNodeState> GetInverseOnlyReferencesToNodeCached(NodeState node, NodeId refTypeId)
        {
            // Keyed by node id and reference type id. It is filled on the first query and cleared
            // when the cache is rebuilt.
            if (_modelContentCache.TryGetNodeReferences(node.NodeId, refTypeId, out var references))
            {
                return references;
            }

            references = GetInverseOnlyReferencesToNode(node, refTypeId);
            _modelContentCache.AddNodeReferences(node.NodeId, refTypeId, references);
            return references;
        }

        private IEnumerable<ReferencedNodeState> GetInverseOnlyReferencesToNode(NodeState node, NodeId refTypeId)
        {
            var foundForwardReferences = new List<ReferencedNodeState>();
            // Scans every instance state in the model, so the first query for each node and
            // reference type costs time linear in model size. Type nodes are not examined.
            foreach (var inverseRefCandidate in _nodeSet.OfType<BaseInstanceState>())
            {
                // At most one matching reference is taken per candidate.
                var actualRef = GetReferencesOfSimilarTypeTo(refTypeId, inverseRefCandidate, true).FirstOrDefault(r => r.TargetId == node.NodeId);
                if (actualRef != null)
                {
                    foundForwardReferences.Add(new ReferencedNodeState(inverseRefCandidate, actualRef.ReferenceTypeId));
                }
            }

            return foundForwardReferences;
        }
        private IEnumerable<IReference> GetReferencesOfSimilarTypeTo(NodeId refKindTypeId, NodeState node, bool isInverse)
        {
            var foundForwardReferences = new List<IReference>();
            var references = new List<IReference>();
            node.GetReferences(_systemContext, references);
            foreach (var reference in references)
            {
                // Keeps only references in the requested direction.
                if (reference.IsInverse != isInverse) continue;
                // A reference matches when the requested kind is among the aliases of its own
                // type. For example, a HasComponent reference matches a request for
                // HierarchicalReferences.
                var lutAliasTypes = _modelContentCache.GetReferenceTypeAliases(reference.ReferenceTypeId);
                if (!lutAliasTypes.Contains(refKindTypeId))
                {
                    continue;
                }
                foundForwardReferences.Add(reference);
            }
            return foundForwardReferences;
        }

        /// <summary>
        /// Linear search with no caching. It returns null when no node has this id.
        /// </summary>
        internal NodeState NodeStateForId(NodeId id) => _nodeSet.Find(n => n.NodeId == id);

        internal NodeId ToNodeId(ExpandedNodeId expandedNodeId)
        {
            return ExpandedNodeId.ToNodeId(expandedNodeId, _systemContext.NamespaceUris);
        }
        /// <summary>
        /// NodeIds without an IdType.
        /// Conversion: new ExpandedNodeId(...).Parse("nsu=http://opcfoundation.org/UA/DI/;i=1").ToNodeId(_systemContext.NamespaceUris).Format()
        /// </summary>
        public string ToNodeId(string expandedNodeIdFormatted)
        {
            return ToNodeIdFormatted(expandedNodeIdFormatted);
        }

        /// <summary>
        /// expects a formatted nodeId (ExpandNodeId.Format())
        /// Conversion:
        /// resulting nodeid will be formatted
        /// expandedNodeIdFormatted: "nsu=http://opcfoundation.org/UA/DI/;i=1"
        /// must be preserved or transformed eg through an Application.CommunicationService.TargetNodeId
        /// </summary>
        public string ToNodeIdFormatted(string expandedNodeIdFormatted)
        {
            // Parses the text, converts it to a local NodeId through this table and formats it
            // again. A null conversion becomes an empty string. Example: a URI at table index 2
            // with i=1 becomes "ns=2;i=1".
            return ExpandedNodeId.ToNodeId(ExpandedNodeId.Parse(expandedNodeIdFormatted), this._systemContext.NamespaceUris)?.Format() ?? string.Empty;
        }

        internal ExpandedNodeId ToExpandedNodeId(NodeId nodeId)
        {
            // A null NodeId stays null. Any other id is expanded through the namespace table.
            return nodeId == null ? null : NodeId.ToExpandedNodeId(nodeId, _systemContext.NamespaceUris);
        }
    }
}
