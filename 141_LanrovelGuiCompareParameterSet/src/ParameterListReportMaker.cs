/*
 * Fills a caller-supplied ReportDocument with a printable comparison of a current device against a
 * reference device, taken from the DeviceData property. MakeDocument raises StartingMakeDocument,
 * sets the page layout and shared text styles, then creates a ReportBuilder. Inside one vertical
 * layout it adds the page header and footer, then a borderless info table and a bordered parameter
 * table. The wait cursor is shown meanwhile and restored afterwards. Any exception is traced and
 * not rethrown, so FinishedMakeDocument is raised even when the report is incomplete.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Printing;

using Lanrovel.Gui.Common;
using Lanrovel.Gui.CustomPrintDialog;
using Lanrovel.Engineering.ParameterFileManager.Contract.Structures;

namespace Lanrovel.Gui.CompareParameterSet
{
    /// <summary>
    /// This class provides the functionality to create for the through the DeviceData property 
    /// given <see cref="DeviceData" /> a parameter comparison report.
    /// </summary>
    /// <remarks>
    /// Use the event interface to know the begin and the end of the report creation.
    /// </remarks>
    internal class ParameterListReportMaker : IReportMaker
    {
        #region private member
        /// <summary>
        /// Assigned at the start of each MakeDocument call; the private helpers read it, so they
        /// only work when called from MakeDocument.
        /// </summary>
        private ReportDocument _reportDoc;
        /// <summary>
        /// Created anew for each MakeDocument call; the helpers append tables and columns through
        /// it in the order they run.
        /// </summary>
        private ReportBuilder _builder;
        private Engineering.ITracing _tracing;
        #endregion

        /// <summary>
        /// Obtains the tracing instance that the catch block in MakeDocument uses to record
        /// failures.
        /// </summary>
        public ParameterListReportMaker()
            : base()
        {
            _tracing  = Engineering.SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Must be set before MakeDocument; a null value makes AddDeviceInfo throw, which is
        /// traced, leaving the report without device content.
        /// </summary>
        public DeviceData DeviceData{ get; set; }

        /// <summary>
        /// The <see cref="StartingMakeDocument"/> event is raised inside the <see cref="MakeDocument" /> method, 
        /// immediately before the data is begins to make.
        /// </summary>
        public event EventHandler StartingMakeDocument;
        
        /// <summary>
        /// The <see cref="FinishedMakeDocument"/> event is raised inside the <see cref="MakeDocument" /> method, 
        /// immediately after the data is finished the making.
        /// </summary>
        public event EventHandler FinishedMakeDocument;

        #region IReportMaker
        /// <summary>
        /// Prepares the given <see cref="ReportDocument" /> with the actual devices data.
        /// </summary>
        /// <param name="reportDocument">Empty <see cref="ReportDocument" /> were will be made the report.</param>
        public void MakeDocument(ReportDocument reportDocument)
        {
            // Raised before any validation or layout work, so subscribers see it even if making
            // the document later fails.
            this.StartingMakeDocument?.Invoke(this, new EventArgs());

            // Saved so the finally block can put back whatever cursor was active, whether or not
            // the build succeeds.
            Cursor curCursor = Cursor.Current;

            _reportDoc = reportDocument;

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                _reportDoc.SetPageOrientation(0, PageOrientation.Portrait);
                _reportDoc.DefaultPageSettings.Margins.Top = 50;
                _reportDoc.DefaultPageSettings.Margins.Bottom = 50;
                _reportDoc.DefaultPageSettings.Margins.Left = 75;
                _reportDoc.DefaultPageSettings.Margins.Right = 75;
                // Heading1, Normal and the other TextStyle members used here are static, so these
                // settings change the shared styles beyond this document.
                TextStyle.Heading1.FontFamily = new FontFamily("Tahoma");
                TextStyle.Heading1.Brush = Brushes.DarkBlue;
                TextStyle.Heading1.SizeDelta = 5.0f;
                TextStyle.Normal.Size = 8.0f;

                _builder = new ReportBuilder(_reportDoc);
                
                _builder.StartLinearLayout(Direction.Vertical);

                // Header and footer are added before the device content so that the body tables
                // follow them within the vertical layout.
                ReportPage.AddPageHeader(Properties.Resources.ReportTitle, _builder, PrintDialogProperties.Line1Text, PrintDialogProperties.Line2Text, PrintDialogProperties.Line3Text);
                
                _builder.AddPageFooterLine();
                // The "%p" text is passed into the PageNumber resource format as is, so the footer
                // carries that token and no page number is computed here.
                _builder.AddPageFooter(Properties.Resources.ReportTitle, DateTime.Now.ToLongDateString(), string.Format(CultureInfo.InvariantCulture, Properties.Resources.PageNumber, "%p"));

                this.AddDeviceData();
                // Closes the layout opened by StartLinearLayout; if an earlier step throws, this
                // call is skipped.
                _builder.FinishLinearLayout();
            }
            catch(Exception exc)
            {
                _tracing.Exception(exc);
            }
            finally
            {
                Cursor.Current = curCursor;
            }

            // Raised after the cursor is restored, on both the success and the failure path.
            this.FinishedMakeDocument?.Invoke(this, new EventArgs());
        }
        #endregion

        /// <summary>
        /// Order matters: the builder appends content in sequence, so the device info table prints
        /// above the parameter list.
        /// </summary>
        private void AddDeviceData()
        {
            // Device general infos
            AddDeviceInfo(this.DeviceData);

            AddParameterList(this.DeviceData);
        }
        
        private void AddDeviceInfo(DeviceData deviceData)
        {
            // Appends a colon to each label; for example, a resource value "Name" becomes "Name:".
            string headFormat = "{0}:";
            DataTable deviceInfoTable = new DataTable("DeviceInfo");
            deviceInfoTable.Locale = CultureInfo.InvariantCulture;
            deviceInfoTable.Columns.Add("ColumnTypeVerHead", typeof(string));
            deviceInfoTable.Columns.Add("ColumnTypeVerValue", typeof(string));
            deviceInfoTable.Columns.Add("ColumnNameAddHead", typeof(string));
            deviceInfoTable.Columns.Add("ColumnNameAddValue", typeof(string));
            // The first row acts as a caption row for the two halves, with empty value cells,
            // since the real header row is suppressed below.
            deviceInfoTable.Rows.Add(new object[] { string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.CurrentDevice), string.Empty,
                                                    string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.ReferenceDevice), string.Empty});
            // Each row pairs the current device value (left half) with the matching reference
            // value (right half).
            deviceInfoTable.Rows.Add(new object[] { string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.Type   ), deviceData.Type,
                                                    string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.Type   ), deviceData.TypeRef});
            deviceInfoTable.Rows.Add(new object[] { string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.Version), deviceData.Version, 
                                                    string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.Version), deviceData.VersionRef});
            deviceInfoTable.Rows.Add(new object[] { string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.Name   ), deviceData.Name, 
                                                    string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.Name   ), deviceData.NameRef});
            deviceInfoTable.Rows.Add(new object[] { string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.AddressPath),deviceData.AddressPath,
                                                    string.Format(CultureInfo.InvariantCulture, headFormat, Properties.Resources.AddressPath), deviceData.AddressPathRef});

            // A null default pen is set before AddTable so this table gets no grid lines;
            // AddParameterList sets ThinPen again for its own table.
            _builder.DefaultTablePen = null;
            _builder.AddTable(new DataView(deviceInfoTable), false);
            // These settings apply through _builder.Table to the table just added, clearing its
            // remaining inner and outer lines.
            _builder.Table.InnerPenHeaderBottom = null;
            _builder.Table.InnerPenRow = null;
            _builder.Table.OuterPens = null;
            _builder.Table.SuppressHeaderRow = true;
            // Label columns get width 1.25 and value columns 2.0, repeated for the reference half
            // so both halves line up.
            Lanrovel.Gui.CustomPrintDialog.ReportDataColumn reportDataColumn = _builder.AddColumn(deviceInfoTable.Columns[0].ColumnName, string.Empty, 1.25f);
            _builder.AddColumn(deviceInfoTable.Columns[1].ColumnName, string.Empty, 2.0f);
            Lanrovel.Gui.CustomPrintDialog.ReportDataColumn reportDataColumn1 = _builder.AddColumn(deviceInfoTable.Columns[2].ColumnName, string.Empty, 1.25f);
            _builder.AddColumn(deviceInfoTable.Columns[3].ColumnName, string.Empty, 2.0f);
            
            // Only the two label columns are bolded, for both normal and alternating rows; the
            // value columns keep the default style.
            reportDataColumn.DetailRowTextStyle = reportDataColumn1.DetailRowTextStyle = TextStyle.BoldStyle;
            reportDataColumn.AlternatingRowTextStyle = reportDataColumn1.AlternatingRowTextStyle = TextStyle.BoldStyle;
            
            _builder.AddText(Environment.NewLine);
        }

        private void AddParameterList(DeviceData devData)
        {
            // Restores a visible pen for the parameter table after AddDeviceInfo cleared it.
            _builder.DefaultTablePen = _reportDoc.ThinPen;

            // ShowOnly All items to avoid the filter-search
            devData.ParameterList.RowFilter = null;

            // Passes the filtered-off view itself, so the table prints every row of the caller's
            // list.
            SectionTable sectionTable = _builder.AddTable(devData.ParameterList, true);
            _builder.Table.OuterPens = _reportDoc.NormalPen;

            // These header and row styles are static, so they also apply to later tables built
            // with them.
            TextStyle.TableHeader.Brush = Brushes.Black;
            TextStyle.TableHeader.Bold = true;
            TextStyle.TableHeader.BackgroundBrush = Brushes.Gray;

            TextStyle.TableRow.BackgroundBrush = Brushes.Linen;
            TextStyle.TableRow.BackgroundBrush = Brushes.White;

            sectionTable.PercentWidth = 100f;

            // The header of the first two columns is picked by the first column's name: "Address"
            // gives Address and DisplayCode, "Index" gives Index and Sub (widths 0.75 and 0.35),
            // anything else gives Code and Sub. The table needs at least eight columns; fewer
            // causes an index exception that MakeDocument traces.
            if (devData.ParameterList.Table.Columns[0].ColumnName == "Address")
            {
                _builder.AddColumn(devData.ParameterList.Table.Columns[0].ColumnName, string.Format(CultureInfo.InvariantCulture, "{0}", Properties.Resources.Address), .75f, false, false);
                _builder.AddColumn(devData.ParameterList.Table.Columns[1].ColumnName, Properties.Resources.DisplayCode, .75f, false, false);
            }
            else if (devData.ParameterList.Table.Columns[0].ColumnName == "Index")
            {
                _builder.AddColumn(devData.ParameterList.Table.Columns[0].ColumnName, string.Format(CultureInfo.InvariantCulture, "{0}", Properties.Resources.Index), .75f, false, false);
                _builder.AddColumn(devData.ParameterList.Table.Columns[1].ColumnName, Properties.Resources.Sub, .35f, false, false);
            }
            else
            {
                _builder.AddColumn(devData.ParameterList.Table.Columns[0].ColumnName, string.Format(CultureInfo.InvariantCulture, "{0}", Properties.Resources.Code), .75f, false, false);
                _builder.AddColumn(devData.ParameterList.Table.Columns[1].ColumnName, Properties.Resources.Sub, .35f, false, false);
            }
            
            // Columns 2 to 4 hold the current device's name, value and unit, in that order in the
            // underlying table.
            _builder.AddColumn(devData.ParameterList.Table.Columns[2].ColumnName, Properties.Resources.Name, 3.0f, false, false);
            _builder.AddColumn(devData.ParameterList.Table.Columns[3].ColumnName, Properties.Resources.Value, 1.5f, false, false);
            _builder.AddColumn(devData.ParameterList.Table.Columns[4].ColumnName, Properties.Resources.Unit, .45f, false, false);

            // Column 5 sits between the current and reference values; its header text and cell
            // contents are drawn in the Wingdings font set below.
            Lanrovel.Gui.CustomPrintDialog.ReportDataColumn dc = _builder.AddColumn(devData.ParameterList.Table.Columns[5].ColumnName,
                "ç", .3f, false, false);
            // Header, detail and alternating styles all get Wingdings, a size increase of 2 and
            // centered alignment, so header and cells match.
            dc.HeaderTextStyle.FontFamily = new FontFamily("Wingdings");

            dc.HeaderTextStyle.SizeDelta = 2;
            dc.HeaderTextStyle.StringAlignment = StringAlignment.Center;
            dc.DetailRowTextStyle.FontFamily = dc.AlternatingRowTextStyle.FontFamily = new FontFamily("Wingdings");
            dc.DetailRowTextStyle.SizeDelta = dc.AlternatingRowTextStyle.SizeDelta = 2;
            // These locals refer to the same style objects as dc, so setting alignment through
            // them changes the column's styles.
            TextStyle textStyleDetail = dc.DetailRowTextStyle, textStyleAlternating = dc.AlternatingRowTextStyle;
            StringAlignment stringAlignment = (StringAlignment.Center);
            textStyleDetail.StringAlignment = (stringAlignment);
            textStyleAlternating.StringAlignment = stringAlignment;
            // Top alignment keeps the symbol level with the first line of taller neighbouring
            // cells.
            dc.DetailRowTextStyle.VerticalAlignment = dc.AlternatingRowTextStyle.VerticalAlignment = VerticalAlignment.Top;

            // Columns 6 and 7 hold the reference value and unit, mirroring columns 3 and 4 for the
            // current device.
            _builder.AddColumn(devData.ParameterList.Table.Columns[6].ColumnName, Properties.Resources.ReferenceValue, 1.5f, false, false);
            _builder.AddColumn(devData.ParameterList.Table.Columns[7].ColumnName, Properties.Resources.Unit, .45f, false, false);
        }
    }
}
