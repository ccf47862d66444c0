/*
 * Prints the parameter list dialog's report for one mocked offline device onto bitmaps and counts
 * the pages. The static constructor registers device, navigator, connection and upload mocks that
 * all refer to that one device. PrintedPages sets the shared ParameterManager mock to return n
 * code parameters and their read results. It then invokes the dialog's private CollectParameters
 * and takes its private printer selection control by reflection, then prints the committed report
 * document through BitmapPrintController.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Gui.CustomPrintDialog;
using Lanrovel.Gui.PrintParameterList;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Moq;
using Xunit;

namespace ParameterListPrintAndHints.Tests
{
    /// <summary>
    /// The print dialog of the parameter list with an offline device: OK collects the parameters
    /// of the current group into the report, whose document the printer prints; here on bitmaps.
    /// Mono lays out pages only for an installed printer: the machine needs a CUPS print queue.
    /// </summary>
    public class PrintParameterListTests
    {
        private static readonly IDevice Device = Mock.Of<IDevice>(d => d.DisplayName == "i950");

        static PrintParameterListTests()
        {
            // Fetching the service only makes sure ModulesSystem has started the system before the
            // instances below are registered.
            ModulesSystem.Get<IParameterManager>();
            // Mock.Of with a condition sets up each member compared with ==. Here, Devices holds
            // only Device, and its device name is "Axis 1".
            SystemManager.RegisterInstance(Mock.Of<IDeviceManager>(m => m.Devices == new ReadOnlyCollection<IDevice>(new[] { Device }) && m.GetDeviceName(Device) == "Axis 1"));
            SystemManager.RegisterInstance(Mock.Of<INavigator>(n => n.SelectedElements == new ReadOnlyCollection<IProjectElement>(new IProjectElement[] { Device })));
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>(c => c.GetConnectionState(Device) == ConnectionState.Offline));
            SystemManager.RegisterInstance(Mock.Of<IParameterSetUpload>());
        }

        private static int PrintedPages(int parameterCount, bool showAddressAndDisplayCode = false)
        {
            // Codes run from 1 to n, each with the display name "Parameter n" and the unit rpm.
            var parameters = Enumerable.Range(1, parameterCount).Select(code => Mock.Of<ICodeParameter>(p => p.Id == new CodeId(code, 0) && p.DisplayName == "Parameter " + code && p.Unit == "rpm")).ToList<IParameter>();
            var results = parameters.Select(p => Mock.Of<IParameterResult>(r => r.Parameter == p && r.ParameterValue == Mock.Of<IParameterValue>(v => v.Parameter == p && v.ValueText == "1500"))).ToList();
            ModulesSystem.ParameterManager.Setup(m => m.GetParameters(Device)).Returns(new ReadOnlyCollection<IParameter>(parameters));
            // A read of any set of parameters from the Online source returns all n results.
            ModulesSystem.ParameterManager.Setup(m => m.Read(It.IsAny<IEnumerable<IParameter>>(), ParameterValueDataSource.Online)).Returns(new ReadOnlyCollection<IParameterResult>(results));

            using (var dialog = new PrintParameterListDialog(parameters, false) { Device = Device, ShowAddressAndDisplayCode = showAddressAndDisplayCode })
            {
                // The reflected member names must match the dialog's private members; renaming
                // them breaks this test only at run time. CollectParameters must return true.
                Assert.True((bool)typeof(PrintParameterListDialog).GetMethod("CollectParameters", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null));
                var printer = (PrinterSelectionControl)typeof(PrintParameterListDialog).GetField("printerSelectionControl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                // The printer control must commit before its Document is read.
                Assert.True(printer.ValidateAndCommit());
                return Print((ReportDocument)printer.Document);
            }
        }

        private static int Print(PrintDocument document)
        {
            // Replacing the print controller keeps Print from sending a job to the print queue.
            var printer = new BitmapPrintController();
            document.PrintController = printer;
            document.Print();
            return printer.Pages;
        }

        /// <summary>
        /// Prints each page on a page-sized bitmap instead of sending it to the printer.
        /// </summary>
        internal class BitmapPrintController : PrintController
        {
            /// <summary>
            /// Holds the current page's bitmap from OnStartPage until OnEndPage disposes it.
            /// </summary>
            private Bitmap page;

            public int Pages { get; private set; }

            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                Pages++;
                // PageBounds is in hundredths of an inch, so a Letter page of 850 by 1100 gets an
                // 850 by 1100 pixel bitmap.
                page = new Bitmap(e.PageBounds.Width, e.PageBounds.Height);
                return Graphics.FromImage(page);
            }

            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                // The Graphics drawn on the bitmap is disposed before the bitmap it belongs to.
                e.Graphics.Dispose();
                page.Dispose();
            }
        }

        [Fact]
        public void ParameterListPrintsOnAsManyPagesAsItsRowsNeed()
        {
            // The message names the cause when no queue is installed, instead of failing on a page
            // count.
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "No print queue installed (CUPS).");
            Assert.Equal(1, PrintedPages(5));
            int pages = PrintedPages(150);
            // The count depends on the page size the printer reports, so only a range is checked.
            Assert.InRange(pages, 3, 10);
            // Twice the rows must need more pages than 150 rows.
            Assert.True(PrintedPages(300) > pages);
        }

        [Fact]
        public void CodeParametersArePrintedWhenAddressAndDisplayCodeAreShown()
        {
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "No print queue installed (CUPS).");
            // With the extra columns shown, 150 rows must still fit in 3 to 10 pages.
            Assert.InRange(PrintedPages(150, true), 3, 10);
        }
    }
}
