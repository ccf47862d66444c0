using System.ComponentModel;
using System.Drawing.Printing;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Oscilloscope2.Implementations.View.Views.Print;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    /// <summary>
    /// Prints the selected oscillogram: Print asks for printer, range and copies in the print dialog, which prints
    /// or previews through the oscillogram printer; setup and preview go to the printer directly. The printer is
    /// made only when one is used, since it reads the installed printer's page settings.
    /// </summary>
    internal class PrinterView : Component, IPrinterView
    {
        private OscillogramPrinter _printer;

        public PrinterView(IToolBase toolBase)
        {
            ToolBase = toolBase;
        }

        public IToolBase ToolBase { get; }

        public IPresenter Presenter { get; set; }

        public bool IsReadOnly { get; set; }

        private OscillogramPrinter Printer => _printer ?? (_printer = new OscillogramPrinter(ToolBase));

        public bool IsPrinterAvailable()
        {
            return PrinterSettings.InstalledPrinters.Count > 0;
        }

        public void ShowSetup()
        {
            Printer.ShowSetup();
        }

        public void ShowPreview()
        {
            Printer.ShowPreview();
        }

        public void Print()
        {
            using (var dialog = new PrintUserDialog(ToolBase) { Title = ViewResources.Printing })
            {
                dialog.ShowPopupDialog();
            }
        }

        public void RefreshView()
        {
        }

        public void CleanUp()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _printer?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
