/*
 * A cell renderer for URL cells that shows an italic placeholder text when a cell is empty or
 * whitespace, and leaves every other cell to the base multiline renderer. The placeholder is drawn
 * on one line, capped at 4096 characters, and also used when measuring the preferred column width,
 * so an empty cell is still wide enough for its text. A single shared instance is exposed through
 * UrlsMultilineString.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;

    internal class UrlsMultiLineTextTreeTableViewRenderer : MultilineTextTreeTableViewRenderer
    {
        /// <summary>
        /// One stateless instance is reused for every cell that uses this renderer.
        /// </summary>
        private static ITreeTableViewRenderer s_multilineString = new UrlsMultiLineTextTreeTableViewRenderer();
        private const int MAX_STRING_LENGTH = 4096; // Cut off string at 4096 chars.

        public static ITreeTableViewRenderer UrlsMultilineString => s_multilineString;

        /// <summary>
        /// Returns without drawing when the node, the graphics or the node's view is missing.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if ((node == null) || (g == null))
            {
                return;
            }

            TreeTableView tableView = node.View;
            if (tableView == null)
            {
                return;
            }

            // show text "no url specified" if no url has been specified
            if (string.IsNullOrWhiteSpace(node.CellValues[nColumnIndex] as string))
            {
                string stDevDownloadNoneSpecified = Strings.DeviceDownloadNoUrlSpecified;
                // Line breaks are replaced by two spaces each, so the placeholder is drawn on one
                // line within the cell.
                stDevDownloadNoneSpecified = stDevDownloadNoneSpecified.Replace("\r\n", "  ");
                stDevDownloadNoneSpecified = stDevDownloadNoneSpecified.Replace("\r", "  ");
                stDevDownloadNoneSpecified = stDevDownloadNoneSpecified.Replace("\n", "  ");
                StringFormat format = this.GetStringFormat(tableView, nColumnIndex);
                Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Columns);

                // Text starts two pixels in from the cell's left edge, and the width shrinks by
                // the same amount so the right edge stays put.
                bounds.X += 2;
                bounds.Width -= 2;

                using (Brush backBrush = this.GetBackColorBrush(node, nColumnIndex))
                {
                    g.FillRectangle(backBrush, bounds);
                }

                using (Brush foreBrush = this.GetForeColorBrush(node, nColumnIndex))
                {
                    using (Font font = new Font(tableView.Font, this.GetFontStyle(node, nColumnIndex)))
                    {
                        if (stDevDownloadNoneSpecified.Length > MAX_STRING_LENGTH)
                        {
                            stDevDownloadNoneSpecified = stDevDownloadNoneSpecified.Substring(0, MAX_STRING_LENGTH);
                        }

                        g.DrawString(stDevDownloadNoneSpecified, font, foreBrush, bounds, format);
                    }
                }
            }
            else
            {
                // Non-empty cells are drawn by the base renderer.
                base.DrawCell(node, nColumnIndex, g);
            }
        }

        /// <summary>
        /// Unlike DrawCell, this throws on a missing node, graphics or view instead of doing
        /// nothing.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException(nameof(node));
            }
            if (g == null)
            {
                throw new System.ArgumentNullException(nameof(g));
            }

            TreeTableView tableView = node.View;
            if (tableView == null)
            {
                throw new System.ArgumentException("The node is not associated with a view.");
            }

            string stText = this.GetStringForPreferredWidth(node, nColumnIndex);
            // An empty cell is measured as the placeholder text so the column fits what DrawCell
            // will show.
            if (string.IsNullOrWhiteSpace(stText))
            {
                stText = Strings.DeviceDownloadNoUrlSpecified;
            }

            int nMaxWidth = 0;

            if (!string.IsNullOrEmpty(stText))
            {
                this.GetStringFormat(tableView, nColumnIndex);
                using (Font font = new Font(tableView.Font, this.GetFontStyle(node, nColumnIndex)))
                {
                    nMaxWidth = TextRenderer.MeasureText(stText, font).Width;
                }

                // Two pixels are added to match the inset used when drawing.
                nMaxWidth += 2;
            }
            else
            {
                nMaxWidth = 2;
            }

            return nMaxWidth;
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            // Every cell this renderer handles, placeholder or not, uses italic.
            return FontStyle.Italic;
        }
    }
}
