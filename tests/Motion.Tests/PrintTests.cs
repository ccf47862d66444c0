using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using Lanrovel.Motion.Contracts.EditorFacade;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Presenter;
using Lanrovel.Motion.Contracts.Presenter.Adapters;
using Lanrovel.Motion.Gui.Printing.HelperClasses;
using Lanrovel.Motion.Contracts.View;
using Lanrovel.Motion.Implementations.View.Dialogs;
using Lanrovel.Motion.Implementations.View.Print;
using System.Windows.Forms;
using Moq;
using Xunit;

namespace Motion.Tests
{
    public class PrintTests
    {
        // A track's print data as the tool bar presenter (546, not built) hands it to the dialog
        // service: the master's measure system, the file names and the graphs' pictures.
        private static ICamTrackData Track(int graphs)
        {
            INumber min = Mock.Of<INumber>(), max = Mock.Of<INumber>(), velocity = Mock.Of<INumber>();
            var master = Mock.Of<IMeasureSystemAppliedAdapter>(m => m.Unit == "mm" && m.RangeMin == min && m.RangeMax == max && m.ReferenceVelocity == velocity);
            byte[] graph;
            using (var bitmap = new Bitmap(120, 60))
            {
                graph = CaptureControl.ToByteArray(bitmap);
            }

            return Mock.Of<ICamTrackData>(d => d.XMeasuringSystem == master
                && d.GraphBitmaps == new ReadOnlyCollection<byte[]>(Enumerable.Repeat(graph, graphs).ToList())
                && d.CurveDataCollection == new ReadOnlyCollection<ICurveSegmentData>(new ICurveSegmentData[0])
                && d.TappetDataCollection == new ReadOnlyCollection<ITappetTrackData>(new ITappetTrackData[0])
                && d.CamTrackFileName == "Cam1"
                && d.TappetTrackFileNames == new List<string> { "Tappet1" });
        }

        // The dialog service's print window made for the track; its print control's document
        // printed on bitmaps instead of a printer.
        private static int PrintedPages(ICamTrackData track)
        {
            using (var window = new PrintWindow(track))
            {
                PrintDocument document = window.Controls.OfType<CamPrintControl>().Single().Document;
                var printer = new BitmapPrintController();
                document.PrintController = printer;
                document.Print();
                return printer.Pages;
            }
        }

        private class BitmapPrintController : PrintController
        {
            private Bitmap page;

            public int Pages { get; private set; }

            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                Pages++;
                page = new Bitmap(e.PageBounds.Width, e.PageBounds.Height);
                return Graphics.FromImage(page);
            }

            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                e.Graphics.Dispose();
                page.Dispose();
            }
        }

        [Fact]
        public void PrintWindowPrintsTheMeasureSystemsThenEachGraphOnItsOwnPage()
        {
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "No print queue installed (CUPS).");
            // One graph (the tappet graph) follows the measure systems' page.
            Assert.Equal(2, PrintedPages(Track(1)));
            // Four: the parent graph, then the velocity, acceleration and jerk graphs; each is as wide
            // as the page, so each takes a page of its own.
            Assert.Equal(5, PrintedPages(Track(4)));
        }

        [Fact]
        public void DialogServiceOpensThePrintWindowWithTheViewsPaintingSuspendedUntilItCloses()
        {
            var view = Mock.Of<IView>();
            var calls = new List<bool>();
            Form shown = null;
            using (var timer = new Timer { Interval = 100 })
            {
                // The window is modal: it is closed from the message loop it runs.
                timer.Tick += (sender, e) =>
                {
                    shown = Application.OpenForms.OfType<PrintWindow>().FirstOrDefault();
                    if (shown != null)
                    {
                        timer.Stop();
                        Assert.Equal(new[] { false }, calls);
                        shown.Close();
                    }
                };
                timer.Start();
                new DialogService().ShowPrintDialog((v, resume) => { Assert.Same(view, v); calls.Add(resume); }, view, Track(1));
            }

            Assert.NotNull(shown);
            Assert.Single(shown.Controls.OfType<CamPrintControl>());
            Assert.Equal(new[] { false, true }, calls);
        }
    }
}
