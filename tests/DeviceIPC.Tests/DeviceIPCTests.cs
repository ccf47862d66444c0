/*
 * Tests the IPC add-in end to end against the shared system. Each test creates its own devices
 * through CreateDevice, so mock setups from earlier tests, which are bound to other device
 * instances, do not interfere. The tests go through the add-in manager, the diagnosis page inside
 * a shown form, the logbook function strategy, the LogReader worker and C18CommandIPC. They check
 * the results against the IpcDevice's entries, command log and files. Logbook reads and worker
 * runs report back through events on the calling thread, so the Read, Run and Pump helpers pump
 * Windows messages until the event fires or 20 seconds pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.AddIn.DeviceIPC;
using Lanrovel.AddIn.DeviceIPC.FunctionExtentions;
using Lanrovel.AddIn.DeviceIPC.Logbook;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Model.Device;
using Moq;
using Xunit;
using static DeviceIPC.Tests.DeviceIPCSystem;

namespace DeviceIPC.Tests
{
    public class DeviceIPCTests
    {
        // Initializer registers the add-in with the add-in manager; the device view asks it for
        // the pages of a device. Only devices of the family "IPC" get the diagnosis page and the
        // IPC's function strategies.
        [Fact]
        public void AddInGivesTheDiagnosisPageAndStrategiesOfIpcDevicesOnly()
        {
            IDevice ipc = CreateDevice("IPC3200", new IpcDevice());
            IDevice other = CreateDevice("E94AMHE", new IpcDevice());
            var addInManager = Get<IAddInManager>();

            // Single fails if the IPC gets any page besides the diagnosis page. The Assert.Same
            // after it shows that a second request returns the same description instance.
            IAddInControlDescription description = Assert.Single(addInManager.GetAddInControlDescriptions(ipc));
            Assert.Equal("Diagnosis", description.Text);
            Assert.Same(description, addInManager.GetAddInControlDescriptions(ipc).Single());
            Assert.Empty(addInManager.GetAddInControlDescriptions(other));
            IAddIn factory = description.AddIn;
            IAddInControl page = factory.GetControl(description, ipc);
            Assert.IsType<DiagnosisControl>(page);
            Assert.Same(description, page.AddInControlDescription);
            // Releasing the page disposes it, which the IsDisposed check confirms.
            factory.ReleaseAddInControl(page);
            Assert.True(((Control)page).IsDisposed);
            // The factory returns no page for a device outside the IPC family, even when given the
            // IPC's description.
            Assert.Null(factory.GetControl(description, other));
            Assert.IsType<DiagnosisControl>(addInManager.CreateControl<DiagnosisControl>());

            Assert.IsType<ParameterMenuExtension>(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterMenuExtension>(ipc));
            Assert.Null(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterMenuExtension>(other));
        }

        // The page polls its parameters only while shown, enables the logbook only while the device
        // is connected, and its logbook button opens the logbook read from the device.
        [Fact]
        public void DiagnosisPageMonitorsWhileShownAndOpensTheLogbookWhileConnected()
        {
            var ipcDevice = new IpcDevice();
            // Application 1, severity 2, facility 4 and message 5 are named Runtime, Warning,
            // Network and the temperature message in the IPC's log descriptions. The row check
            // below expects exactly these names.
            ipcDevice.Log(1, 2, 4, 5, IpcDevice.Int(85), IpcDevice.Text("80 C"));
            IDevice ipc = CreateDevice("IPC3200", ipcDevice);
            IDevice other = CreateDevice("E94AMHE", new IpcDevice());
            IParameter parameter = new Mock<IParameter>().Object;
            // Every parameter id of this device yields the same parameter object, which the
            // Subscribe check below compares against.
            ParameterManager.Setup(m => m.GetParameter(ipc, It.IsAny<ParameterId>())).Returns(parameter);
            IAddInControlDescription description = Get<IAddInManager>().GetAddInControlDescriptions(ipc).Single();
            IAddIn factory = description.AddIn;
            var page = (DiagnosisControl)factory.GetControl(description, ipc);

            using (var form = new Form())
            {
                form.Controls.Add(page.AddInControl);
                form.Show();
                // Subscription is checked right after OnShowAddInControl, and unsubscription after
                // OnHideAddInControl near the end.
                page.OnShowAddInControl();
                ParameterManager.Verify(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.Is<IEnumerable<IParameter>>(p => p.Single() == parameter)));
                Assert.True(page.LogbookEnabled);

                // On ConnectionStateChanged the page reads the state again. NotConnected disables
                // the logbook. An event for the other device leaves it disabled even though the
                // IPC's state is Connected again, and only the IPC's own event enables it.
                ConnectionManager.Setup(m => m.GetConnectionState(ipc)).Returns(ConnectionState.NotConnected);
                ConnectionManager.Raise(m => m.ConnectionStateChanged += null, new DeviceEventArgs(ipc));
                Assert.False(page.LogbookEnabled);
                ConnectionManager.Setup(m => m.GetConnectionState(ipc)).Returns(ConnectionState.Connected);
                ConnectionManager.Raise(m => m.ConnectionStateChanged += null, new DeviceEventArgs(other));
                Assert.False(page.LogbookEnabled);
                ConnectionManager.Raise(m => m.ConnectionStateChanged += null, new DeviceEventArgs(ipc));
                Assert.True(page.LogbookEnabled);

                string shownRow = null;
                DateTime deadline = DateTime.Now.AddSeconds(20);
                // This timer ticks on the UI thread and starts before the click. shownRow is
                // asserted right after PerformClick with no pumping, so the timer must tick while
                // the click is still running, inside the logbook's own message loop. It waits for
                // a first grid row or the deadline, records that row as its formatted cells joined
                // by ';', and closes the logbook so the click returns.
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (sender, e) =>
                {
                    var logbook = Application.OpenForms.OfType<LogbookForm>().FirstOrDefault();
                    DataGridView grid = logbook?.Controls.OfType<DataGridView>().Single();
                    // After the deadline an empty logbook is still closed, so the test fails on a
                    // null row instead of hanging.
                    if (grid != null && (grid.Rows.Count > 0 || DateTime.Now > deadline))
                    {
                        shownRow = grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join(";", r.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue))).FirstOrDefault();
                        timer.Stop();
                        logbook.Close();
                    }
                };
                timer.Start();
                page.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Text == "Logbook").PerformClick();

                Assert.NotNull(shownRow);
                Assert.StartsWith("1;", shownRow);
                // Traced: message 5 with 85 and "80 C" gives the event text, application 1 gives
                // Runtime, process id 0x1a2b shows as 00001a2b, facility 4 gives Network and
                // severity 2 gives Warning. The number and time in between are not checked.
                Assert.EndsWith(";Temperature 85 above 80 C;Runtime;00001a2b;Network;Warning", shownRow);
                page.OnHideAddInControl();
                ParameterManager.Verify(m => m.Unsubscribe(It.IsAny<IParameterSubscriber>()));
                factory.ReleaseAddInControl(page);
                // The event is raised once more after the release; the test passes only if that
                // raises no exception.
                ConnectionManager.Raise(m => m.ConnectionStateChanged += null, new DeviceEventArgs(ipc));
            }
        }

        // The service data upload reads the logbook through the IPC's logbook strategy: a header
        // line and one line per entry, its message filled with the entry's parameters and its ids
        // named by the device's log descriptions; the next read brings only the newer entries.
        [Fact]
        public void LogbookStrategyReadsTheEntriesAddedSinceTheLastRead()
        {
            var ipcDevice = new IpcDevice();
            // Entry 1 uses facility 5, which shows as "Kernel, Network" because facilities 1 and 4
            // both apply. Entry 2 uses only numbers missing from the log descriptions.
            ipcDevice.Log(1, 2, 5, 5, IpcDevice.Int(-3), IpcDevice.Text("limit"));
            ipcDevice.Log(9, 7, 8, 6);
            IDevice ipc = CreateDevice("IPC3200", ipcDevice);
            var logbook = SystemManager.FunctionStrategyManager.GetFunctionStrategy<ILogbookFunctionExtension>(ipc);

            // Three lines are expected: the header and the two entries.
            List<string> lines = Read(logbook);
            Assert.Equal("Number;Time;Event;Application;Process ID;Facility;Severity", lines[0]);
            Assert.Equal(3, lines.Count);
            Assert.EndsWith(";Temperature -3 above limit;Runtime;00001a2b;Kernel, Network;Warning", lines[1]);
            Assert.StartsWith("2;", lines[2]);
            // With no names to use, the fields show as digits in the header's column order:
            // message 6, application 9, process id 00001a2b, facility 8 and severity 7.
            Assert.EndsWith(";6;9;00001a2b;8;7", lines[2]);
            // The first read exports entries 1 to 2 into a file under \temp\. The second command,
            // 303, then deletes that file, so the device holds no files afterwards.
            Assert.Equal(@"301 1 2 \temp\", ipcDevice.Commands[0].Substring(0, 14));
            Assert.StartsWith("303 ", ipcDevice.Commands[1]);
            Assert.Empty(ipcDevice.Files);

            // The new entry is number 3. The strategy remembers its previous read, so the export
            // asks for entries 3 to 3, and the result is the header plus one line.
            ipcDevice.Log(1, 2, 1, 5, IpcDevice.Int(90), IpcDevice.Text("80"));
            lines = Read(logbook);
            Assert.Equal(2, lines.Count);
            Assert.StartsWith("3;", lines[1]);
            Assert.StartsWith("301 3 3 ", ipcDevice.Commands[2]);
        }

        // A failed export, a file whose checksum does not match and a file that claims more
        // entries than it holds each end the read with their message and no entries.
        [Theory]
        [InlineData("export", "Exporting logbook packages failed.")]
        [InlineData("checksum", "Invalid checksum!")]
        [InlineData("count", "Failed to read logbook from device.")]
        public void LogReaderReportsAFailedReadWithoutEntries(string fault, string message)
        {
            // Each case sets one failure: command 301 ends in a failing state, the checksum is off
            // by one, or the file header counts five more entries than the file holds.
            var ipcDevice = new IpcDevice { FailingCommand = fault == "export" ? (ushort)301 : (ushort)0, CorruptChecksum = fault == "checksum", ClaimedExtraEntries = fault == "count" ? 5u : 0u };
            ipcDevice.Log(1, 2, 1, 5, IpcDevice.Int(1), IpcDevice.Text("x"));
            // LogReader is a BackgroundWorker, so Run starts it and waits for its completion.
            var reader = new LogReader(CreateDevice("IPC3200", ipcDevice));
            var messages = new List<string>();
            bool entriesReady = false;
            reader.ShowMessage += (sender, e) => messages.Add(e.MessageText);
            reader.LogbookEntriesReady += (sender, e) => entriesReady = true;

            Run(reader);

            // Only the last message shown is compared; earlier messages are not checked.
            Assert.Equal(message, messages.Last());
            Assert.False(entriesReady);
        }

        // The command reports a missing connection and a failed read of its state as its error.
        [Fact]
        public void CommandFailsWithoutConnectionOrWhenItsStateCannotBeRead()
        {
            // The state read returns this object as its error, and Execute passes it on as
            // ErrorObject.
            var ipcDevice = new IpcDevice { StateReadError = "read error" };
            IDevice ipc = CreateDevice("IPC3200", ipcDevice);
            var command = new C18CommandIPC();

            Assert.False(command.Execute(ipc, C18CommandIPC.ClearLogEntriesCommand));
            Assert.Equal("read error", command.ErrorObject);
            // The command is still written before its state is read: 302 with no arguments, logged
            // as "302 " because the joined argument list is empty.
            Assert.Equal("302 ", ipcDevice.Commands.Single());

            // This setup overrides the earlier one, for this device only.
            ConnectionManager.Setup(m => m.GetConnection(ipc)).Returns((Lanrovel.Engineering.Communication.Contracts.Model.IConnection)null);
            Assert.False(command.Execute(ipc, C18CommandIPC.DeleteLogFileCommand));
            Assert.Equal("Status: Not connected", command.ErrorObject);
        }

        // A command that fails takes its command, state and argument items off the channel again.
        [Fact]
        public void FailedCommandRemovesItsItemsFromTheChannel()
        {
            IDevice ipc = CreateDevice("IPC3200", new IpcDevice { StateReadError = "read error" });
            // This is the same channel instance that the connection mock returns, and RemoveItems
            // must receive it.
            var channel = ConnectionManager.Object.GetConnection(ipc).Channel;

            Assert.False(new C18CommandIPC().Execute(ipc, C18CommandIPC.ClearLogEntriesCommand, "x"));

            // With one argument, "x", the command, state and argument items add up to three.
            Communication.Verify(c => c.RemoveItems(channel, It.Is<IEnumerable<Lanrovel.Engineering.Communication.Contracts.Model.IItem>>(items => items.Count() == 3)));
        }

        private static List<string> Read(ILogbookFunctionExtension logbook)
        {
            // Subscribes before starting the read so the event cannot be missed, and pumps until
            // it fires. It then unsubscribes, so a later Read on the same strategy does not also
            // run this handler.
            List<string> lines = null;
            EventHandler<LogbookDataEventArgs> ready = (sender, e) => lines = e.LogbookEntries.ToList();
            logbook.LogbookEntriesReady += ready;
            logbook.ReadLogbookEntries();
            Pump(() => lines != null);
            logbook.LogbookEntriesReady -= ready;
            return lines;
        }

        private static void Run(BackgroundWorker worker)
        {
            bool completed = false;
            // The handler is attached before RunWorkerAsync, so even a fast completion is seen.
            worker.RunWorkerCompleted += (sender, e) => completed = true;
            worker.RunWorkerAsync();
            Pump(() => completed);
        }

        /// <summary>The reader completes on the thread that started it when that thread has a message loop.</summary>
        private static void Pump(Func<bool> done)
        {
            // DoEvents lets events posted to this thread run. After 20 seconds the loop stops and
            // the final assert fails instead of hanging.
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < deadline)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            Assert.True(done());
        }
    }
}
