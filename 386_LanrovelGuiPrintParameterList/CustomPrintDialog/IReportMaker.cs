using System;

namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// Fills a report document each time it is printed or previewed.
    /// </summary>
    public interface IReportMaker
    {
        event EventHandler StartingMakeDocument;

        event EventHandler FinishedMakeDocument;

        void MakeDocument(ReportDocument reportDocument);
    }
}
