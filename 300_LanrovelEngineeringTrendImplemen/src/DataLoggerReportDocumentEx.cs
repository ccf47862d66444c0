using Lanrovel.Gui.CustomPrintDialog;

namespace Lanrovel.Engineering.Trend.Implementations.Adapters
{
  using System.Drawing.Printing;

  internal class DataLoggerReportDocumentEx:Lanrovel.Gui.CustomPrintDialog.ReportDocument
  {
    protected override void OnPrintPage(PrintPageEventArgs e)
    {
      base.OnPrintPage(e);
    }

    /// <summary>
    /// The orientation change is applied to the settings of the page about to be printed and only when
    /// currentPage is one below TotalPages, so only the last page is switched to landscape.
    /// </summary>
    protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
    {
      base.OnQueryPageSettings(e);
      if(currentPage+1==TotalPages)
      {
        e.PageSettings.Landscape=true;
      }
    }
  }
}
