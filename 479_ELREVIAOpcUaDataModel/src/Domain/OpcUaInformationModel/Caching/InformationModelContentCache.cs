/*
 * Lookup tables for one information model's content: address-space nodes by id, a node's
 * references filtered by reference type, and the aliases of each reference type. Each kind of data
 * has a TryGet/Add pair, or a Get for aliases. Callers are expected to try the lookup first and
 * add only on a miss.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel.Caching
{
    internal class InformationModelContentCache
    {
        public InformationModelContentCache()
        {
        }

        internal bool TryGetAddressSpaceNode(NodeId id, out AddressSpaceNode asn)
        {
            return _nodeCache.TryGetValue(id, out asn);
        }

        internal void AddAddressSpaceNode(NodeId id, AddressSpaceNode asn)
        {
            // Dictionary.Add throws ArgumentException if the id is already present, so callers
            // must check TryGetAddressSpaceNode first.
            _nodeCache.Add(id, asn);
        }

        internal bool TryGetNodeReferences(NodeId nodeId, NodeId refTypeId, out IEnumerable<ReferencedNodeState> referencedNodes)
        {
            // The key pairs the node with the reference type, so the same node filtered by
            // different reference types is cached separately.
            var key = new NodeReferenceCacheKey(nodeId, refTypeId);
            return _nodeReferencesCached.TryGetValue(key, out referencedNodes);
        }

        internal void AddNodeReferences(NodeId nodeId, NodeId refTypeId, IEnumerable<ReferencedNodeState> referencedNodes)
        {
            var key = new NodeReferenceCacheKey(nodeId, refTypeId);
            _nodeReferencesCached.Add(key, referencedNodes);
        }

        internal void AddReferenceTypeAliases(NodeId nodeId, ICollection<NodeId> referenceAliases)
        {
            // Dictionary.Add throws if aliases for this reference type were already stored.
            _referenceTypeAliases.Add(nodeId, referenceAliases);
        }

        internal IEnumerable<NodeId> GetReferenceTypeAliases(NodeId referenceTypeId)
        {
            if (_referenceTypeAliases.TryGetValue(referenceTypeId, out var aliases))
                return aliases;

            // A missing reference type yields an empty sequence, not null, so callers can iterate
            // without a check.
            return System.Array.Empty<NodeId>();
        }


        private readonly Dictionary<NodeId, AddressSpaceNode> _nodeCache
            = new Dictionary<NodeId, AddressSpaceNode>();

        private readonly LDictionary<NodeReferenceCacheKey, IEnumerable<ReferencedNodeState>> _nodeReferencesCached
            = new LDictionary<NodeReferenceCacheKey, IEnumerable<ReferencedNodeState>>();

        private readonly Dictionary<NodeId, ICollection<NodeId>> _referenceTypeAliases
            = new Dictionary<NodeId, ICollection<NodeId>>();

        /// <summary>
        /// A value key whose Equals and GetHashCode compare both NodeIds with the default comparer.
        /// Two keys built from equal ids therefore match, even when they are separate NodeId
        /// instances.
        /// </summary>
        private struct NodeReferenceCacheKey
        {
            internal readonly NodeId NodeId;
            internal readonly NodeId ReferenceTypeId;
            public NodeReferenceCacheKey(NodeId nodeId, NodeId refTypeId)
            {
                NodeId = nodeId;
                ReferenceTypeId = refTypeId;
            }

            public override bool Equals(object obj)
            {
                if (obj is NodeReferenceCacheKey otherKey)
                {
                    return
                        EqualityComparer<NodeId>.Default.Equals(NodeId, otherKey.NodeId) &&
                        EqualityComparer<NodeId>.Default.Equals(ReferenceTypeId, otherKey.ReferenceTypeId);
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Multiply-and-add combining of the two id hashes, so equal keys always hash alike
                // and swapping the two ids usually changes the hash.
                var hashCode = 1853393359;
                hashCode = hashCode * -1521134295 + EqualityComparer<NodeId>.Default.GetHashCode(NodeId);
                hashCode = hashCode * -1521134295 + EqualityComparer<NodeId>.Default.GetHashCode(ReferenceTypeId);
                return hashCode;
            }
        }
    }
}
