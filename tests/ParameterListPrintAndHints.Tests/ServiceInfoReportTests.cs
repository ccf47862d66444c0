/*
 * Builds service information documents for a given number of mocked devices, each with five
 * parameter values and the same logbook lines. It prints them through
 * PrintParameterListTests.BitmapPrintController and counts the pages. The first logbook line is
 * the header, with fields separated by semicolons.
 */
using System;
using System.Linq;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Print;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace ParameterListPrintAndHints.Tests
{
    /// <summary>
    /// The service information report of 432 on 386's report framework: each device's details
    /// and parameters on one page, its logbook after a page break, printed on bitmaps.
    /// </summary>
    public class ServiceInfoReportTests
    {
        static ServiceInfoReportTests()
        {
            // Starts the system through ModulesSystem's static constructor before the report needs
            // its services.
            ModulesSystem.Get<IParameterManager>();
        }

        private static int Print(ServiceInfoDocument document)
        {
            var printer = new PrintParameterListTests.BitmapPrintController();
            document.PrintController = printer;
            document.Print();
            return printer.Pages;
        }

        private static ServiceInfoDocument Document(int devices, params string[] logbook)
        {
            var document = new ServiceInfoDocument { Title = "Service information", Line1Text = "Plant 1" };
            for (int d = 0; d < devices; d++)
            {
                // The query is lazy; ToList in the Add call makes five new parameter and value
                // mocks for each device.
                var values = Enumerable.Range(1, 5).Select(code =>
                {
                    var parameter = Mock.Of<IParameter>(p => p.Id == new CodeId(code, 0) && p.DisplayName == "Parameter " + code && p.Unit == "rpm");
                    return Mock.Of<IParameterValue>(v => v.Parameter == parameter && v.ValueText == "1500");
                });
                document.Add(Mock.Of<IDevice>(x => x.DisplayName == "i950 " + d), values.ToList(), logbook);
            }

            return document;
        }

        [Fact]
        public void EachDevicePrintsItsParametersAndThenItsLogbookOnANewPage()
        {
            // One device takes two pages, parameters and logbook, and two devices take four. An
            // empty logbook still gives two pages.
            Assert.Equal(2, Print(Document(1, "Time;Code", "10:00;E1", "10:05;E2")));
            Assert.Equal(4, Print(Document(2, "Time;Code", "10:00;E1")));
            Assert.Equal(2, Print(Document(1)));
        }

        [Fact]
        public void LogbookLineWithMoreFieldsThanItsHeaderStopsTheReport()
        {
            // A line with three fields under a two-field header throws IndexOutOfRangeException
            // out of Print.
            Assert.Throws<IndexOutOfRangeException>(() => Print(Document(1, "Time;Code", "10:00;E1;extra")));
        }
    }
}
