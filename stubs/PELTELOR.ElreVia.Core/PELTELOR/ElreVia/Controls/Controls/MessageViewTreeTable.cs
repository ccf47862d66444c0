// Stand-in for the IDE platform's tree-table control library (the platform host is not rebuilt), the
// parts the message view uses: the renderers' brush and cell drawing, rows by index, the column
// headers with their view order and widths. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public partial class LabelTreeTableViewRenderer
    {
        /// <summary>The brush of the cell's text.</summary>
        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex) { return SystemBrushes.WindowText; }

        /// <summary>Draws the cell's text (its string representation) in the cell's bounds.</summary>
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            g.DrawString(GetStringRepresentation(node, nColumnIndex), node.View.Font, GetForeColorBrush(node, nColumnIndex), node.GetBounds(nColumnIndex, CellBoundsPortion.Cell));
        }
    }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a cell of icon and label data by its label in a text box.</summary>
    public partial class IconTextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly IconTextBoxTreeTableViewEditor TextBox = new IconTextBoxTreeTableViewEditor();
    }

    public partial class TreeTableViewNode
    {
        /// <summary>The node of the next visible row, or null on the last row.</summary>
        public TreeTableViewNode NextNode
        {
            get
            {
                List<TreeTableViewNode> rows = _view.VisibleRows();
                int nRow = rows.IndexOf(this);
                return nRow >= 0 && nRow + 1 < rows.Count ? rows[nRow + 1] : null;
            }
        }

        /// <summary>The node of the previous visible row, or null on the first row.</summary>
        public TreeTableViewNode PrevNode
        {
            get
            {
                List<TreeTableViewNode> rows = _view.VisibleRows();
                int nRow = rows.IndexOf(this);
                return nRow > 0 ? rows[nRow - 1] : null;
            }
        }

        internal void CollectVisibleRows(List<TreeTableViewNode> rows)
        {
            rows.Add(this);
            if (Expanded)
                foreach (TreeTableViewNode child in _children)
                    child.CollectVisibleRows(rows);
        }
    }

    public partial class TreeTableView
    {
        private readonly List<ColumnHeader> _columns2 = new List<ColumnHeader>();
        private int[] _viewColumnIndices;

        /// <summary>The column headers, one per column of the model, in the model's order.</summary>
        public IList<ColumnHeader> Columns2
        {
            get
            {
                int nCount = _model != null ? _model.ColumnCount : 0;
                while (_columns2.Count < nCount)
                    _columns2.Add(new ColumnHeader { Text = _model.GetColumnName(_columns2.Count) });
                while (_columns2.Count > nCount)
                    _columns2.RemoveAt(_columns2.Count - 1);
                return _columns2;
            }
        }

        public TreeTableViewNode FocusedNode { get { return _focusedNode; } }

        public int VisibleRowCount { get { return VisibleRows().Count; } }

        public TreeTableViewNode GetNodeAtRow(int nRow)
        {
            List<TreeTableViewNode> rows = VisibleRows();
            return nRow >= 0 && nRow < rows.Count ? rows[nRow] : null;
        }

        public int GetRowOfNode(TreeTableViewNode node) { return VisibleRows().IndexOf(node); }

        /// <summary>The order in which the columns are shown, by model column index.</summary>
        public int[] GetViewColumnIndices()
        {
            return _viewColumnIndices != null && _viewColumnIndices.Length == Columns2.Count
                ? (int[])_viewColumnIndices.Clone()
                : Enumerable.Range(0, Columns2.Count).ToArray();
        }

        public void SetViewColumnIndices(int[] indices)
        {
            _viewColumnIndices = indices == null ? null : (int[])indices.Clone();
        }

        public event EventHandler ColumnWidthChanged;

        protected virtual void OnColumnWidthChanged(EventArgs e) { ColumnWidthChanged?.Invoke(this, e); }

        internal List<TreeTableViewNode> VisibleRows()
        {
            List<TreeTableViewNode> rows = new List<TreeTableViewNode>();
            foreach (TreeTableViewNode node in _nodes)
                node.CollectVisibleRows(rows);
            return rows;
        }
    }
}
