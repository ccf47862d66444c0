/*
 * Renders a ServiceInfoDocument as a landscape report. For each device it prints the device info
 * and parameter list, then starts a new page for the logbook, and ends with another page break.
 * Logbook lines are semicolon-separated text: the first line supplies the column names and each
 * later line becomes one row of a DataTable. That table is laid out full width with bold gray
 * headers. If it has no rows, a note that there is no logbook is printed instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Print.Properties;
using Lanrovel.Model.Device;
using Lanrovel.Gui.CustomPrintDialog;
using System.Drawing;
using System.Globalization;

namespace Lanrovel.Gui.Print
{
    internal class ServiceInfoReportMaker : ReportMaker
    {
        public ServiceInfoReportMaker()
            : base(PageOrientation.Landscape)
        {
        }

        protected override void PrintData(ReportDocument reportDocument, ReportBuilder builder)
        {
            // The cast throws InvalidCastException if this maker is handed any other
            // ReportDocument type.
            var serviceInfoDocument = (ServiceInfoDocument)reportDocument;
            foreach (IDevice device in serviceInfoDocument.Devices)
            {
                PrintDeviceInfo(builder, device);
                PrintParameterList(builder, serviceInfoDocument, device, serviceInfoDocument.GetParameterValues(device));
                PrintLogBook(builder, serviceInfoDocument, serviceInfoDocument.GetLogbookEntries(device));
                builder.AddPageBreak();
            }
        }

        private void PrintLogBook(ReportBuilder builder, ReportDocument reportDocument, IEnumerable<string> logbookEntries)
        {
            // Breaking the page here puts each device's logbook on its own page after its
            // parameter list.
            builder.AddPageBreak();
            builder.AddText(Resources.Logbook, TextStyle.BoldStyle);
            var dataTable = CreateDataTable(logbookEntries);
            var dv = new DataView(dataTable);
            // A logbook with only a header line yields columns but zero rows, so it also takes the
            // no-logbook branch.
            if (dataTable.Rows.Count > 0)
            {
                builder.AddText(Environment.NewLine);
                builder.DefaultTablePen = reportDocument.ThinPen;
                dv.RowFilter = null;
                SectionTable sectionTable = builder.AddTable(dv, true);
                builder.Table.OuterPens = reportDocument.NormalPen;

                // Format the style:
                TextStyle.TableHeader.Brush = Brushes.Black;
                TextStyle.TableHeader.Bold = true;
                TextStyle.TableHeader.BackgroundBrush = Brushes.Gray;
                TextStyle.TableRow.BackgroundBrush = Brushes.Linen;
                TextStyle.TableRow.BackgroundBrush = Brushes.White;

                // Make it full width
                sectionTable.PercentWidth = 100.0f;
                sectionTable.UseFullWidth = true;
                sectionTable.UseFullHeight = false;

                foreach (DataColumn column in dv.Table.Columns)
                {
                    builder.AddColumn(column.ColumnName, column.ColumnName, 1f, false, false);
                }
            }
            else
            {
                builder.AddText(Environment.NewLine);
                builder.AddText(Resources.ServiceInformationWithoutLogbook, TextStyle.Normal);
            }
        }

        private static DataTable CreateDataTable(IEnumerable<string> logbookEntries)
        {
            var dataTable = new DataTable { Locale = CultureInfo.InvariantCulture };
            // firstLine stays false until the header line has been turned into columns; every line
            // after that becomes a data row.
            var firstLine = false;
            // Null entries give an empty table, which the caller prints as the no-logbook note.
            if (logbookEntries == null)
            {
                return dataTable;
            }

            foreach (string logbookEntry in logbookEntries)
            {
                // For entries "Date;Text" then "a;b", the first pass creates columns Date and Text
                // and the second adds one row holding a and b.
                string[] words = logbookEntry.Split(";".ToCharArray());
                if (firstLine)
                {
                    DataRow dataRow = dataTable.NewRow();
                    // A line with more fields than the header has columns makes the indexer throw,
                    // and a line with fewer fields leaves the remaining cells DBNull.
                    for (var i = 0; i < words.Length; i++)
                    {
                        dataRow[i] = words[i];
                    }
                    dataTable.Rows.Add(dataRow);
                }
                else
                {
                    foreach (string word in words)
                    {
                        // A name repeated in the header makes Columns.Add throw
                        // DuplicateNameException.
                        dataTable.Columns.Add(word, typeof(string));
                    }
                    firstLine = true;
                }
            }
            return dataTable;
        }       
    }
}
