/*
 * Acts as the single renderer for every cell of the hierarchical properties tree table view. Each
 * call is handed to the renderer that HierarchicalPropertyRendererProvider picks for that node and
 * column. The pick is made again on every call and never cached, so each call follows the node's
 * current model and column layout. Before a cell is drawn, light gray grid lines are painted
 * around it.
 */
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    internal class GenericRenderer : ITreeTableViewRenderer2
    {
        private readonly HierachicalPropertiesEditorModel _model;
        private readonly HierarchicalPropertyRendererProvider _hierarchicalPropertyRendererProvider;

        public GenericRenderer(HierachicalPropertiesEditorModel model)
        {
            _model = model;
            _hierarchicalPropertyRendererProvider = new HierarchicalPropertyRendererProvider(_model);
        }

        /// <summary>
        /// Only an Icon column cell can ask for a tooltip, and only when its chosen renderer also
        /// implements ITreeTableViewRenderer2. Every other case gives false.
        /// </summary>
        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            var logicalColumn = _model.GetLogicalColumn(nColumnIndex);
            if (logicalColumn == EditorColumns.Icon)
            {
                var renderer = GetRendererFromNode(node, nColumnIndex) as ITreeTableViewRenderer2;
                if (renderer != null)
                    return renderer.NeedsTooltip(node, nColumnIndex);
            }
            return false;
        }

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            var baseRenderer = GetRendererFromNode(node, nColumnIndex);
            System.Diagnostics.Debug.Assert(baseRenderer != null, "baseRenderer != null");

            var cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);
            var pen = new Pen(Color.LightGray, 1.0f);
            // Column 0 gets only top and bottom lines, leaving the tree column without vertical
            // borders. Other columns get a full rectangle. The specific renderer then draws over
            // the lines.
            if (nColumnIndex == 0)
            {
                g.DrawLine(pen, cellBounds.Location, new Point(cellBounds.Right, cellBounds.Y));
                g.DrawLine(pen, new Point(cellBounds.Left, cellBounds.Bottom), new Point(cellBounds.Right, cellBounds.Bottom));
            }
            else
            {
                g.DrawRectangle(pen, cellBounds);
            }
            baseRenderer.DrawCell(node, nColumnIndex, g);
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            var baseRenderer = GetRendererFromNode(node, nColumnIndex);
            System.Diagnostics.Debug.Assert(baseRenderer != null, "baseRenderer != null");
            return baseRenderer.GetEditableArea(node, nColumnIndex, g);
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            var baseRenderer = GetRendererFromNode(node, nColumnIndex);
            System.Diagnostics.Debug.Assert(baseRenderer != null, "baseRenderer != null");
            return baseRenderer.GetPreferredWidth(node, nColumnIndex, g);
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            var baseRenderer = GetRendererFromNode(node, nColumnIndex);
            System.Diagnostics.Debug.Assert(baseRenderer != null, "baseRenderer != null");
            return baseRenderer.GetStringRepresentation(node, nColumnIndex);
        }

        /// <summary>
        /// The provider throws ArgumentNullException for a null node and ArgumentException for a
        /// node without a view, so every public method here fails the same way.
        /// </summary>
        private ITreeTableViewRenderer GetRendererFromNode(TreeTableViewNode node, int nColumnIndex)
        {
            return _hierarchicalPropertyRendererProvider.GetRenderer(node, nColumnIndex);
        }
    }
}
