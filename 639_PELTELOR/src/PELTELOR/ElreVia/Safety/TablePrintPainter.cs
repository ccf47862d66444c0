/*
 * Paints a table whose first row is the header, one page per call, resuming where the previous
 * call stopped. Each call sizes every column from the widest entry and draws the optional title
 * while the first band of rows is in progress. It then draws the header and as many rows as fit
 * below it and as many columns as fit across. Columns that do not fit are painted on later calls
 * for the same band of rows. Only when the last column of a band is done does the next band of
 * rows start.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.Safety
{
    /// <summary>	Print painter for a safety table (e.g. FB-Table)</summary>
    public class TablePrintPainter : AbstractSafetyPartPrintPainter, IPrintPainterEx
    {
        /// <summary>
        /// Row 0 holds the header; every later row must have at least as many entries as the
        /// header, since entries are read by header column index.
        /// </summary>
        private List<List<string>> _table;
        private string _stTableTitle;
        private Font _font;

        /// <summary>
        /// Row index where the previous call's entry loop stopped; a call that continues columns to
        /// the right stops at this row, so it repeats the same band of rows.
        /// </summary>
        private int _nPaintedLines = 0;
        /// <summary>
        /// Column reached by the entries in the previous call; a value below the header column
        /// count means the current band still has columns to the right.
        /// </summary>
        private int _nPaintedColumns = 0;
        private int _nPaintedHeaderColumns = 0;
        /// <summary>
        /// First row of the current band; it stays unchanged until every column of that band has
        /// been painted.
        /// </summary>
        private int _nNextLine = 0;

        public TablePrintPainter(List<List<string>> table, string stTableTitle, Font font)
        {
            _table = table;
            _stTableTitle = stTableTitle;
            _font = font;
        }

        /// <summary>	Prints the page.</summary>
        /// <param name="ctx">					  	The context.</param>
        /// <param name="nConsumedHeight">	[out] The consumed height.</param>
        /// <returns>	True if there some text to paint left.</returns>
        public override Boolean PrintPage(IPrintContext ctx, out Int32 nConsumedHeight)
        {
            nConsumedHeight = 0;
            
            if ((null == _table) || (0 == _table.Count) || (null == _table[0]) || (0 == _table[0].Count))
            {
                return false;
            }

            string[] rgstrHeader = _table[0].ToArray();
            int nHeaderColumns = rgstrHeader.Length;
            int[] rgnHeaderColumnWidths = new int[nHeaderColumns];
            
            // Each column is at least 50 wide and otherwise as wide as its widest text plus a
            // margin of 5, so text measuring 80 gives a column of 85.
            for (int i = 0; i < nHeaderColumns; i++)
            {
                rgnHeaderColumnWidths[i] = 50;
                int nWidth = ctx.Graphics.MeasureString(rgstrHeader[i], _font).ToSize().Width + 5;
                if (nWidth > rgnHeaderColumnWidths[i])
                {
                    rgnHeaderColumnWidths[i] = nWidth;
                }
            }

            for (int i = 1; i < _table.Count; i++)
            {
                for (int j = 0; j < nHeaderColumns; j++)
                {
                    string stEntry = _table[i][j];
                    int nWidth = ctx.Graphics.MeasureString(stEntry, _font).ToSize().Width + 5;
                    if (nWidth > rgnHeaderColumnWidths[j])
                    {
                        rgnHeaderColumnWidths[j] = nWidth;
                    }

                    // An entry wider than the page caps its column at the page width, which still
                    // passes the right-edge check when the column starts at the left page edge.
                    if (nWidth > ctx.ThisPageRect.Width)
                    {
                        rgnHeaderColumnWidths[j] = ctx.ThisPageRect.Width;
                    }
                }
            }

            int nRowHeight = ctx.Graphics.MeasureString("TEST", _font).ToSize().Height;
            
            // Title
            if (0 == _nNextLine)
            {
                if (_stTableTitle != null)
                {
                    ctx.Graphics.DrawString(_stTableTitle, _font, Brushes.Black,
                                            (float)_textAreaRect.X, (float)_textAreaRect.Y);

                    // The title and the header each advance by one and a half rows, so a row
                    // height of 14 advances 21.
                    _textAreaRect.Y += nRowHeight + (int)((float)nRowHeight / 2.0);
                    nConsumedHeight += nRowHeight + (int)((float)nRowHeight / 2.0);
                }
            }

            // Header
            ctx.Graphics.FillRectangle(Brushes.LightGray, _textAreaRect.X, _textAreaRect.Y,
                                       _textAreaRect.Width, nRowHeight);

            // Header cells resume at the first column not yet painted and stop before a column
            // would cross the right page edge.
            int z = _nPaintedHeaderColumns;
            for (; z < nHeaderColumns; z++)
            {
                if (_textAreaRect.X + rgnHeaderColumnWidths[z] > ctx.ThisPageRect.X + ctx.ThisPageRect.Width)
                {
                    break;
                }

                ctx.Graphics.DrawString(rgstrHeader[z], _font, Brushes.Black, 
                                        (float)_textAreaRect.X, (float)_textAreaRect.Y);

                _textAreaRect.X += rgnHeaderColumnWidths[z];
            }

            _nPaintedHeaderColumns = z;
            _textAreaRect.Y += nRowHeight + (int)((float)nRowHeight / 2.0);
            nConsumedHeight += nRowHeight + (int)((float)nRowHeight / 2.0);

            // If table is empty then return false
            if ((1 == _table.Count) && (nHeaderColumns == _nPaintedHeaderColumns))
            {
                return false;
            }

            // Entries
            int y = _nNextLine;
            // Row 0 is the header and is skipped; nStartColumn is read once, so every row in this
            // call starts at the same column.
            for (int nStartColumn = _nPaintedColumns; y < _table.Count; y++)
            {
                if (0 != y)
                {
                    if (_textAreaRect.Y + nRowHeight >= ctx.ThisPageRect.Y + ctx.ThisPageRect.Height)
                    {
                        break;
                    }

                    // When continuing columns to the right, stop at the row where the previous
                    // call stopped, so the same rows receive their remaining columns.
                    if ((y == _nPaintedLines) && (0 != _nPaintedColumns))
                    {
                        break;
                    }

                    // Each row restarts at the left page edge; with a page 250 wide and columns
                    // 100 wide, two columns fit and the third waits for the next call.
                    _textAreaRect.X = ctx.ThisPageRect.X;

                    int x = nStartColumn;
                    for (; x < nHeaderColumns; x++)
                    {
                        if (_textAreaRect.X + rgnHeaderColumnWidths[x] > ctx.ThisPageRect.X + ctx.ThisPageRect.Width)
                        {
                            break;
                        }

                        string stEntry = _table[y][x];

                        ctx.Graphics.DrawString(stEntry, _font, Brushes.Black,
                                                (float)_textAreaRect.X, (float)_textAreaRect.Y);

                        _textAreaRect.X += rgnHeaderColumnWidths[x];
                    }

                    _nPaintedColumns = x;
                    _textAreaRect.Y += nRowHeight;
                    nConsumedHeight += nRowHeight;
                }
            }

            _textAreaRect.X = ctx.ThisPageRect.X;
            _nPaintedLines = y;
            
            // Columns remain for this band, so the next call keeps _nNextLine and paints the same
            // rows further to the right.
            if (_nPaintedColumns != nHeaderColumns)
            {
                return true;
            }

            // The band is complete: move on to the rows below and start again from the first
            // column.
            _nNextLine = y;
            _nPaintedColumns = 0;  // Reset horizontal page counter
            _nPaintedHeaderColumns = 0;

            if (_nNextLine != _table.Count)
            {
                return true;
            }

            return (false);
        }
    }
}
