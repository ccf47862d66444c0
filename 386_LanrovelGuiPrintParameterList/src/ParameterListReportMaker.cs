/*
 * Builds a printable parameter-list report with one section for each device in the static
 * PrintDialogProperties.DeviceData list. MakeDocument raises the starting event, sets the page
 * layout and text styles, and adds the header and footer. It then hands each device to
 * AddDeviceInfo and AddParameterList, which append to the shared builder field. The reportDoc and
 * builder fields are set by MakeDocument, so the private helpers only work inside that call. Any
 * exception while building is traced and swallowed; the cursor is restored and the finished event
 * is raised either way.
 */
using System;

using Lanrovel.Engineering;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.CustomPrintDialog;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;

using System.Globalization;
using System.Drawing;

namespace Lanrovel.Gui.PrintParameterList
{
  internal class ParameterListReportMaker : IReportMaker
  {

    /// <summary>
    /// Document given to MakeDocument; AddParameterList reads its pens, so it must be assigned
    /// before the helpers run.
    /// </summary>
    private ReportDocument reportDoc;
    /// <summary>
    /// Created anew in each MakeDocument call; the helpers append sections to it in the order they
    /// are called.
    /// </summary>
    private ReportBuilder builder;
    private ITracing tracing;

    /// <summary>
    /// Constructs ReportMaker
    /// </summary>
    public ParameterListReportMaker()
    {
      // Assign & get properties
      tracing = SystemManager.GetTracing(this);
    }

    #region IReportMaker Members

    /// <summary>
    /// event handler for start making document
    /// </summary>
    public event EventHandler StartingMakeDocument;

    /// <summary>
    /// event handler for end making document
    /// </summary>
    public event EventHandler FinishedMakeDocument;

    /// <summary>
    /// Construct report document.
    /// </summary>
    /// <param name="reportDocument">Report document to implementation.</param>
    public void MakeDocument(ReportDocument reportDocument)
    {
      // Raising an event with no subscribers would throw, hence the null check.
      if (StartingMakeDocument != null)
      {
        StartingMakeDocument(this, new EventArgs());
      }
      // Saved so the finally block can put back the caller's cursor even when building fails.
      Cursor currentCursor = Cursor.Current;
      reportDoc = reportDocument;
      Cursor.Current = Cursors.WaitCursor;

      // Failures are only traced, so the caller may receive a partly built document and the
      // finished event still fires.
      try
      {
        // Set the portrait orientation of the current report document.
        reportDoc.SetPageOrientation(0, PageOrientation.Portrait);
        reportDoc.DefaultPageSettings.Margins.Top = 50;
        reportDoc.DefaultPageSettings.Margins.Bottom = 50;
        reportDoc.DefaultPageSettings.Margins.Left = 75;
        reportDoc.DefaultPageSettings.Margins.Right = 75;

        // Styles are adjusted through TextStyle's static members before the builder is created.
        TextStyle.Heading1.FontFamily = new FontFamily("Tahoma");
        TextStyle.Heading1.Brush = Brushes.DarkBlue;
        TextStyle.Heading1.SizeDelta = 5;
        TextStyle.Normal.Size = 8;
        builder = new ReportBuilder(reportDoc);
        // This vertical layout must stay open until FinishLinearLayout below; everything added in
        // between stacks top to bottom.
        builder.StartLinearLayout(Direction.Vertical);

        ReportPage.AddPageHeader(Resources.ParameterList,
          builder,
          PrintDialogProperties.Line1Text,
          PrintDialogProperties.Line2Text,
          PrintDialogProperties.Line3Text);
        
        builder.AddPageFooterLine();
        // The literal "%p" is placed into the page-number text, so the footer carries that token
        // rather than a number computed here.
        builder.AddPageFooter(Resources.ParameterList,
                              DateTime.Now.ToLongDateString(),
                              string.Format(CultureInfo.InvariantCulture, Resources.PageNumber, "%p"));
        AddDeviceData();
        builder.FinishLinearLayout();
      }
      catch (Exception exc)
      {
        tracing.Exception(exc);
      }
      finally
      {
        Cursor.Current = currentCursor;
      }
      if (FinishedMakeDocument != null)
      {
        FinishedMakeDocument(this, new EventArgs());
      }
    }

    /// <summary>
    /// Adds the device data.
    /// </summary>
    private void AddDeviceData()
    {
      // An empty list adds no device sections; a null list throws here and is caught by
      // MakeDocument.
      for (int i = 0; i < PrintDialogProperties.DeviceData.Count; i++)
      {
        DeviceData deviceData = PrintDialogProperties.DeviceData[i];
        AddDeviceInfo(deviceData);
        AddParameterList(deviceData);
        // Breaks go only between devices: with three devices, breaks follow the first and second,
        // and none follows the last.
        if (i != PrintDialogProperties.DeviceData.Count - 1)
        {
          builder.AddPageBreak();
        }
      }
    }

    /// <summary>
    /// Adds the device info.
    /// </summary>
    /// <param name="devData">The current device data.</param>
    private void AddDeviceInfo(DeviceData devData)
    {
      // Appends a colon to each label, e.g. a Type label of "Type" becomes "Type:".
      string deviceInfoTableHead = "{0}:";
      DataTable deviceInfoTable = new DataTable("DeviceInfo");
      deviceInfoTable.Locale = CultureInfo.InvariantCulture;
      deviceInfoTable.Columns.Add("ColumnTypeVerHead", typeof(string));
      deviceInfoTable.Columns.Add("ColumnTypeVerValue", typeof(string));
      deviceInfoTable.Columns.Add("ColumnNameAddHead", typeof(string));
      deviceInfoTable.Columns.Add("ColumnNameAddValue", typeof(string));

      // Two rows hold two label/value pairs each: Type and Name first, then Version and
      // AddressPath.
      deviceInfoTable.Rows.Add(new object[]
        {
          string.Format(CultureInfo.InvariantCulture, deviceInfoTableHead, Resources.Type),
          devData.Type,
          string.Format(CultureInfo.InvariantCulture, deviceInfoTableHead, Resources.Name),
          devData.Name
        });
      deviceInfoTable.Rows.Add(new object[]
        {
          string.Format(CultureInfo.InvariantCulture, deviceInfoTableHead, Resources.Version),
          devData.Version,
          string.Format(CultureInfo.InvariantCulture, deviceInfoTableHead, Resources.AddressPath),
          devData.AddressPath
        });

      // Pens are cleared before and after AddTable and the header row is suppressed, so the info
      // prints as a borderless label/value grid.
      builder.DefaultTablePen = null;
      builder.AddTable(new DataView(deviceInfoTable), false);
      builder.Table.InnerPenHeaderBottom = null;
      builder.Table.InnerPenRow = null;
      builder.Table.OuterPens = null;
      builder.Table.SuppressHeaderRow = true;

      // Widths 0.5, 2, 1 and 2 give the value columns more room than the label columns.
      ReportDataColumn column0 = builder.AddColumn(deviceInfoTable.Columns[0].ColumnName, string.Empty, 0.5f);
      builder.AddColumn(deviceInfoTable.Columns[1].ColumnName, string.Empty, 2f);
      ReportDataColumn column2 = builder.AddColumn(deviceInfoTable.Columns[2].ColumnName, string.Empty, 1.0f);
      builder.AddColumn(deviceInfoTable.Columns[3].ColumnName, string.Empty, 2.0f);
      // Both detail and alternating styles are set so every label cell is bold whichever row style
      // applies.
      column0.DetailRowTextStyle = column2.DetailRowTextStyle = TextStyle.BoldStyle;
      column0.AlternatingRowTextStyle = column2.AlternatingRowTextStyle = TextStyle.BoldStyle;
      // Blank line separating the info block from the parameter table.
      builder.AddText(Environment.NewLine);
    }

    /// <summary>
    /// Adds the parameter list.
    /// </summary>
    ///  <param name="devData">The current device data.</param>
    private void AddParameterList(DeviceData devData)
    {
      // Restores a table pen, because AddDeviceInfo left the default pen null.
      builder.DefaultTablePen = reportDoc.ThinPen;

      // Clearing the filter on the caller's view makes every row print.
      devData.ParameterList.RowFilter = null;
      SectionTable table = builder.AddTable(devData.ParameterList, true);
      builder.Table.OuterPens = reportDoc.NormalPen;
      TextStyle.TableHeader.Brush = Brushes.Black;
      TextStyle.TableHeader.Bold = true;
      TextStyle.TableHeader.BackgroundBrush = Brushes.Gray;
      TextStyle.TableRow.BackgroundBrush = Brushes.Linen;
      TextStyle.TableRow.BackgroundBrush = Brushes.White;
      table.PercentWidth = 100;

      // The first column's name picks the headings. "Address" gives Address and DisplayCode at
      // 0.75 each; "Index" or anything else gives Index or Code at 1.0 plus SubCode at 0.5. Either
      // way the two columns total 1.5, and the first heading adds the address path on a second
      // line.
      if (devData.ParameterList.Table.Columns[0].ColumnName == "Address")
      {
        builder.AddColumn(devData.ParameterList.Table.Columns[0].ColumnName, string.Format(CultureInfo.InvariantCulture, "{0}{1}({2}: {3})", Resources.Address, Environment.NewLine, Resources.AddressPath, devData.AddressPath), 0.75f, false, false);
        builder.AddColumn(devData.ParameterList.Table.Columns[1].ColumnName, Resources.DisplayCode, 0.75f, false, false);
      }
      else if (devData.ParameterList.Table.Columns[0].ColumnName == "Index")
      {
        builder.AddColumn(devData.ParameterList.Table.Columns[0].ColumnName, string.Format(CultureInfo.InvariantCulture, "{0}{1}({2}: {3})", Resources.Index, Environment.NewLine, Resources.AddressPath, devData.AddressPath), 1.00f, false, false);
        builder.AddColumn(devData.ParameterList.Table.Columns[1].ColumnName, Resources.SubCode,   0.50f, false, false);
      }
      else
      {
        builder.AddColumn(devData.ParameterList.Table.Columns[0].ColumnName, string.Format(CultureInfo.InvariantCulture, "{0}{1}({2}: {3})", Resources.Code, Environment.NewLine, Resources.AddressPath, devData.AddressPath), 1.00f, false, false);
        builder.AddColumn(devData.ParameterList.Table.Columns[1].ColumnName, Resources.SubCode,   0.50f, false, false);
      }
      // Columns 2 to 4 are always name, value and unit, so the view needs at least five columns;
      // fewer throws, and MakeDocument catches it.
      builder.AddColumn(devData.ParameterList.Table.Columns[2].ColumnName, Resources.Name,    2.50f, false, false);
      builder.AddColumn(devData.ParameterList.Table.Columns[3].ColumnName, Resources.Value,   1.75f, false, false);
      builder.AddColumn(devData.ParameterList.Table.Columns[4].ColumnName, Resources.Unit,    0.75f, false, false);
    }

    #endregion
  }
}
