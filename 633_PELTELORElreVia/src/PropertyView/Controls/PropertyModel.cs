/*
 * Builds a filtered, sorted copy of a provider's property tree and shows it as a tree-table with a
 * Name and a Value column. Load does the work: it passes the current sort and category settings to
 * the provider's comparer and filter, then rebuilds the model nodes. It records which provider
 * node each model node shows, sorts every level and replaces the underlying root nodes. The sort
 * and category setters only store values, so they take effect at the next Load or Reload. Model
 * nodes share the provider's item instances, so a value edited in the view lands in the provider's
 * item and is reported against the provider's node.
 */
namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.PropertyView2;

    /// <summary>
    /// The tree-table model of the property control. It reads the provider's property nodes and
    /// shows each through a model node (a <see cref="PropertyNode"/> on the same item), leaving out
    /// what the filter or the chosen category hides and sorting siblings with the provider's
    /// comparer, or by sort flag, type and name. The columns and the root nodes are kept by the
    /// underlying <see cref="DefaultTreeTableModel"/>. Value changes of its nodes are reported as
    /// changes of the provider's nodes.
    /// </summary>
    public class PropertyModel : IPropertyModel2
    {
        /// <summary>
        /// Holds the columns, root nodes and events, and every ITreeTableModel member at the end of
        /// the class forwards to it.
        /// </summary>
        private readonly DefaultTreeTableModel _underlyingModel = new DefaultTreeTableModel();
        private IPropertyModelProvider _provider;
        /// <summary>
        /// The two maps are inverses of each other: AddModelNodes fills them together and Load
        /// clears them together, so nodes from an earlier load are in neither.
        /// </summary>
        private readonly Dictionary<IPropertyNode, PropertyNode> _modelNodes = new Dictionary<IPropertyNode, PropertyNode>();
        private readonly Dictionary<PropertyNode, IPropertyNode> _providerNodes = new Dictionary<PropertyNode, IPropertyNode>();
        /// <summary>
        /// The hidden root of the last load; Load keeps the previous one just long enough to find
        /// which nodes are new.
        /// </summary>
        private PropertyNode _root;
        private bool _bSortByType;
        private bool _bSortAscending = true;
        private string _stSortByCategory = string.Empty;

        public PropertyModel()
        {
            // Column 0 (names) is not editable and column 1 (values) is, matching
            // PropertyNode.GetValue and IsEditable, which use the same indices.
            _underlyingModel.AddColumn("Name", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            _underlyingModel.AddColumn("Value", HorizontalAlignment.Left, GenericTreeTableViewRenderer.Control, GenericTreeTableViewEditor.Control, true);
        }

        public PropertyModel(IPropertyModelProvider provider) : this()
        {
            // Without a provider the model loads empty; the provider can also be set later through
            // PropertyModelProvider.
            _provider = provider;
        }

        /// <summary>The model that keeps the columns and the root nodes shown.</summary>
        public DefaultTreeTableModel UnderlyingModel
        {
            get { return _underlyingModel; }
        }

        public IPropertyModelProvider PropertyModelProvider
        {
            get { return _provider; }
            // Replacing the provider rebuilds nothing; the new provider's nodes appear at the next
            // Load.
            set { _provider = value; }
        }

        #region Sorting and filtering

        public bool SortByType
        {
            get { return _bSortByType; }
            set { _bSortByType = value; }
        }

        public bool SortAscending
        {
            get { return _bSortAscending; }
            set { _bSortAscending = value; }
        }

        /// <summary>The category shown; empty shows all categories.</summary>
        public string SortByCategory
        {
            get { return _stSortByCategory; }
            set { _stSortByCategory = value ?? string.Empty; }
        }

        /// <summary>The categories of the provider's properties, each once, in alphabetical order.</summary>
        public string[] GetCategories()
        {
            // Walks every provider node, including those the current filter would hide, so the
            // category list does not shrink while one category is chosen.
            SortedSet<string> categories = new SortedSet<string>(StringComparer.CurrentCulture);
            foreach (IPropertyNode node in ProviderRootNodes)
                CollectCategories(node, categories);
            string[] result = new string[categories.Count];
            categories.CopyTo(result);
            return result;
        }

        private static void CollectCategories(IPropertyNode node, SortedSet<string> categories)
        {
            // A node without an item or with an empty category adds nothing, but its children are
            // still searched.
            if (node.PropertyItem != null && !string.IsNullOrEmpty(node.PropertyItem.Category))
                categories.Add(node.PropertyItem.Category);
            foreach (IPropertyNode child in GetChildren(node))
                CollectCategories(child, categories);
        }

        #endregion

        #region Loading

        /// <summary>The number of the provider's root nodes, whether shown or not.</summary>
        public int NodeCount
        {
            get { return ProviderRootNodes.Length; }
        }

        public void Reload()
        {
            Load();
        }

        /// <summary>
        /// Builds the model nodes anew from the provider's nodes and shows them. Returns the ids
        /// of the nodes that were not there at the previous load (none at the first load).
        /// </summary>
        public IEnumerable<string> Load()
        {
            PropertyNode oldRoot = _root;
            // Old model nodes drop out of both maps here, so lookups and change reports stop
            // finding them from the start of the reload.
            _modelNodes.Clear();
            _providerNodes.Clear();
            _root = new PropertyNode();

            // The comparer and filter belong to the provider; they receive this model's current
            // settings on each load, which is how changes of SortByType, SortAscending or
            // SortByCategory reach them.
            IPropertyComparer comparer = _provider != null ? _provider.PropertyComparer : null;
            if (comparer != null)
            {
                comparer.SortByType = _bSortByType;
                comparer.SortAscending = _bSortAscending;
            }
            IPropertyFilter filter = _provider != null ? _provider.PropertyFilter : null;
            if (filter != null)
                filter.SortByCategory = _stSortByCategory;

            foreach (IPropertyNode providerNode in ProviderRootNodes)
                AddModelNodes(_root, providerNode, filter);
            // Sorting runs after the whole tree is built, because hidden nodes can move their
            // children up into an ancestor's child list.
            SortChildren(_root, comparer);

            _underlyingModel.ClearRootNodes();
            for (int i = 0; i < _root.ChildCount; ++i)
            {
                PropertyNode node = (PropertyNode)_root.GetChild(i);
                _underlyingModel.AddRootNode(node);
            }
            // The root nodes are shown as roots of the model, without parent.
            for (int i = 0; i < _root.ChildCount; ++i)
                ((PropertyNode)_root.GetChild(i)).ParentNode = null;

            List<string> inserted = new List<string>();
            if (oldRoot != null)
            {
                // The new tree is compared with the previous one, and each inserted node is
                // reported by its qualified name, for example Settings.Baud.
                PropertyTreeStructureComparisonResult result = new PropertyTreeStructureComparer(oldRoot).Compare(_root);
                foreach (PropertyNode node in result.InsertedNodes)
                    inserted.Add(GetQualifiedName(node));
            }
            return inserted;
        }

        private void AddModelNodes(PropertyNode parent, IPropertyNode providerNode, IPropertyFilter filter)
        {
            // The provider's filter decides when there is one; otherwise only the chosen category
            // is applied.
            PropertyFilterType filterType = filter != null ? filter.Filter(providerNode) : FilterByCategory(providerNode);
            if (filterType == PropertyFilterType.HIDE_ALSO_CHILDS)
                return;

            PropertyNode target = parent;
            if (filterType == PropertyFilterType.SHOW)
            {
                // The model node wraps the provider's own item instance, not a copy, so SetValue
                // on it changes the provider's item.
                PropertyNode modelNode = new PropertyNode(providerNode.PropertyItem);
                // Setting Model lets the node's SetValue and OnDialogClosed report through this
                // model.
                modelNode.Model = this;
                // The optional fields come from whichever extended node interfaces the provider
                // node implements; a field whose interface is missing keeps its default, a null id
                // or a zero flag.
                IPropertyNode2 node2 = providerNode as IPropertyNode2;
                if (node2 != null)
                    modelNode.Id = node2.Id;
                IPropertyNode3 node3 = providerNode as IPropertyNode3;
                if (node3 != null)
                    modelNode.SortFlag = node3.SortFlag;
                IPropertyNode4 node4 = providerNode as IPropertyNode4;
                if (node4 != null)
                    modelNode.AdditionalFlag = node4.AdditionalFlag;
                IPropertyNode6 node6 = providerNode as IPropertyNode6;
                if (node6 != null)
                    modelNode.UniqueId = node6.UniqueId;
                parent.AppendChild(modelNode);
                _modelNodes[providerNode] = modelNode;
                _providerNodes[modelNode] = providerNode;
                target = modelNode;
            }
            // A hidden node's children stand in its place.
            foreach (IPropertyNode child in GetChildren(providerNode))
                AddModelNodes(target, child, filter);
        }

        /// <summary>Without a filter of the provider, a node of another category than the chosen one is hidden with its children.</summary>
        private PropertyFilterType FilterByCategory(IPropertyNode node)
        {
            // Nodes without an item or a category stay visible even when a category is chosen:
            // with Comm chosen, a node of category IO is hidden with its children, while a node
            // without a category is shown.
            if (_stSortByCategory.Length > 0 && node.PropertyItem != null
                && !string.IsNullOrEmpty(node.PropertyItem.Category) && node.PropertyItem.Category != _stSortByCategory)
            {
                return PropertyFilterType.HIDE_ALSO_CHILDS;
            }
            return PropertyFilterType.SHOW;
        }

        private void SortChildren(PropertyNode node, IPropertyComparer comparer)
        {
            List<IPropertyNode> children = new List<IPropertyNode>();
            for (int i = 0; i < node.ChildCount; ++i)
                children.Add((IPropertyNode)node.GetChild(i));
            // A stable sort: nodes that compare equal keep the provider's order.
            List<IPropertyNode> sorted = new List<IPropertyNode>(children);
            sorted.Sort((a, b) =>
            {
                // A provider comparer works on provider nodes, so each model node is mapped back;
                // every child here was built by AddModelNodes, so the lookup finds it.
                int n = comparer != null ? comparer.Compare(GetProviderNode(a), GetProviderNode(b)) : CompareNodes((PropertyNode)a, (PropertyNode)b);
                // The tie-break on the original position makes the order deterministic even though
                // List.Sort itself is not stable.
                return n != 0 ? n : children.IndexOf(a).CompareTo(children.IndexOf(b));
            });
            // Removing and re-appending sets each child's parent to this node again, and the
            // recursion then sorts that child's subtree.
            node.RemoveAllChilds();
            foreach (IPropertyNode child in sorted)
            {
                node.AppendChild(child);
                SortChildren((PropertyNode)child, comparer);
            }
        }

        /// <summary>By sort flag, then (when sorting by type) by type, then by name; descending reverses type and name.</summary>
        private int CompareNodes(PropertyNode a, PropertyNode b)
        {
            // SortFlag orders first and SortAscending does not reverse it: flags 0 and 1 put the
            // flag-0 node first in both directions.
            int n = a.SortFlag.CompareTo(b.SortFlag);
            if (n != 0)
                return n;
            if (a.PropertyItem == null || b.PropertyItem == null)
                return 0;
            if (_bSortByType)
                n = a.PropertyItem.Type.CompareTo(b.PropertyItem.Type);
            if (n == 0)
                n = string.Compare(a.PropertyItem.Name, b.PropertyItem.Name, StringComparison.CurrentCulture);
            // Descending only negates the type and name result; for example, names A and B compare
            // as -1, which becomes 1, so B comes first.
            return _bSortAscending ? n : -n;
        }

        private IPropertyNode[] ProviderRootNodes
        {
            get
            {
                // A missing provider or a null root array gives an empty array, so Load,
                // GetCategories and NodeCount all work without a provider.
                IPropertyNode[] nodes = _provider != null ? _provider.PropertyRootNodes : null;
                return nodes ?? new IPropertyNode[0];
            }
        }

        private static IEnumerable<IPropertyNode> GetChildren(IPropertyNode node)
        {
            // Only provider nodes that are also tree-table nodes have children, and children that
            // are not property nodes are skipped.
            ITreeTableNode treeNode = node as ITreeTableNode;
            if (treeNode == null)
                yield break;
            for (int i = 0; i < treeNode.ChildCount; ++i)
            {
                IPropertyNode child = treeNode.GetChild(i) as IPropertyNode;
                if (child != null)
                    yield return child;
            }
        }

        #endregion

        #region Node lookup

        /// <summary>The model node that shows the provider's node, or null.</summary>
        public IPropertyNode GetModelNode(IPropertyNode providerNode)
        {
            PropertyNode modelNode;
            // The keys are provider nodes, so passing a model node returns null.
            if (providerNode != null && _modelNodes.TryGetValue(providerNode, out modelNode))
                return modelNode;
            return null;
        }

        /// <summary>The provider's node that a model node shows, or null.</summary>
        public IPropertyNode GetProviderNode(IPropertyNode modelNode)
        {
            IPropertyNode providerNode;
            PropertyNode node = modelNode as PropertyNode;
            if (node != null && _providerNodes.TryGetValue(node, out providerNode))
                return providerNode;
            return null;
        }

        /// <summary>The model node with the given unique id, id or qualified name ("Parent.Child" by item names), or null.</summary>
        public IPropertyNode GetNodeFromStringId(string stId)
        {
            if (string.IsNullOrEmpty(stId))
                return null;
            // A linear search over the current model nodes that returns the first node met that
            // matches any of the three forms.
            foreach (PropertyNode node in _providerNodes.Keys)
            {
                if (node.UniqueId == stId || node.Id == stId || GetQualifiedName(node) == stId)
                    return node;
            }
            return null;
        }

        private static string GetQualifiedName(PropertyNode node)
        {
            string stName = node.PropertyItem != null ? node.PropertyItem.Name : node.Id;
            PropertyNode parent = node.Parent;
            // The name chain stops at a parentless node, or at a parent with neither item nor id,
            // which is the hidden root while AddModelNodes builds the tree. Root nodes have no
            // parent after Load, so a child named Baud under the root Settings gives
            // Settings.Baud.
            return parent == null || parent.PropertyItem == null && parent.Id == null ? stName : GetQualifiedName(parent) + "." + stName;
        }

        #endregion

        #region Change events

        public event PropertyModelEventHandler ChangedProperties;

        public event PropertyModelEventHandler DialogClosed;

        /// <summary>Reports a new value of a node (a model node, or a provider's node) as a change of the provider's node.</summary>
        public void RaiseChangedProperties(IPropertyNode node, object value)
        {
            // The node may be a model node or a provider's node; each lookup returns null for the
            // other kind, so the null-coalescing picks the right node either way.
            IPropertyNode providerNode = GetProviderNode(node) ?? node;
            PropertyNode modelNode = (GetModelNode(node) ?? node) as PropertyNode;
            // Only a model node of the current load raises the tree-table Changed event, while
            // ChangedProperties below is raised in every case.
            if (modelNode != null && _providerNodes.ContainsKey(modelNode))
            {
                ITreeTableNode parent = modelNode.Parent;
                // Root-level nodes have no parent after Load, so their index is taken from the
                // underlying model's Sentinel.
                int nIndex = parent != null ? modelNode.Index : _underlyingModel.Sentinel.GetIndex(modelNode);
                _underlyingModel.RaiseChanged(new TreeTableModelEventArgs(parent, nIndex, modelNode));
            }
            // Listeners receive the provider's node, with the new value at the same position in
            // the value list.
            ChangedProperties?.Invoke(this, new PropertyModelEventArgs(new IPropertyNode[] { providerNode }, new ArrayList { value }));
        }

        /// <summary>Reports that an editor dialog of a node was closed.</summary>
        public void RaiseDialogClosed(IPropertyNode node)
        {
            IPropertyNode providerNode = GetProviderNode(node) ?? node;
            // The value list is empty because closing a dialog carries no new value.
            DialogClosed?.Invoke(this, new PropertyModelEventArgs(new IPropertyNode[] { providerNode }, new ArrayList()));
        }

        #endregion

        #region ITreeTableModel (the underlying model's)

        /// <summary>
        /// Every member from here on forwards to the underlying model, so handlers added to these
        /// events also receive the Changed events that RaiseChangedProperties raises.
        /// </summary>
        public ITreeTableNode Sentinel { get { return _underlyingModel.Sentinel; } }

        public int ColumnCount { get { return _underlyingModel.ColumnCount; } }

        public string GetColumnName(int nColumnIndex) { return _underlyingModel.GetColumnName(nColumnIndex); }

        public HorizontalAlignment GetColumnAlignment(int nColumnIndex) { return _underlyingModel.GetColumnAlignment(nColumnIndex); }

        public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex) { return _underlyingModel.GetColumnRenderer(nColumnIndex); }

        public ITreeTableViewEditor GetColumnEditor(int nColumnIndex) { return _underlyingModel.GetColumnEditor(nColumnIndex); }

        public bool IsColumnEditable(int nColumnIndex) { return _underlyingModel.IsColumnEditable(nColumnIndex); }

        public void Sort(ITreeTableNode rootNode, bool bRecursive, IComparer comparer) { _underlyingModel.Sort(rootNode, bRecursive, comparer); }

        public void RaiseChanged(TreeTableModelEventArgs e) { _underlyingModel.RaiseChanged(e); }

        public void RaiseInserted(TreeTableModelEventArgs e) { _underlyingModel.RaiseInserted(e); }

        public void RaiseRemoved(TreeTableModelEventArgs e) { _underlyingModel.RaiseRemoved(e); }

        public void RaiseStructureChanged(TreeTableModelEventArgs e) { _underlyingModel.RaiseStructureChanged(e); }

        public void RaiseColumnsChanged() { _underlyingModel.RaiseColumnsChanged(); }

        public event TreeTableModelEventHandler Changed
        {
            add { _underlyingModel.Changed += value; }
            remove { _underlyingModel.Changed -= value; }
        }

        public event TreeTableModelEventHandler Inserted
        {
            add { _underlyingModel.Inserted += value; }
            remove { _underlyingModel.Inserted -= value; }
        }

        public event TreeTableModelEventHandler Removed
        {
            add { _underlyingModel.Removed += value; }
            remove { _underlyingModel.Removed -= value; }
        }

        public event TreeTableModelEventHandler StructureChanged
        {
            add { _underlyingModel.StructureChanged += value; }
            remove { _underlyingModel.StructureChanged -= value; }
        }

        public event EventHandler ColumnsChanged
        {
            add { _underlyingModel.ColumnsChanged += value; }
            remove { _underlyingModel.ColumnsChanged -= value; }
        }

        #endregion
    }
}
