/*
 * Checks the i500 device strategies and function strategies once they are added to the shared
 * strategy manager, using one static simulated device. The device field calls Registered, which
 * adds the i500 registrar and factory before the device is created. Each test then asks a manager
 * for a strategy on that device and checks it by reading or writing simulated objects. Write
 * handlers on the simulated device record every write as text, and the notification and message
 * classes collect progress and messages, so the tests compare exact sequences.
 */
using System.Collections.Generic;
using ReadOnlyCollection = Lanrovel.Engineering.ReadOnlyCollection<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue>;
using System.Linq;
using Lanrovel.AddIn.Devicei500.FunctionExtensions.FactorySettings;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.FactorySettings;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies;
using Lanrovel.Engineering.DeviceI500.Strategies.DeviceStrategies;
using Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceStrategies.Tests
{
    /// <summary>
    /// The i500 strategies (132) as the i5xx device family plug-in adds them to the device
    /// strategy manager: its registrar's strategies are found by the name the device's description
    /// gives, its function strategy factory serves the i500 family by encoded type.
    /// </summary>
    public class DeviceI500StrategiesTests
    {
        /// <summary>
        /// Status word 0x6041 starts at 0x0637, whose bit 3 (0x0008) is clear, so the drive fault
        /// test first reads no fault. The 0x2022 record lists subindices 1, 4, 5 and 49, and 0x2024
        /// lists subindex 1; these cover the subindices the factory-settings test writes. The last
        /// two strings pair the download interface with the i500 download by name.
        /// </summary>
        private static readonly IDevice I550 = Registered(() => StrategySystem.Online("IOFW51AT10", string.Empty,
            StrategySystem.Object("6041", "UNSIGNED_16", 0x0637) + StrategySystem.Object("1600", "UNSIGNED_32", 0) +
            StrategySystem.Object("24E0", "UNSIGNED_16", 0) + StrategySystem.Object("2915", "UNSIGNED_16", 0) +
            StrategySystem.Record("2022", "UNSIGNED_32", 1, 4, 5, 49) + StrategySystem.Record("2024", "INTEGER_32", 1),
            "IParameterSetDownload", "ParameterSetDownloadi500"));

        /// <summary>
        /// Adds the i500 registrar and factory, then calls create, so the device the delegate
        /// builds already finds the i500 strategies. Its caller is a static field initializer, so
        /// this runs once before any test uses the device.
        /// </summary>
        private static T Registered<T>(System.Func<T> create)
        {
            StrategySystem.DeviceStrategyManager
                .AddDeviceStrategies(new DeviceStrategiesRegistrarI500())
                .AddFunctionStrategyFactory(new FunctionStrategyFactoryI500());
            return create();
        }

        // The description names the i500 download; it writes the set but leaves out the PDO
        // mapping objects and 0x24E0/0x24E1.
        [Fact]
        public void TheParameterSetDownloadNamedByTheDescriptionWritesAllButTheMappingObjects()
        {
            var download = StrategySystem.DeviceStrategyManager.GetStrategy<IParameterSetDownload>(I550);
            Assert.IsType<ParameterSetDownloadi500>(download);
            var manager = StrategySystem.ParameterManager;
            // Each value is 7 in the CLR type matching its description: uint for UNSIGNED_32,
            // ushort for UNSIGNED_16. One object is kept by the download and two are mapping
            // objects it must skip.
            var values = new[] { (0x1600, (object)7u), (0x24E0, (object)(ushort)7), (0x2915, (object)(ushort)7) }
                .Select(v => manager.CreateParameterValue(manager.GetParameter(I550, new IndexId(v.Item1, 0)), null, v.Item2)).ToList();
            var progress = new List<int>();

            // Set number 0 is also the dictionary key under which the values are passed; true
            // means the set was written.
            Assert.True(download.DownloadParameterSet(0, new Dictionary<int, ReadOnlyCollection> { [0] = new ReadOnlyCollection(values) }, new Notification(progress)));

            Assert.Equal(7, System.Convert.ToInt32(StrategySystem.Read(I550, 0x2915)));
            // The skipped objects still hold their initial 0 from the description, so they were
            // never written.
            Assert.Equal(0, System.Convert.ToInt32(StrategySystem.Read(I550, 0x1600)));
            Assert.Equal(0, System.Convert.ToInt32(StrategySystem.Read(I550, 0x24E0)));
            // The single set produces one progress callback, with current 1.
            Assert.Equal(new[] { 1 }, progress);
            // Asking for set 1 with a null set dictionary returns false.
            Assert.False(download.DownloadParameterSet(1, null, new Notification(progress)));
        }

        // The drive fault strategy reads bit 3 of the status word 0x6041.
        [Fact]
        public void TheFactoryGivesAnI550TheDriveFaultReadFromTheStatusWord()
        {
            var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDriveFaultStrategy>(I550);

            Assert.Equal(DriveFaultState.NoFault, strategy.ReadDriveFaultState().Result[AxisSpecifier.SingleAxis]);
            // 0x063F is 0x0637 with bit 3 added (0x0008), which turns the single-axis state into a
            // fault.
            StrategySystem.Write(I550, 0x6041, (ushort)0x063F);
            Assert.Equal(DriveFaultState.Fault, strategy.ReadDriveFaultState().Result[AxisSpecifier.SingleAxis]);
            Assert.NotNull(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterMenuExtension>(I550));
            // Asked directly, the i500 factory returns null for a device application transfer on
            // this device.
            Assert.Null(new FunctionStrategyFactoryI500().GetFunctionStrategy<IDeviceApplicationTransfer>(I550));
        }

        // Online, the factory-settings extension offers the i500 reset panel; its transfer loads the
        // OEM set and then the factory setting by device commands (0x2022, answered with 0 when
        // done), the latter with the keep-communication bit (0x2024:1 bit 0) set for the load and
        // restored afterwards.
        [Fact]
        public void TheFactorySettingsTransferRunsTheDeviceCommandsOfTheSelection()
        {
            // This is the simulated device of I550's encoded type. The handler is registered
            // before Execute so it can record and answer every write the transfer makes.
            var device = StrategySystem.Simulated("IOFW51AT10");
            var writes = new List<string>();
            var commands = new Commands(writes);
            device.Register(commands);
            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IFactorySettingsFunctionExtension>(I550);
            Assert.IsType<ResetOptionsControli500>(extension.GetResetOptionControl);
            // The cast to the i500 transfer gives access to its selection, which the test sets
            // here instead of through the panel.
            var transfer = (FactorySettingsTransferi500)extension.GetFactorySettingsTransfer(I550);
            transfer.ResetOptionSelections = new ResetOptionSelectioni500 { AppliedOnlineState = OnlineState.Online, LoadOemParameterSet = true, LoadFactorySettingWithoutCommunication = true };
            var messages = new List<string>();

            try
            {
                transfer.Execute(new Messages(messages));
            }
            finally
            {
                // Unregistering in finally keeps the handler from recording or answering later
                // tests' writes on the same simulated device, even if Execute throws.
                device.Unregister(commands);
            }

            Assert.Equal(TransferState.Successful, transfer.State);
            // The exact order is asserted: the keep-communication bit is set before the load
            // command and cleared only after it.
            Assert.Equal(new[] { "0x2022:005=1", "0x2024:001=1", "0x2022:001=1", "0x2024:001=0" }, writes);
            Assert.Equal(new[] { "Loading the OEM parameter set...", "Loading the factory setting without communication settings..." }, messages);
        }

        /// <summary>The device's command objects: a command written is done at once (reads 0).</summary>
        private class Commands : WriteHandler
        {
            private readonly List<string> writes;

            public Commands(List<string> writes)
            {
                this.writes = writes;
            }

            public override object HandleWrite(SimulatedDevice device, ParameterId parameterId, object newValue)
            {
                // The id's string form gives the index:subindex text compared in the tests, such
                // as 0x2022:005.
                this.writes.Add(parameterId + "=" + newValue);
                // A 0x2022 write is answered with 0 converted to the written value's type, so a
                // uint 1 becomes uint 0 and the command reads as done. Any other write returns its
                // value unchanged, so it is stored.
                return ((IndexId)parameterId).Index == 0x2022 ? System.Convert.ChangeType(0, newValue.GetType()) : newValue;
            }
        }

        /// <summary>
        /// Collects transfer messages in order. Errors are prefixed with "Error: " so a test can
        /// tell them apart; progress, finish and abort calls are ignored.
        /// </summary>
        private class Messages : ITransferMessageHandler
        {
            private readonly List<string> messages;

            public Messages(List<string> messages)
            {
                this.messages = messages;
            }

            public void NotifyMessage(ITransfer transfer, string message, bool preventAutoClose = false)
            {
                this.messages.Add(message);
            }

            public void NotifyError(ITransfer transfer, string message)
            {
                this.messages.Add("Error: " + message);
            }

            public void NotifyProgress(ITransfer transfer, int current, int max, string message)
            {
            }

            public void NotifyFinished(ITransfer transfer)
            {
            }

            public void NotifyProcessFinished(ITransferProcess transferProcess)
            {
            }

            public void NotifyAborting(ITransferProcess transferProcess)
            {
            }
        }

        /// <summary>
        /// Records the current value of each progress call so the download test can check what it
        /// reported; both error overloads ignore their input.
        /// </summary>
        private class Notification : IParameterSetTransferNotification
        {
            private readonly List<int> progress;

            public Notification(List<int> progress)
            {
                this.progress = progress;
            }

            public void NotifyProgress(int current, int total, string text)
            {
                this.progress.Add(current);
            }

            public void NotifyError(object transferError)
            {
            }

            public void NotifyError(IParameterResult result)
            {
            }
        }
    }
}
