/*
 * Builds a tree of diff nodes over a hierarchical-properties structure so that two versions of an
 * object's properties can be compared and merged. A CategoryDiffNode wraps a category entry and
 * recursively wraps its children. A PropertyDiffNode holds one captioned
 * HierarchicalPropertySettingsNode per column, and each of those holds a single leaf node.
 * SentinelDiffNode stands for the list of top-level entries, using parent id -1. Insertions and
 * deletions on either list go through BaseListNode. It hands the list modification service an
 * adapter, which clears the parent's current children and re-adds the resulting list in order,
 * keeping each node's id.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject;
    using IHierarchicalPropertyNode = PELTELOR.ElreVia.VisualObject.IHierarchicalPropertyNode;
    using APEnvironment = PELTELOR.ElreVia.VisualEditor.APEnvironment;
    using Strings = PELTELOR.ElreVia.VisualEditor.Strings;

    /// <summary>
    /// Shared list-editing helper for the list-owning diff nodes; the provider argument is accepted
    /// but not stored.
    /// </summary>
    class BaseListNode
    {
        /// <summary>
        /// The diff node whose child list is being modified, passed on to the modification service
        /// unchanged.
        /// </summary>
        private readonly IDiffGenericListNode _listNode;

        internal BaseListNode(IDiffGenericListNode listNode, HierarchicalPropertiesDiffContentProvider provider)
        {
            _listNode = listNode;
        }

        /// <summary>
        /// Wraps the target properties and parent id in an adapter and lets the modification
        /// service apply the insertions and deletions; the service calls back into the adapter for
        /// the actual edits. A parent id of -1 addresses the top-level entries.
        /// </summary>
        internal void InsertAndDeleteFromList(IHierarchicalProperties hierarchicalProperties, long lParentNodeId, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            HierarchicalPropertiesModificationAdapter modificationAdapter = new HierarchicalPropertiesModificationAdapter(hierarchicalProperties, lParentNodeId);
            APEnvironment.CreateDiffGenericListModification().ExecuteListModifications(modificationAdapter, _listNode, insertions, deletions);
        }

        /// <summary>
        /// Translates the service's abstract list results into add, remove and id calls on
        /// IHierarchicalProperties, always for the one parent given at construction.
        /// </summary>
        private class HierarchicalPropertiesModificationAdapter : IDiffGenericListModificationAdapter
        {
            #region Fields

            private readonly IHierarchicalProperties _properties;
            private readonly long _lParentNodeId;

            #endregion

            #region Constructors

            internal HierarchicalPropertiesModificationAdapter(IHierarchicalProperties properties, long lParentNodeId)
            {
                Guard.NotNull(properties, "properties");

                _properties = properties;
                _lParentNodeId = lParentNodeId;
            }

            #endregion

            #region IDiffGenericListModificationAdapter Members

            /// <summary>
            /// Rebuilds the parent's child list from scratch rather than patching it. The current
            /// child ids are copied into an array first, so the removal loop does not iterate over
            /// the collection it is changing.
            /// </summary>
            public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
            {
                long[] previousChildren;

                // -1 selects the object's top-level Entries; any other value selects the children
                // of the entry with that id.
                if (_lParentNodeId == -1)
                {
                    previousChildren = _properties.Entries.Select(node => node.Id).ToArray();
                }
                else
                {
                    previousChildren = _properties.GetEntry(_lParentNodeId).Children.Select(node => node.Id).ToArray();
                }

                for (int i = 0; i < previousChildren.Length; i++)
                {
                    _properties.RemoveEntry(previousChildren[i]);
                }

                // Members are added back in the order of resultingList, so that order becomes the
                // final order. A member is either a plain value (a node taken over as is) or a
                // list member wrapping a node; a member of neither kind is skipped without error.
                foreach (var resultingMember in resultingList)
                {
                    var assignValue = resultingMember as IDiffGenericListModificationAssignmentValue;
                    var assignListMember = resultingMember as IDiffGenericListModificationAssignmentListMember;
                    if (assignValue != null)
                    {
                        var newPropertiesNode = assignValue.Value as IHierarchicalPropertiesNodeBase;
                        // The id is read before adding and written back afterwards with RestoreId,
                        // so the node keeps its id whatever id the add step gives it. For example,
                        // a node with id 42 is added and then restored to 42.
                        var dwNewNodeId = newPropertiesNode.Id;
                        // At top level the node is added with -1 as its parent; below a category
                        // it is placed under that category with AddEntryBelow.
                        if (_lParentNodeId == -1)
                        {
                            _properties.AddEntry(newPropertiesNode, _lParentNodeId);
                        }
                        else
                        {
                            _properties.AddEntryBelow(newPropertiesNode, _lParentNodeId);
                        }

                        _properties.RestoreId(newPropertiesNode, dwNewNodeId);
                    }
                    else if (assignListMember != null)
                    {
                        // For an existing list member, the RelatedNode it wraps is the node that
                        // gets re-added, with the same id handling as for plain values.
                        HierarchicalPropertyRelatedNode modificationNode = assignListMember.ListMember as HierarchicalPropertyRelatedNode;
                        var dwNewNodeId = modificationNode.RelatedNode.Id;
                        if (_lParentNodeId == -1)
                        {
                            _properties.AddEntry(modificationNode.RelatedNode, _lParentNodeId);
                        }
                        else
                        {
                            _properties.AddEntryBelow(modificationNode.RelatedNode, _lParentNodeId);
                        }

                        _properties.RestoreId(modificationNode.RelatedNode, dwNewNodeId);
                    }
                }
            }

            /// <summary>
            /// Maps a diff member to the entry in the target properties that has the same id, so
            /// the service works with the target's own node. It returns whatever GetEntry yields
            /// for that id.
            /// </summary>
            public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
            {
                Guard.NotNull(listMember, "listMember");
                HierarchicalPropertyRelatedNode hierarchicalNode = listMember as HierarchicalPropertyRelatedNode;
                IHierarchicalPropertiesNodeBase propertiesNode = _properties.GetEntry(hierarchicalNode.RelatedNode.Id);
                return propertiesNode;
            }

            #endregion
        }
    }

    /// <summary>
    /// Anchor for the list of top-level entries. EqualsFlat always returns false and GetString
    /// always throws, so this node serves only as a list owner and is never shown.
    /// </summary>
    class SentinelDiffNode : DiffNodeBase, IDiffGenericListNode, IDiffGenericListComparisonDisableOpposeChanges
    {
        private readonly BaseListNode _listNodeHelper;

        internal SentinelDiffNode(HierarchicalPropertiesDiffContentProvider provider)
            : base(provider)
        {
            _listNodeHelper = new BaseListNode(this, provider);
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return false;
        }

        public override string GetString()
        {
            throw new InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // Passes -1 as the parent id, so the adapter works on the object's top-level Entries.
            _listNodeHelper.InsertAndDeleteFromList(_provider.GetHierarchicalProperties(obj), -1, insertions, deletions);
        }
    }

    /// <summary>
    /// Base for diff nodes tied to one properties node. The adapter above uses RelatedNode to find
    /// and re-add entries, and VirtualIndex starts at -1.
    /// </summary>
    abstract class HierarchicalPropertyRelatedNode : DiffNodeBase, IDiffGenericListMemberNode
    {
        public int VirtualIndex { get; set; } = -1;

        private readonly IHierarchicalPropertiesNodeBase _hierarchicalPropertyNode;

        protected HierarchicalPropertyRelatedNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider)
        {
            // A null properties node is rejected here, so RelatedNode is never null.
            Guard.NotNull(hierarchicalPropertiesNode, "hierarchicalPropertiesNode");
            _hierarchicalPropertyNode = hierarchicalPropertiesNode;
        }

        internal IHierarchicalPropertiesNodeBase RelatedNode
        {
            get { return _hierarchicalPropertyNode; }
        }
    }

    /// <summary>
    /// Diff node for a category. Its constructor builds the whole subtree below it, so constructing
    /// the root category mirrors the entire hierarchy.
    /// </summary>
    class CategoryDiffNode : ModifiableNode, IDiffGenericListNode
    {
        private readonly BaseListNode _listNodeHelper;

        internal CategoryDiffNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
            // Checked in debug builds only; a release build accepts any node type here.
            Debug.Assert(hierarchicalPropertiesNode is IHierarchicalRootNode);

            _listNodeHelper = new BaseListNode(this, provider);

            // Nested category roots become CategoryDiffNodes and property nodes become
            // PropertyDiffNodes. Any other child type throws NotSupportedException, which aborts
            // building the whole tree.
            foreach (var child in hierarchicalPropertiesNode.Children)
            {
                if (child is IHierarchicalRootNode)
                {
                    AddChild(new CategoryDiffNode(provider, child));
                }
                else if (child is IHierarchicalPropertyNode)
                {
                    AddChild(new PropertyDiffNode(provider, child));
                }
                else
                {
                    throw new NotSupportedException("Type not supported!");
                }
            }
        }

        /// <summary>
        /// The category's comparable value is just its name.
        /// </summary>
        public override object Value
        {
            get { return RelatedNode.DataEntry.Name; }
        }

        /// <summary>
        /// Matches only another category whose displayed string, the name, compares equal through
        /// StrEq.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return other is CategoryDiffNode && StrEq(other);
        }

        public override string GetString()
        {
            return RelatedNode.DataEntry.Name;
        }

        /// <summary>
        /// Uses this category's own id as the parent, so changes apply to its direct children.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            _listNodeHelper.InsertAndDeleteFromList(_provider.GetHierarchicalProperties(obj), RelatedNode.Id, insertions, deletions);
        }

        /// <summary>
        /// Writes a merged value back as the category name; a value that is not a string throws
        /// InvalidCastException.
        /// </summary>
        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            node.DataEntry.Name = (string)value;
        }

        /// <summary>
        /// True once any child is a category or property diff node; other child kinds do not count,
        /// and an empty category gives false.
        /// </summary>
        internal bool HasChildNodes()
        {
            foreach (var child in ChildNodes)
            {
                if (child is CategoryDiffNode || child is PropertyDiffNode)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Diff node for a single property-like entry. Its children are captioned column nodes, each
    /// holding one leaf node.
    /// </summary>
    class PropertyDiffNode : ModifiableNode
    {
        internal PropertyDiffNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
            Debug.Assert(hierarchicalPropertiesNode is IHierarchicalPropertyNode || hierarchicalPropertiesNode is IHierarchicalStandardPropertyNode || hierarchicalPropertiesNode is IHierarchicalDescriptionNode);

            // Property nodes get eight columns and description nodes get two (value and
            // description id). Standard property nodes get no columns, so they end up with no
            // children.
            if (hierarchicalPropertiesNode is IHierarchicalPropertyNode)
            {
                AddPropertyCategoryNodes(provider, hierarchicalPropertiesNode);
            }
            else if (hierarchicalPropertiesNode is IHierarchicalDescriptionNode)
            {
                AddDescriptionCategoryNodes(provider, hierarchicalPropertiesNode);
            }
        }

        /// <summary>
        /// The whole data entry is the value, so a merge through AssignValue replaces every column
        /// at once.
        /// </summary>
        public override object Value
        {
            get { return RelatedNode.DataEntry; }
        }

        /// <summary>
        /// Equal only if both sides have the same number of columns, the other side is also a
        /// PropertyDiffNode, and each column's leaves match by position through EqualsFlat. The
        /// column captions themselves are not compared. For example, two eight-column property
        /// nodes are equal only when all eight leaf pairs match.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            if (ChildNodes.Count != other.ChildNodes.Count)
            {
                return false;
            }

            PropertyDiffNode otherPropertyDiffNode = other as PropertyDiffNode;
            if (otherPropertyDiffNode == null)
            {
                return false;
            }

            for (int i = 0; i < ChildNodes.Count; i++)
            {
                DiffNodeBase thisChildAsDiffNodeBase = ChildNodes[i] as DiffNodeBase;
                DiffNodeBase otherChildAsDiffNodeBase = otherPropertyDiffNode.ChildNodes[i] as DiffNodeBase;

                // A child that is not a DiffNodeBase on either side makes the nodes unequal.
                if (thisChildAsDiffNodeBase == null || otherChildAsDiffNodeBase == null)
                {
                    return false;
                }

                if (thisChildAsDiffNodeBase.ChildNodes.Count != otherChildAsDiffNodeBase.ChildNodes.Count)
                {
                    return false;
                }

                for (int j = 0; j < thisChildAsDiffNodeBase.ChildNodes.Count; j++)
                {
                    if (!thisChildAsDiffNodeBase.ChildNodes[j].EqualsFlat(otherChildAsDiffNodeBase.ChildNodes[j]))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override string GetString()
        {
            // Standard property nodes show a localized name. The name is looked up as a standard
            // frame property first, then checked against two fixed internal names; if none of
            // these applies, the result is an empty string.
            if (RelatedNode is IHierarchicalStandardPropertyNode)
            {
                ILocalizedPropertiesHelper2 propertiesHelper = APEnvironment.CreateLocalizedPropertiesHelper();

                string localizedName = string.Empty;
                string groupName;
                ITypeNode standardPropertyNode = HierarchicalStandardPropertiesUtils.FindStandardFramePropertyNode(this.RelatedNode.DataEntry.Name, out groupName, false);
                if (standardPropertyNode != null)
                {
                    localizedName = propertiesHelper.GetNameFromVisibleNode(standardPropertyNode);
                }
                else if (this.RelatedNode.DataEntry.Name == "m_pInputHandler")
                {
                    localizedName = propertiesHelper.InputConfiguration;
                }
                else if (this.RelatedNode.DataEntry.Name == "ForwardInputs")
                {
                    localizedName = propertiesHelper.ForwardInputs;
                }

                return localizedName;
            }
            else
            {
                // Other nodes show their raw name, and a null name becomes an empty string.
                return RelatedNode.DataEntry.Name ?? "";
            }
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // A value that is not a data entry throws InvalidCastException.
            node.DataEntry = (IHierarchicalPropertiesDataEntry)value;
        }

        /// <summary>
        /// Wraps one leaf in a settings node captioned with the column name, so each column shows
        /// as its own labelled row. GetChildByCategory relies on each wrapper holding exactly this
        /// one child.
        /// </summary>
        private void AddCategorizedNode(string category, HierarchicalPropertyRelatedNode nodeContent)
        {
            HierarchicalPropertySettingsNode categorizedNode = new HierarchicalPropertySettingsNode(_provider, category);
            categorizedNode.AddChild(nodeContent);
            AddChild(categorizedNode);
        }

        private void AddDescriptionCategoryNodes(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
        {
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_Value, new ValueNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_DescriptionID, new DescriptionIdNode(provider, hierarchicalPropertiesNode));
        }

        private void AddPropertyCategoryNodes(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
        {
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_Property, new NameNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_Value, new ValueNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_VariableType, new VariableTypeNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_TextID, new TextIdNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_DescriptionID, new DescriptionIdNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_EditorType, new EditorTypeNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_Variable, new VariableNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_MappingType, new MappingTypeNode(provider, hierarchicalPropertiesNode));
        }

        /// <summary>
        /// Finds a column by its caption, ignoring case, and returns its single leaf. It returns
        /// null when the column is absent; for example, asking a description node for the
        /// property-name column gives null.
        /// </summary>
        internal IDiffGenericNode GetChildByCategory(string category)
        {
            foreach (IDiffGenericNode child in ChildNodes)
            {
                HierarchicalPropertySettingsNode settingsNode = child as HierarchicalPropertySettingsNode;
                if (settingsNode != null && String.Equals(settingsNode.Category, category, StringComparison.InvariantCultureIgnoreCase))
                {
                    Debug.Assert(child.ChildNodes.Count == 1);
                    return child.ChildNodes[0];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Captioned container for one column of a property. It is a list member with VirtualIndex
    /// starting at -1, and its caption is both its display string and its identity.
    /// </summary>
    class HierarchicalPropertySettingsNode : DiffNodeBase, IDiffGenericListMemberNode
    {
        public int VirtualIndex { get; set; } = -1;

        private readonly string _category;

        internal HierarchicalPropertySettingsNode(HierarchicalPropertiesDiffContentProvider provider, string category)
            : base(provider)
        {
            _category = category;
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // A null or differently typed node is unequal; comparing exact runtime types stops a
            // subclass from matching.
            if (other == null || other.GetType() != this.GetType())
            {
                return false;
            }

            // Captions match case-insensitively, so "Value" and "value" count as the same column.
            return String.Equals(this.GetString(), other.GetString(), StringComparison.InvariantCultureIgnoreCase);
        }

        public override string GetString()
        {
            return _category;
        }

        internal string Category
        {
            get { return _category; }
        }
    }
}
