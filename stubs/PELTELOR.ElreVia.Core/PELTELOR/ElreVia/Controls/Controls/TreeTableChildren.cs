// Stand-in for the IDE platform's tree-table control library (the platform host is not rebuilt), the
// parts the tool box uses: child rows of a node (kept below their parent's view node), expanding,
// tool tips and drag of a row, cells by column. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A node that has a tool tip per cell.</summary>
    public interface ITreeTableNode2 : ITreeTableNode
    {
        string GetToolTipText(int nColumnIndex);
    }

    /// <summary>A renderer that draws, measures and describes its cells itself.</summary>
    public interface ITreeTableViewRenderer2 : ITreeTableViewRenderer
    {
    }

    /// <summary>The part of a cell whose bounds are asked for.</summary>
    public enum CellBoundsPortion
    {
        Entire,
        // The whole cell, which the symbol configuration editor (234) asks for.
        All = Entire,
        Label,
        Cell,
        // The cell's rectangle as its alignment places it (the style editor, 668): the cell here.
        RectWithAlignment = Cell,
        Icon,
        Edit,
        // The EtherCAT editor's (035) name of the editing area.
        Editor = Edit,
        // The PROFINET IO configuration's (279) names.
        EditBounds = Edit, FullPortion = Entire, WholeCell = Entire, CELLAREA = Cell,
        Editable,
        TextAndImage,
        EntireCell,
        Columns,
        IconAndLabel,
        ContentArea,
        // The visual editor's (661) names: the cell with its border, and the whole cell.
        Border = Entire, Whole = Entire,
        // The cell without the tree's own part (indent and plus/minus), the standard wizard's (625) name of the content area.
        CellWithoutLabel = ContentArea,
        ContentsWithPadding,
        Content,
        Contents,
        // The visual editor's (661) name of the cell's contents.
        CellContents = Contents,
        Data,
        TextArea,
        TextContentBounds,
        Value,
        Text,
        TextOnly,
        // Read by the unit conversion editor (658).
        Inner,
        // The editable part of a cell, which the PLCopenXML plug-in (370) asks for.
        EditableArea,
        // The editable part of a cell, which the visual styles browser (668) asks for.
        EditArea = EditableArea,
        // The label being edited, which the IEC exchange plug-in (507) asks for.
        LabelEdit,
        // Named by the OPC UA data model (479).
        IncludingTreeIcon, TransientContent, Rectangle,
        // The names the project compare (632) gives them.
        Total = Entire,
        EntirePortion = Entire,
        ContentPadding = ContentsWithPadding,
        // Named by the task-configuration editor (652): the part of a cell after its label, and the cell without label and plus-minus.
        AfterLabel = 300, MinusLabelAndPM,
       // Read by the cross-reference view (404).
       ValueOnly = Label,
        // Read by the parameter editor (628): the whole cell of a column.
        Column = Entire,
        // Named by the object commands (229): the visible part of a cell, the cell with its room, the cell without its indent.
        Viewport = 2300, RealEstate = 2301, BoundsWithoutIndent = 2302,
       // Read by the input assistant (512): names of other versions pointed at the existing members, the rest its own.
       CELL_VALUE = 4000,
        // Named by the library manager editor (573): the whole cell, the value part, the content without padding, no part.
        FullContent = Entire, ValueArea = Value, WithoutPadding = Content, None = 4166,
        // The safety editors' (639) names of other versions.
        Full = Entire, Background = Entire, Visible = Entire, ContentAndError = Content, LabelArea = Label, EditorBounds = Edit,
        TextIconAndButton = Content,
        // Named by the alarm editors (018): the whole cell, the place an edit control opens at.
        TotalCell = Entire, InplaceEditAnchor = Edit, CellContent = Content, AfterImage = Label,
        // Named by the remote alarms editor (018): the place an edit control opens at, the tree's plus/minus sign.
        EditControl = Edit, PlusMinus = 10500,
        // The cell's additional data area (665's element model).
        AdditionalData = 10950,
    }

    /// <summary>Tells which view node is dragged.</summary>
    public class TreeTableViewDragEventArgs : EventArgs
    {
        public TreeTableViewDragEventArgs(TreeTableViewNode node)
        {
            Node = node;
        }

        public TreeTableViewNode Node { get; private set; }
    }

    public delegate void TreeTableViewDragEventHandler(object sender, TreeTableViewDragEventArgs e);

    public partial class DefaultTreeTableModel
    {
        public void ClearRootNodes()
        {
            Sentinel.Children.Clear();
            _owner.RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
        }
    }

    public abstract partial class AbstractTreeTableModel
    {
        /// <summary>Tells the views that a node was inserted below a parent.</summary>
        public void RaiseInserted(TreeTableModelEventArgs e) { RaiseStructureChanged(e); }
    }

    public partial class TreeTableViewNode
    {
        private readonly List<TreeTableViewNode> _children = new List<TreeTableViewNode>();

        public TreeTableView View { get { return _view; } }

        public bool Expanded { get; private set; }

        /// <summary>The values of the node's cells, by column: a node added by hand keeps its own (read and written
        /// here); a model node's are read from the model each time.</summary>
        public TreeTableViewCellValues CellValues
        {
            get
            {
                if (ModelNode == null)
                    return _ownCellValues;
                int nCount = _view.Model != null ? _view.Model.ColumnCount : 0;
                TreeTableViewCellValues values = new TreeTableViewCellValues();
                for (int i = 0; i < nCount; i++)
                    values.Add(ModelNode.GetValue(i));
                return values;
            }
        }

        /// <summary>A node added by hand belongs to the view it is added to.</summary>
        internal void AttachTo(TreeTableView view)
        {
            if (ModelNode != null || (_view != null && _view != view))
                throw new InvalidOperationException("The node belongs to another view.");
            _view = view;
        }

        public void Expand()
        {
            if (_view.OnBeforeExpand(this))
                Expanded = true;
            _view.Invalidate();
        }

        public void Collapse()
        {
            Expanded = false;
            _view?.Invalidate();
        }

        public void Toggle()
        {
            Expanded = !Expanded;
            _view?.Invalidate();
        }

        internal void CollectNodes(List<TreeTableViewNode> nodes)
        {
            nodes.Add(this);
            foreach (TreeTableViewNode child in _children)
                child.CollectNodes(nodes);
        }

        /// <summary>Keeps the view nodes (and their state) of child model nodes that are still there.</summary>
        internal void RebuildChildren(List<TreeTableViewNode> old)
        {
            _children.Clear();
            if (ModelNode == null)
                return;
            for (int i = 0; i < ModelNode.ChildCount; i++)
            {
                ITreeTableNode modelNode = ModelNode.GetChild(i);
                TreeTableViewNode child = old.Find(n => n.ModelNode == modelNode) ?? new TreeTableViewNode(_view, modelNode);
                _children.Add(child);
                child.RebuildChildren(old);
            }
        }
    }

    /// <summary>The cell values of a view node, by column (Length as an array of them has it).</summary>
    public class TreeTableViewCellValues : List<object>
    {
        public int Length { get { return Count; } }
    }

    public partial class TreeTableView
    {
        public event TreeTableViewDragEventHandler NodeDrag;

        protected virtual void OnNodeDrag(TreeTableViewDragEventArgs e) { NodeDrag?.Invoke(this, e); }

        /// <summary>All view nodes, each followed by its children.</summary>
        private List<TreeTableViewNode> AllNodes()
        {
            List<TreeTableViewNode> nodes = new List<TreeTableViewNode>();
            foreach (TreeTableViewNode node in _nodes)
                node.CollectNodes(nodes);
            return nodes;
        }
    }
}
