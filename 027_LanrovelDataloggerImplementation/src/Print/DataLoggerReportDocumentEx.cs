/*
 * Extends the report document so that the page where currentPage + 1 equals TotalPages prints in
 * landscape, while other pages keep the base settings.
 */
namespace Lanrovel.Datalogger.Implementations.Adapters.Print
{
    using System.Drawing.Printing;
    using Gui.CustomPrintDialog;

   internal class DataLoggerReportDocumentEx : ReportDocument
    {
        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            // The orientation is adjusted in OnQueryPageSettings, before the page is rendered.
            base.OnPrintPage(e);
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            // The base settings are applied first, so the landscape choice below overrides them.
            base.OnQueryPageSettings(e);

            if (currentPage + 1 == TotalPages)
            {
                e.PageSettings.Landscape = true;
            }
        }
    }
}
