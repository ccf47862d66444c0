/*
 * Draws one cell of the cross-reference tree table and marks the first occurrence of the textual
 * filter with a yellow background behind the text. Filter and RelevantColumns are set from
 * outside. A cell gets the mark only when the filter is non-empty, its column's flag overlaps
 * RelevantColumns, and the text contains the filter ignoring case. The context column is drawn and
 * measured through the node's FormattedString, while other columns use plain TextRenderer
 * measuring and drawing.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CrossReferenceView
{
    internal sealed class HighlightningTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        private string _stFilter;
        private ECrossRefTextualFilter _eRelevantColumns;

        internal HighlightningTreeTableViewRenderer()
            : base(false)
        { }

        internal string Filter { set { _stFilter = value; } }

        internal ECrossRefTextualFilter RelevantColumns { set { _eRelevantColumns = value; } }

        /// <summary>
        /// Each cell is painted in three steps: background first, then the highlight, then the
        /// text, so the yellow rectangle stays beneath the glyphs.
        /// </summary>
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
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
                throw new System.ArgumentException("The node is not associated with a view.");
            }

            Rectangle outRect = node.GetBounds(nColumnIndex, CellBoundsPortion.ValueOnly);
            object value = node.CellValues[nColumnIndex];
            string stText = ConvertToString(value);

            using (Brush brushBackColor = GetBackColorBrush(node, nColumnIndex))
            {
                g.FillRectangle(brushBackColor, outRect);
            }

            // Then, for correct selection highlighting, we have to add some space on the left side of the bounds.
            outRect.X += 2;

            FormattedString formStringContext = null;

            // Only the context column uses the formatted snippet. For every other column,
            // formStringContext stays null and the plain cell text is measured and drawn.
            if(nColumnIndex == (int)Common.COLUMN_INDEXES.CONTEXT)
            {
                CrossRefNode crossRefNode = view.GetModelNode(node) as CrossRefNode;
                if (crossRefNode != null)
                {
                    formStringContext = crossRefNode.ContextOfOccurrence;
                }
            }

            TextFormatFlags tff = TextFormatFlags.EndEllipsis | // draw "..." if label is too wide
                  TextFormatFlags.VerticalCenter |          // align vertical
                  TextFormatFlags.NoPadding;              // no additional space at left side

            using (Brush drawingPen = GetForeColorBrush(node,  nColumnIndex))
            {
                Font defFont = null;
                try
                {
                    // A new font is created for each cell with that cell's style. It is disposed
                    // in the finally block even if measuring or drawing throws.
                    defFont = new Font(view.Font,GetFontStyle(node, nColumnIndex));
                
                                  
                    bool bValidateFilter = !string.IsNullOrEmpty(_stFilter);

                    if (bValidateFilter)
                    {
                        // Columns without a matching flag map to None, so they never get
                        // highlighted.
                        ECrossRefTextualFilter eColumnFilter = CrossRefNode.GetCrossRefTextualFilter((Common.COLUMN_INDEXES)nColumnIndex);
                        bValidateFilter = ((eColumnFilter & _eRelevantColumns) != 0);
                    }

                    int nOffsetInText = -1;
                    if(bValidateFilter)
                    {
                        if(formStringContext != null)
                        {
                            // The offset is searched in the snippet's own plain text because that
                            // is what gets drawn, and it may differ from the cell value.
                            nOffsetInText = formStringContext.PlainString.IndexOf(_stFilter,System.StringComparison.OrdinalIgnoreCase);
                        }
                        else
                        {
                            nOffsetInText = stText.IndexOf(_stFilter, System.StringComparison.OrdinalIgnoreCase);
                        }

                        bValidateFilter = (nOffsetInText != -1);
                    }

                    if(bValidateFilter)
                    {
                        int nTextSnippetWidth = 0;
                        int nFilterTextSegmentWidth = 0;

                        if (formStringContext == null)
                        {
                            //Anker position of context bracket is to avoid missleading
                            //due to leading/trailing whitespaces.
                            string stSnippetLeft = @stText.Substring(0, nOffsetInText);
                            string stFilterText = @stText.Substring(nOffsetInText, _stFilter.Length);

                            // Wrapping the text in '<' and '>' and subtracting the width of "<>"
                            // keeps leading and trailing blanks in the measurement. With "x := "
                            // before the match, the final space still shifts the highlight.
                            nTextSnippetWidth = TextRenderer.MeasureText("<" + stSnippetLeft + ">", defFont).Width - TextRenderer.MeasureText("<>", defFont).Width;
                            nFilterTextSegmentWidth = TextRenderer.MeasureText("<" + stFilterText + ">", defFont).Width - TextRenderer.MeasureText("<>", defFont).Width;
                        }
                        else
                        {
                            // The formatted string measures both the width before the match and
                            // the width of the match from its own formatted text.
                            formStringContext.MeasureSubstrings(defFont, nOffsetInText, _stFilter.Length, out nTextSnippetWidth, out nFilterTextSegmentWidth);
                        }

                        Rectangle rectHighlight = new Rectangle(outRect.X + nTextSnippetWidth, outRect.Y, nFilterTextSegmentWidth, outRect.Height);

                        //We may have a difficult to intersect rectangle if the filter is occuring at the very end of the row.
                        rectHighlight = Rectangle.Intersect(new Rectangle(outRect.X, outRect.Y, outRect.Width - 2, outRect.Height), rectHighlight);

                        // The rectangle was first clipped to the cell minus two pixels, so a match
                        // near the right edge or behind the ellipsis paints nothing outside the
                        // cell.
                        g.FillRectangle(Brushes.Yellow, rectHighlight);                     
                    }

                    // The text is drawn last, over the highlight, using the same font that was
                    // used for measuring.
                    RenderText(g, ref outRect, stText, formStringContext, tff, drawingPen, ref defFont);
                }
                finally
                {
                    defFont?.Dispose();
                }
            }
        }

        private static void RenderText(Graphics g, ref Rectangle bounds, string stText, FormattedString formStringContext, 
                                      TextFormatFlags flags, Brush brush, ref Font font)
        {
            Color colFontColorForDimmedText = Color.Black;
            // The text colour comes from a solid brush, and any other kind of brush falls back to
            // black.
            if (brush is SolidBrush)
            {
                colFontColorForDimmedText = ((SolidBrush)brush).Color;
            }

            if (formStringContext == null)
            {
                TextRenderer.DrawText(g, stText, font, bounds, colFontColorForDimmedText, flags);
            }
            else
            { 
                // Formatted snippets draw themselves and may change the passed bounds, font and
                // colour by reference.
                formStringContext.DrawText(g, ref bounds, ref font, ref colFontColorForDimmedText, flags);
            }
        }

    }
}
