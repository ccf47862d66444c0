/*
 * Tests the logbook page running on the shared SystemManager, which is set up once in the static
 * constructor with the upload module and Moq objects for its services. Each test builds a device
 * with CreateDevice, whose strategy Read callback pushes items and state changes into the observer
 * the control passes in. It then shows the control on a form and pumps the message loop with
 * WaitFor until the read has finished on its other thread. The mocks are static, so each test sets
 * up again only what it needs, and Moq uses the most recent matching setup.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Security.Contracts.Model;
using Lanrovel.Engineering.Security.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Gui.ServiceDataUpload;
using Lanrovel.GuiToolbox;
using Lanrovel.Implementations.ServiceDataUpload;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

// The tests share the one static SystemManager, so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Logbook.Tests
{
    /// <summary>
    /// The i700 add-in's logbook page (LogbookEtherCATControl with its LogbookGridControl) on the
    /// engineering system as the program starts it: ServiceDataUploadModule in the SystemManager
    /// hands out the logbook reader. The connection, action, parameter, security, reset and strategy
    /// services are other parts: Moq doubles stand in for them, the device's logbook strategy too.
    /// </summary>
    public class LogbookControlTests
    {
        /// <summary>
        /// Shared by every test because they are registered only once, in the static constructor; a
        /// setup made by one test stays active for the next unless replaced.
        /// </summary>
        private static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager>();
        private static readonly Mock<IActionManager> ActionManager = new Mock<IActionManager>();
        private static readonly Mock<ISecurityService> SecurityService = new Mock<ISecurityService>();
        private static readonly Mock<IResetError> ResetError = new Mock<IResetError>();
        private static readonly Mock<IDeviceStrategyManager> DeviceStrategyManager = new Mock<IDeviceStrategyManager>();

        /// <summary>
        /// Runs once before the first test: the module is added to the initialized manager before
        /// Startup, and the service instances are registered after it.
        /// </summary>
        static LogbookControlTests()
        {
            SystemManager.Initialize().Add(new ServiceDataUploadModule());
            SystemManager.Startup();
            SystemManager.RegisterInstance(ConnectionManager.Object);
            SystemManager.RegisterInstance(ActionManager.Object);
            SystemManager.RegisterInstance(SecurityService.Object);
            SystemManager.RegisterInstance(ResetError.Object);
            SystemManager.RegisterInstance(DeviceStrategyManager.Object);
            SystemManager.RegisterInstance(new Mock<IParameterManager>().Object);
            ActionManager.Setup(m => m.ExecutionLevel).Returns(ActionManagerExecutionLevel.Editing);
            // Every device reports axis 1, whichever device the reset logic asks about.
            ResetError.Setup(r => r.GetAxis(It.IsAny<IDevice>())).Returns(1);
        }

        /// <summary>
        /// A logbook row whose Values are the cells in column order: the grid's first cell shows
        /// the first value, and the export joins all values with ';'.
        /// </summary>
        private static ILogbookItem Item(uint errorCode, params string[] values)
        {
            var item = new Mock<ILogbookItem>();
            item.Setup(i => i.Values).Returns(new ReadOnlyCollection<string>(values));
            item.Setup(i => i.ErrorCode).Returns(errorCode);
            return item.Object;
        }

        /// <summary>An online device whose logbook strategy reads as given.</summary>
        private static (IDevice, Mock<ILogbookStrategy>) CreateDevice(Func<ILogbookReaderObserver, ILogbook> read)
        {
            // A new device per call, so setups keyed on this instance do not collide with the
            // devices of earlier tests.
            IDevice device = new Mock<IDevice>().Object;
            ConnectionManager.Setup(m => m.GetConnectionState(device)).Returns(ConnectionState.Online);
            var strategy = new Mock<ILogbookStrategy>();
            // The two column headings become the export's first line, "Time;Message".
            strategy.Setup(s => s.LogbookColumns).Returns(new ReadOnlyCollection<LogbookColumn>(new[] { new LogbookColumn("time", "Time"), new LogbookColumn("text", "Message") }));
            // Moq calls the given function with the argument passed to Read, so the callback
            // receives the control's own observer and runs on whatever thread the control reads
            // on.
            strategy.Setup(s => s.Read(It.IsAny<ILogbookReaderObserver>())).Returns(read);
            DeviceStrategyManager.Setup(m => m.GetStrategy<ILogbookStrategy>(device)).Returns(strategy.Object);
            return (device, strategy);
        }

        /// <summary>The control as the i700 add-in hands it out, on a shown form.</summary>
        private static LogbookEtherCATControl Show(IDevice device, Form form)
        {
            var control = new LogbookEtherCATControl { Device = device };
            form.Controls.Add(control);
            form.Show();
            // Processes the messages queued by Show before the test looks at the controls.
            Application.DoEvents();
            return control;
        }

        private static T Find<T>(Control control, string name) where T : Control
        {
            // Searches all nested controls; Single throws if the name is missing or appears twice,
            // so a renamed or duplicated control fails the test.
            return (T)control.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Polls for up to 10 s and pumps messages every 10 ms, so results the reader hands to the
        /// UI thread are applied while waiting.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            // Checked once more after the loop, so a timeout fails the test instead of passing
            // silently.
            Assert.True(condition());
        }

        [Fact]
        public void ShowingThePageReadsTheLogbookIntoTheGridAndExportsIt()
        {
            // Grants every user right, so only the read state decides which buttons are enabled.
            SecurityService.Setup(s => s.IsUserRightActive(It.IsAny<IDevice>(), It.IsAny<UserRight>())).Returns(true);
            (IDevice device, _) = CreateDevice(observer =>
            {
                // The callback reports two items and then Success synchronously, all inside the
                // single Read call.
                observer.OnItemRead(Item(0x2340, "12:00", "Overcurrent"));
                observer.OnItemRead(Item(0x4210, "12:05", "Overtemperature"));
                observer.OnStateChanged(LogbookReaderState.Success, "Logbook read", null);
                return null;
            });

            using (var form = new Form())
            {
                LogbookEtherCATControl control = Show(device, form);
                control.OnShowAddInControl();

                var gridControl = Find<LogbookGridControl>(control, "logbookGridControl");
                DataGridView grid = gridControl.Controls.OfType<DataGridView>().Single();
                // Export stays disabled until a logbook is loaded, so its enabling marks the end
                // of the read that showing the page started.
                WaitFor(() => Find<Button>(control, "buttonExport").Enabled);
                Assert.Equal(new[] { "12:00", "12:05" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                Assert.True(Find<Button>(control, "buttonDeleteLogbook").Enabled);

                string file = Path.GetTempFileName();
                // Expected output: a header line from the column headings, then one line per item
                // with its values joined by ';', e.g. "12:00;Overcurrent".
                gridControl.ExportLogbook(new FileInfo(file));
                Assert.Equal(new[] { "Time;Message", "12:00;Overcurrent", "12:05;Overtemperature" }, File.ReadAllLines(file));
                File.Delete(file);
            }
        }

        [Fact]
        public void DeleteAndResetNeedTheirOwnUserRightsAndExportALoadedLogbook()
        {
            // The general setup comes first, so the later, more specific ControlDevice setup wins
            // for that right while all other rights stay false; in the reverse order the catch-all
            // would override it.
            SecurityService.Setup(s => s.IsUserRightActive(It.IsAny<IDevice>(), It.IsAny<UserRight>())).Returns(false);
            SecurityService.Setup(s => s.IsUserRightActive(It.IsAny<IDevice>(), UserRight.ControlDevice)).Returns(true);
            (IDevice device, _) = CreateDevice(observer => null);

            using (var form = new Form())
            {
                LogbookEtherCATControl control = Show(device, form);

                Assert.True(Find<Button>(control, "buttonRefresh").Enabled);
                Assert.True(Find<SplitButton>(control, "sbtnResetError").Enabled);
                // Refresh and error reset work with ControlDevice alone, while deleting needs a
                // further right and export needs a loaded logbook.
                Assert.False(Find<Button>(control, "buttonDeleteLogbook").Enabled);
                Assert.False(Find<Button>(control, "buttonExport").Enabled);
            }
        }

        [Fact]
        public void GoingOfflineAbortsTheRunningRead()
        {
            // aborted is set by the strategy's Abort callback, and ended is set once the blocked
            // read has reported Aborted.
            var aborted = new ManualResetEventSlim();
            var ended = new ManualResetEventSlim();
            (IDevice device, Mock<ILogbookStrategy> strategy) = CreateDevice(observer =>
            {
                // Blocks the reading thread until Abort is called, or for at most 10 s, so the
                // read is still running when the device goes offline.
                aborted.Wait(10000);
                observer.OnStateChanged(LogbookReaderState.Aborted, "Aborted", null);
                ended.Set();
                return null;
            });
            strategy.Setup(s => s.Abort()).Callback(() => aborted.Set());

            using (var form = new Form())
            {
                LogbookEtherCATControl control = Show(device, form);
                control.StartReading();
                // While a read runs, Refresh is disabled.
                Assert.False(Find<Button>(control, "buttonRefresh").Enabled);

                ConnectionManager.Setup(m => m.GetConnectionState(device)).Returns(ConnectionState.Offline);
                // The event carries only the device; the control has to ask GetConnectionState
                // again, which now returns Offline.
                ConnectionManager.Raise(m => m.ConnectionStateChanged += null, new DeviceEventArgs(device));

                // Checked right after the event with no waiting, so the control must call Abort
                // inside its handler.
                Assert.True(aborted.IsSet);
                WaitFor(() => ended.IsSet);
                // Lets the UI thread apply the Aborted state before the form is disposed.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Makes the protected mouse handlers callable, so a left click can be sent at a chosen x.
        /// </summary>
        private class PressableSplitButton : SplitButton
        {
            public void Press(int x)
            {
                var args = new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0);
                OnMouseDown(args);
                OnMouseUp(args);
            }
        }

        [Fact]
        public void PressingTheSplitPartOpensTheAxisMenuInsteadOfResettingTheWholeDevice()
        {
            using (var form = new Form())
            {
                var menu = new ContextMenuStrip();
                menu.Items.Add("Axis A");
                var button = new PressableSplitButton { Size = new Size(110, 23), ContextMenuStrip = menu, ShowSplit = true };
                int clicks = 0;
                button.Click += (sender, e) => clicks++;
                form.Controls.Add(button);
                form.Show();

                // On the 110-pixel-wide button, x = 100 lies in the right-hand part: with the
                // split shown, a press there opens the context menu and raises no Click.
                button.Press(100);
                Assert.True(menu.Visible);
                Assert.Equal(0, clicks);
                // Closed so the next check starts from a hidden menu.
                menu.Close();

                // With a single axis the same place is part of the plain button.
                button.ShowSplit = false;
                button.Press(100);
                Assert.False(menu.Visible);
            }
        }
    }
}
