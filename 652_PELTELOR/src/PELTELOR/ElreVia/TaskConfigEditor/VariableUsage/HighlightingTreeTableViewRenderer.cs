/*
 * A shared renderer that draws a tree-table cell's background and text, with the first
 * case-insensitive occurrence of the current filter string painted yellow behind the text.
 * SetFilter changes the filter for everything drawn through the single Instance. DrawCell fills
 * the background, measures the match's offset and width, clips the highlight to the cell and then
 * draws the text over it.
 */
#pragma warning disable 1591

namespace PELTELOR.ElreVia.TaskConfigEditor.VariableUsage
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;

    internal sealed class HighlightingTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        internal static HighlightingTreeTableViewRenderer Instance { get; } = new HighlightingTreeTableViewRenderer();

        /// <summary>
        /// Null or empty turns highlighting off.
        /// </summary>
        private string _stFilter;

        private HighlightingTreeTableViewRenderer()
            : base(false)
        {
        }

        internal void SetFilter(string stFilter)
        {
            _stFilter = stFilter;
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            if (g == null)
            {
                throw new ArgumentNullException(nameof(g));
            }

            TreeTableView treeTableView = node.View;

            if (treeTableView == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            Rectangle nodeBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Total);
            string stText = ConvertToString(node.CellValues[nColumnIndex]);

            using (Brush backBrush = GetBackColorBrush(node, nColumnIndex))
            {
                g.FillRectangle(backBrush, nodeBounds);
            }

            // Indents the text by 2 pixels. The width is not reduced, so the rectangle now reaches
            // 2 pixels past the cell's right edge.
            nodeBounds.X += 2;

            TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;

            using (Brush foreBrush = GetForeColorBrush(node, nColumnIndex))
            {
                Font font = null;

                try
                {
                    font = new Font(treeTableView.Font, GetFontStyle(node, nColumnIndex));

                    // highlight filter matches
                    bool bFilterMatchFound = !string.IsNullOrEmpty(_stFilter);

                    int nFilterMatchIdx = -1;
                    if (bFilterMatchFound)
                    {
                        // Only the first occurrence is found and highlighted.
                        nFilterMatchIdx = stText.IndexOf(_stFilter, StringComparison.OrdinalIgnoreCase);
                        bFilterMatchFound = nFilterMatchIdx != -1;
                    }

                    if (bFilterMatchFound)
                    {
                        string stPrefix = stText.Substring(0, nFilterMatchIdx);
                        // Ordinal ignore-case matching keeps the match the same length as the
                        // filter, so this substring stays inside the text.
                        string stMatch = stText.Substring(nFilterMatchIdx, _stFilter.Length);

                        // determine width of prefix and highlight
                        int nHighlightOffset = TextRenderer.MeasureText("<" + stPrefix + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;
                        int nHighlightWidth = TextRenderer.MeasureText("<" + stMatch + ">", font).Width - TextRenderer.MeasureText("<>", font).Width;

                        Rectangle highlightBounds = new Rectangle(x: nodeBounds.X + nHighlightOffset, y: nodeBounds.Y, width: nHighlightWidth, height: nodeBounds.Height);
                        // Clips the highlight to the shifted cell minus 2 pixels. For a cell at
                        // X=100 and width 80, the text area starts at 102 and the clip ends at
                        // 180, which is the original right edge.
                        highlightBounds = Rectangle.Intersect(new Rectangle(nodeBounds.X, nodeBounds.Y, nodeBounds.Width - 2, nodeBounds.Height), highlightBounds);
                        g.FillRectangle(Brushes.Yellow, highlightBounds);
                    }

                    RenderText(g, ref nodeBounds, stText, flags, foreBrush, ref font);
                }
                finally
                {
                    font?.Dispose();
                }
            }
        }

        /// <summary>
        /// Uses the brush's colour when it is a SolidBrush and falls back to black otherwise,
        /// because TextRenderer takes a colour rather than a brush.
        /// </summary>
        private static void RenderText(Graphics g, ref Rectangle bounds, string stText, TextFormatFlags flags, Brush brush, ref Font font)
        {
            Color color = Color.Black;

            if (brush is SolidBrush sBrush)
            {
                color = sBrush.Color;
            }

            TextRenderer.DrawText(g, stText, font, bounds, color, flags);
        }
    }
}
