/*
 * Draws and measures the name column of the browse tree from BrowseSymbolData: an optional
 * checkbox image, the node icon and the name in the node's color. For bold variable names, the
 * text up to and including the last backslash uses the view font and the rest is bold. Width
 * measurement, editable area and drawing each compute their own checkbox and icon offsets, so a
 * layout change touches all three methods.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    internal class ColoredBrowseRenderer : ITreeTableViewRenderer
    {
        #region DATA

        /// <summary>
        /// One shared instance serves every node; the renderer keeps no per-node state.
        /// </summary>
        internal static readonly ColoredBrowseRenderer Singleton = new ColoredBrowseRenderer();

        /// <summary>
        /// Single-line, vertically centered text trimmed with an ellipsis; trailing spaces count in
        /// measurements and '&amp;' is drawn literally.
        /// </summary>
        private static readonly StringFormat STRING_FORMAT = new StringFormat(StringFormat.GenericDefault)
        {
            Alignment = StringAlignment.Near,
            FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap,
            HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None,
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter,
        };

        #endregion


        /// <summary>
        /// Sums the icon width plus 4, the regular-font width of the prefix up to the last
        /// backslash (bold names only), and the bold-font width of the rest. The rest is the whole
        /// name when no split applies. The checkbox width is added when a checkbox is present.
        /// Expects the cell to hold BrowseSymbolData.
        /// </summary>
        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            var symbolData = (BrowseSymbolData)node.CellValues[nColumnIndex];
            int width = symbolData.Icon.Width + 4;
            int backslash;
            if (symbolData.Bold)
            {
                backslash = symbolData.Name.LastIndexOf('\\');
            }
            else
            {
                backslash = -1;
            }

            //width of the first, non bold part
            if (backslash >= 0)
            {
                string prefix = symbolData.Name.Substring(0, backslash + 1);
                width += (int)g.MeasureString(prefix, view.Font, -1, STRING_FORMAT).Width;
            }

            using (var boldFont = new Font(view.Font, FontStyle.Bold))
            {
                string suffix = backslash >= 0 ? symbolData.Name.Substring(backslash + 1) : symbolData.Name;
                width += (int)g.MeasureString(suffix, boldFont, -1, STRING_FORMAT).Width;
            }
            if (symbolData.CheckBoxPresent)
            {
                width += Common.Checkbox_Checked.Width;
            }

            return width;
        }

        /// <summary>
        /// Returns the cell bounds minus the icon width plus 4 and, when present, the checkbox
        /// width, leaving the area to their right.
        /// </summary>
        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // no need to measure text
            if (node == null)
                throw new ArgumentNullException("node");

            var symbolData = (BrowseSymbolData)node.CellValues[nColumnIndex];
            Rectangle r = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
            r.X += symbolData.Icon.Width + 4;
            r.Width -= symbolData.Icon.Width + 4;
            if (symbolData.CheckBoxPresent)
            {
                r.X += Common.Checkbox_Checked.Width;
                r.Width -= Common.Checkbox_Checked.Width;
            }

            return r;
        }

        public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            var symbolData = node.CellValues[nColumnIndex] as BrowseSymbolData;
            Rectangle boundsToDrawIn = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

            // Cells whose value is not BrowseSymbolData draw nothing.
            if (symbolData != null)
            {
                if (symbolData.CheckBoxPresent)
                {
                    // The checkbox is vertically centered at the left edge, and the remaining area
                    // shrinks by its width.
                    Image boxImage = Common.ImageForCheckState(symbolData.Checkstate, symbolData.CheckBoxEnabled);
                    var rect = new Rectangle(boundsToDrawIn.Left, boundsToDrawIn.Top + (boundsToDrawIn.Height - boxImage.Height) / 2, boxImage.Width, boxImage.Height);
                    g.DrawImageUnscaled(boxImage, rect);
                    boundsToDrawIn.X += boxImage.Width;
                    boundsToDrawIn.Width -= boxImage.Width;
                }
                // The icon sits 3 pixels in, and the text starts 6 pixels after the icon's width.
                var iconRect = new Rectangle(boundsToDrawIn.Left + 3, boundsToDrawIn.Top + (boundsToDrawIn.Height - symbolData.Icon.Height) / 2, symbolData.Icon.Width, symbolData.Icon.Height);
                g.DrawIcon(symbolData.Icon, iconRect);
                boundsToDrawIn.X += symbolData.Icon.Width + 6;
                boundsToDrawIn.Width -= symbolData.Icon.Width + 6;

                using (Brush b = new SolidBrush(symbolData.Color))
                {
                    // For non-bold names the split point is the last character, so the whole name
                    // is drawn as the regular-font prefix and the bold branch is skipped. For the
                    // bold name "Prg\var", "Prg\" is drawn regular and "var" bold; with no
                    // backslash the index is -1 and the whole name is bold.
                    int backslash;
                    if (symbolData.Bold)
                    {
                        backslash = symbolData.Name.LastIndexOf('\\');
                    }
                    else
                    {
                        backslash = symbolData.Name.Length - 1;
                    }

                    //first, non bold part
                    if (backslash >= 0)
                    {
                        string prefix = symbolData.Name.Substring(0, backslash + 1);
                        g.DrawString(prefix, view.Font, b, boundsToDrawIn, STRING_FORMAT);
                        int backslashWidth = (int)g.MeasureString(prefix, view.Font, -1, STRING_FORMAT).Width;

                        boundsToDrawIn.X += backslashWidth;
                        boundsToDrawIn.Width -= backslashWidth;
                    }
                    if (symbolData.Bold)
                    {
                        using (var boldFont = new Font(view.Font, FontStyle.Bold))
                        {
                            string suffix = backslash >= 0 ? symbolData.Name.Substring(backslash + 1) : symbolData.Name;
                            g.DrawString(suffix, boldFont, b, boundsToDrawIn, STRING_FORMAT);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Plain name text for a symbol cell, or empty for any other cell value.
        /// </summary>
        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            var tag = node.CellValues[nColumnIndex] as BrowseSymbolData;
            if (tag == null)
                return string.Empty;
            return tag.Name;
        }
    }
}
