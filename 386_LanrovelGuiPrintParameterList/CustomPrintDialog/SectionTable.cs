/*
 * Turns the rows of a data view into printable sections: GetRows yields an optional header row
 * (index -1) and then one Row per view row, so ReportDocument can lay a table out row by row and
 * split it across pages. Column widths are each column's RelativeWidth share of the table width,
 * which is the page width or PercentWidth of it. Each Row measures itself as its tallest wrapped
 * cell plus padding, then draws cell backgrounds, text or images and a separator line below. Rows
 * read the table's view, columns, styles and pens at call time, not when they are created.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;

namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// A table of the rows of a data view, with the columns added to it. It prints as a header row
    /// and one section per data row; a table that goes on to a new page repeats its header row
    /// there.
    /// </summary>
    public class SectionTable : Section
    {
        /// <summary>
        /// Space inside each cell on every side, in page units; Measure adds it twice to the
        /// height, and the text's wrap width loses it twice.
        /// </summary>
        private const float Padding = 3;

        private readonly DataView dataView;

        public SectionTable(DataView dataView, Pen defaultPen)
        {
            this.dataView = dataView;
            // One pen starts as the frame, the header underline and the row separators; a Row
            // skips its separator where its pen is null.
            OuterPens = InnerPenHeaderBottom = InnerPenRow = defaultPen;
            PercentWidth = 100;
        }

        public List<ReportDataColumn> Columns { get; } = new List<ReportDataColumn>();

        public Pen OuterPens { get; set; }

        public Pen InnerPenHeaderBottom { get; set; }

        public Pen InnerPenRow { get; set; }

        public bool SuppressHeaderRow { get; set; }

        /// <summary>
        /// The table's width in percent of the page width.
        /// </summary>
        public float PercentWidth { get; set; }

        /// <summary>
        /// The table takes the page's whole width, whatever PercentWidth says.
        /// </summary>
        public bool UseFullWidth { get; set; }

        /// <summary>
        /// Rows keep their measured height; a table is never stretched to the page's height.
        /// </summary>
        public bool UseFullHeight { get; set; }

        /// <summary>
        /// Whether cells that hold an image print it as a picture, as high as a text line.
        /// </summary>
        public bool UseImageColumn { get; set; }

        internal IEnumerable<Row> GetRows()
        {
            if (!SuppressHeaderRow)
            {
                // The header must come first: ReportDocument takes GetRows().First() as the header
                // to repeat on a new page. Every call builds new Row objects.
                yield return new Row(this, -1);
            }

            for (int i = 0; i < dataView.Count; i++)
            {
                yield return new Row(this, i);
            }
        }

        internal override float Measure(Graphics graphics, float width)
        {
            // Used only when the table is measured or drawn as one block; ReportDocument instead
            // splits it into rows with GetRows.
            return GetRows().Sum(row => row.Measure(graphics, width));
        }

        internal override void Draw(Graphics graphics, RectangleF bounds, int pageNumber)
        {
            float y = bounds.Top;
            foreach (Row row in GetRows())
            {
                float height = row.Measure(graphics, bounds.Width);
                row.Draw(graphics, new RectangleF(bounds.Left, y, bounds.Width, height), pageNumber);
                y += height;
            }
        }

        private float[] GetColumnWidths(float width)
        {
            // Example: width 600 with PercentWidth 50 gives a table 300 wide; relative widths 1
            // and 3 then give columns of 75 and 225. If the relative widths sum to zero or less,
            // every column gets width 0.
            float tableWidth = UseFullWidth ? width : width * PercentWidth / 100;
            float sum = Columns.Sum(column => column.RelativeWidth);
            return Columns.Select(column => sum <= 0 ? 0 : tableWidth * column.RelativeWidth / sum).ToArray();
        }

        /// <summary>
        /// The header row (index -1) or one data row of the table.
        /// </summary>
        internal class Row : Section
        {
            private readonly int index;

            public Row(SectionTable table, int index)
            {
                Table = table;
                this.index = index;
            }

            public SectionTable Table { get; }

            public bool IsHeader => index < 0;

            public bool IsLast => index == Table.dataView.Count - 1;

            internal override float Measure(Graphics graphics, float width)
            {
                float[] widths = Table.GetColumnWidths(width);
                float height = 0;
                for (int i = 0; i < widths.Length; i++)
                {
                    using (Font font = GetStyle(Table.Columns[i]).GetFont())
                    {
                        string text = GetText(Table.Columns[i]);
                        // An empty text is measured as a space, so an empty row still gets one
                        // line's height. The wrap width is kept at least 1, so a column narrower
                        // than twice the padding still measures.
                        SizeF size = graphics.MeasureString(text.Length == 0 ? " " : text, font, (int)System.Math.Max(1, widths[i] - 2 * Padding), Format(Wraps(Table.Columns[i]), StringAlignment.Near));
                        height = System.Math.Max(height, size.Height + 2 * Padding);
                    }
                }

                return height;
            }

            internal override void Draw(Graphics graphics, RectangleF bounds, int pageNumber)
            {
                float[] widths = Table.GetColumnWidths(bounds.Width);
                float x = bounds.Left;
                for (int i = 0; i < widths.Length; i++)
                {
                    TextStyle style = GetStyle(Table.Columns[i]);
                    var cell = new RectangleF(x, bounds.Top, widths[i], bounds.Height);
                    if (style.BackgroundBrush != null)
                    {
                        graphics.FillRectangle(style.BackgroundBrush, cell);
                    }

                    // A cell prints as a picture only in a data row, with UseImageColumn set, and
                    // when its value is an Image; any other value falls through to text.
                    Image image = IsHeader || !Table.UseImageColumn ? null : Table.dataView[index][Table.Columns[i].MappingName] as Image;
                    using (Font font = style.GetFont())
                    {
                        cell.Inflate(-Padding, -Padding);
                        if (image != null)
                        {
                            // The picture is as high as one line of the cell's font, or the cell's
                            // inner height if smaller, and keeps its aspect ratio; Max(1, ...)
                            // avoids dividing by zero for an image of height 0.
                            float side = System.Math.Min(cell.Height, font.GetHeight(graphics));
                            graphics.DrawImage(image, cell.Left, cell.Top, side * image.Width / System.Math.Max(1, image.Height), side);
                        }
                        else
                        {
                            graphics.DrawString(GetText(Table.Columns[i]), font, style.Brush, cell, Format(Wraps(Table.Columns[i]), StringAlignment.Near));
                        }
                    }

                    x += widths[i];
                }

                Pen pen = IsHeader ? Table.InnerPenHeaderBottom : Table.InnerPenRow;
                // No separator under the view's last data row; ReportDocument draws the frame's
                // bottom edge there.
                if (pen != null && !IsLast)
                {
                    graphics.DrawLine(pen, bounds.Left, bounds.Bottom, x, bounds.Bottom);
                }
            }

            internal float GetWidth(float width)
            {
                // The frame is drawn at this width, so a table with PercentWidth 50 is framed at
                // half the page's width.
                return Table.GetColumnWidths(width).Sum();
            }

            private bool Wraps(ReportDataColumn column)
            {
                return IsHeader ? column.WrapHeader : column.WrapCells;
            }

            private TextStyle GetStyle(ReportDataColumn column)
            {
                if (IsHeader)
                {
                    return TextStyle.TableHeader;
                }

                TextStyle detail = column.DetailRowTextStyle ?? TextStyle.TableRow;
                // Odd view indices (1, 3, …) take the alternating style when it is set; even ones
                // and the fallback use the detail style.
                return index % 2 == 1 ? column.AlternatingRowTextStyle ?? detail : detail;
            }

            private string GetText(ReportDataColumn column)
            {
                if (IsHeader)
                {
                    return column.HeaderText ?? string.Empty;
                }

                object value = Table.dataView[index][column.MappingName];
                // Null and DBNull print as empty; other values are converted with the current
                // culture.
                return value == null || value == System.DBNull.Value ? string.Empty : System.Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
            }
        }
    }
}
