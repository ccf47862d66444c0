/*
 * Renders effective-version cells of the library tree as labels colored by the shared node brush.
 * Cells whose model node supplies a tooltip also get an info icon at their right edge.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    class LibraryEffectiveVersionTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        internal LibraryEffectiveVersionTreeTableViewRenderer()
            : base (false)
        {}

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            return Common.GetForeColorBrush(node);
        }

        /// <summary>
        /// The 20 extra pixels reserve room for the 18-pixel-wide info icon that DrawCell adds.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return base.GetPreferredWidth(node, nColumnIndex, g) + 20;
        }
        
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            base.DrawCell(node, nColumnIndex, g);
            
            if (NeedsTooltip(node, nColumnIndex))
            {
                Rectangle bounds = node.Bounds;
                // The icon goes in the rightmost 18 pixels of the node bounds. An image shorter
                // than the row is centered vertically; for example, a 16-pixel icon in a 20-pixel
                // row moves down 2.
                bounds.X = bounds.Right - 18;
                bounds.Width = 18;

                if (Strings.Info.Height < bounds.Height)
                {
                    int icononoffset = (bounds.Height - Strings.Info.Height) / 2;
                    bounds.Y += icononoffset;
                }

                g.DrawImageUnscaled(Strings.Info, bounds);
            }
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            LibraryTreeNode libNode = node.View.GetModelNode(node) as LibraryTreeNode;
            return libNode != null && libNode.GetToolTipText(nColumnIndex) != null;
        }

    }
}
