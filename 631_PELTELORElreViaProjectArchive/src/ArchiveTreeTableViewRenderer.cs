/*
 * Draws cell text in a fixed color whenever the model node behind the cell reports non-blank
 * tooltip text for that column, and otherwise falls back to the base renderer's color. The private
 * constructor leaves the static Instance as the single shared renderer.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ProjectArchive
{
    internal class ArchiveTreeTableViewRenderer : IconLabelTreeTableViewRenderer
    {
        private ArchiveTreeTableViewRenderer() : base(false)
        {
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.View.GetModelNode(node) is ITreeTableNode2 nModelNode && !string.IsNullOrWhiteSpace(nModelNode.GetToolTipText(nColumnIndex)))
            {
                // A new brush is made on every call for a flagged cell.
                return new SolidBrush(Color.FromArgb(169, 68, 66));
            }

            return base.GetForeColorBrush(node, nColumnIndex);
        }

        public static readonly ArchiveTreeTableViewRenderer Instance = new ArchiveTreeTableViewRenderer();
    }
}
