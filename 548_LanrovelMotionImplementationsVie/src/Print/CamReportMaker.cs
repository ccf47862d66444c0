/*
 * Fills a report document with a printable cam report built from one PrintData object.
 * MakeDocument sets the page layout and shared text styles, creates the ReportBuilder held in a
 * field, and adds a header image, title and footer. It then calls AddData, AddGraphs and
 * AddTableViews in that order inside one across-direction linear layout, and closes that layout at
 * the end. AddData writes measuring-system tables and track file names, AddGraphs places the graph
 * bitmaps, and AddTableViews writes curve tables of up to three curves each, followed by a tappet
 * table. The tables are built by reflection over properties marked with CurveDataAttribute, and
 * the fields curveIndex, segmentIndex and columnNames carry state between curve tables, so the
 * helpers expect to run from MakeDocument after the builder exists.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Gui.Printing.HelperClasses;
using Lanrovel.Gui.CustomPrintDialog;
using Lanrovel.Motion.Implementations.View.Properties;
using HorizontalAlignment = Lanrovel.Gui.CustomPrintDialog.HorizontalAlignment;
using IMeasuringSystemAdapter = Lanrovel.Motion.Contracts.Presenter.Adapters.IMeasureSystemAppliedAdapter;
using METScaleType = Lanrovel.Motion.Contracts.Presenter.Adapters.MeasureSystemType;
using Number = Lanrovel.Motion.Contracts.Math.INumber;
using PrintData = Lanrovel.Motion.Contracts.Presenter.ICamTrackData;

#endregion

namespace Lanrovel.Motion.Implementations.View.Print
{
    #region Class CamReportMaker

    /// <summary>
    /// The report maker.
    /// </summary>
    internal class CamReportMaker : IReportMaker
    {
        #region fields

        /// <summary>
        /// a template string
        /// </summary>
        private const string format = "{0}";

        private const string emptyContent = "-";

        /// <summary>
        /// Report title set by the constructor; MakeDocument places it in the page header under the
        /// header image.
        /// </summary>
        private readonly string title = string.Empty;
        /// <summary>
        /// Document currently being built; MakeDocument stores it here so the table helpers can
        /// take its thin and normal pens.
        /// </summary>
        private ReportDocument reportDoc;
        private readonly PrintData printData = null;
        /// <summary>
        /// Builder for the current document, replaced on every MakeDocument call; every Add helper
        /// writes through it, so none of them may run before it is created.
        /// </summary>
        private ReportBuilder builder;
        /// <summary>
        /// Running number placed before each curve column name, giving "1.", "2." and so on; it
        /// keeps counting across the curve tables, so the fourth curve becomes "4." on the second
        /// table, and AddTableViews resets it to zero once all curve tables are added.
        /// </summary>
        private int segmentIndex = 0;
        /// <summary>
        /// Position in CurveDataCollection of the first curve for the next curve table; advanced by
        /// MAX_CURVES after each table and reset to zero by AddTableViews.
        /// </summary>
        private int curveIndex = 0;
        /// <summary>
        /// Greatest number of curves placed side by side in one curve table.
        /// </summary>
        private const int MAX_CURVES = 3;
        /// <summary>
        /// Column order of the curve table being built: the property-header column first, then one
        /// column per curve; cleared at the end of each table.
        /// </summary>
        private readonly List<string> columnNames = new List<string>();
        /// <summary>
        /// Row counts of the curve table at which a Left, Right or Characteristics label row is
        /// inserted before the next numeric row.
        /// </summary>
        private const int LEFT_VALUES_HEADER_INDEX = 1;
        private const int RIGHT_VALUES_HEADER_INDEX = 7;
        private const int CHARACTERISTICS_HEADER_INDEX = 13;

        /// <summary>
        /// Tab space replacement string
        /// </summary>
        internal const string TabSpace = "\t \t \t \t";

        #endregion

        #region ctor

        /// <summary>
        /// Stores the title and data only; nothing is built until MakeDocument is called.
        /// </summary>
        public CamReportMaker(string titleText, PrintData printData)
        {
            this.title = titleText;
            this.printData = printData;
        }

        #endregion ctor

        #region Private Constants

        /// <summary>
        /// Multiplied by the normal text size to give every table column the same width; with the
        /// 10 point normal size set in MakeDocument this gives 150.
        /// </summary>
        const int NUM_OF_DECIMAL_PLACES = 15;

        #endregion
        #region public Methods

        #endregion
        #region private Methods

        #endregion private Methods
        #region Implementation of IReportMaker

        // The report framework's notices around MakeDocument; this report maker raises neither.
        public event EventHandler StartingMakeDocument;

        public event EventHandler FinishedMakeDocument;

        /// <summary>
        /// Implements the report generation.
        /// </summary>
        /// <param name="reportDocument"></param>
        public void MakeDocument(ReportDocument reportDocument)
        {
            // The previous cursor is saved so the finally block can restore it even when building
            // the report throws.
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            this.reportDoc = reportDocument;
            try
            {
                // Landscape pages with fixed margins, set on the document's default page settings
                // before any content is added.
                reportDoc.DefaultPageSettings.Landscape = true;
                reportDoc.DefaultPageSettings.Margins.Top = 50;
                reportDoc.DefaultPageSettings.Margins.Bottom = 50;
                reportDoc.DefaultPageSettings.Margins.Left = 75;
                reportDoc.DefaultPageSettings.Margins.Right = 50;

                // TextStyle members are shared static styles, so these fonts, brushes and sizes
                // apply to every part added afterwards and stay set after this call returns.
                TextStyle.PageHeader.FontFamily = new FontFamily("Times New Roman");
                TextStyle.PageHeader.Brush = Brushes.Black;
                TextStyle.PageHeader.Size = 13f;

                TextStyle.PageFooter.FontFamily = new FontFamily("Times New Roman");
                TextStyle.PageFooter.Brush = Brushes.Black;
                TextStyle.PageFooter.Size = 11f;

                TextStyle.Heading1.FontFamily = new FontFamily("Times New Roman");
                TextStyle.Heading1.Brush = Brushes.Black;
                TextStyle.Heading1.Bold = true;
                TextStyle.Heading1.Size = 13f;

                TextStyle.Normal.FontFamily = new FontFamily("Times New Roman");
                TextStyle.Normal.Brush = Brushes.Black;
                TextStyle.Normal.Size = 10f;

                // The builder must exist before the header, the footer and all Add helpers, which
                // write through this field.
                builder = new ReportBuilder(reportDoc);
                // Opens the linear layout that FinishLinearLayout closes after all content is
                // added.
                builder.StartLinearLayout(Direction.Across);

                // Header image from resources, aligned left and top, stretched to full width but
                // capped at a height of 96.
                SectionImage img = new SectionImage(Resources.ReportHeader);
                img.HorizontalAlignment = HorizontalAlignment.Left;
                img.VerticalAlignment = VerticalAlignment.Top;
                img.UseFullHeight = false;
                img.UseFullWidth = true;
                img.MaxHeight = 96;
                builder.PageHeader.AddSection(img);

                // The page header style is made bold just before the title is added; the line
                // break in front of the title puts it on its own line.
                TextStyle.PageHeader.Bold = true;
                TextStyle.PageHeader.SizeDelta = 4f;
                builder.AddPageHeader(string.Format(CultureInfo.InvariantCulture, "{0} {1}", Environment.NewLine, title), HorizontalAlignment.Left);
                builder.AddPageFooterLine();
                // Page counting is switched on before the footer whose page text carries the "%p"
                // and "%tp" tokens; the footer also shows the application name and today's long
                // date.
                reportDocument.CountPages = true;
                builder.AddPageFooter(Lanrovel.Motion.Common.Environment.ApplicationName, System.DateTime.Now.ToLongDateString(), string.Format(CultureInfo.InvariantCulture, Strings.Page, "%p", "%tp"));

                // Content order is measuring systems and file names, then graphs, then curve and
                // tappet tables; AddData ends with a page break, so the graphs start on a fresh
                // page.
                AddData();
                AddGraphs();
                AddTableViews();
                builder.FinishLinearLayout();
            }
            finally
            {
                // Restores the cursor saved on entry.
                Cursor.Current = oldCursor;
            }
        }

        /// <summary>
        /// Adds the table views
        /// </summary>
        private void AddTableViews()
        {
            // The whole curve section, heading included, is skipped when there are no curves.
            if (this.printData.CurveDataCollection.Count > 0)
            {
                builder.AddText(string.Format(CultureInfo.InvariantCulture, format, Strings.Curves), TextStyle.Heading1);
                builder.AddText(Environment.NewLine);

                // Each AddCurveTableView call consumes up to MAX_CURVES curves starting at
                // curveIndex; for 7 curves it runs three times (curves 0-2, 3-5 and 6), with a
                // page break between tables but none after the last.
                int curversLeft = this.printData.CurveDataCollection.Count;
                while (curversLeft > 0)
                {
                    this.AddCurveTableView(this.printData.CurveDataCollection);
                    curversLeft -= CamReportMaker.MAX_CURVES;
                    if (curversLeft > 0)
                    {
                        builder.AddPageBreak();
                    }
                }

                // Reset so that a later MakeDocument on this instance starts again at the first
                // curve, with segment numbering from 1.
                curveIndex = 0;
                segmentIndex = 0;
                builder.AddText(Environment.NewLine);
            }

            // The tappet table starts on a new page under its own heading, and only when tappets
            // exist.
            if (this.printData.TappetDataCollection.Count > 0)
            {
                builder.AddPageBreak();
                builder.AddText(string.Format(CultureInfo.InvariantCulture, format, Strings.Tappets), TextStyle.Heading1);
                builder.AddText(Environment.NewLine);
                this.AddTappetTableView(this.printData.TappetDataCollection);
            }
        }

        /// <summary>
        /// Adds the curve table view
        /// </summary>
        /// <param name="dataCollection">List of type object representing list of curves</param>
        private void AddCurveTableView<T>(ReadOnlyCollection<T> dataCollection)
        {
            // Columns come from the runtime type of the first element rather than from T, so
            // properties of the concrete curve class are found; an empty collection falls back to
            // T.
            Type dataType = typeof(T);
            if (dataCollection.Count > 0)
            {
                dataType = dataCollection[0].GetType();
            }

            // Each public property of that type becomes one row, so the table is turned sideways,
            // with each curve as a column.
            List<PropertyInfo> columnData = dataType.GetProperties().ToList();

            DataTable dataTable = new DataTable();
            dataTable.Locale = CultureInfo.InvariantCulture;

            foreach (PropertyInfo property in columnData)
            {
                // One row per property; it is added at the end even when no cell in it was set.
                DataRow row = dataTable.NewRow();
                // Makes sure the label cell of this row is written once, by the first curve only.
                bool unitValueSet = false;
                // Position of the curve inside this table, from 0 to MAX_CURVES-1; values go to
                // columnNames[curveNum + 1] because column 0 holds the labels.
                int curveNum = 0;
                // Starts at the first curve of this table and stops after MAX_CURVES curves or at
                // the end of the collection.
                for (int dataIndex = curveIndex; dataIndex < dataCollection.Count; dataIndex++)
                {
                    if (curveNum >= CamReportMaker.MAX_CURVES)
                    {
                        break;
                    }

                    Type attributeNativeType = property.PropertyType.UnderlyingSystemType;
                    string headerText = string.Empty;
                    StringBuilder columnHeader = new StringBuilder();

                    // Only properties that carry CurveDataAttribute produce cells; the attribute's
                    // HeaderText names the row or column.
                    object[] attributes = property.GetCustomAttributes(typeof(CurveDataAttribute), false);
                    if (attributes.Length > 0)
                    {
                        CurveDataAttribute curveDataAttribute = attributes[0] as CurveDataAttribute;
                        if (curveDataAttribute != null)
                        {
                            headerText = curveDataAttribute.HeaderText;
                        }

                        // A string property becomes column headers instead of a row: the first
                        // curve also adds a column named after the header text, then each curve
                        // adds a column named "segment.value", so values A, B and C give the
                        // columns header, "1.A", "2.B" and "3.C".
                        if (attributeNativeType == typeof(string))
                        {
                            // The header column is created and recorded in columnNames once per
                            // table, which keeps it first in the list.
                            if (!dataTable.Columns.Contains(headerText))
                            {
                                this.columnNames.Add(headerText);
                                dataTable.Columns.Add(headerText, typeof(string));
                            }

                            // The property is looked up by name on each element's own type, and
                            // its value is turned into text with ToString.
                            headerText = dataCollection[dataIndex].GetType().GetProperty(property.Name).GetValue(dataCollection[dataIndex], null).ToString();
                            columnHeader.AppendFormat("{0}.{1}", Convert.ToString(++segmentIndex, CultureInfo.CurrentCulture), headerText);
                            dataTable.Columns.Add(columnHeader.ToString(), typeof(string));
                            this.columnNames.Add(columnHeader.ToString());
                        }
                        else if (attributeNativeType == typeof(Number))
                        {
                            // Each numeric property fills one row: the first curve writes the
                            // label into the first column, and every curve writes its value into
                            // its own column.
                            if (!unitValueSet)
                            {
                                // The current row count decides whether a section label goes in
                                // first; at counts 1, 7 and 13, a row holding only Left, Right or
                                // Characteristics is added and a fresh row started, so the data
                                // row lands one row lower.
                                int rowIndex = dataTable.Rows.Count;
                                switch (rowIndex)
                                {
                                    case LEFT_VALUES_HEADER_INDEX:
                                        row[this.columnNames[curveNum]] = Resources.Left;
                                        dataTable.Rows.Add(row);
                                        row = dataTable.NewRow();
                                        break;

                                    case RIGHT_VALUES_HEADER_INDEX:
                                        row[this.columnNames[curveNum]] = Resources.Right;
                                        dataTable.Rows.Add(row);
                                        row = dataTable.NewRow();
                                        break;

                                    case CHARACTERISTICS_HEADER_INDEX:
                                        row[this.columnNames[curveNum]] = Resources.Characteristics;
                                        dataTable.Rows.Add(row);
                                        row = dataTable.NewRow();
                                        break;
                                }

                                // The label is the header text followed by the unit in brackets,
                                // with spaces removed from the unit; a header "Velocity" with the
                                // unit "mm / s" would read "Velocity (mm/s)".
                                row[this.columnNames[curveNum]] = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", headerText, this.GetScaleUnitText(headerText).Replace(" ", string.Empty));
                                unitValueSet = true;
                            }

                            Number value = dataCollection[dataIndex].GetType().GetProperty(property.Name).GetValue(dataCollection[dataIndex], null) as Number;
                            // The value is written in the current culture followed by TabSpace, or
                            // as "-" when the property value is null or not a Number.
                            row[this.columnNames[curveNum + 1]] = value != null ? value.ToString(CultureInfo.CurrentCulture) + CamReportMaker.TabSpace : "-";
                        }

                        // Only attributed properties count toward the MAX_CURVES limit.
                        curveNum++;
                    }
                }

                dataTable.Rows.Add(row);
            }

            // Table name and pens: thin inner lines and a normal-weight outer border.
            dataTable.TableName = Strings.Curves;
            this.builder.DefaultTablePen = this.reportDoc.ThinPen;
            SectionTable table = this.builder.AddTable(new DataView(dataTable), true);
            this.builder.Table.OuterPens = this.reportDoc.NormalPen;

            TextStyle.TableHeader.Brush = Brushes.Black;
            TextStyle.TableHeader.Bold = true;
            TextStyle.TableHeader.BackgroundBrush = Brushes.Gray;
            TextStyle.TableRow.BackgroundBrush = Brushes.Linen;
            TextStyle.TableRow.BackgroundBrush = Brushes.White;

            // The percentage width is zeroed and full width requested, while the height is left to
            // the content.
            table.PercentWidth = 0;
            table.UseFullWidth = true;
            table.UseFullHeight = false;

            // Every column gets the same width, the normal text size times NUM_OF_DECIMAL_PLACES
            // (150 with the 10 point normal size).
            float size = TextStyle.Normal.Size * CamReportMaker.NUM_OF_DECIMAL_PLACES;
            foreach (string columnHeader in this.columnNames)
            {
                string value = columnHeader;
                // A column keyed "Motion Law" keeps that key but shows the CurveTypeHeader
                // resource as its caption; every other column shows its own name.
                if (columnHeader.Equals("Motion Law"))
                {
                    value = Resources.CurveTypeHeader;
                }
                
                this.builder.AddColumn(columnHeader, value, size, true, true);
            }

            // Clearing the shared column list and advancing curveIndex by MAX_CURVES prepares the
            // next table; AddTableViews relies on this to move through the collection.
            this.columnNames.Clear();
            curveIndex += CamReportMaker.MAX_CURVES;
        }

        /// <summary>
        /// Gets the scale unit text.
        /// </summary>
        /// <param name="headerText">The header text.</param>
        /// <returns>The scale unit text</returns>
        private string GetScaleUnitText(string headerText)
        {
            string scaleUnit = string.Empty;
            // Velocity, acceleration and jerk headers, including their max and min forms, map to
            // the matching unit of the print data, and XScale maps to the X measuring system unit;
            // any other header falls back to the Y measuring system unit.
            if (headerText.Equals(Resources.Velocity) || headerText.Equals(Resources.MaxVelocity) || headerText.Equals(Resources.MinVelocity))
            {
                scaleUnit = string.Format(CultureInfo.CurrentCulture, this.printData.VelocityUnit);
            }
            else if (headerText.Equals(Resources.Acceleration) || headerText.Equals(Resources.MaxAcceleration) || headerText.Equals(Resources.MinAcceleration))
            {
                scaleUnit = string.Format(CultureInfo.CurrentCulture, this.printData.AccelerationUnit);
            }
            else if (headerText.Equals(Resources.Jerk) || headerText.Equals(Resources.MaxJerk) || headerText.Equals(Resources.MinJerk))
            {
                scaleUnit = string.Format(CultureInfo.CurrentCulture, this.printData.JerkUnit);
            }
            else if (headerText.Equals(Resources.XScale))
            {
                scaleUnit = string.Format(CultureInfo.CurrentCulture, this.printData.XMeasuringSystem.Unit);
            }
            else
            {
                scaleUnit = string.Format(CultureInfo.CurrentCulture, this.printData.YMeasuringSystem.Unit);
            }

            return scaleUnit;
        }

        /// <summary>
        /// Adds the tappet table view
        /// </summary>
        /// <param name="dataCollection">List of tappets</param>
        private void AddTappetTableView<T>(ReadOnlyCollection<T> dataCollection)
        {
            // As for curves, the columns come from the runtime type of the first element.
            Type dataType = typeof(T);
            if (dataCollection.Count > 0)
            {
                var item = dataCollection[0];
                dataType = item.GetType();
            }

            List<PropertyInfo> columnData = dataType.GetProperties().ToList();

            DataTable dataTable = new DataTable();
            dataTable.Locale = CultureInfo.InvariantCulture;
            // Only attributed properties get a column, keyed by property name; a property whose
            // type is or derives from WorkingDirection gets an Image column so the direction can
            // be shown as a picture, and all others get a string column.
            foreach (PropertyInfo property in columnData)
            {
                IEnumerable<CurveDataAttribute> attributes = property.GetCustomAttributes(typeof(CurveDataAttribute), false).OfType<CurveDataAttribute>();
                if (attributes.Any())
                {
                    var columnType = typeof(WorkingDirection).IsAssignableFrom(property.PropertyType.UnderlyingSystemType) ? typeof(Image) : typeof(string);
                    dataTable.Columns.Add(property.Name, columnType);
                }
            }

            foreach (var item in dataCollection)
            {
                // The scale type is read from the first property of type MeasureSystemType on the
                // item; without such a property the track is treated as degree based.
                PropertyInfo scaleType = dataType.GetProperties().FirstOrDefault(t => t.PropertyType == typeof(METScaleType));
                METScaleType scaleTypeValue = scaleType != null ? (METScaleType)scaleType.GetValue(item, null) : METScaleType.Degree;
                DataRow row = dataTable.NewRow();
                foreach (PropertyInfo property in columnData)
                {
                    if (property.GetCustomAttributes(typeof(CurveDataAttribute), false).OfType<CurveDataAttribute>().Any())
                    {
                        var attributeNativeType = property.PropertyType.UnderlyingSystemType;
                        if (attributeNativeType == typeof(Number))
                        {
                            var value = item.GetType().GetProperty(property.Name).GetValue(item, null) as Number;
                            // Numbers are written in the current culture plus TabSpace; on a
                            // time-based track, properties whose name contains "Length" also get "
                            // (ms) ". Null or non-Number values are written as "-".
                            row[property.Name] = value != null ? scaleTypeValue == METScaleType.Time && property.Name.Contains("Length") ? value.ToString(CultureInfo.CurrentCulture) + " (ms) " + CamReportMaker.TabSpace : value.ToString(CultureInfo.CurrentCulture) + CamReportMaker.TabSpace : "-";
                        }
                        else if (attributeNativeType == typeof(string))
                        {
                            string value = item.GetType().GetProperty(property.Name).GetValue(item, null).ToString();
                            // A text cell reads "value (X unit)", or "value (time-based text) (X
                            // unit)" on a time-based track.
                            string rowValue = scaleTypeValue == METScaleType.Time ? string.Format(CultureInfo.CurrentCulture, "{0} ({1}) ({2})", value, Resources.TimeBasedTrack, this.printData.XMeasuringSystem.Unit) : string.Format(CultureInfo.CurrentCulture, "{0} ({1})", value, this.printData.XMeasuringSystem.Unit);
                            // The text is written only if no earlier row already holds the same
                            // text in this column, so a repeated value appears on its first row
                            // only and the later rows stay empty.
                            if (!dataTable.AsEnumerable().Any(rowVal => rowValue == rowVal.Field<string>(property.Name)))
                            {
                                row[property.Name] = rowValue;
                            }
                        }
                        else
                        {
                            string value = item.GetType().GetProperty(property.Name).GetValue(item, null).ToString();
                            // An image is placed only when the row's first column already holds
                            // text at this point; a row whose first cell stayed empty gets no
                            // image.
                            if (!string.IsNullOrEmpty(row[0].ToString()))
                            {
                                Image image = null;
                                // The working-direction text selects one of three resource images,
                                // each tagged with its localized description; any other text
                                // leaves the cell empty.
                                if (value.Equals("Both"))
                                {
                                    image = Resources.Both;
                                    if (image != null)
                                    {
                                        image.Tag = Resources.WorkDirectionBoth;
                                        row[property.Name] = image;
                                    }
                                }
                                else if (value.Equals("Positive"))
                                {
                                    image = Resources.Positive;
                                    if (image != null)
                                    {
                                        image.Tag = Resources.WorkDirectionPositive;
                                        row[property.Name] = image;
                                    }
                                }
                                else if (value.Equals("Negative"))
                                {
                                    image = Resources.Negative;
                                    if (image != null)
                                    {
                                        image.Tag = Resources.WorkDirectionNegative;
                                        row[property.Name] = image;
                                    }
                                }
                            }
                        }
                    }
                }

                // Each item adds one row, even when some of its cells stayed empty.
                dataTable.Rows.Add(row);
            }

            dataTable.TableName = Strings.Tappets;
            this.builder.DefaultTablePen = this.reportDoc.ThinPen;
            SectionTable table = this.builder.AddTable(new DataView(dataTable), true);
            this.builder.Table.OuterPens = this.reportDoc.NormalPen;

            TextStyle.TableHeader.Brush = Brushes.Black;
            TextStyle.TableHeader.Bold = true;
            TextStyle.TableHeader.BackgroundBrush = Brushes.Gray;
            TextStyle.TableRow.BackgroundBrush = Brushes.Linen;
            TextStyle.TableRow.BackgroundBrush = Brushes.White;

            table.PercentWidth = 0;
            table.UseFullWidth = true;
            table.UseFullHeight = false;

            float size = TextStyle.Normal.Size * NUM_OF_DECIMAL_PLACES;
            // Column captions come from the attribute header text, with Track, Working Direction,
            // Left, Right and Length replaced by their resource texts; columns are keyed by
            // property name to match the data table.
            foreach (PropertyInfo property in columnData.AsEnumerable())
            {
                string headerText = string.Empty;
                object[] attributes = property.GetCustomAttributes(typeof(CurveDataAttribute), false);
                if (attributes.Length > 0)
                {
                    CurveDataAttribute curveDataAttribute = attributes[0] as CurveDataAttribute;
                    if (curveDataAttribute != null)
                    {
                        headerText = curveDataAttribute.HeaderText;
                        if (headerText.Equals("Track"))
                        {
                            headerText = Resources.TrackNo;
                        }
                        else if (headerText.Equals("Working Direction"))
                        {
                            headerText = Resources.WorkDirection;
                        }
                        else if (headerText.Equals("Left"))
                        {
                            headerText = Resources.Left;
                        }
                        else if (headerText.Equals("Right"))
                        {
                            headerText = Resources.Right;
                        }
                        else if (headerText.Equals("Length"))
                        {
                            headerText = Resources.Length;
                        }

                        this.builder.AddColumn(property.Name, headerText, size, true, true);
                        // Turns on the builder's image-column support whenever at least one column
                        // is added.
                        this.builder.UseImageColumn = true;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the graphs.
        /// </summary>
        private void AddGraphs()
        {
            // The layout depends on the number of bitmaps. One bitmap gives a single tappet graph.
            // Four give the parent graph, a page break, then velocity, acceleration and jerk from
            // indexes 1 to 3. With five, index 1 holds the tappet graph, so velocity, acceleration
            // and jerk come from indexes 2 to 4 and the tappet graph is printed last. Any other
            // count adds no graph.
            if (this.printData.GraphBitmaps.Count == 1)
            {
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.Tappets), this.printData.GraphBitmaps[0], true);
            }

            if (this.printData.GraphBitmaps.Count == 4)
            {
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.ParentGraph), this.printData.GraphBitmaps[0], true);
                builder.AddPageBreak();
                // Velocity is the only graph added with isLastSection false, so its image does not
                // use the full height.
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.Velocity), this.printData.GraphBitmaps[1], false);
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.Acceleration), this.printData.GraphBitmaps[2], true);
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.Jerk), this.printData.GraphBitmaps[3], true);
            }

            if (this.printData.GraphBitmaps.Count == 5)
            {
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.ParentGraph), this.printData.GraphBitmaps[0], true);
                builder.AddPageBreak();
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.Velocity), this.printData.GraphBitmaps[2], false);
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.Acceleration), this.printData.GraphBitmaps[3], true);
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.Jerk), this.printData.GraphBitmaps[4], true);
                this.AddGraph(string.Format(CultureInfo.InvariantCulture, format, Strings.Tappets), this.printData.GraphBitmaps[1], true);
            }
        }

        /// <summary>
        /// Adds the graphs.
        /// </summary>
        /// <param name="heading">Caption for the graph</param>
        /// <param name="graph">Graph image</param>
        /// <param name="isLastSection">Indicates whether the current section is the last section or not</param>
        private void AddGraph(string heading, byte[] graph, bool isLastSection)
        {
            // Adds a heading and a line break, then the image decoded from bytes by
            // CaptureControl.ToImage, kept at its aspect ratio and stretched to full width;
            // isLastSection sets UseFullHeight.
            this.builder.AddText(heading, TextStyle.Heading1);
            this.builder.AddText(Environment.NewLine);

            SectionImage image = new SectionImage(CaptureControl.ToImage(graph)) { PreserveAspectRatio = true };
            image.UseFullWidth = true;
            image.UseFullHeight = isLastSection;
            this.builder.AddSection(image);
        }

        /// <summary>
        /// Prints the measurement system and track file data
        /// </summary>
        private void AddData()
        {
            // The X measuring system is always printed with its reference velocity; the Y system
            // is printed only when present, and without it.
            this.builder.AddText(string.Format(CultureInfo.InvariantCulture, format, Strings.MeasuringSystems), TextStyle.Heading1);
            this.builder.AddText(Environment.NewLine);

            //// Print x measurement system
            this.builder.AddText(string.Format(CultureInfo.InvariantCulture, format, Strings.XMeasuringSystem), TextStyle.Heading1);
            this.builder.AddText(Environment.NewLine);
            this.AddMeasurementSystemData(this.printData.XMeasuringSystem, false);

            //// Print Y Measurement System
            if (this.printData.YMeasuringSystem != null)
            {
                this.builder.AddText(string.Format(CultureInfo.InvariantCulture, format, Strings.YMeasuringSystem), TextStyle.Heading1);
                this.builder.AddText(Environment.NewLine);
                this.AddMeasurementSystemData(this.printData.YMeasuringSystem, true);
            }

            //// Add Cam Track File name
            if (!string.IsNullOrEmpty(this.printData.CamTrackFileName))
            {
                // File names get the extension .lcp for the cam track and .lct for each tappet
                // track; each tappet name is added as separate text, with no line break between
                // them.
                this.builder.AddText(string.Format(CultureInfo.InvariantCulture, format, Strings.CamTrackFile), TextStyle.Heading1);
                this.builder.AddText(Environment.NewLine);
                this.builder.AddText(this.printData.CamTrackFileName + ".lcp");
                this.builder.AddText(Environment.NewLine);
            }

            //// Add Tappet Track File name
            if (this.printData.TappetTrackFileNames != null && this.printData.TappetTrackFileNames.Any())
            {
                this.builder.AddText(string.Format(CultureInfo.InvariantCulture, format, Strings.TappetTrackFile), TextStyle.Heading1);
                this.builder.AddText(Environment.NewLine);
                foreach (string tappetTrackFileName in this.printData.TappetTrackFileNames)
                {
                    this.builder.AddText(tappetTrackFileName + ".lct");
                }
            }

            // Page break so that the graphs that follow start on a new page.
            this.builder.AddPageBreak();
        }

        /// <summary>
        /// Prints the measurement system data
        /// </summary>
        /// <param name="measureSystemAdapter">Instance of MeasuringSystemAdapter</param>
        /// <param name="hideRefVelocity">Hides the ref velocity if set true</param>
        private void AddMeasurementSystemData(IMeasuringSystemAdapter measureSystemAdapter, bool hideRefVelocity)
        {
            // A null unit is treated as empty.
            string unit = measureSystemAdapter.Unit ?? string.Empty;
            DataTable msDataTable = new DataTable();
            msDataTable.Locale = CultureInfo.InvariantCulture;
            msDataTable.Columns.Add("ColumnTypeHead", typeof(string));
            msDataTable.Columns.Add("ColumnTypeValue", typeof(string));
            // A degree sign attaches directly to the number, while other units follow a space: 360
            // with "°" prints "360°", and 100 with "mm" prints "100 mm".
            string measureUnitValue = unit == "°" ? unit : " " + unit;
            msDataTable.Rows.Add(string.Format(CultureInfo.InvariantCulture, format, Strings.RangeMin), measureSystemAdapter.RangeMin + measureUnitValue);
            msDataTable.Rows.Add(string.Format(CultureInfo.InvariantCulture, format, Strings.RangeMax), measureSystemAdapter.RangeMax + measureUnitValue);
            if (!hideRefVelocity)
            {
                // The reference velocity always puts a space before the unit and appends "/s", for
                // example "100 mm/s".
                msDataTable.Rows.Add(string.Format(CultureInfo.InvariantCulture, format, Strings.ReferenceVelocity), measureSystemAdapter.ReferenceVelocity + " " + unit + "/s");
            }

            // A two-column table with no borders and no header row: a label column and a value
            // column, each of width 2.5.
            this.builder.DefaultTablePen = null;
            this.builder.AddTable(new DataView(msDataTable), false);
            this.builder.Table.InnerPenHeaderBottom = null;
            this.builder.Table.InnerPenRow = null;
            this.builder.Table.OuterPens = null;
            this.builder.Table.SuppressHeaderRow = true;
            this.builder.Table.UseFullWidth = true;
            this.builder.AddColumn(msDataTable.Columns[0].ColumnName, string.Empty, 2.5f);
            this.builder.AddColumn(msDataTable.Columns[1].ColumnName, string.Empty, 2.5f);
            this.builder.AddText(Environment.NewLine);
            msDataTable.Dispose();
        }
        #endregion
    }

    #endregion
}
