using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Our own tree table view renderer to draw standard properties editable
    /// </summary>
    internal class StandardPropertyTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// The label shown in every cell this renderer draws, fixed when it is created; the
        /// provider builds a new instance per call, and only column 0 gets a non-empty value.
        /// </summary>
        private readonly string _stSelectedNode;
        internal StandardPropertyTreeTableViewRenderer(string stSelectedNode)
            : base(false, true)
        {
            _stSelectedNode = stSelectedNode;
        }

        /// <summary>
        /// Converts an object to its string representation
        /// </summary>
        protected override string ConvertToString(object value)
        {
            // The cell value is ignored: a blank or whitespace-only label yields null instead of
            // the value's own text.
            if (!string.IsNullOrWhiteSpace(_stSelectedNode))
                return _stSelectedNode;
            return null;
        }

        /// <summary>
        /// Overwrite inherit member to set gray color brush for editable columns
        /// </summary>
        /// <param name="node">tree node</param>
        /// <param name="nColumnIndex">column</param>
        /// <returns>the brush</returns>
        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            var gray = new SolidBrush(Color.LightGray);
            return gray;
        }

        /// <summary>
        /// Draws a cell of a tree table view.
        /// </summary>
        /// <param name="node">Node to get the values from (indirectly).</param>
        /// <param name="nColumnIndex">Index of the column to draw.</param>
        /// <param name="g">The graphics object to draw on this cell.</param>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // The brush from GetBackColorBrush is new on every call, so it is disposed here after
            // drawing.
            using (Brush cellBackColorBrush = GetBackColorBrush(node, nColumnIndex))
            {
                var cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);
                var pen = new Pen(Color.LightGray, 1.0f);
                // Top and bottom grid lines are drawn before the fill, and the fill covers the
                // full cell bounds, so the fill is painted over them.
                g.DrawLine(pen, cellBounds.Location, new Point(cellBounds.Right, cellBounds.Y));
                g.DrawLine(pen, new Point(cellBounds.Left, cellBounds.Bottom), new Point(cellBounds.Right, cellBounds.Bottom));
                g.FillRectangle(cellBackColorBrush, cellBounds);
            }
            // The base renderer draws the label text on top of the light gray background.
            base.DrawCell(node, nColumnIndex, g);
        }
    }
}
