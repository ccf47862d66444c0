/*
 * Draws string cells that may hold line breaks as one line: only the text before the first break
 * is shown, cut to the cell width with a trailing "...", and a linefeed icon is drawn at the
 * cell's right edge. Preferred width and tooltip checks use the same break search, so a column can
 * be widened by the icon and the full text shown in a tooltip. One shared instance, built in the
 * static constructor, is exposed through MultilineString.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.UtilitiesContrib;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    public class MultilineTextTreeTableViewRenderer : LabelTreeTableViewRenderer, ITreeTableViewRenderer2
    {
        /// <summary>
        /// Loaded once for the type; its width is reserved both in the preferred width and in the
        /// text truncation.
        /// </summary>
        private static readonly Bitmap LINEFEED_BITMAP;
        private static readonly int LINEFEED_BITMAP_WIDTH;

        private const string LINEFEED1 = "\r\n";
        private const string LINEFEED2 = "\n";

        private static ITreeTableViewRenderer s_multilineString;


        public MultilineTextTreeTableViewRenderer() : base(true) { }


        /// <summary>
        /// Runs before first use of the type, so the icon and its cached width are ready for every
        /// instance.
        /// </summary>
        static MultilineTextTreeTableViewRenderer() {
            s_multilineString = new MultilineTextTreeTableViewRenderer();
            LINEFEED_BITMAP = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.PropertyView.Linefeed.png", Point.Empty);
            LINEFEED_BITMAP_WIDTH = LINEFEED_BITMAP.Size.Width;
        }


        /// <summary>
        /// "\r\n" is searched before "\n" so the first line never keeps a trailing "\r"; for
        /// "ab\r\ncd" the result is "ab". Text without a break falls back to the base
        /// representation.
        /// </summary>
        protected override string GetStringForPreferredWidth(ITreeTableViewNode node, int nColumnIndex) {
            string stText = GetStringRepresentation(node, nColumnIndex);
            if (stText != null) {
                int n = stText.IndexOf(LINEFEED1);
                if (-1 == n) { n = stText.IndexOf(LINEFEED2); }
                if (0 <= n) { return stText.Substring(0, n); }
            }
            return base.GetStringRepresentation(node, nColumnIndex);
        }

        /// <summary>
        /// Only "\n" is tested, so text with just "\r" gets no extra room. With a base width of 80
        /// and a 16-pixel icon the result is 100.
        /// </summary>
        public override int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g) {
            string str = GetStringRepresentation(node, nColumnIndex);
            return ((str != null) && (str.Contains(LINEFEED2))) ? base.GetPreferredWidth(node, nColumnIndex, g) + LINEFEED_BITMAP_WIDTH + 4 : base.GetPreferredWidth(node, nColumnIndex, g);
        }

        /// <summary>
        /// Cells whose value is not a string are left undrawn.
        /// </summary>
        public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g) {
            if (node != null && g != null) {
                ITreeTableView view = node.View;
                if (view != null && (node.CellValues[nColumnIndex] is string)) {
                    StringFormat stringFormat = GetStringFormat(view, nColumnIndex);
                    Rectangle rectangle = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
                    using (Brush brushForeColor = this.GetForeColorBrush(node, nColumnIndex)) {
                        // The whole text is first cut to the full cell width; when a break is
                        // found, the first line is cut again to the width minus the icon so the
                        // text stops before the icon.
                        string stText = GetTruncatedText(view, node, nColumnIndex, rectangle.Width);
                        int n = -1;
                        if (!String.IsNullOrEmpty(stText)) {
                            n = stText.IndexOf(LINEFEED1);
                            if (-1 == n) { n = stText.IndexOf(LINEFEED2); }
                        }
                        if (0 > n) {
                            g.DrawString(stText, view.Font, brushForeColor, rectangle, stringFormat);
                        } else {
                            stText = stText.Substring(0, n);
                            int colwidth = rectangle.Width - LINEFEED_BITMAP_WIDTH;
                            stText = GetTruncatedText(view, node, nColumnIndex, colwidth, stText);
                            g.DrawString(stText, view.Font, brushForeColor, rectangle, stringFormat);
                            DrawIconRightJustified(LINEFEED_BITMAP, node, nColumnIndex, g);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// A null cell value is handed to the base class instead of being converted.
        /// </summary>
        public override string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex) {
            object obj = node.CellValues[nColumnIndex];
            return (obj != null) ? ConvertToString(obj) : base.GetStringRepresentation(node, nColumnIndex);
        }

        /// <summary>
        /// A tooltip is needed exactly when the text holds "\n", the same case that adds the icon.
        /// </summary>
        public bool NeedsTooltip(ITreeTableViewNode node, int nColumnIndex) {
            return (GetStringRepresentation(node, nColumnIndex).Contains(LINEFEED2));
        }


        /// <summary>
        /// The icon sits 2 pixels from the cell's right edge and 1 pixel below its top.
        /// </summary>
        private void DrawIconRightJustified(Bitmap bitmap, ITreeTableViewNode node, int nModelColumnIndex, Graphics g) {
            Rectangle rectangle = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Cell);
            g.DrawImage(bitmap, rectangle.Left + rectangle.Width - bitmap.Width - 2, rectangle.Top + 1, bitmap.Size.Width, bitmap.Size.Height);
        }

        private string GetTruncatedText(ITreeTableView view, ITreeTableViewNode node, int nColumnIndex, int iColWidth) {
            string stText = GetStringRepresentation(node, nColumnIndex);
            return GetTruncatedText(view, node, nColumnIndex, iColWidth, stText);
        }

        private string GetTruncatedText(ITreeTableView view, ITreeTableViewNode node, int nColumnIndex, int iColWidth, string stText) {
            using (Font font = new Font(view.Font, GetFontStyle(node, nColumnIndex))) {
                stText = GetTruncatedText(stText, iColWidth, font);
            }
            return stText;
        }

        /// <summary>
        /// Cuts characters before an appended "..." until the measured width fits. For 50
        /// characters, removal starts with 20 characters at index 30, then 20 at index 10, then one
        /// at a time from index 9, measuring after each cut.
        /// </summary>
        private static string GetTruncatedText(string stText, int iColWidth, Font font) {
            int nLength = TextRenderer.MeasureText(stText, font).Width;
            if (nLength <= iColWidth) { return stText; }  // Cell text is short enough.

            LStringBuilder sbText = new LStringBuilder();
            string stTextOrg = stText;
            sbText.Append(stText).Append("...");
            const int n = 20;
            int iCharIndex = stText.Length - 1;
            while (nLength > iColWidth && iCharIndex >= 0) {
                if (iCharIndex - n + 1 > 0) {
                    sbText.Remove(iCharIndex - n + 1, n);
                } else {
                    sbText.Remove(iCharIndex, 1);
                }
                stText = sbText.ToString();
                nLength = TextRenderer.MeasureText(stText, font).Width;
                if (iCharIndex - n + 1 > 0) {
                    iCharIndex -= n;
                } else {
                    iCharIndex -= 1;
                }
            }
            // The index now points at the first removed character; up to 20 characters are added
            // back one at a time from the original text, and the first one that makes the text too
            // wide is taken out again. Inserting before the ellipsis keeps "..." at the end.
            iCharIndex++;
            for (int i = 0; i < n; i++) {
                if (iCharIndex >= stTextOrg.Length) {
                    stText = sbText.ToString();
                    break;
                }
                sbText.Insert(iCharIndex, stTextOrg[iCharIndex]);
                stText = sbText.ToString();
                nLength = TextRenderer.MeasureText(stText, font).Width;
                iCharIndex++;
                if (nLength > iColWidth) {
                    sbText.Remove(iCharIndex - 1, 1);
                    stText = sbText.ToString();
                    break;
                }
            }
            return stText;
        }


        /// <summary>
        /// Shared instance that callers can reuse instead of creating a new renderer.
        /// </summary>
        public static ITreeTableViewRenderer MultilineString {
            get { return s_multilineString; }
        }
    }
}
