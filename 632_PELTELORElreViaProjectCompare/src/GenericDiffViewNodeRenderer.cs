/*
 * Paints and measures tree-table cells whose value is a GenericDiffViewNodeData: a background
 * fill, an optional icon, one line of text in the node's colours and font style, and a gray line
 * at the right edge. The two shared instances differ only in whether content is shifted right by
 * the node's depth times the view's Indent. DrawCell, GetEditableArea and GetPreferredWidth each
 * apply that shift, and all text passes through GetString and one static StringFormat.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class GenericDiffViewNodeRenderer : ITreeTableViewRenderer
    {
        private readonly bool _bIndent;
        public static readonly GenericDiffViewNodeRenderer Indent = new GenericDiffViewNodeRenderer(true);
        public static readonly GenericDiffViewNodeRenderer NoIndent = new GenericDiffViewNodeRenderer(false);

        private static readonly StringFormat STRING_FORMAT;

        static GenericDiffViewNodeRenderer()
        {
            // The shared format does not wrap, measures trailing spaces, adds an ellipsis when
            // text is too wide, centres vertically, and draws '&' literally because hotkey
            // prefixes are off.
            STRING_FORMAT = new StringFormat(StringFormat.GenericTypographic);
            STRING_FORMAT.Alignment = StringAlignment.Near;
            STRING_FORMAT.FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            STRING_FORMAT.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
            STRING_FORMAT.LineAlignment = StringAlignment.Center;
            STRING_FORMAT.Trimming = StringTrimming.EllipsisCharacter;

            float[] T = { 50f, 50 }; // tab width in pixels
            STRING_FORMAT.SetTabStops(0, T);
        }

        internal GenericDiffViewNodeRenderer(bool bIndent)
        {
            _bIndent = bIndent;
        }

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            var view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Any other kind of cell value gives null, and then only the gray right-edge line is
            // drawn.
            var data = node.CellValues[nColumnIndex] as GenericDiffViewNodeData;
            var cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Editable);

            if (_bIndent)
            {
                // GetLevel counts ancestors: a node with a parent and a grandparent (level 2)
                // under Indent 20 moves 40 pixels right and loses 40 pixels of width.
                cellBounds.X += GetLevel(node) * node.View.Indent;
                cellBounds.Width -= GetLevel(node) * node.View.Indent;
            }

            if (data != null)
            {
                // paint background
                using (Brush brush = new SolidBrush(data.BackColor))
                {
                    // When indented, the fill covers the whole cell, so the indent gap also takes
                    // the node's background; otherwise only the shifted editable bounds are
                    // filled.
                    g.FillRectangle(brush, _bIndent ? node.GetBounds(nColumnIndex, CellBoundsPortion.Total) : cellBounds);
                }

                cellBounds.X += 2;
                cellBounds.Width -= 2;

                // draw icon
                if (data.Node != null && data.Node.Icon != null)
                {
                    // The icon is drawn only if the remaining width exceeds the system small-icon
                    // width plus 4, for example more than 20 pixels with 16-pixel icons. Otherwise
                    // the icon is skipped and the text keeps the space.
                    if (cellBounds.Width > SystemInformation.SmallIconSize.Width + 4)
                    {
                        var iconBounds = cellBounds;
                        // Centres the icon with integer division: a cell height of 21 and an icon
                        // height of 16 give an offset of 2.
                        iconBounds.Y += (cellBounds.Height - data.Node.Icon.Height) / 2;
                        iconBounds.Height -= (cellBounds.Height - data.Node.Icon.Height) / 2;
                        g.DrawIconUnstretched(data.Node.Icon, iconBounds);

                        cellBounds.X += data.Node.Icon.Width + 4;
                        cellBounds.Width -= data.Node.Icon.Width + 4;
                    }
                }

                // paint text
                using (Brush brush = new SolidBrush(data.ForeColor))
                using (Font font = new Font(view.Font, data.FontStyle))
                {
                    g.DrawString(GetString(data.Node), font, brush, cellBounds, STRING_FORMAT);
                }
            }

            // a gray line (not belonging to any cell)
            g.DrawLine(Pens.Gray, cellBounds.Right - 1, cellBounds.Top, cellBounds.Right - 1, cellBounds.Bottom);
        }

        /// <summary>
        /// Shifts by the indent and the icon width as DrawCell does, but without its 2-pixel
        /// padding and 4-pixel gap, and whether or not DrawCell found room for the icon.
        /// </summary>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            var data = node.CellValues[nColumnIndex] as GenericDiffViewNodeData;
            var cellBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Editable);

            if (_bIndent)
            {
                cellBounds.X += GetLevel(node) * node.View.Indent;
                cellBounds.Width -= GetLevel(node) * node.View.Indent;
            }
            if (data != null && data.Node != null && data.Node.Icon != null)
            {
                cellBounds.X += data.Node.Icon.Width;
                cellBounds.Width -= data.Node.Icon.Width;
            }

            return cellBounds;
        }

        /// <summary>
        /// Sums the icon width, the measured text width (truncated by the int cast) and the indent,
        /// leaving out DrawCell's padding. An icon of 16, text measuring 80.7 and level 1 with
        /// Indent 20 give 116.
        /// </summary>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            var view = node.View as Control;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            var data = node.CellValues[nColumnIndex] as GenericDiffViewNodeData;

            if (data == null)
                return 0;

            int width = 0;
            if (data.Node != null && data.Node.Icon != null)
            {
                width += data.Node.Icon.Width;
            }
            using (Font font = new Font(view.Font, data.FontStyle))
            {
                width += (int)g.MeasureString(GetString(data.Node), font, -1, STRING_FORMAT).Width;
            }
            if (_bIndent)
            {
                width += GetLevel(node) * node.View.Indent;
            }
            return width;
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            var data = node.CellValues[nColumnIndex] as GenericDiffViewNodeData;
            if (data == null)
                return string.Empty;

            return GetString(data.Node);
        }

        /// <summary>
        /// Starts at -1 because the loop also counts the node itself, so a root gives 0 and its
        /// child gives 1.
        /// </summary>
        private static int GetLevel(TreeTableViewNode node)
        {
            int nLevel = -1;
            while (node != null)
            {
                node = node.Parent;
                nLevel++;
            }
            return nLevel;
        }

        /// <summary>
        /// Keeps only the first line and marks the cut with "...": the text "a", CR, LF, "b"
        /// becomes "a", CR, "..." after the LF split, then "a..." after the CR split. A null node
        /// gives the empty string.
        /// </summary>
        private static string GetString(IDiffGenericNode node)
        {
            if (node == null)
                return string.Empty;

            var result = node.GetString();
            if (result.Contains("\n"))
                result = result.Split('\n')[0] + "...";
            if (result.Contains("\r"))
                result = result.Split('\r')[0] + "...";
            return result;
        }
    }
}
