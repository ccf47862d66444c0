using System.Data;
using System.Drawing;

namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// Adds the sections of a report to its document: the page header and footer, and the body in
    /// the order of the calls.
    /// </summary>
    public class ReportBuilder
    {
        public ReportBuilder(ReportDocument reportDocument)
        {
            CurrentDocument = reportDocument;
            DefaultTablePen = reportDocument.ThinPen;
        }

        public ReportDocument CurrentDocument { get; }

        /// <summary>
        /// The pen the tables added next start with for their outer and inner lines.
        /// </summary>
        public Pen DefaultTablePen { get; set; }

        /// <summary>
        /// The table added last; AddColumn adds its columns to it.
        /// </summary>
        public SectionTable Table { get; private set; }

        public void StartLinearLayout(Direction direction)
        {
        }

        public void FinishLinearLayout()
        {
        }

        public void AddPageHeader(Section section)
        {
            CurrentDocument.PageHeader.Add(section);
        }

        /// <summary>
        /// The page header's sections; AddSection adds one below the ones already there.
        /// </summary>
        public SectionList PageHeader => new SectionList(CurrentDocument.PageHeader);

        public void AddPageHeader(string text, HorizontalAlignment alignment)
        {
            AddPageHeader(new SectionText(text, TextStyle.PageHeader) { HorizontalAlignment = alignment });
        }

        public void AddSection(Section section)
        {
            CurrentDocument.Body.Add(section);
        }

        /// <summary>
        /// Whether the last table prints the images its cells hold as pictures.
        /// </summary>
        public bool UseImageColumn
        {
            get { return Table != null && Table.UseImageColumn; }
            set { Table.UseImageColumn = value; }
        }

        public void AddPageFooterLine()
        {
            CurrentDocument.PageFooter.Add(new SectionLine(CurrentDocument.ThinPen));
        }

        /// <summary>
        /// A footer line with texts at the left, centre and right; "%p" prints as the page number.
        /// </summary>
        public void AddPageFooter(string left, string center, string right)
        {
            CurrentDocument.PageFooter.Add(new SectionThreeParts(left, center, right, TextStyle.PageFooter));
        }

        public void AddText(string text)
        {
            AddText(text, TextStyle.Normal);
        }

        public void AddText(string text, TextStyle style)
        {
            CurrentDocument.Body.Add(new SectionText(text, style));
        }

        public void AddPageBreak()
        {
            CurrentDocument.Body.Add(new SectionPageBreak());
        }

        /// <summary>
        /// Adds a table of the view's rows; its columns follow with AddColumn. The header row is
        /// printed unless SuppressHeaderRow is set or showHeaderRow is false.
        /// </summary>
        public SectionTable AddTable(DataView dataView, bool showHeaderRow)
        {
            Table = new SectionTable(dataView, DefaultTablePen) { SuppressHeaderRow = !showHeaderRow };
            CurrentDocument.Body.Add(Table);
            return Table;
        }

        public ReportDataColumn AddColumn(string mappingName, string headerText, float relativeWidth)
        {
            return AddColumn(mappingName, headerText, relativeWidth, false, true);
        }

        /// <summary>
        /// Adds a column to the last table; the header and the cells keep their explicit line
        /// breaks and wrap at the column's width only where asked to.
        /// </summary>
        public ReportDataColumn AddColumn(string mappingName, string headerText, float relativeWidth, bool wrapHeader, bool wrapCells)
        {
            var column = new ReportDataColumn(mappingName, headerText, relativeWidth, wrapHeader, wrapCells);
            Table.Columns.Add(column);
            return column;
        }
    }
}
