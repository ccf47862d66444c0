using System.Drawing;

using PELTELOR.ElreVia.Core.Printing;

namespace _3S.ElreVia.ProjectInfoEditor
{
    /// <summary>
    /// Prints the project information as a two-column table, page by page. A row whose second cell is
    /// null is a section caption and prints in bold across both columns.
    /// </summary>
    internal class ProjectInfoPrintPainter : IPrintPainter
    {
        private readonly string[][] _rows;
        private int _nNextRow;

        internal ProjectInfoPrintPainter(string[][] rows)
        {
            _rows = rows;
        }

        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            using (Font font = new Font(FontFamily.GenericSansSerif, 9f))
            using (Font captionFont = new Font(font, FontStyle.Bold))
            {
                int nLabelWidth = pageRect.Width / 3;
                int y = pageRect.Top;
                while (_nNextRow < _rows.Length)
                {
                    string[] row = _rows[_nNextRow];
                    bool bCaption = row.Length < 2 || row[1] == null;
                    Font rowFont = bCaption ? captionFont : font;
                    int nWidth = bCaption ? pageRect.Width : pageRect.Width - nLabelWidth;
                    SizeF size = g.MeasureString(bCaption ? row[0] : row[1] ?? string.Empty, rowFont, nWidth);
                    int nHeight = (int)System.Math.Ceiling(System.Math.Max(size.Height, g.MeasureString(row[0] ?? string.Empty, rowFont, nLabelWidth).Height)) + (bCaption ? rowFont.Height / 2 : 2);
                    // A row that does not fit goes to the next page, unless it is the first on the page.
                    if (y + nHeight > pageRect.Bottom && y > pageRect.Top)
                        break;
                    if (bCaption)
                    {
                        g.DrawString(row[0], captionFont, Brushes.Black, new RectangleF(pageRect.Left, y, pageRect.Width, nHeight));
                    }
                    else
                    {
                        g.DrawString(row[0], font, Brushes.Black, new RectangleF(pageRect.Left, y, nLabelWidth, nHeight));
                        g.DrawString(row[1], font, Brushes.Black, new RectangleF(pageRect.Left + nLabelWidth, y, nWidth, nHeight));
                    }
                    y += nHeight;
                    _nNextRow++;
                }
                nConsumedHeight = y - pageRect.Top;
            }
            return _nNextRow < _rows.Length;
        }
    }
}
