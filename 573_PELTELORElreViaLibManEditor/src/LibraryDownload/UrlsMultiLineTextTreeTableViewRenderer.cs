/*
 * Draws and measures the download URL cells. When a cell's value is null, empty, whitespace or not
 * a string, the renderer paints a localized placeholder on one line. Line breaks in the
 * placeholder become spaces, the cell background is filled, and the text is cut to 4096
 * characters. Any other value is drawn by the base multi-line renderer. GetPreferredWidth measures
 * the placeholder for blank cells so the column fits it, and fonts use GetFontStyle, which this
 * class makes italic. A single shared instance is exposed for the tree model's URL column.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LibManEditor.LibraryDownload;

namespace PELTELOR.ElreVia.LibManEditor.LibraryDownload
{
    /// <summary>
    /// UrlsMultiLineTextTreeTableViewRenderer implements an ITreeTableViewRenderer 
    /// and is used to render the DownloadUrl's.
    /// </summary>
    internal class UrlsMultiLineTextTreeTableViewRenderer : MultilineTextTreeTableViewRenderer
    {
        #region static fields

        /// <summary>
        /// One shared, stateless instance; the tree model passes it when it adds the URL column.
        /// </summary>
        private static ITreeTableViewRenderer s_multilineString =
            new UrlsMultiLineTextTreeTableViewRenderer();

        private static readonly int MAX_STRING_LENGTH = 4096;

        #endregion

        #region internal properties

        public static ITreeTableViewRenderer UrlsMultilineString
        {
            get { return s_multilineString; }
        }

        #endregion

        #region ITreeTableViewRenderer implementation

        public override void DrawCell(TreeTableViewNode node, int
            nColumnIndex, Graphics g)
        {
            if (node != null && g != null)
            {
                TreeTableView view = node.View;
                if (view != null)
                {
                    // A value that is not a string also becomes null through the as cast, so it
                    // takes the placeholder branch.
                    if (node.CellValues[nColumnIndex] as string == "" || string.IsNullOrWhiteSpace(node.CellValues[nColumnIndex] as string))
                    {
                        string stUrlString = Strings.LibraryDownloadNoUrlSpecified;
                        // CRLF is replaced before lone CR and LF so that each line break becomes
                        // exactly two spaces; in the opposite order a CRLF would become four.
                        stUrlString = stUrlString.Replace("\r\n", "  ");
                        stUrlString = stUrlString.Replace("\r", "  ");
                        stUrlString = stUrlString.Replace("\n", "  ");

                        StringFormat stringFormat = GetStringFormat(view,
                            nColumnIndex);
                        Rectangle rect = node.GetBounds(nColumnIndex,
                            CellBoundsPortion.FullContent);
                        // The text starts 2 pixels in from the left edge, and the background fill
                        // uses the same reduced rectangle.
                        rect.X += 2;
                        rect.Width -= 2;

                        using (Brush backColorBrush =
                            GetBackColorBrush(node, nColumnIndex))
                        {
                            g.FillRectangle(backColorBrush, rect);
                        }
                        using (Brush foreColorBrush =
                            GetForeColorBrush(node, nColumnIndex))
                        {
                            // The font style comes from GetFontStyle, which this class makes
                            // italic.
                            using (Font font = new Font(view.Font,
                                GetFontStyle(node, nColumnIndex)))
                            {
                                // drawing very long strings raises an 'out of memory' exception
                                if (stUrlString.Length > MAX_STRING_LENGTH)
                                {
                                    stUrlString = stUrlString.Substring(0, MAX_STRING_LENGTH);
                                }

                                g.DrawString(stUrlString, font, foreColorBrush,
                                    rect, stringFormat);
                            }
                        }
                    }
                    else
                    {
                        base.DrawCell(node, nColumnIndex, g);
                    }
                }
            }
        }
        /// <summary>
        /// Throws for a null node, a null Graphics, or a node that is not attached to a view.
        /// </summary>
        public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            string stVal;
            int nWidth;

            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            if (g == null)
            {
                throw new System.ArgumentNullException("g");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new System.ArgumentException(
                    "The node is not associated with a view.");
            }

            stVal = GetStringForPreferredWidth(node, nColumnIndex);
            // A blank value is measured as the placeholder text so the column is wide enough for
            // what DrawCell paints.
            if (string.IsNullOrWhiteSpace(stVal))
            {
                stVal = Strings.LibraryDownloadNoUrlSpecified;
            }
            nWidth = 0;

            // After that substitution this branch is taken unless the placeholder itself is empty.
            // The extra 2 pixels match DrawCell's left inset, so text measuring 180 pixels gives
            // 182.
            if (stVal != "" && stVal != null)
            {
                StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
                using (Font font = new Font(view.Font, GetFontStyle(node,
                    nColumnIndex)))
                {
                    nWidth = TextRenderer.MeasureText(stVal, font).Width;
                }
                nWidth += 2;
            }
            else
            {
                // An empty string still reserves the 2-pixel inset.
                nWidth = 2;
            }

            return nWidth;
        }
        #endregion
        #region protected methods

        /// <summary>
        /// Ignores node and column and always gives italic; DrawCell and GetPreferredWidth both use
        /// it, so measuring matches drawing.
        /// </summary>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int
            nColumnIndex)
        {
            // display as italic
            return FontStyle.Italic;
        }
        #endregion
    }
}
