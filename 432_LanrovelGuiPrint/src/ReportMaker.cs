/*
 * Builds a printable report on a ReportDocument. MakeDocument sets the orientation given at
 * construction, adds a header from Title and the three line texts and a footer with the title,
 * today's long date and a page-number text, then hands the document and its ReportBuilder to the
 * derived PrintData. From there a derived maker can add a borderless device table and a ruled
 * parameter table, each full-width and filled from a DataTable of strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.CustomPrintDialog;
using Lanrovel.Gui.Print.Properties;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Print
{
    /// <summary>
    /// Base of the reports of this assembly: sets the page orientation, the page header with the
    /// title and three header lines and the page footer, then lets the derived maker print its
    /// data; prints a device's details and its parameter list for them.
    /// </summary>
    public abstract class ReportMaker : IReportMaker
    {
        private readonly PageOrientation orientation;

        protected ReportMaker(PageOrientation orientation)
        {
            this.orientation = orientation;
        }

        public event EventHandler StartingMakeDocument;

        public event EventHandler FinishedMakeDocument;

        public string Title { get; set; }

        public string Line1Text { get; set; }

        public string Line2Text { get; set; }

        public string Line3Text { get; set; }

        public void MakeDocument(ReportDocument reportDocument)
        {
            // FinishedMakeDocument is raised only after PrintData returns; if PrintData throws,
            // listeners get the start event with no finish.
            StartingMakeDocument?.Invoke(this, EventArgs.Empty);
            reportDocument.SetPageOrientation(0, orientation);
            var builder = new ReportBuilder(reportDocument);
            // Header and footer are set before PrintData, so the derived content follows them.
            // Title and the line texts are read at this point, so assigning them later does not
            // change this document.
            ReportPage.AddPageHeader(Title, builder, Line1Text, Line2Text, Line3Text);
            builder.AddPageFooterLine();
            // Resources.PageNumber is used as a composite format whose {0} receives the literal
            // text "%p", not a number.
            builder.AddPageFooter(Title, DateTime.Now.ToLongDateString(), string.Format(CultureInfo.InvariantCulture, Resources.PageNumber, "%p"));
            PrintData(reportDocument, builder);
            FinishedMakeDocument?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void PrintData(ReportDocument reportDocument, ReportBuilder builder);

        /// <summary>
        /// Type and version from the device's description ("?" and empty without one), its name,
        /// and the offline address path, as a borderless table of label and value pairs.
        /// </summary>
        protected void PrintDeviceInfo(ReportBuilder builder, IDevice device)
        {
            // A device without a description gives null here; its rows then show "?" as type and
            // an empty version.
            IDeviceDescription description = SystemManager.GetService<IDescriptionManager>().GetDescription(device);
            var table = new DataTable("DeviceInfo") { Locale = CultureInfo.InvariantCulture };
            foreach (string column in new[] { "TypeVersionHead", "TypeVersion", "NameAddressHead", "NameAddress" })
            {
                table.Columns.Add(column, typeof(string));
            }

            // Two rows of four cells, label and value twice: type and name, then version and
            // address path. The address path always shows the Offline text.
            table.Rows.Add(Resources.Type + ":", description != null ? description.ProductName : "?", Resources.Name + ":", device.DisplayName);
            table.Rows.Add(Resources.Version + ":", description != null ? Convert.ToString(description.Identity.Version, CultureInfo.InvariantCulture) : string.Empty, Resources.AddressPath + ":", Resources.Offline);

            // A null default pen before AddTable and null outer pens after it leave this table
            // without lines; DefaultTablePen is still null on the builder when this method
            // returns.
            builder.DefaultTablePen = null;
            builder.AddTable(new DataView(table), false);
            builder.Table.OuterPens = null;
            builder.Table.PercentWidth = 100;
            // Relative widths 0.5, 2, 1 and 2 make the type value four times as wide as its label
            // and the name value twice as wide as its label.
            ReportDataColumn typeHead = builder.AddColumn(table.Columns[0].ColumnName, string.Empty, 0.5f);
            builder.AddColumn(table.Columns[1].ColumnName, string.Empty, 2f);
            ReportDataColumn nameHead = builder.AddColumn(table.Columns[2].ColumnName, string.Empty, 1f);
            builder.AddColumn(table.Columns[3].ColumnName, string.Empty, 2f);
            typeHead.DetailRowTextStyle = nameHead.DetailRowTextStyle = TextStyle.BoldStyle;
            typeHead.AlternatingRowTextStyle = nameHead.AlternatingRowTextStyle = TextStyle.BoldStyle;
            builder.AddText(Environment.NewLine);
        }

        /// <summary>
        /// One row a value: index parameters under address and display code, index ids under
        /// index and subindex, the others under code and subcode; then name, value and unit.
        /// </summary>
        protected void PrintParameterList(ReportBuilder builder, ReportDocument reportDocument, IDevice device, IEnumerable<IParameterValue> parameterValues)
        {
            // A null sequence counts as empty; the list is built once, so the first value and the
            // rows come from a single pass over the input.
            List<IParameterValue> values = (parameterValues ?? Enumerable.Empty<IParameterValue>()).ToList();
            IParameter first = values.Select(value => value.Parameter).FirstOrDefault();
            // Only the first value picks the two key headings; with no values the table has Code
            // and SubCode columns and no rows. Each row is still keyed by its own parameter, so in
            // a mixed list an IndexId's numbers can land under the Code headings.
            string[] keys = first is IIndexParameter ? new[] { "Address", "DisplayCode" }
                : first != null && first.Id is IndexId ? new[] { "Index", "SubIndex" }
                : new[] { "Code", "SubCode" };
            var table = new DataTable("Parameters") { Locale = CultureInfo.InvariantCulture };
            foreach (string column in keys.Concat(new[] { "Name", "Value", "Unit" }))
            {
                table.Columns.Add(column, typeof(string));
            }

            foreach (IParameterValue value in values)
            {
                IParameter parameter = value.Parameter;
                var indexParameter = parameter as IIndexParameter;
                var indexId = parameter.Id as IndexId;
                var codeId = parameter.Id as CodeId;
                // An index parameter gives its id string and display code; an IndexId with Index
                // 8193 and SubIndex 1 gives "8193" and "1" in invariant digits; a CodeId gives
                // code and subcode the same way; any other id gives its id string and an empty
                // second cell.
                string key = indexParameter != null ? parameter.Id.IdString
                    : indexId != null ? indexId.Index.ToString(CultureInfo.InvariantCulture)
                    : codeId != null ? codeId.Code.ToString(CultureInfo.InvariantCulture) : parameter.Id.IdString;
                string sub = indexParameter != null ? indexParameter.DisplayCode
                    : indexId != null ? indexId.SubIndex.ToString(CultureInfo.InvariantCulture)
                    : codeId != null ? codeId.SubCode.ToString(CultureInfo.InvariantCulture) : string.Empty;
                table.Rows.Add(key, sub, parameter.DisplayName, value.ValueText, parameter.Unit);
            }

            builder.DefaultTablePen = reportDocument.ThinPen;
            SectionTable sectionTable = builder.AddTable(new DataView(table), true);
            builder.Table.OuterPens = reportDocument.NormalPen;
            sectionTable.PercentWidth = 100;
            // Every table has two key columns plus Name, Value and Unit, so these five widths
            // match the column count.
            float[] widths = { 0.75f, 0.5f, 3f, 1.5f, 0.75f };
            for (int i = 0; i < table.Columns.Count; i++)
            {
                string name = table.Columns[i].ColumnName;
                // Each column name is also the resource key of its header, looked up in
                // Resources.Culture; a name with no entry in the Print resources gives a null
                // header.
                builder.AddColumn(name, Resources.ResourceManager.GetString(name, Resources.Culture), widths[i], false, false);
            }
        }
    }
}
