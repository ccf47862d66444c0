using Lanrovel.Gui.CustomPrintDialog;

namespace Lanrovel.Engineering.Trend.Implementations.Adapters
{
  using System.Drawing.Printing;

  internal class DataLoggerReportDocumentEx:Lanrovel.Gui.CustomPrintDialog.ReportDocument
  {
    /// <summary>
    /// The base prints the page first; the orientation change is applied afterwards and only when
    /// currentPage is one below TotalPages, so only the last page is switched to landscape.
    /// </summary>
    protected override void OnPrintPage(PrintPageEventArgs e)
    {
      base.OnPrintPage(e);
      if(currentPage+1==TotalPages)
      {
        e.PageSettings.Landscape=true;
      }
    }
  }
}
