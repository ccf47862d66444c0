/*
 * Checks the i900 factory settings on one static simulated device. Registered first registers the
 * strategy components of the assembly that holds FactorySettingsTransferi900. Each test either
 * takes the extension from the function strategy manager or builds the transfer directly, then
 * runs Execute against a Commands handler on the simulated device. That handler answers each
 * command write with zero or refuses it by throwing. Messages collects what the transfer reports,
 * so each test checks the transfer state, the exact command writes and the messages.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Lanrovel.AddIn.Devicei900.FunctionExtensions.FactorySettings;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceStrategies.Tests
{
    /// <summary>
    /// The i900 add-in's factory settings (009, built in 013's assembly): its function strategy
    /// factory, found among the assembly's strategy components, gives an I900 the extension; the
    /// reset panel chosen and the transfer it hands out run the device commands (subindices of 0x2022).
    /// </summary>
    public class DeviceI900FactorySettingsTests
    {
        /// <summary>
        /// The 0x2022 record lists subindices 1, 15 and 39, which include the commands these tests
        /// write; the same encoded type string is used for the Simulated lookups.
        /// </summary>
        private static readonly IDevice I900 = Registered(() => StrategySystem.Online("1900#11#9", string.Empty,
            StrategySystem.Record("2022", "UNSIGNED_32", 1, 15, 39) + StrategySystem.Object("6041", "UNSIGNED_16", 0)));

        private static T Registered<T>(System.Func<T> create)
        {
            // The whole assembly's strategy components are registered, not a single factory, and
            // this happens before create so the device already finds the extension.
            SystemManager.RegisterStrategyComponents(typeof(FactorySettingsTransferi900).Assembly);
            return create();
        }

        // Online the panel offers all actions, the default setting checked; the transfer writes
        // the load command (0x2022:1 = 1) and waits until the device reads 0 (done).
        [Fact]
        public void OnlineTheDefaultSettingIsLoadedByTheDeviceCommand()
        {
            var writes = new List<string>();
            var commands = new Commands(writes, done: true);
            // The handler is registered before the extension and transfer are taken, so every
            // write of Execute reaches it.
            StrategySystem.Simulated("1900#11#9").Register(commands);
            var extension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IFactorySettingsFunctionExtension>(I900);
            // Assert.IsType returns the panel typed as the i900 control, which lets the test read
            // its reset options.
            var panel = Assert.IsType<ResetOptionsControli900>(extension.GetResetOptionControl);
            var messages = new List<string>();

            try
            {
                var transfer = (ITransfer)extension.GetFactorySettingsTransfer(I900);
                // After the transfer is taken, the panel's options report the online state.
                Assert.Equal(OnlineState.Online, panel.ResetOptions.AppliedOnlineState);
                transfer.Execute(new Messages(messages));
                Assert.Equal(TransferState.Successful, transfer.State);
            }
            finally
            {
                StrategySystem.Simulated("1900#11#9").Unregister(commands);
            }

            // Only the load command 0x2022:1 is written, so no other action runs with the default
            // selection.
            Assert.Equal(new[] { "0x2022:001=1" }, writes);
            Assert.Equal(new[] { "Loading the default settings..." }, messages);
        }

        // A command the device refuses aborts the transfer with the device's error, before any
        // further action of the selection runs.
        [Fact]
        public void ARefusedCommandAbortsTheTransfer()
        {
            var writes = new List<string>();
            var commands = new Commands(writes, done: false);
            StrategySystem.Simulated("1900#11#9").Register(commands);
            var messages = new List<string>();
            // The transfer is built directly, with the device and a two-action selection, instead
            // of through the extension.
            var transfer = new FactorySettingsTransferi900
            {
                Device = I900,
                ResetOptionSelections = new ResetOptionSelectioni900 { AppliedOnlineState = OnlineState.Online, ApplicationLoadFactorySetting = true, DeleteLogbook = true }
            };

            try
            {
                transfer.Execute(new Messages(messages));
            }
            finally
            {
                StrategySystem.Simulated("1900#11#9").Unregister(commands);
            }

            Assert.Equal(TransferState.Aborted, transfer.State);
            // Only the first command, 0x2022:39, is written; its refusal stops the transfer, so
            // the other selected action writes nothing.
            Assert.Equal(new[] { "0x2022:039=1" }, writes);
            // The refusal yields exactly one message, the error, and no progress text.
            Assert.Single(messages);
            Assert.StartsWith("Error: ", messages[0]);
        }

        /// <summary>The device's command object: done at once (reads 0), or refused.</summary>
        private class Commands : WriteHandler
        {
            private readonly List<string> writes;

            private readonly bool done;

            public Commands(List<string> writes, bool done)
            {
                this.writes = writes;
                this.done = done;
            }

            public override object HandleWrite(SimulatedDevice device, ParameterId parameterId, object newValue)
            {
                // Each write is recorded before a possible refusal, which is why the refused
                // command still appears in the list.
                this.writes.Add(parameterId + "=" + newValue);
                if (!this.done)
                {
                    // Throwing makes the write fail; the transfer reports it as an error message
                    // and ends aborted.
                    throw new System.InvalidOperationException("refused");
                }

                // Zero in the written value's type, for example uint 0 for a uint 1, reads as a
                // finished command.
                return System.Convert.ChangeType(0, newValue.GetType());
            }
        }

        /// <summary>
        /// Collects messages in order, prefixes errors with "Error: " and ignores progress, finish
        /// and abort calls.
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
    }
}
