/*
 * Checks the i700 strategies on one static double-axis device, after Registered has added the i700
 * registrar and factory. Axis A and axis B each have their own status word (0x6041, 0x6841) and
 * error reset object (0x2841, 0x3041). The tests set these through StrategySystem.Write before
 * asking a strategy or service for its result. The download and error reset tests register a
 * Recorder on the simulated device of the same encoded type and unregister it in finally. They
 * clear its list after their own setup writes, so only the writes the strategy makes are compared.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.DeviceI700.Strategies.DeviceStrategies;
using Lanrovel.Engineering.DeviceI700.Strategies.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Xunit;
using ISTOState = Lanrovel.Engineering.Device.Contracts.Strategies.ISTOState;
using ReadOnlyCollection = Lanrovel.Engineering.ReadOnlyCollection<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue>;

namespace DeviceStrategies.Tests
{
    /// <summary>
    /// The i700 strategies (440) as the i7xx device family plug-in (414) adds them to the device
    /// strategy manager, on a simulated double-axis i700.
    /// </summary>
    public class DeviceI700StrategiesTests
    {
        /// <summary>
        /// The static device and the Simulated lookups share this string, so the recorders are
        /// registered on the device the strategies write to.
        /// </summary>
        private const string EncodedType = "69070002";

        /// <summary>
        /// Both status words start at 0 and the axis B PDO switch 0x3024 starts at 1. 0x3000 is
        /// described as writable and controller-inhibit dependent, which the download test relies
        /// on. The name pairs select the STO state, download and observation strategies.
        /// </summary>
        private static readonly IDevice I700 = Registered(() => StrategySystem.Online(EncodedType, string.Empty,
            StrategySystem.Object("6041", "UNSIGNED_16", 0) + StrategySystem.Object("6841", "UNSIGNED_16", 0) +
            StrategySystem.Object("2824", "UNSIGNED_8", 0) + StrategySystem.Object("3024", "UNSIGNED_8", 1) +
            StrategySystem.Object("3000", "UNSIGNED_16", 0, "AccessRead=\"true\" AccessWrite=\"true\" CinhDependend=\"true\"") +
            StrategySystem.Object("2841", "UNSIGNED_8", 0) + StrategySystem.Object("3041", "UNSIGNED_8", 0),
            "ISTOState", "STOStateI6041I6841", "IParameterSetDownload", "ParameterSetDownloadi700",
            "IParameterObservation", "ObjectObservationI6041I6841"));

        private static T Registered<T>(System.Func<T> create)
        {
            StrategySystem.DeviceStrategyManager
                .AddDeviceStrategies(new DeviceStrategiesRegistrarI700())
                .AddFunctionStrategyFactory(new FunctionStrategyFactoryI700());
            return create();
        }

        // The STO state named by the description reads bit 15 of both axes' status words.
        [Fact]
        public void TheStoStateOfBothAxesIsReadFromTheirStatusWords()
        {
            var strategy = StrategySystem.DeviceStrategyManager.GetStrategy<ISTOState>(I700);
            // 0x8000 sets only bit 15, so axis A reads active STO; 0x0027 below leaves bit 15
            // clear, so axis B reads inactive.
            StrategySystem.Write(I700, 0x6041, (ushort)0x8000);
            StrategySystem.Write(I700, 0x6841, (ushort)0x0027);

            var states = strategy.ReadSTOState().Result;

            Assert.Equal(STOState.Active, states[AxisSpecifier.AxisA]);
            Assert.Equal(STOState.Inactive, states[AxisSpecifier.AxisB]);
        }

        // The observed status words are handed on as each axis's STO state: bit 15 set is active STO.
        [Fact]
        public void TheObservedStatusWordsReportTheStoStateOfBothAxes()
        {
            var observation = StrategySystem.DeviceStrategyManager.GetStrategy<IParameterObservation>(I700);
            StrategySystem.Write(I700, 0x6041, (ushort)0x8000);
            StrategySystem.Write(I700, 0x6841, (ushort)0x0027);

            // Each observed parameter's current value is passed to the observation as a change;
            // this is how the STO service below gets the states of these status words.
            foreach (var id in observation.ParametersToObserve)
            {
                var parameter = StrategySystem.ParameterManager.GetParameter(I700, id);
                observation.NotifyObservedValueChanged(id, StrategySystem.ParameterManager.Read(parameter).ParameterValue);
            }

            // Here the STO service is asked rather than the device strategy, so matching states
            // show that the observation handed the values on.
            var states = SystemManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.ISTOState>().GetSTOState(I700, true).Result;
            Assert.Equal(STOState.Active, states[AxisSpecifier.AxisA]);
            Assert.Equal(STOState.Inactive, states[AxisSpecifier.AxisB]);
        }

        // A controller-inhibit dependent parameter of axis 2 is not downloaded while that axis's
        // controller is enabled; when inhibited, the axis's PDO is switched off for the transfer
        // (whose parameter file the simulated device does not take over its GCI) and on again
        // afterwards.
        [Fact]
        public void TheDownloadNeedsTheInhibitedControllerAndRestoresThePdo()
        {
            var download = StrategySystem.DeviceStrategyManager.GetStrategy<IParameterSetDownload>(I700);
            var manager = StrategySystem.ParameterManager;
            var set = new Dictionary<int, ReadOnlyCollection<IParameterValue>>
            {
                [0] = new ReadOnlyCollection(new[] { manager.CreateParameterValue(manager.GetParameter(I700, new IndexId(0x3000, 0)), null, (ushort)5) }),
            };
            var writes = new List<string>();
            var errors = new List<object>();
            var device = StrategySystem.Simulated(EncodedType);
            var recorder = new Recorder(writes);
            device.Register(recorder);
            try
            {
                // With axis B's status word at 0x0027 its controller counts as enabled, so the
                // download is refused before anything is written.
                StrategySystem.Write(I700, 0x6841, (ushort)0x0027);
                // Clearing after the setup write leaves only the writes the download makes.
                writes.Clear();
                Assert.False(download.DownloadParameterSet(0, set, new Notification(errors)));
                Assert.Equal("Transfer is currently not allowed, because the controller is enabled.", errors.Single());
                Assert.Empty(writes);

                // 0x0021 differs from 0x0027 only in bits 1 and 2 (0x0006). With that, the
                // controller counts as inhibited and the download goes on to the transfer.
                StrategySystem.Write(I700, 0x6841, (ushort)0x0021);
                writes.Clear();
                errors.Clear();
                Assert.False(download.DownloadParameterSet(0, set, new Notification(errors)));
                Assert.Equal("Could not write parameter file to device!", errors.Single());
                // 0x3024 goes from its initial 1 to 0 before the file transfer and back to 1 after
                // the transfer fails, so the PDO is restored even on failure.
                Assert.Equal(new[] { "0x3024:000=0", "0x3024:000=1" }, writes);
            }
            finally
            {
                device.Unregister(recorder);
            }
        }

        // The factory gives a double-axis i700 the error reset of both axes: a rising edge on
        // 0x2841 (axis A) and 0x3041 (axis B).
        [Fact]
        public void TheFactoryGivesADoubleAxisI700TheErrorResetOfBothAxes()
        {
            var reset = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IResetErrorFunctionStrategy>(I700);
            var writes = new List<string>();
            var device = StrategySystem.Simulated(EncodedType);
            var recorder = new Recorder(writes);
            device.Register(recorder);
            try
            {
                Assert.Equal(2, reset.GetAxis(I700));
                // Axis 0 resets both axes: the writes show a 0-then-1 edge on 0x2841, then on
                // 0x3041.
                Assert.True(reset.ResetError(I700, 0));
                // Axis 3 is beyond the two axes, so the call returns false and adds nothing to the
                // four writes asserted below.
                Assert.False(reset.ResetError(I700, 3));
            }
            finally
            {
                device.Unregister(recorder);
            }

            Assert.Equal(new[] { "0x2841:000=0", "0x2841:000=1", "0x3041:000=0", "0x3041:000=1" }, writes);
        }

        /// <summary>
        /// Records index-based writes as index:subindex=value text and returns the value unchanged,
        /// so the simulated device keeps it. Writes with other kinds of parameter id pass through
        /// unrecorded.
        /// </summary>
        private class Recorder : WriteHandler
        {
            private readonly List<string> writes;

            public Recorder(List<string> writes)
            {
                this.writes = writes;
            }

            public override object HandleWrite(SimulatedDevice device, ParameterId parameterId, object newValue)
            {
                if (parameterId is IndexId)
                {
                    this.writes.Add(parameterId + "=" + newValue);
                }

                return newValue;
            }
        }

        /// <summary>
        /// Collects errors from both NotifyError overloads. For a parameter result only its Error
        /// is kept, so the download test can compare the refusal text directly.
        /// </summary>
        private class Notification : IParameterSetTransferNotification
        {
            private readonly List<object> errors;

            public Notification(List<object> errors)
            {
                this.errors = errors;
            }

            public void NotifyProgress(int current, int max, string message)
            {
            }

            public void NotifyError(object transferError)
            {
                this.errors.Add(transferError);
            }

            public void NotifyError(IParameterResult parameterResult)
            {
                this.errors.Add(parameterResult.Error);
            }
        }
    }
}
