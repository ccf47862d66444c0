using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// A print document whose content its report maker builds anew at the start of every print or
    /// preview. Each page gets the page header at the top and the page footer at the bottom; the
    /// body sections fill the room between them, a table row by row.
    /// </summary>
    public class ReportDocument : PrintDocument
    {
        private List<Section> bodyRows;
        private int nextRow;
        private int pageNumber;

        public ReportDocument()
        {
            ThinPen = new Pen(Color.Black, 1);
            NormalPen = new Pen(Color.Black, 2);
        }

        public IReportMaker ReportMaker { get; set; }

        public Pen ThinPen { get; }

        public Pen NormalPen { get; }

        /// <summary>
        /// Whether the pages are counted before printing, so that "%tp" prints as the page count.
        /// </summary>
        public bool CountPages { get; set; }

        private int totalPages;

        internal List<Section> PageHeader { get; } = new List<Section>();

        internal List<Section> PageFooter { get; } = new List<Section>();

        internal List<Section> Body { get; } = new List<Section>();

        /// <summary>
        /// Sets the orientation of the pages from the page with the given index (0 = first) on.
        /// </summary>
        public void SetPageOrientation(int pageIndex, PageOrientation orientation)
        {
            orientations[pageIndex] = orientation;
        }

        private readonly SortedDictionary<int, PageOrientation> orientations = new SortedDictionary<int, PageOrientation>();

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            PageHeader.Clear();
            PageFooter.Clear();
            Body.Clear();
            orientations.Clear();
            ReportMaker?.MakeDocument(this);
            bodyRows = Body.SelectMany(section => section is SectionTable ? ((SectionTable)section).GetRows().Cast<Section>() : new[] { section }).ToList();
            nextRow = 0;
            pageNumber = 0;
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            base.OnQueryPageSettings(e);
            foreach (KeyValuePair<int, PageOrientation> orientation in orientations.Where(o => o.Key <= pageNumber))
            {
                e.PageSettings.Landscape = orientation.Value == PageOrientation.Landscape;
            }
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            pageNumber++;
            Graphics graphics = e.Graphics;
            RectangleF bounds = e.MarginBounds;
            float top = DrawAll(graphics, PageHeader, bounds.Left, bounds.Top, bounds.Width);
            float footerHeight = PageFooter.Sum(section => section.Measure(graphics, bounds.Width));
            DrawAll(graphics, PageFooter, bounds.Left, bounds.Bottom - footerHeight, bounds.Width);
            float bottom = bounds.Bottom - footerHeight;

            if (CountPages && pageNumber == 1)
            {
                totalPages = 0;
                for (int row = 0; row < bodyRows.Count; totalPages++)
                {
                    row = LayOut(graphics, bounds, top, bottom, row, null);
                }
            }

            var tableParts = new List<KeyValuePair<SectionTable.Row, RectangleF>>();
            nextRow = LayOut(graphics, bounds, top, bottom, nextRow, tableParts);
            // The outer lines go round each table's rows on this page.
            foreach (var table in tableParts.GroupBy(part => part.Key.Table))
            {
                if (table.Key.OuterPens != null)
                {
                    RectangleF first = table.First().Value;
                    RectangleF last = table.Last().Value;
                    graphics.DrawRectangle(table.Key.OuterPens, first.Left, first.Top, first.Width, last.Bottom - first.Top);
                }
            }

            e.HasMorePages = nextRow < bodyRows.Count;
        }

        /// <summary>
        /// Lays the body rows from the given one on a page and returns the first row of the next
        /// page; with no table parts to collect it only measures.
        /// </summary>
        private int LayOut(Graphics graphics, RectangleF bounds, float top, float bottom, int index, List<KeyValuePair<SectionTable.Row, RectangleF>> tableParts)
        {
            bool pageEmpty = true;
            while (index < bodyRows.Count)
            {
                Section section = bodyRows[index];
                if (section is SectionPageBreak)
                {
                    index++;
                    if (!pageEmpty)
                    {
                        break;
                    }

                    continue;
                }

                var tableRow = section as SectionTable.Row;
                // A table that goes on from the page before starts this page with its header row.
                if (pageEmpty && tableRow != null && !tableRow.IsHeader && !tableRow.Table.SuppressHeaderRow)
                {
                    var header = tableRow.Table.GetRows().First();
                    top += tableParts == null ? header.Measure(graphics, bounds.Width) : Place(graphics, header, bounds, top, tableParts);
                }

                float height = section.Measure(graphics, bounds.Width);
                if (!pageEmpty && top + height > bottom)
                {
                    break;
                }

                if (tableParts == null)
                {
                    // Only measuring: nothing is drawn.
                }
                else if (tableRow != null)
                {
                    Place(graphics, tableRow, bounds, top, tableParts);
                }
                else
                {
                    section.Draw(graphics, new RectangleF(bounds.Left, top, bounds.Width, height), pageNumber);
                }

                top += height;
                index++;
                pageEmpty = false;
            }

            return index;
        }

        private static float Place(Graphics graphics, SectionTable.Row row, RectangleF bounds, float top, List<KeyValuePair<SectionTable.Row, RectangleF>> tableParts)
        {
            float height = row.Measure(graphics, bounds.Width);
            var rectangle = new RectangleF(bounds.Left, top, row.GetWidth(bounds.Width), height);
            row.Draw(graphics, rectangle, 0);
            tableParts.Add(new KeyValuePair<SectionTable.Row, RectangleF>(row, rectangle));
            return height;
        }

        private float DrawAll(Graphics graphics, List<Section> sections, float left, float top, float width)
        {
            foreach (Section section in sections)
            {
                float height = section.Measure(graphics, width);
                section.TotalPages = totalPages;
                section.Draw(graphics, new RectangleF(left, top, width, height), pageNumber);
                top += height;
            }

            return top;
        }
    }
}
