namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// A column of a report table: the data column it shows, its header text and its width
    /// relative to the other columns.
    /// </summary>
    public class ReportDataColumn
    {
        internal ReportDataColumn(string mappingName, string headerText, float relativeWidth, bool wrapHeader, bool wrapCells)
        {
            MappingName = mappingName;
            HeaderText = headerText;
            RelativeWidth = relativeWidth;
            WrapHeader = wrapHeader;
            WrapCells = wrapCells;
        }

        public string MappingName { get; }

        public string HeaderText { get; }

        public float RelativeWidth { get; }

        public bool WrapHeader { get; }

        public bool WrapCells { get; }

        /// <summary>
        /// Style of the cells of even rows; null takes TextStyle.TableRow.
        /// </summary>
        public TextStyle DetailRowTextStyle { get; set; }

        /// <summary>
        /// Style of the cells of odd rows; null takes DetailRowTextStyle.
        /// </summary>
        public TextStyle AlternatingRowTextStyle { get; set; }
    }
}
