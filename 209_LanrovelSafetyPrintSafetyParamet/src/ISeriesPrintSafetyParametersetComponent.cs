/*
 * Builds a five-column WPF FlowDocument table listing the safety parameters and either prints it
 * or shows it in a preview window through a temporary XPS file. Both public entry points go
 * through CreateFlowDocument, which fills one shared table in a fixed order: device information
 * lines, an empty spacer row, the column header, then each described group's name and parameter
 * rows followed by its direct subgroups. All Write methods share table and rowCount: each appends
 * a row to the first row group and then reads it back as Rows[rowCount], so rowCount must equal
 * the number of rows before every append. The finished document is wrapped in
 * ISeriesCustomDocumentPaginator together with the page size, device type name and device name
 * before it is printed or previewed. Failures are logged at trace level and become false or null
 * results instead of propagating.
 */
using NLog;

using Lanrovel.Safety.Common;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.Strategies;

using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps.Packaging;

namespace Lanrovel.Safety.PrintSafetyParameterset
{
    /// <summary>
    /// To generate the Safety Parameter 
    /// </summary>
    public class ISeriesPrintSafetyParametersetComponent : IPrintSafetyParameterset
    {
        /// <summary>
        ///  For Logging
        /// </summary>
        private static readonly Logger Logger = LogManager.GetLogger("PrintParameterset");
        /// <summary>
        /// Safety parameter manager object
        /// </summary>
        internal ISafetyParameterManager SafetyParameterManager;

        /// <summary>
        /// Description manager object
        /// </summary>
        internal IDescriptionManager DescriptionManager;

        /// <summary>
        /// Device Strategy cmanager object
        /// </summary>
        internal IDeviceStrategyManager DeviceStrategyManager;

        /// <summary>
        /// Common settings object
        /// </summary>
        internal ICommonSettings CommonSettings;

        /// <summary>
        /// Count for number of rows
        /// </summary>
        private int rowCount;

        /// <summary>
        /// Number of the tabel columns
        /// </summary>
        private const int NumberOfColumns = 5;

        /// <summary>
        /// Page margin
        /// </summary>
        private const int Margin = 20;

        ///<summary>
        /// to access the Parameters
        /// </summary>
        private ReadOnlyCollection<IParameterValue> parameterList;

        /// <summary>
        /// Table area
        /// </summary>
        private Table table;

        // Border color for cell
        private readonly SolidColorBrush cellBorderBrush = new SolidColorBrush(Color.FromRgb(79, 129, 189));

        /// <summary>
        /// Table row font size
        /// </summary>
        private readonly int tableRowFontSize = 11;

        /// <summary>
        /// Table row font weight
        /// </summary>
        private readonly FontWeight tableRowFontWeight = FontWeights.Normal;

        /// <summary>
        /// Table row font family
        /// </summary>
        private readonly FontFamily tableRowFontFamily = new FontFamily("Arial");

        /// <summary>
        /// Cell thickness for Intermediate cell
        /// </summary>
        private readonly Thickness intermediateCellThickness = new Thickness(1, 1, 0, 1);

        /// <summary>
        /// Cell thickness for last cell
        /// </summary>
        private readonly Thickness lastCellThickness = new Thickness(1, 1, 1, 1);

        // Padding for the cell
        private readonly Thickness defaultCellPadding = new Thickness(4, 0, 0, 0);

        #region Constructor

        /// <summary>
        /// Default constructor for ISeriesPrintSafetyParametersetComponent class.
        /// </summary>
        /// <param name="safetyparametermanager">a ISafetyParameterManager object</param>
        /// <param name="descriptionmanager">a IDescriptionManager object</param>
        /// <param name="devicestrategymanager">a IDeviceStrategyManager object</param>
        /// <param name="commonsettings">a ICommonSettings object</param>
        public ISeriesPrintSafetyParametersetComponent(ISafetyParameterManager safetyparametermanager,
            IDescriptionManager descriptionmanager, IDeviceStrategyManager devicestrategymanager, ICommonSettings commonsettings)
        {
            // The four collaborators are stored without null checks; WriteDeviceInformation and
            // DeviceName test some of them for null, but CreateFlowDocument dereferences
            // SafetyParameterManager and DescriptionManager directly, so a null there ends in
            // CreateFlowDocument's logged catch and a null document.
            SafetyParameterManager = safetyparametermanager;
            DescriptionManager = descriptionmanager;
            DeviceStrategyManager = devicestrategymanager;
            CommonSettings = commonsettings;
        }
        #endregion Constructor

        /// <summary>
        /// To get the Print preview size
        /// </summary>
        private Size PrintPreviewSize
        {
            get
            {
                // A new PrintDialog is created on every read, so the size follows the default
                // printer's current printable area rather than anything the user picked in
                // CallSafetyPrintDialog.
                var printDialog = new PrintDialog();
                // Margin is taken off both sides of each dimension, 40 units in total; for
                // example, a printable width of 816 gives 776.
                return new Size(printDialog.PrintableAreaWidth - (Margin * 2),
                    printDialog.PrintableAreaHeight - (Margin * 2));
            }
        }

        /// <summary>
        /// To print preview the Parameterset report
        /// </summary>
        /// <param name="parameterGroupList">Parameter group details</param>
        /// <param name="addHeader">formating header line</param>
        /// <param name="addFooter">formating footer line</param>
        public bool PrintPreviewParameterset(ReadOnlyCollection<IParameterGroup> parameterGroupList, bool addHeader, 
            bool addFooter)
        {
            try
            {
                // Only the width is used to lay out the flow document; the full size goes to the
                // paginator in CallSafetyPrintPreview.
                var flowDoc = CreateFlowDocument(parameterGroupList, PrintPreviewSize.Width);
                // CreateFlowDocument catches its own errors and returns null, so a failed build
                // skips the preview, and this method still returns true because nothing was thrown
                // here.
                if (flowDoc != null)
                {
                    CallSafetyPrintPreview(flowDoc, addHeader, addFooter);
                }
            }
            catch (Exception ex)
            {
                // Logger is a static field initialized once, so this check only guards the logging
                // call; the failure result is returned either way.
                if (Logger != null)
                {
                    Logger.Trace(CultureInfo.InvariantCulture,
                        "Print Preview failed" + ex.Message.ToString(CultureInfo.InvariantCulture));
                }

                // Any exception from building, writing the XPS file or showing the preview is
                // reported as false.
                return false;
            }
           return true;
        }

        /// <summary>
        /// To print the Parameterset report
        /// </summary>
        /// <param name="parameterGroupList">Parameter group details</param>
        /// <param name="addHeader">formating header line</param>
        /// <param name="addFooter">formating Footer line</param>
        public bool PrintParameterset(ReadOnlyCollection<IParameterGroup> parameterGroupList, bool addHeader, 
            bool addFooter)
        {
            try
            {
                // A cancelled print dialog returns normally from CallSafetyPrintDialog, so
                // cancelling also yields true.
                this.CallSafetyPrintDialog(parameterGroupList, addHeader, addFooter);
            }
            catch (Exception ex)
            {
                if (Logger != null)
                {
                    Logger.Trace(CultureInfo.InvariantCulture,
                        "Print Parameterset failed" + ex.Message.ToString(CultureInfo.InvariantCulture));
                }

                // If CreateFlowDocument returned null inside CallSafetyPrintDialog, the cast and
                // DocumentPaginator access throw, and that failure ends up here as false.
                return false;
            }
            return true;
        }

        /// <summary>
        /// To construct flow document with all the Headers and Rows to be printed
        /// </summary>
        /// <param name="parameterGroupList">Parameter group details</param>
        /// <param name="width">the page with for the table</param>
        /// <returns>flow document</returns>
        private FlowDocument CreateFlowDocument(ReadOnlyCollection<IParameterGroup> parameterGroupList, double width)
        {
            try
            {
                // The values are read again on every build, so the report reflects the manager's
                // state at print time; WriteParameterData looks values up in this list by
                // parameter Id.
                parameterList = SafetyParameterManager.ParameterValues;
                var flowDoc = new FlowDocument();
                // Setting ColumnWidth to the page width keeps the flow document in a single column
                // instead of splitting the page into several narrow ones.
                flowDoc.ColumnWidth = width;
                // A new table replaces the field on each build, so rows from an earlier report
                // never carry over; the previous document keeps its own table.
                this.table = new Table();
                this.table.BorderBrush = this.cellBorderBrush;
                flowDoc.Blocks.Add(this.table);
                // Zero cell spacing lets adjacent cell borders touch, which the per-cell thickness
                // settings rely on to draw single lines.
                this.table.CellSpacing = 0;
                this.table.Background = Brushes.White;
                // Resetting rowCount together with the new table restores the rule that rowCount
                // equals the number of rows already added.
                this.rowCount = 0;
                // Columns must exist before rows are added so that the five-column spans used by
                // later rows have columns to cover.
                this.WriteColumns();
                // Every Write method indexes RowGroups[0], so this single row group has to be
                // added before the first row is written.
                this.table.RowGroups.Add(new TableRowGroup());
                // The device lines come first and take five or six rows depending on whether a
                // memory-module checksum is shown.
                this.WriteDeviceInformation();
                // An empty spacer row with one cell separates the device lines from the column
                // header.
                this.table.RowGroups[0].Rows.Add(new TableRow());

                // The local named table is in fact the spacer row just added, read back at index
                // rowCount.
                var table = this.table.RowGroups[0].Rows[rowCount];
                table.Cells.Add(new TableCell());
                table.Background = Brushes.White;
                // Counting the spacer keeps indexes aligned; with six device lines the spacer is
                // row 6, the header row 7 and the first group name row 8.
                this.rowCount++;

                // The header is written once, at the top of the table, not repeated for each
                // group.
                this.WriteTableHeader();

                // The order of the report follows the description's group order, not the order of
                // parameterGroupList.
                foreach (var group in DescriptionManager.SafetyOptionDescription.ParameterGroups)
                {
                    IParameterGroup subGroup;
                    // A null or empty parameterGroupList means no filtering, so every described
                    // group is a candidate.
                    if (parameterGroupList != null && parameterGroupList.Count > 0)
                    {
                        // Groups are matched by an exact Equals on DisplayName; a described group
                        // with no match in the list is left out of the report.
                        subGroup = parameterGroupList.FirstOrDefault(p => p.DisplayName.Equals(@group.DisplayName));
                        if (subGroup == null)
                        {
                            continue;
                        }
                    }

                    // From here on the described group itself is written; the entry from
                    // parameterGroupList only decides whether the group is included.
                    subGroup = @group;

                    // A group that fails this check is skipped together with all its subgroups,
                    // because continue also bypasses the subgroup loop below.
                    if (!this.DescriptionManager.HasVisibleParameters(subGroup))
                    {
                        continue;
                    }

                    // The group's own rows come before its subgroups' rows, so subgroup sections
                    // appear under their parent.
                    this.WriteParameterGroupdata(subGroup);

                    // Only direct subgroups are walked; any nested subgroups below them are not
                    // written.
                    foreach (var subGroupDetails in @group.Subgroups)
                    {
                        // Each subgroup is filtered separately, so a visible parent can still omit
                        // an empty or hidden subgroup.
                        if (this.DescriptionManager.HasVisibleParameters(subGroupDetails))
                        {
                            this.WriteParameterGroupdata(subGroupDetails);
                        }
                    }
                }

                // The returned document owns the table; the field still points to it until the
                // next build replaces it.
                return flowDoc;
            }
            catch (Exception ex)
            {
                if (Logger != null)
                {
                    Logger.Trace(CultureInfo.InvariantCulture,
                        "FlowDocument creation failed" + ex.Message.ToString(CultureInfo.InvariantCulture));
                }

                // A null result signals failure to both callers; the rows written before the
                // exception are discarded with the document.
                return null;
            }
        }

        /// <summary>
        /// To write the group name, Parameter details for each group
        /// </summary>
        /// <param name="subGroup">sub group details</param>
        private void WriteParameterGroupdata(IParameterGroup subGroup)
        {
            // A group with no parameters writes nothing, not even its name row.
            if (subGroup.Parameters.Any())
            {
                // The name row spans all five columns and heads the parameter rows that follow.
                this.WriteGroupName(subGroup);
                foreach (var parameter in subGroup.Parameters)
                {
                    this.WriteParameterData(parameter);
                }
            }
        }

        /// <summary>
        /// To open print dialog to collect the printer properties and to call flow document for generating the report
        /// </summary>
        /// <param name="parameterGroupList">Parameter group details</param>
        /// <param name="addHeader">formating header line</param>
        /// <param name="addFooter">formating footer line</param>
        public void CallSafetyPrintDialog(ReadOnlyCollection<IParameterGroup> parameterGroupList, bool addHeader, bool addFooter)
        {
            // The printer and its printable area come from the user's choice in this dialog, so
            // the document is laid out only after the dialog is confirmed.
            var printDialog = new PrintDialog();
            // ShowDialog returns a nullable bool, and comparing it with true treats both cancel
            // and null as a cancellation.
            if (printDialog.ShowDialog() != true)
            {
                return;
            }

            printDialog.PageRangeSelection = PageRangeSelection.UserPages;

            // Uses the same margin arithmetic as PrintPreviewSize, but applied to the printer the
            // user selected.
            var printPreviewSize = new Size(printDialog.PrintableAreaWidth - (Margin * 2),
                    printDialog.PrintableAreaHeight - (Margin * 2));
            // The document is built only once the dialog is confirmed; if the build fails and
            // returns null, the cast and DocumentPaginator access throw, and PrintParameterset
            // catches that.
            var cspag = new ISeriesCustomDocumentPaginator(((IDocumentPaginatorSource)CreateFlowDocument(
                parameterGroupList, printPreviewSize.Width)).DocumentPaginator, printPreviewSize,
                    new Size(30, 48), DescriptionManager.SafetyOptionDescription.DeviceTypeName, DeviceName, addHeader, addFooter);
            // The job is sent with the localized dialog title as its description.
            printDialog.PrintDocument(cspag, Properties.Resource.PrintDialogTitle);
        }

        /// <summary>
        /// To call flow document for generating the print preview report
        /// </summary>
        /// <param name="flowDoc">Flow document details</param>
        /// <param name="addHeader">formating header line</param>
        /// <param name="addFooter">formating footer line</param>

        private void CallSafetyPrintPreview(FlowDocument flowDoc, bool addHeader, bool addFooter)
        {
            // The paginator gets the same arguments as on the print path, so the preview and the
            // printout share page size, header and footer settings.
            var cspag = new ISeriesCustomDocumentPaginator(((IDocumentPaginatorSource)flowDoc).DocumentPaginator, 
                    PrintPreviewSize,
                    new Size(30, 48), DescriptionManager.SafetyOptionDescription.DeviceTypeName, DeviceName, addHeader, addFooter);
            // GetTempFileName creates an empty file with a unique name; that path is reused for
            // the XPS package.
            var newPath = Path.GetTempFileName();
            if (!String.IsNullOrEmpty(newPath))
            {
                // The empty file is removed so that XpsDocument creates a new package at the path
                // instead of opening a zero-byte one.
                File.Delete(newPath);
            }

            // Delete the temp file .xps, which will recreate again using below write functions
            using (XpsDocument newXpsDocument = new XpsDocument(newPath, FileAccess.ReadWrite))
            {
                // Create an XpsDocumentWriter object, use the CreateXpsDocumentWriter method to get an XpsDocumentWriter object, which is used write API to publish the XPS document
                XpsDocument.CreateXpsDocumentWriter(newXpsDocument).Write(cspag);

                // Read the XPS file, read the fixed documents of FixedDocumentSequence
                var ps = new PrintPreview {Document = newXpsDocument.GetFixedDocumentSequence()};
                // ShowDialog blocks inside the using block, so the XPS package stays open while
                // the viewer reads its fixed pages and is disposed only after the window closes.
                ps.SetOwner();
                ps.ShowDialog();
            }
        }

        /// <summary>
        /// To write the parameter UI value, displayname and unit
        /// </summary>
        /// <param name="param">parameter details</param>
        /// <returns>write the parameter data</returns>
        private void WriteParameterData(ISafetyParameter param)
        {
            try
            {
                // Add row for each parameter element
                if (param == null)
                {
                    // A null parameter adds no row, so rowCount stays unchanged.
                    return;
                }

                // The value is looked up by Id in the list captured at build time; a parameter
                // without an entry falls to the index-only row below.
                var value = parameterList.FirstOrDefault(p => p.Parameter.Id.Equals(param.Id));
                // Only parameters that have a value and are visible get the full five-cell row.
                if (value != null && value.Parameter.IsVisible)
                {
                    table.RowGroups[0].Rows.Add(new TableRow());
                    var rowDetails = table.RowGroups[0].Rows[rowCount];
                    rowDetails.FontSize = this.tableRowFontSize;
                    rowDetails.FontWeight = this.tableRowFontWeight;
                    rowDetails.FontFamily = this.tableRowFontFamily;
                    // A select-list range maps the stored value to its display text; any other
                    // range falls back to the value's ToString.
                    var list = value.Parameter.ValueRange as ISelectList;
                    var uiValue = string.Empty;
                    var unit = string.Empty;
                    // The display status decides whether the value and unit are printed,
                    // separately from the visibility check above.
                    var paraState = SafetyParameterManager.GetParameterDisplayStatus(param);
                    // For a disabled parameter, uiValue and unit stay empty, so the row shows
                    // index, subindex and name with blank value and unit cells.
                    if (paraState.IsEnabled)
                    {
                        uiValue = (list != null) ? list.GetText(value.Value) : value.Value.ToString();
                        unit = param.Unit;
                    }

                    // The cells are added in header order (index, subindex, name, value, unit), so
                    // Cells[0] to Cells[4] below refer to these columns.
                    rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(param.Index))));
                    rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(param.SubIndex))));
                    rowDetails.Cells.Add(new TableCell(new Paragraph(new Run((param.DisplayName)))));
                    rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(uiValue))));
                    rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(unit))));
                    rowDetails.Cells[0].BorderBrush = this.cellBorderBrush;
                    rowDetails.Cells[1].BorderBrush = this.cellBorderBrush;
                    rowDetails.Cells[2].BorderBrush = this.cellBorderBrush;
                    rowDetails.Cells[3].BorderBrush = this.cellBorderBrush;
                    rowDetails.Cells[4].BorderBrush = this.cellBorderBrush;
                    // The first four cells leave out their right border, and each one's left
                    // border draws the line between it and the previous cell, so neighbouring
                    // cells do not double the line.
                    rowDetails.Cells[0].BorderThickness = this.intermediateCellThickness;
                    rowDetails.Cells[1].BorderThickness = this.intermediateCellThickness;
                    rowDetails.Cells[2].BorderThickness = this.intermediateCellThickness;
                    rowDetails.Cells[3].BorderThickness = this.intermediateCellThickness;
                    // Only the last cell closes the row with a right border.
                    rowDetails.Cells[4].BorderThickness = this.lastCellThickness;
                    rowDetails.Cells[0].Padding = defaultCellPadding;
                    rowDetails.Cells[1].Padding = defaultCellPadding;
                    rowDetails.Cells[2].Padding = defaultCellPadding;
                    rowDetails.Cells[3].Padding = defaultCellPadding;
                    rowDetails.Cells[4].Padding = defaultCellPadding;
                    // Grey backgrounds on the value and unit cells mark the blanks as disabled
                    // rather than missing.
                    if (!paraState.IsEnabled)
                    {
                        rowDetails.Cells[3].Background = Brushes.LightGray;
                        rowDetails.Cells[4].Background = Brushes.LightGray;
                    }

                    // Incremented only after the row is complete; if something above throws, the
                    // catch recalculates rowCount from the actual row count instead.
                    rowCount++;
                }
                else
                {
                    // Parameters with no value or marked invisible still take a row, showing only
                    // their index.
                    table.RowGroups[0].Rows.Add(new TableRow());
                    var rowDetails = table.RowGroups[0].Rows[rowCount];
                    rowDetails.FontSize = this.tableRowFontSize;
                    rowDetails.FontWeight = this.tableRowFontWeight;
                    rowDetails.FontFamily = this.tableRowFontFamily;
                    // Only the index is shown, in one cell that spans all five columns.
                    rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(param.Index))));
                    rowDetails.Cells[0].BorderBrush = this.cellBorderBrush;
                    // The whole row is greyed, unlike the enabled row, where only the value and
                    // unit cells can be grey.
                    rowDetails.Background = Brushes.LightGray;
                    rowDetails.Cells[0].BorderThickness = this.intermediateCellThickness;
                    // Spanning all five columns keeps this single cell aligned with the full-width
                    // table.
                    rowDetails.Cells[0].ColumnSpan = 5;
                    rowDetails.Cells[0].Padding = defaultCellPadding;
                    // Keeps the rowCount invariant for the next row's index.
                    rowCount++;
                }
            }
            catch (Exception ex)
            {
                // A failure here skips only this row; rowCount is realigned with the rows actually
                // added so later rows still read the right index.
                rowCount = table.RowGroups[0].Rows.Count;
                if (Logger != null)
                {
                    Logger.Trace(CultureInfo.InvariantCulture,
                        "Write Parameter data failed" + ex.Message.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// To write the device information
        /// </summary>
        /// <returns>write device information</returns>
        private void WriteDeviceInformation()
        {
            try
            {
                var memoryModuleChecksum = string.Empty;
                var safetyModuleChecksum = string.Empty;

                // Without a strategy manager both checksums stay empty; the safety-module line is
                // still written, with just its label.
                if (DeviceStrategyManager != null)
                {
                    // The same lookup is repeated in DeviceName, which is read once more below for
                    // the parent-device line.
                    var strategy = DeviceStrategyManager.GetStrategy(CommonSettings.DeviceInformation) as IDeviceInformation;
                    if (strategy != null)
                    {
                        // The memory-module checksum is taken only when the device reports having
                        // one; otherwise it stays empty and its line is skipped.
                        if (strategy.HasMemoryModuleChecksum)
                        {
                            memoryModuleChecksum = strategy.MemoryModuleChecksum;
                        }

                        // The safety-module checksum is read whenever a strategy is found, with no
                        // equivalent Has check.
                        safetyModuleChecksum = strategy.SafetyModuleChecksum;
                    }
                }
                // Each line joins a localized label and a value with a single space, formatted
                // with the current culture.
                WriteDeviceInformationLine(string.Format(CultureInfo.CurrentCulture, "{0} {1}", 
                    Properties.Resource.ParentDevice, DeviceName));
                WriteDeviceInformationLine(string.Format(CultureInfo.CurrentCulture, "{0} {1}", Properties.Resource.SafetyOptionType,
                    (DescriptionManager != null && DescriptionManager.SafetyOptionDescription != null)? 
                    DescriptionManager.SafetyOptionDescription.DeviceTypeName:string.Empty));
                // The parameter-set checksum is printed with its default ToString; a null manager
                // gives an empty value.
                WriteDeviceInformationLine(string.Format(CultureInfo.CurrentCulture, "{0} {1}", Properties.Resource.CRC,
                    (SafetyParameterManager != null) ?SafetyParameterManager.ParametersetChecksum.ToString() : 
                    string.Empty));
                // This is the only optional line, so the device block is five or six rows long.
                if (!String.IsNullOrEmpty(memoryModuleChecksum))
                {
                    WriteDeviceInformationLine(string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                    Properties.Resource.CRCMemoryModule, memoryModuleChecksum));
                }

                // Written even when empty, so the safety-module label always appears.
                WriteDeviceInformationLine(string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                    Properties.Resource.CRCSafetyModule, safetyModuleChecksum));
                // The date is today's date, in the current culture's short date format, not a date
                // stored with the parameters.
                WriteDeviceInformationLine(string.Format(CultureInfo.CurrentCulture, "{0} {1}",
                Properties.Resource.CurrentDate, DateTime.Today.ToShortDateString()));
            }
            catch (Exception ex)
            {
                // Lines written before the failure stay in the table, and CreateFlowDocument goes
                // on with the spacer and header rows.
                if (Logger != null)
                {
                    Logger.Trace(CultureInfo.InvariantCulture,
                        "Write Device Information failed" + ex.Message.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// To write the device information line
        /// </summary>
        /// <param name="strParam">parameter String for adding each device information line</param>
        /// <returns>write device information line for each row</returns>
        private void WriteDeviceInformationLine(string strParam)
        {
            // Appends first and then reads back at rowCount, which assumes rowCount equals the row
            // count before the append.
            this.table.RowGroups[0].Rows.Add(new TableRow());
            // Device lines set no cell borders, so they appear as plain bold text above the
            // bordered table.
            var rowDetails = this.table.RowGroups[0].Rows[rowCount];
            rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(strParam))));
            // One cell spans all five columns so that the text can use the full page width.
            rowDetails.Cells[0].ColumnSpan = 5;
            rowDetails.FontSize = 14;
            rowDetails.FontFamily = this.tableRowFontFamily;
            rowDetails.FontWeight = FontWeights.Bold;
            rowDetails.Background = Brushes.White;
            rowCount++;
        }

        /// <summary>
        /// To get the device name
        /// </summary>
        private string DeviceName
        {
            get
            {
                // Empty when no strategy manager is set or the strategy is not an
                // IDeviceInformation; the empty name is then printed and passed to the paginator.
                var deviceName = string.Empty;
                // The lookup runs on every read, so each use queries the strategy manager again.
                if (DeviceStrategyManager != null)
                {
                    var strategy = DeviceStrategyManager.GetStrategy(CommonSettings.DeviceInformation) as IDeviceInformation;
                    if (strategy != null)
                    {
                        deviceName = strategy.DeviceName;
                    }
                }
                return deviceName;
            }
        }

        /// <summary>
        /// To write the group name 
        /// </summary>
        /// <param name="subGroup">sub group details</param>
        private void WriteGroupName(IParameterGroup subGroup)
        {
            // Add row for group name
            if (subGroup != null)
            {
                // Same append-then-index step as the other Write methods, which depends on
                // rowCount matching the row count.
                this.table.RowGroups[0].Rows.Add(new TableRow());
                var rowDetails = this.table.RowGroups[0].Rows[this.rowCount];
                rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(subGroup.DisplayName))));
                rowDetails.FontSize = 13;
                rowDetails.FontWeight = FontWeights.Bold;
                rowDetails.FontFamily = this.tableRowFontFamily;
                rowDetails.Cells[0].BorderBrush = this.cellBorderBrush;
                rowDetails.Cells[0].ColumnSpan = 5;
                rowDetails.Background = Brushes.LightGray;
                // Unlike parameter rows, the group cell has a full border because it is the only
                // cell in its row.
                rowDetails.Cells[0].BorderThickness = new Thickness(1, 1, 1, 1);
                rowDetails.Cells[0].Padding = defaultCellPadding;
                this.rowCount++;
            }
        }

        /// <summary>
        /// Table Header Information
        /// </summary>
        private void WriteTableHeader()
        {
            // Table header information
            this.table.RowGroups[0].Rows.Add(new TableRow());
            // Reads the header row back at rowCount, which is one past the spacer row.
            var rowDetails = this.table.RowGroups[0].Rows[rowCount];
            rowDetails.Background = Brushes.Gray;
            rowDetails.FontSize = 14;
            rowDetails.FontWeight = FontWeights.Bold;
            rowDetails.FontFamily = this.tableRowFontFamily;
            rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Resource.Index))));
            rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Resource.SubIndex))));
            rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Resource.Parameter))));
            rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Resource.Value))));
            rowDetails.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Resource.Unit))));
            // Black borders set the header apart from the blue borders used on data rows.
            rowDetails.Cells[0].BorderBrush = Brushes.Black;
            rowDetails.Cells[1].BorderBrush = Brushes.Black;
            rowDetails.Cells[2].BorderBrush = Brushes.Black;
            rowDetails.Cells[3].BorderBrush = Brushes.Black;
            rowDetails.Cells[4].BorderBrush = Brushes.Black;
            rowDetails.Cells[0].BorderThickness = this.intermediateCellThickness;
            rowDetails.Cells[1].BorderThickness = this.intermediateCellThickness;
            rowDetails.Cells[2].BorderThickness = this.intermediateCellThickness;
            rowDetails.Cells[3].BorderThickness = this.intermediateCellThickness;
            rowDetails.Cells[4].BorderThickness = this.lastCellThickness;
            // Spans are set to one explicitly so that the five header cells map one-to-one onto
            // the five columns.
            rowDetails.Cells[0].ColumnSpan = 1;
            rowDetails.Cells[1].ColumnSpan = 1;
            rowDetails.Cells[2].ColumnSpan = 1;
            rowDetails.Cells[3].ColumnSpan = 1;
            rowDetails.Cells[4].ColumnSpan = 1;
            rowCount++;
        }

        /// <summary>
        /// To create columns in the table with column width
        /// </summary>
        private void WriteColumns()
        {
            // Exactly NumberOfColumns columns are created; the five-cell rows and the span of five
            // elsewhere depend on this count.
            for (int index = 0; index < NumberOfColumns; index++)
            {
                this.table.Columns.Add(new TableColumn());
            }

            // The star weights add up to 100, so the columns take 10, 5, 50, 25 and 10 percent of
            // the width; on a 776-wide page the parameter column gets 388.
            var parameterColumnWidth = new GridLength(50, GridUnitType.Star);
            this.table.Columns[0].Width = new GridLength(10, GridUnitType.Star);
            this.table.Columns[1].Width = new GridLength(5, GridUnitType.Star);
            this.table.Columns[2].Width = parameterColumnWidth;
            this.table.Columns[3].Width = new GridLength(25, GridUnitType.Star); 
            this.table.Columns[4].Width = new GridLength(10, GridUnitType.Star);
        }
    }
}
