// Stand-in for the IDE platform's tree-table control library (PELTELOR.ElreVia.Controls.Controls; the platform
// host is not rebuilt): a model of columns and nodes under a sentinel, and a plain view that mirrors the model's
// nodes as view nodes with selection and focus; a view without a model shows the nodes and columns added to it by
// hand, in their order, each node with its own cell values. Its rows are drawn and edited in TreeTableRows.cs. Called
// members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A node of a tree-table model.</summary>
    public interface ITreeTableNode
    {
        int ChildCount { get; }
        ITreeTableNode GetChild(int nIndex);
        int GetIndex(ITreeTableNode node);
        object GetValue(int nColumnIndex);
        bool HasChildren { get; }
        bool IsEditable(int nColumnIndex);
        ITreeTableNode Parent { get; }
        void SetValue(int nColumnIndex, object value);
        void SwapChildren(int nIndex1, int nIndex2);
    }

    /// <summary>Draws the cells of a column.</summary>
    public interface ITreeTableViewRenderer { }

    /// <summary>Edits the cells of a column.</summary>
    public partial interface ITreeTableViewEditor { }

    /// <summary>Renders the value of a cell as text (in the given font style).</summary>
    public partial class LabelTreeTableViewRenderer : ITreeTableViewRenderer
    {
        public static readonly LabelTreeTableViewRenderer NormalString = new LabelTreeTableViewRenderer(false);

        /// <summary>The format of a single-line text drawn from the cell's left.</summary>
        protected static readonly StringFormat _leftFormat = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

        public LabelTreeTableViewRenderer(bool bMultiLine) { }

        /// <summary>The font style of a cell; the text of the cell is its value's string.</summary>
        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex) { return FontStyle.Regular; }
    }

    /// <summary>Renders an <see cref="IconLabelTreeTableViewCellData"/> as its image and label.</summary>
    public partial class IconLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static new readonly IconLabelTreeTableViewRenderer NormalString = new IconLabelTreeTableViewRenderer(false);

        public IconLabelTreeTableViewRenderer(bool bMultiLine) : base(bMultiLine) { }
    }

    /// <summary>A cell value made of an image and a label.</summary>
    public class IconLabelTreeTableViewCellData
    {
        public IconLabelTreeTableViewCellData(Image image, object stLabel)
        {
            Image = image;
            Label = stLabel;
        }

        public Image Image { get; private set; }
        public object Label { get; private set; }

        public override string ToString() { return Convert.ToString(Label); }
    }

    /// <summary>Edits a cell in a text box.</summary>
    public partial class TextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly TextBoxTreeTableViewEditor TextBox = new TextBoxTreeTableViewEditor();
    }

    /// <summary>Tells which child nodes of a parent changed.</summary>
    public class TreeTableModelEventArgs : EventArgs
    {
        public TreeTableModelEventArgs(ITreeTableNode parentNode, int nIndex, ITreeTableNode node)
        {
            ParentNode = parentNode;
            Index = nIndex;
            Node = node;
        }

        /// <summary>The data sources editor (488) tells whether only the node's cells changed; the view redraws it either way.</summary>
        public TreeTableModelEventArgs(ITreeTableNode parentNode, int nIndex, ITreeTableNode node, bool bCellsOnly)
            : this(parentNode, nIndex, node)
        {
        }

        public ITreeTableNode ParentNode { get; private set; }
        public int Index { get; private set; }
        public ITreeTableNode Node { get; private set; }

        // The names the symbol configuration editor (234) reads them under.
        public ITreeTableNode Parent { get { return ParentNode; } }
        /// <summary>The node of the arguments, by the name the OPC UA data model (479) reads.</summary>
        public ITreeTableNode Child { get { return Node; } }
        /// <summary>The index of the node, by the name the FAST plug-in's target group page (620) reads.</summary>
        public int ChildIndex { get { return Index; } }
    }

    public delegate void TreeTableModelEventHandler(object sender, TreeTableModelEventArgs e);

    /// <summary>A model as the view sees it.</summary>
    public interface ITreeTableModel
    {
        /// <summary>The root of the model's nodes: its children are the root nodes.</summary>
        ITreeTableNode Sentinel { get; }
        int ColumnCount { get; }
        string GetColumnName(int nColumnIndex);
        ITreeTableViewRenderer GetRenderer(int nColumnIndex);
        int GetRootCount();
        ITreeTableNode GetRoot(int nIndex);
        event TreeTableModelEventHandler StructureChanged;
        event TreeTableModelEventHandler NodesChanged;
        /// <summary>Tells the views that the node of the arguments was inserted below its parent.</summary>
        void RaiseInserted(TreeTableModelEventArgs e);
        /// <summary>Tells the views that the node of the arguments was removed from its parent.</summary>
        void RaiseRemoved(TreeTableModelEventArgs e);
    }

    /// <summary>The root of the model's nodes: its children are the root nodes.</summary>
    public class SentinelTreeTableNode : ITreeTableNode
    {
        internal readonly List<ITreeTableNode> Children = new List<ITreeTableNode>();

        public int ChildCount { get { return Children.Count; } }
        public ITreeTableNode GetChild(int nIndex) { return Children[nIndex]; }
        public int GetIndex(ITreeTableNode node) { return Children.IndexOf(node); }
        public object GetValue(int nColumnIndex) { return null; }
        public bool HasChildren { get { return Children.Count > 0; } }
        public bool IsEditable(int nColumnIndex) { return false; }
        public ITreeTableNode Parent { get { return null; } }
        public void SetValue(int nColumnIndex, object value) { throw new InvalidOperationException(); }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            ITreeTableNode node = Children[nIndex1];
            Children[nIndex1] = Children[nIndex2];
            Children[nIndex2] = node;
        }
    }

    /// <summary>Holds the columns and the root nodes of a model.</summary>
    public partial class DefaultTreeTableModel
    {
        /// <summary>A column of the model; Tag is what the model keeps with it.</summary>
        public class Column : TreeTableViewColumn
        {
            internal string Name;
            internal HorizontalAlignment Alignment;
            internal ITreeTableViewRenderer Renderer;
            public ITreeTableViewEditor Editor;
            internal bool Editable;
        }

        private readonly List<Column> _columns = new List<Column>();
        private readonly AbstractTreeTableModel _owner;

        internal DefaultTreeTableModel(AbstractTreeTableModel owner) { _owner = owner; }

        public SentinelTreeTableNode Sentinel { get; } = new SentinelTreeTableNode();

        public int ColumnCount { get { return _columns.Count; } }

        public string GetColumnName(int nColumnIndex) { return _columns[nColumnIndex].Name; }

        internal ITreeTableViewRenderer GetRenderer(int nColumnIndex) { return _columns[nColumnIndex].Renderer; }

        /// <summary>Adds the column at the end and answers its index.</summary>
        public int AddColumn(string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
        {
            InsertColumn(_columns.Count, stName, alignment, renderer, editor, bEditable);
            return _columns.Count - 1;
        }

        public Column GetColumn(int nColumnIndex) { return _columns[nColumnIndex]; }

        public void InsertColumn(int nIndex, string stName, HorizontalAlignment alignment, ITreeTableViewRenderer renderer, ITreeTableViewEditor editor, bool bEditable)
        {
            _columns.Insert(nIndex, new Column { Name = stName, Alignment = alignment, Renderer = renderer, Editor = editor, Editable = bEditable });
            _owner.RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
        }

        public void RemoveColumn(int nIndex)
        {
            _columns.RemoveAt(nIndex);
            _owner.RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
        }

        /// <summary>Adds the node after the other root nodes; answers its index.</summary>
        public int AddRootNode(ITreeTableNode node)
        {
            Sentinel.Children.Add(node);
            _owner.RaiseStructureChanged(new TreeTableModelEventArgs(null, Sentinel.Children.Count - 1, node));
            return Sentinel.Children.Count - 1;
        }

        public void RemoveRootNode(ITreeTableNode node)
        {
            int nIndex = Sentinel.Children.IndexOf(node);
            if (nIndex >= 0)
            {
                Sentinel.Children.RemoveAt(nIndex);
                _owner.RaiseStructureChanged(new TreeTableModelEventArgs(null, nIndex, node));
            }
        }

        /// <summary>Sorts the children of a parent node (the sentinel, or null, for the roots).</summary>
        public void Sort(ITreeTableNode parent, bool bRootOnly, IComparer comparer)
        {
            SentinelTreeTableNode sentinel = (parent ?? Sentinel) as SentinelTreeTableNode;
            if (sentinel == null)
            {
                // Other parents sort their children in place through SwapChildren (insertion sort: stable).
                for (int i = 1; i < parent.ChildCount; i++)
                    for (int j = i; j > 0 && comparer.Compare(parent.GetChild(j - 1), parent.GetChild(j)) > 0; j--)
                        parent.SwapChildren(j - 1, j);
                _owner.RaiseStructureChanged(new TreeTableModelEventArgs(parent, -1, null));
                return;
            }
            // OrderBy is stable: equal nodes keep their order
            ITreeTableNode[] sorted = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(sentinel.Children, n => n, Comparer<ITreeTableNode>.Create((a, b) => comparer.Compare(a, b))));
            sentinel.Children.Clear();
            sentinel.Children.AddRange(sorted);
            _owner.RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
        }
    }

    /// <summary>Base of the models: the underlying model holds columns and nodes.</summary>
    public abstract partial class AbstractTreeTableModel : ITreeTableModel
    {
        protected AbstractTreeTableModel() { UnderlyingModel = new DefaultTreeTableModel(this); }

        public DefaultTreeTableModel UnderlyingModel { get; private set; }

        public ITreeTableNode Sentinel { get { return UnderlyingModel.Sentinel; } }

        public int ColumnCount { get { return UnderlyingModel.ColumnCount; } }

        public string GetColumnName(int nColumnIndex) { return UnderlyingModel.GetColumnName(nColumnIndex); }

        public ITreeTableViewRenderer GetRenderer(int nColumnIndex) { return UnderlyingModel.GetRenderer(nColumnIndex); }

        public int GetRootCount() { return UnderlyingModel.Sentinel.ChildCount; }

        public ITreeTableNode GetRoot(int nIndex) { return UnderlyingModel.Sentinel.GetChild(nIndex); }

        public event TreeTableModelEventHandler StructureChanged;
        public event TreeTableModelEventHandler NodesChanged;

        public void RaiseStructureChanged(TreeTableModelEventArgs e) { StructureChanged?.Invoke(this, e); }

        /// <summary>Raised, after the views, where the values of a node changed.</summary>
        public event TreeTableModelEventHandler Changed;

        /// <summary>Tells the views, then the other listeners, that the values of a node changed.</summary>
        public virtual void RaiseChanged(TreeTableModelEventArgs e)
        {
            NodesChanged?.Invoke(this, e);
            Changed?.Invoke(this, e);
        }
    }

    /// <summary>A model node as the view shows it, or a node added to a view by hand (no model node, its own cell values).</summary>
    public partial class TreeTableViewNode
    {
        private TreeTableView _view;
        private bool _bSelected;
        private readonly TreeTableViewCellValues _ownCellValues;

        internal TreeTableViewNode(TreeTableView view, ITreeTableNode modelNode)
        {
            _view = view;
            ModelNode = modelNode;
        }

        /// <summary>A node to add to a view's Nodes by hand; its cell values are its own.</summary>
        public TreeTableViewNode()
        {
            _ownCellValues = new TreeTableViewCellValues();
        }

        internal ITreeTableNode ModelNode { get; private set; }

        public bool Selected
        {
            get { return _bSelected; }
            set
            {
                if (_bSelected == value)
                    return;
                if (value && !_view.MultiSelect)
                    _view.DeselectAll();
                _bSelected = value;
                _view.RaiseSelectionChanged();
            }
        }

        public void Focus(int nColumnIndex) { _view.SetFocusedNode(this, nColumnIndex); }
    }

    /// <summary>The view of a tree-table model: one view node per root node of the model.</summary>
    public partial class TreeTableView : Control
    {
        private ITreeTableModel _model;
        private readonly List<TreeTableViewNode> _nodes = new List<TreeTableViewNode>();
        private TreeTableViewNode _focusedNode;
        private int _nFocusedColumn = -1;
        private int _nUpdateCount;

        public ITreeTableModel Model
        {
            get { return _model; }
            set
            {
                if (_model != null)
                {
                    _model.StructureChanged -= OnModelStructureChanged;
                    _model.NodesChanged -= OnModelNodesChanged;
                }
                _model = value;
                if (_model != null)
                {
                    _model.StructureChanged += OnModelStructureChanged;
                    _model.NodesChanged += OnModelNodesChanged;
                }
                Rebuild();
            }
        }

        /// <summary>The view nodes of the root nodes, in the model's order.</summary>
        public PELTELOR.ElreVia.Controls.Collections.TreeTableViewNodeCollection Nodes { get { return new PELTELOR.ElreVia.Controls.Collections.TreeTableViewNodeCollection(this, _nodes); } }

        public PELTELOR.ElreVia.Controls.Collections.SelectedTreeTableViewNodeCollection SelectedNodes { get { return new PELTELOR.ElreVia.Controls.Collections.SelectedTreeTableViewNodeCollection(AllNodes().FindAll(n => n.Selected)); } }

        public bool AllowColumnReorder { get; set; }
        public bool AutoRestoreSelection { get; set; }
        public bool DoNotShrinkColumnsAutomatically { get; set; }
        public bool ForceFocusOnClick { get; set; }
        public bool GridLines { get; set; }
        public bool HideSelection { get; set; }
        public ColumnHeaderStyle HeaderStyle { get; set; }
        public bool ImmediateEdit { get; set; }
        public int Indent { get; set; }
        public bool KeepColumnWidthsAdjusted { get; set; }
        public bool MultiSelect { get; set; }
        public bool NoSearchStrings { get; set; }
        public bool OnlyWhenFocused { get; set; }
        public bool OpenEditOnDblClk { get; set; }
        public bool ReadOnly { get; set; }
        public bool Scrollable { get; set; }
        public bool ShowLines { get; set; }
        public bool ShowPlusMinus { get; set; }
        public bool ShowRootLines { get; set; }
        public bool ToggleOnDblClk { get; set; }
        public BorderStyle BorderStyle { get; set; }

        public event EventHandler SelectionChanged;

        private readonly Dictionary<int, ITreeTableViewEditor> _columnEditors = new Dictionary<int, ITreeTableViewEditor>();

        /// <summary>Sets the editor of the column's cells (this view edits no cell in place: it is kept).</summary>
        public void SetColumnEditor(int nColumnIndex, ITreeTableViewEditor editor) { _columnEditors[nColumnIndex] = editor; }

        public void BeginUpdate() { _nUpdateCount++; }

        public void EndUpdate()
        {
            if (_nUpdateCount > 0 && --_nUpdateCount == 0)
                Invalidate();
        }

        public TreeTableViewNode GetViewNode(ITreeTableNode modelNode) { return AllNodes().Find(n => n.ModelNode == modelNode); }

        public ITreeTableNode GetModelNode(TreeTableViewNode viewNode) { return viewNode != null ? viewNode.ModelNode : null; }

        public TreeTableViewNode GetFocusedNode(out int nColumnIndex)
        {
            nColumnIndex = _focusedNode != null ? _nFocusedColumn : -1;
            return _focusedNode;
        }

        public void DeselectAll()
        {
            foreach (TreeTableViewNode node in AllNodes())
                if (node.Selected)
                    node.Selected = false;
        }

        internal void SetFocusedNode(TreeTableViewNode node, int nColumnIndex)
        {
            _focusedNode = node;
            _nFocusedColumn = nColumnIndex;
        }

        internal void RaiseSelectionChanged() { SelectionChanged?.Invoke(this, EventArgs.Empty); }

        private void OnModelStructureChanged(object sender, TreeTableModelEventArgs e) { Rebuild(); }

        private void OnModelNodesChanged(object sender, TreeTableModelEventArgs e) { Invalidate(); }

        /// <summary>Adds a node by hand after the others (a view without a model shows these).</summary>
        internal void AddNode(TreeTableViewNode node)
        {
            node.AttachTo(this);
            _nodes.Add(node);
            Invalidate();
        }

        /// <summary>Takes the nodes out of the view; where one of them was selected, the selection changed.</summary>
        internal void RemoveNodes(IEnumerable<TreeTableViewNode> nodes)
        {
            bool bSelectionChanged = false;
            foreach (TreeTableViewNode node in new List<TreeTableViewNode>(nodes))
            {
                bSelectionChanged |= node.Selected;
                RemoveViewNode(node);
            }
            Invalidate();
            if (bSelectionChanged)
                RaiseSelectionChanged();
        }

        /// <summary>Keeps the view nodes (and their selection) of model nodes that are still there; without a model, the nodes added by hand.</summary>
        private void Rebuild()
        {
            List<TreeTableViewNode> old = AllNodes();
            List<TreeTableViewNode> byHand = _nodes.FindAll(n => n.ModelNode == null);
            _nodes.Clear();
            if (_model == null)
                _nodes.AddRange(byHand);
            else
            {
                for (int i = 0; i < _model.GetRootCount(); i++)
                {
                    ITreeTableNode modelNode = _model.GetRoot(i);
                    _nodes.Add(old.Find(n => n.ModelNode == modelNode) ?? new TreeTableViewNode(this, modelNode));
                }
            }
            foreach (TreeTableViewNode root in _nodes)
                root.RebuildChildren(old);
            if (_focusedNode != null && !AllNodes().Contains(_focusedNode))
                SetFocusedNode(null, -1);
            Invalidate();
        }
    }
}
