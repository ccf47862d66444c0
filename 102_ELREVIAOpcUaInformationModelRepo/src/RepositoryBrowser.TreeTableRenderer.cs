/*
 * Draws each cell of the browser tree table. Argument checks are done first, then the icon is
 * drawn vertically centered, and the remaining space is handed to the node's own DrawNodeText
 * together with one shared single-line string format. The renderer also measures the preferred
 * column width and returns cell values as strings for the view.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaInformationModelRepository.Resources;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    /// This class knows all the visible OPC UA information model nodes and
    /// is able to display info about them. The renderer is associated with
    /// the tree table view and is renders all cells beneath its node area.
    /// </summary>
    internal class InformationModelBrowserTreeTableViewRenderer : ITreeTableViewRenderer
    {
        /// <summary>
        /// Typographic single-line format: no wrapping, ellipsis trimming when the text is too
        /// long, text centered vertically, trailing spaces included in measuring, and hotkey
        /// prefixes turned off so that '&amp;' is drawn as itself.
        /// </summary>
        private static readonly StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic)
        {
            Alignment = StringAlignment.Near,
            FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
            HotkeyPrefix = HotkeyPrefix.None,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter
        };

        /// <summary>
        /// Exposed as internal so that node classes can return them from their Icon overrides.
        /// </summary>
        internal static readonly Icon ICON_PUBLISHER = Icons.OPCUAInformationModels;
        internal static readonly Icon ICON_VERSION = Icons.Version;

        #region ITreeTableViewRenderer members

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }

            if (null == g)
            {
                throw new ArgumentNullException("g");
            }

            TreeTableView view = node.View;
            if (null == view)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // The view's node is mapped back to the model node, which decides what icon and text
            // are drawn.
            var infoModelNode = view.GetModelNode(node) as AbstractInformationModelNode;

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Editable);
            // Leaves a 2-pixel left margin inside the editable part of the cell.
            bounds.X += 2;
            bounds.Width -= 2;

            g.FillRectangle(Brushes.Transparent, bounds);

            Icon icon = infoModelNode.Icon;
            if (null != icon)
            {
                DrawIconVerticallyCentered(g, icon, bounds);
                // Moves the text past the icon plus a 4-pixel gap; a 16-pixel icon shifts the text
                // 20 pixels to the right and narrows it by the same amount.
                bounds.X += (icon.Width + 4);
                bounds.Width -= (icon.Width + 4);
            }

            infoModelNode.DrawNodeText(g, view, bounds, STRING_FORMAT);
        }


        private void DrawIconVerticallyCentered(Graphics g, Icon icon, Rectangle bounds)
        {
            // Integer division centers the icon; for a 20-pixel-high cell and a 16-pixel icon, y =
            // Top + 2, and an odd remainder rounds toward the top.
            int y = bounds.Top + ((bounds.Height - icon.Height) / 2);
            g.DrawIcon(icon, bounds.X, y);
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }

            // The editable area is the whole editable part of the cell, without the margin and
            // icon offset used when drawing.
            return node.GetBounds(nColumnIndex, CellBoundsPortion.Editable);
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }

            if (null == g)
            {
                throw new ArgumentNullException("g");
            }

            TreeTableView view = node.View;
            if (null == view)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // Cell values are expected to be strings; a null value gives a preferred width of 0.
            string value = (string)node.CellValues[nColumnIndex];
            int nWidth = 0;
            if (null != value)
            {
                // A width of -1 lets the text lay out without a width limit. The result is
                // truncated and 1 is added: 99.6 px becomes 100.
                nWidth = (int)g.MeasureString(value, view.Font, -1, STRING_FORMAT).Width + 1;
                // Integer arithmetic, so 100 becomes 150 and 101 becomes 151.
                nWidth = 3 * nWidth / 2; // 50% extra
            }

            return nWidth;
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }

            return (string)node.CellValues[nColumnIndex];
        }

        #endregion
    }
}
