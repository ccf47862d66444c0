namespace Lanrovel.Engineering.Trend.Implementations.Adapters.Print {
    using System;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using Lanrovel.Engineering.Trend.Contracts.Model.Application;
    using Lanrovel.Gui.CustomPrintDialog;
    using Lanrovel.Gui.Common;
    using System.Windows.Forms;

    /// <summary>
    /// Class for the print datalogger functionality.
    /// </summary>
    public class DataloggerReportMaker : IReportMaker, IDisposable {
        /// <summary>
        /// Reference for the ReportDocument.
        /// </summary>
        private ReportDocument reportDocument;

        /// <summary>
        /// Reference of the Report for the ReportBuilder.
        /// </summary>
        private ReportBuilder builder;

        /// <summary>
        /// Reference for the PrintData.
        /// </summary>
        private IPrintData printData;

        /// <summary>
        /// Tab length to write the channels.
        /// </summary>
        private const string tab = "                   ";

        /// <summary>
        /// Title.
        /// </summary>
        private string title = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataloggerReportMaker" /> class.
        /// </summary>
        /// <param name="titleText">Title text for the printing document.</param>
        /// <param name="printData">Datalogger printData.</param>
        public DataloggerReportMaker(string titleText, IPrintData printData) {
            // The title defaults to the datalogger name when titleText is blank; titleText itself
            // must not be null because Trim is called on it.
            title = Strings.Datalogger;
            if (!string.IsNullOrEmpty(titleText.Trim())) {
                // The untrimmed text is kept as the title.
                title = titleText;
            }

            this.reportDocument = new ReportDocument();
            this.printData = printData;
        }
        #region IDisposable Members

        /// <summary>
        /// Call the virtual dispose method.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Virtual dispose method.
        /// </summary>
        /// <param name="disposing">Describes whether disposing or not.</param>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // Only the document created in the constructor is disposed; the document passed to
                // MakeDocument is left to its owner.
                reportDocument.Dispose();
            }
        }
        #endregion IDisposable Members

        #region Construct report for printing

        /// <summary>
        /// Event to indicate that the MakeDocument method has been started.
        /// </summary>
        public event EventHandler StartingMakeDocument;

        /// <summary>
        /// Event to indicate that the MakeDocument method has finished work.
        /// </summary>
        public event EventHandler FinishedMakeDocument;

        /// <summary>
        /// Constructs the document.
        /// </summary>
        /// <param name="reportDocument">Inherits of the PrintDocument.</param>
        public void MakeDocument(ReportDocument reportDocument) {
            // Starting and Finished are raised on every call, even if building the report fails.
            if (StartingMakeDocument != null) {
                StartingMakeDocument(this, new EventArgs());
            }

            Cursor previosCursor = Cursor.Current;
            // The wait cursor is restored in the finally block however the build ends.
            Cursor.Current = Cursors.WaitCursor;
            try {
                // These margins are set on the document passed in, not on the one owned by this
                // instance.
                reportDocument.DefaultPageSettings.Margins.Top = 50;
                reportDocument.DefaultPageSettings.Margins.Bottom = 50;
                reportDocument.DefaultPageSettings.Margins.Left = 75;
                reportDocument.DefaultPageSettings.Margins.Right = 50;
                reportDocument.CountPages = true;

                // Initialize the text frame stylevariables
                // The pagebackground style is Transparent by default.
                // ------------------------------------------------------

                // ---------------------
                // The textstyle for the pageheader
                // stays active for all the document.
                // therefor only set once in make-document.
                // ---------------------
                TextStyle.PageHeader.FontFamily = new FontFamily("Times New Roman");
                // TextStyle members are shared styles, so these settings carry over to any later
                // report that uses them.
                TextStyle.PageHeader.Brush = Brushes.Black;
                TextStyle.PageHeader.Size = 13f;

                // ---------------------
                // The textstyle for the pagefooter
                // stays active for all the document.
                // ---------------------
                TextStyle.PageFooter.FontFamily = new FontFamily("Times New Roman");
                TextStyle.PageFooter.Brush = Brushes.Black;
                TextStyle.PageFooter.Size = 11f;

                // ---------------------
                // The textstyle for the headings
                // ---------------------
                TextStyle.Heading1.FontFamily = new FontFamily("Times New Roman");
                TextStyle.Heading1.Brush = Brushes.DarkBlue;
                TextStyle.Heading1.Bold = true;
                TextStyle.Heading1.SizeDelta = 5;

                // ---------------------
                // The textstyle for the normal text.
                // ---------------------
                TextStyle.Normal.FontFamily = new FontFamily("Times New Roman");
                TextStyle.Normal.Brush = Brushes.Black;
                TextStyle.Normal.Size = 10;

                // Create the builder on our report document
                builder = new ReportBuilder(reportDocument);

                // ---------------------
                // Specify pageheader
                // Request alightment of body and footer to sides of the page
                // ---------------------
                builder.StartLinearLayout(Direction.Vertical);

                // Text string with the page headers
                ReportPage.AddPageHeader(title, builder, string.Empty);

                // -- Add line beneath header
                builder.AddPageFooterLine();

                // -- to display the pageheader with date and time
                int pageCount = reportDocument.PrinterSettings.MaximumPage;

                // Format : Device  DateTime DeviceName PageCountInfo
                builder.AddPageFooter(Strings.Datalogger, DateTime.Now.ToLongDateString(), string.Format(CultureInfo.InvariantCulture, Strings.Page, "%p", "%tp"));

                // -- Time configuration
                this.AddTimeConfiguration(builder);

                // -- Channel Configuration
                this.AddChannelConfiguration(builder);

                // -- graph
                this.AddGraph(builder);

                // Any exception while the report is built is swallowed; the caller then gets a
                // partly filled document and the finished event still fires.
                builder.FinishLinearLayout();
            } catch {
                // do nothing
            } finally {
                Cursor.Current = previosCursor;
            }

            if (FinishedMakeDocument != null) {
                FinishedMakeDocument(this, new EventArgs());
            }
        }

        /// <summary>
        /// Adds the Time configuration to the report.
        /// </summary>
        /// <param name="builder">Inherits of the report builder.</param>
        private void AddTimeConfiguration(ReportBuilder builder) {
            // The time section is headed "I", the channel section "II" and the graph "III". The
            // trigger section is also numbered "II" but is not added to the report.
            string heading = string.Format(CultureInfo.InvariantCulture, Strings.TimeConfig, "I");
            builder.AddText(heading, TextStyle.Heading1);
            builder.AddText(this.printData.TimeConfiguration, TextStyle.Normal);
            builder.AddText(Environment.NewLine);
        }

        /// <summary>
        /// Adds the Trigger configuration to the report.
        /// </summary>
        /// <param name="builder">Inherits of the report builder.</param>
        private void AddTriggerConfiguration(ReportBuilder builder) {
            string heading = string.Format(CultureInfo.InvariantCulture, Strings.TriggerConfig, "II");
            builder.AddText(heading, TextStyle.Heading1);
            builder.AddText(this.printData.TriggerConfiguration, TextStyle.Normal);
            builder.AddText(Environment.NewLine);
        }

        /// <summary>
        /// Adds the channel configuration to the document.
        /// </summary>
        /// <param name="builder">Inherits of the report builder.</param>
        private void AddChannelConfiguration(ReportBuilder builder) {
            string heading = string.Format(CultureInfo.InvariantCulture, Strings.ChannelConfig, "II");
            builder.AddText(heading, TextStyle.Heading1);

            for (int i = 0; i < this.printData.ChannelConfiguration.Count; i++) {
                IChannelConfiguration configuration = this.printData.ChannelConfiguration[i];
                // A legend row is printed only if a legend with the same channel number exists.
                this.AddLegend(builder, configuration.ChannelNumber);

                // -- Channel name
                builder.AddText(tab + Strings.Variable + ": " + configuration.ChannelName.Trim());

                // -- Device name
                builder.AddText(tab + Strings.Device + ": " + configuration.DeviceName);

                // -- Unit
                builder.AddText(tab + Strings.Unit + ": " + configuration.Unit);

                // -- YDiv value
                if (configuration.YDiv != null) {
                    builder.AddText(configuration.YDiv);
                }

                // -- YOffset value
                if (configuration.YOffset != null) {
                    builder.AddText(configuration.YOffset);
                }

                // -- YPosition value
                if (configuration.YPosition != null) {
                    builder.AddText(configuration.YPosition);
                }

                builder.AddText(Environment.NewLine);
            }

            builder.AddText(Environment.NewLine);
        }

        /// <summary>
        /// Adds the legend to the datalogger print.
        /// </summary>
        /// <param name="builder">Inherits of ReportBuilder.</param>
        /// <param name="channelNumber">Indicates the legend number.</param>
        private void AddLegend(ReportBuilder builder, int channelNumber) {
            // Indicates the legend graph.
            Image legendGraph = null;

            // Create the table for the legend.
            DataTable dataTable = new DataTable();

            // Set culture to invariant.
            dataTable.Locale = CultureInfo.InvariantCulture;

            // Add coloumns to the table.
            dataTable.Columns.Add("Col1");
            dataTable.Columns.Add("Col2");

            // Add coloum2 as an image.
            dataTable.Columns[1].DataType = typeof(Image);

            // Match the legend with the channelnumber.
            ILegend legend = null;
            // The first legend with a matching channel number is used, and later duplicates are
            // ignored.
            foreach (ILegend parameter in this.printData.Legends) {
                if (parameter.ChannelNumber.Equals(channelNumber)) {
                    legend = parameter;
                    break;
                }
            }

            // Check if legend is present or not.
            if (legend != null) {
                string channelChar = legend.ChannelNumber.ToString(CultureInfo.InvariantCulture) + ":";

                // Indicates the legend image.
                legendGraph = legend.ChannelSymbol;

                // Add descriptions followed by image and show it in the tables.
                DataRow row = dataTable.NewRow();
                // For example channel 3 gives Strings.Channel followed by " 3:".
                row[0] = Strings.Channel + " " + channelChar.ToString();
                row[1] = legendGraph;

                // Create the image section.
                SectionImage testImg = new SectionImage(legendGraph);

                // Set the height and width of the image.
                testImg.MaxHeight = 0.16f;
                testImg.MaxWidth = 0.16f;
                testImg.PreserveAspectRatio = true;

                // Add the datarow in to the datatable.
                dataTable.Rows.Add(row);

                // Create Section for showing the image along with description.
                SectionTable table2 = builder.AddTable(dataTable.DefaultView, false);
                table2.SuppressHeaderRow = true;

                // Set different colours for the rows in the section table.
                table2.DetailRowTextStyle.Brush = new SolidBrush(legend.CurveColor);

                // Remove the outer lines of the table section.
                builder.Table.OuterPens.Brush = Brushes.Transparent;

                // Remove the inner lines of the table section.
                builder.Table.InnerPenRow.Brush = Brushes.Transparent;

                // Add the data column in the table.
                ReportDataColumn col1 = new ReportDataColumn("Col1", 1f);
                table2.AddColumn(col1);

                // Add the image column in the table.
                ReportImageColumn dateColumn2 = new ReportImageColumn("Col2", 0.25f);
                dateColumn2.ImageHeight = 0.16f;
                dateColumn2.ImageWidth = 0.16f;
                table2.AddColumn(dateColumn2);
            }
        }

        /// <summary>
        /// Adds the Trend to the document.
        /// </summary>
        /// <param name="builder">Inherits of the report builder.</param>
        private void AddGraph(ReportBuilder builder) {
            string heading = string.Format(CultureInfo.InvariantCulture, Strings.Trend, "III");
            // The graph always starts on a new page.
            builder.AddPageBreak();
            builder.AddText(heading, TextStyle.Heading1);

            SectionImage testImg = null;
            // The graph image is scaled by the document's print scale percentage, so for example a
            // scale of 80 gives 0.8.
            testImg = new SectionImage(this.printData.Graph, builder.CurrentDocument.GetScale / 100.00F);
            testImg.PreserveAspectRatio = true;
            testImg.UseFullHeight = true;
            testImg.UseFullWidth = true;
            testImg.HorizontalAlignment = Lanrovel.Gui.CustomPrintDialog.HorizontalAlignment.Center;
            builder.AddSection(testImg);
        }
        #endregion Construct report for printing
    }
}
