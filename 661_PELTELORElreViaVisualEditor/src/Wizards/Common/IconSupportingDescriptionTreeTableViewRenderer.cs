/*
 * Draws table cells that hold an icon-supporting description as the icon followed by its display
 * name. Leaf rows whose checkbox column, given by index, is cleared are drawn grey. Rows with
 * children always use the normal colour, and cells whose value is no such description are left
 * blank.
 */
using System;
using System.Drawing;

using Forms = System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    internal sealed class IconSupportingDescriptionTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private int _iMinWidth;
        private int _iColIndexSelected;

        internal IconSupportingDescriptionTreeTableViewRenderer(int iMinWidth, int iColIndexSelected)
            : base(true)
        {
            _iMinWidth = iMinWidth;
            _iColIndexSelected = iColIndexSelected;
        }

        /// <summary>
        /// The width is fixed at the given value whatever the cell content.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return _iMinWidth;
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Rows with child rows keep the normal colour; only leaf rows consult the checkbox
            // column, whose cell must hold a bool.
            if (0 < node.GetNodeCount(true))
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }
            else if (!(bool)node.CellValues[_iColIndexSelected])
            {
                return new SolidBrush(Color.DarkGray);
            }
            else
            {
                return base.GetForeColorBrush(node, nColumnIndex);
            }
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Other value types draw nothing.
            IconSupportingDescription isd = node.CellValues[nColumnIndex] as IconSupportingDescription;
            if (null != isd)
            {
                Rectangle rcCell = node.GetBounds(nColumnIndex, CellBoundsPortion.EntireCell);
                Icon icon = isd.Icon;
                Brush brush = this.GetForeColorBrush(node, nColumnIndex);
                if (null == icon)
                {
                    g.DrawString(isd.DisplayName, view.Font, brush, rcCell.Left, rcCell.Top);
                }
                else
                {
                    Size iconSize = icon.Size;
                    g.DrawIcon(icon, rcCell.Left, rcCell.Top);
                    // The text starts to the right of the icon: with the cell's left edge at 100
                    // and a 16-pixel-wide icon, it starts at 116.
                    g.DrawString(isd.DisplayName, view.Font, brush, rcCell.Left + iconSize.Width, rcCell.Top);
                }
            }
        }
    }
}
