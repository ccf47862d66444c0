/*
 * The base node of the model tree. It owns a child list, the node's references and its localized
 * names. From the references it derives the type definition, the modelling rule and the reference
 * to its parent. It also matches its children against the children of its type definition nodes to
 * list which optional type components this instance uses. Subclasses override NodeClass, which
 * defaults to Object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.OpcUaModel.InformationModel.Nodeset;
using Newtonsoft.Json;

namespace Lanrovel.OpcUaModel.InformationModel.InformationModel
{
    public abstract class UaNodeModel : UaItemModel
    {
        /// <summary>
        /// This private list backs ChildNodes. ResetChildNodes replaces it rather than clearing it,
        /// so a shallow clone can drop its children without touching the original's list.
        /// </summary>
        private List<UaNodeModel> _childNodes;
        /// <summary>
        /// An explicit override for ModellingRule. When it is null, the HasModellingRule reference
        /// is used instead.
        /// </summary>
        private NodeId _modellingRule;

        protected UaNodeModel(NodeId nodeId)
        {
            _childNodes = new List<UaNodeModel>();
            NodeId = nodeId;

            BrowseName = new UaBrowseNameModel();
            DisplayName = new UaLocalizedTextModel();
            Description = new UaLocalizedTextModel();
            References = new List<UaReferenceModel>();
        }

        public UaBrowseNameModel BrowseName { get; }
        /// <summary>
        /// The children are sorted by DisplayName.Current on every enumeration, with ties kept in
        /// insertion order. The order of AddChildNodes calls is otherwise lost.
        /// </summary>
        public IEnumerable<UaNodeModel> ChildNodes => _childNodes.OrderBy(q => q.DisplayName.Current);
        /// <summary>
        /// AddChildNodes sets this to true; nothing in this class sets it back to false.
        /// </summary>
        public bool HasChild { get; set; }
        public UaLocalizedTextModel Description { get; }
        public UaLocalizedTextModel DisplayName { get; }

        /// <summary>
        /// This check is recursive. It is true when a child that is not a type has a reference
        /// targeting the Optional modelling rule, or has such a descendant. ObjectType and
        /// VariableType children and their subtrees are skipped.
        /// </summary>
        public bool HasOptionalChild
        {
            get
            {
                return ChildNodes
                    .Where(q => q.NodeClass != Nodeset.NodeClass.ObjectType && q.NodeClass != Nodeset.NodeClass.VariableType)
                    .Any(q => q.References.Any(x => x.Value == BaseNodesetInfo.ModellingRule.Optional) ||
                              q.HasOptionalChild);
            }
        }

        /// <summary>
        /// Null when NodeId is null; otherwise the string form of NodeId.
        /// </summary>
        public string Key => NodeId?.ToString();

        /// <summary>
        ///     Modelleing rule of the instance. Must be set if this instance does not have a has modelling rule reference
        /// </summary>
        public NodeId ModellingRule
        {
            get
            {
                var modellingRule = References
                    .Where(q => q.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasModellingRule)
                    .Select(q => q.Value).FirstOrDefault();

                // The explicit value wins. For example, a node whose HasModellingRule reference
                // points to Mandatory but whose ModellingRule was set to Optional reports
                // Optional.
                return _modellingRule ?? modellingRule;
            }
            set { _modellingRule = value; }
        }

        /// <summary>
        ///     Parent node id of the instance. One should be set when no hierarchical reference is defined in References.
        /// </summary>
        public NodeId ParentId { get; set; }

        /// <summary>
        ///     Required if ParentId was set and no inverse reference exist in Parent or if the instance does not yet have a
        ///     have hierarchical reference in References. If not set "Organizes" is assumed
        /// </summary>
        public UaNodeModel ModelParentNode { get; set; }

        public virtual string NodeClass => Nodeset.NodeClass.Object;
        public NodeId NodeId { get; }

        public IEnumerable<NodeId> OptionalComponents
        {
            get
            {
                // An empty list when no type definition nodes are set.
                if (TypeDefinitionNodes == null)
                {
                    return new List<NodeId>();
                }

                // The query is deferred, so each enumeration re-reads the current child list.
                // Results from several type nodes are concatenated, so an id can appear more than
                // once.
                var optional = TypeDefinitionNodes
                    .SelectMany(typeNode => MappingOptionalChildren(_childNodes, typeNode.ChildNodes));
                return optional;
            }
        }

        /// <summary>
        ///     Parent reference of the instance. Must be set if this instance does not have a hierarchical reference
        /// </summary>
        public NodeId ParentReference
        {
            get
            {
                // First choice: an inverse hierarchical reference on this node that points at
                // ParentId.
                var inverse = References.FirstOrDefault(q => q.IsHierarchicalReferences() && !q.IsForward && q.Value == ParentId);
                if (inverse != null)
                {
                    return inverse.ReferenceType;
                }

                if (ModelParentNode != null)
                {
                    // Second choice: a forward hierarchical reference on the model parent that
                    // points back at this node.
                    inverse = ModelParentNode.References.FirstOrDefault(q => q.IsHierarchicalReferences() && q.IsForward && q.Value == NodeId);
                    if (inverse != null)
                    {
                        return inverse.ReferenceType;
                    }
                }

                // Reached when neither search finds a hierarchical link.
                return BaseNodesetInfo.ReferenceTypes.Organizes;
            }
        }

        public IEnumerable<UaReferenceDetail> ReferenceDetails { get; set; }

        /// <summary>
        /// Newtonsoft.Json skips this property. The list itself is created once in the constructor
        /// and changed in place.
        /// </summary>
        [JsonIgnore]
        public List<UaReferenceModel> References { get; }

        /// <summary>
        ///     Symbolic Name from Mapping Editor Persistence.
        ///     BrowseName cannot be used by editor syntax rules, therefore another name must exist.
        /// </summary>
        public string SymbolicName { get; set; }

        public NodeId TypeDefinition
        {
            get
            {
                // The target of the first HasTypeDefinition reference, or null when there is none.
                return References
                    .Where(q => q.ReferenceType == BaseNodesetInfo.ReferenceTypes.HasTypeDefinition)
                    .Select(q => q.Value).FirstOrDefault();
            }
        }

        public string TypeDefinitionIdPart => TypeDefinition?.IdPart;
        public UaNodeModel TypeDefinitionNode { get; set; }
        public IEnumerable<UaNodeModel> TypeDefinitionNodes { get; set; }

        public void AddChildNodes(params UaNodeModel[] nodes)
        {
            // Appends the nodes without removing duplicates.
            _childNodes.AddRange(nodes);
            HasChild = true;
        }

        public void ResetChildNodes()
        {
            _childNodes = new List<UaNodeModel>();
        }

        public override string ToString()
        {
            return $"[{NodeId}] {DisplayName.Current}";
        }

        public UaNodeModel CreateShallowClone(bool resetChildNodes = false)
        {
            // MemberwiseClone copies field values, so the clone shares the child list, the
            // references, and the name and description objects with the original. Only the
            // resetChildNodes option gives the clone its own child list.
            var clonedNode = MemberwiseClone() as UaNodeModel;
            if (resetChildNodes)
            {
                clonedNode?.ResetChildNodes();
            }

            return clonedNode;
        }

        public void RemoveChildNodes(Predicate<UaNodeModel> match)
        {
            _childNodes.RemoveAll(match);
        }

        private IEnumerable<NodeId> MappingOptionalChildren(IEnumerable<UaNodeModel> childNodes,
            IEnumerable<UaNodeModel> childTypeNodes)
        {
            var components = new List<NodeId>();
            // Only children whose ModellingRule is Optional count. Each one is paired with the
            // type child that has an equal BrowseName, and that type child's NodeId is recorded.
            foreach (var childNode in childNodes.Where(q => q.ModellingRule == BaseNodesetInfo.ModellingRule.Optional))
            {
                var typeChild = childTypeNodes.FirstOrDefault(q => q.BrowseName.Equals(childNode.BrowseName));
                if (typeChild == null)
                {
                    // A child with no matching type child is skipped together with its whole
                    // subtree.
                    continue;
                }

                components.Add(typeChild.NodeId);
                // Recursing into the matched pair includes optional grandchildren. For example,
                // optional child A that holds optional child B yields the ids of the type's A and
                // B, in that order.
                components.AddRange(MappingOptionalChildren(childNode.ChildNodes, typeChild.ChildNodes));
            }

            return components;
        }
    }
}
