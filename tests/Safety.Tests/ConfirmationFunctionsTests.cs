/*
 * Checks the device functions of the safety option against an in-memory communication adapter. The
 * adapter's Values dictionary, keyed by (index, subindex) tuples, holds what the device reports,
 * and its OnWrite hook reacts to writes. The address confirmation test drives the command slot
 * through ready, done and rejected states. The parameter test reads the same device values through
 * four confirmation strategies. The last two tests check that nothing is written or enabled when
 * the device is not ready or a download fails. Each test builds its own settings, controller and
 * DeviceCommunication, so no state is shared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Lanrovel.Safety.ChecksumCalculator;
using Lanrovel.Safety.CommonSettings;
using Lanrovel.Safety.DeviceCommunication;
using Lanrovel.Safety.DeviceFunctions;
using Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Prism.Events;
using Xunit;

namespace Safety.Tests
{
    public class ConfirmationFunctionsTests
    {
        [Fact]
        public void AddressConfirmationOfDescribedStrategyWritesCodeToDeviceAndReportsDeviceError()
        {
            var settings = new CommonSettingsComponent { DeviceInformation = new TestDevice() };
            var device = settings.DeviceInformation.EngineeringDevice;
            var descriptions = new Lanrovel.Safety.DescriptionManager.DescriptionManager(new ChecksumCalculation(), settings);
            // Loading a description for the device is asserted before anything else. The support
            // checks below depend on it.
            Assert.True(descriptions.LoadSafetyOptionDescription(device, DescriptionManagerTests.MakePackage("0"), CultureInfo.InvariantCulture).Success);
            var controller = new AdapterController();
            var adapter = new TestCommunicationAdapter();
            controller.Register(adapter);
            var communication = new DeviceCommunication(controller, settings, new EventAggregator());
            // Only the address confirmation strategy is supplied and the other lists are empty.
            // Consistent with that, encoder confirmation is asserted as unsupported.
            var functions = new ConfirmationFunctions(descriptions, communication, null,
                new IAddressConfirmationStrategy[] { new AddressConfirmationISeries(communication, null, null) },
                new IParametersetReleaseStrategy[0], new ISafetyEncoderConfirmationStrategy[0], new IRestartAcknowledgeStrategy[0], new IResetErrorAcknowledgeStrategy[0]);
            // Keys into adapter.Values. The test drives the state of the command slot and reads
            // the confirmation code from the code slot.
            var command = Tuple.Create(0x2110, 12);
            var code = Tuple.Create(0x2111, 2);
            // The same values are used for every call, so the code from the first run can be
            // compared with the second.
            var values = new ConfirmationParameterValues("AB12", 5, 7, 0, null);

            Assert.True(functions.IsAddressConfirmationSupported(device));
            Assert.False(functions.IsSafetyEncoderConfirmationSupported(device));

            // The device is ready, and finishes the command (state 0) once the code arrives.
            adapter.Values[command] = (byte)2;
            // The hook switches the command slot to 0 only when the code key is written, so
            // success requires the confirmation to write the code.
            adapter.OnWrite = key => { if (key.Equals(code)) adapter.Values[command] = (byte)0; };
            var confirmed = functions.ConfirmSafetyAddress(device, values);
            Assert.True(confirmed.Success, string.Join("; ", confirmed.Messages));
            // IsType checks that the code was written as a uint and returns it for the comparison
            // below.
            var written = Assert.IsType<uint>(adapter.Values[code]);

            // The same values give the same code; a device that rejects it (state 3) reports its error number.
            adapter.Values[command] = (byte)2;
            // Subindex 1 beside the code slot holds the error number, which the rejection message
            // must show as (77).
            adapter.Values[Tuple.Create(0x2111, 1)] = 77u;
            adapter.OnWrite = key => { if (key.Equals(code)) adapter.Values[command] = (byte)3; };
            var rejected = functions.ConfirmSafetyAddress(device, values);
            // The same inputs give the same uint again, so the code depends only on the values.
            Assert.Equal(written, adapter.Values[code]);
            Assert.False(rejected.Success);
            Assert.Contains("(77)", string.Join("; ", rejected.Messages));

            // Not started on the device, or the device offline: nothing is written.
            adapter.Values[command] = (byte)3;
            // The code key is removed so that any write in the next two calls would show. The
            // first call finds the slot already at 3 and fails.
            adapter.Values.Remove(code);
            Assert.False(functions.ConfirmSafetyAddress(device, values).Success);
            // Offline with the slot ready also fails. The absent code key shows that neither call
            // wrote anything.
            adapter.State = ConnectionState.Offline;
            adapter.Values[command] = (byte)2;
            Assert.False(functions.ConfirmSafetyAddress(device, values).Success);
            Assert.False(adapter.Values.ContainsKey(code));
        }

        // Each confirmation hands on the safety address read from the device, the project's one, and the axis
        // type (0x2004:0) that goes into the confirmation code.
        [Fact]
        public void ConfirmationParametersCarryTheDevicesAxisTypeBesideBothSafetyAddresses()
        {
            var settings = new CommonSettingsComponent { DeviceInformation = new TestDevice() };
            var device = settings.DeviceInformation.EngineeringDevice;
            var controller = new AdapterController();
            var adapter = new TestCommunicationAdapter();
            controller.Register(adapter);
            var communication = new DeviceCommunication(controller, settings, new EventAggregator());
            adapter.Values[Tuple.Create(0x2000, 2)] = "AB12";
            // Both device keys named by the project values, 0xF980:2 and 0xF9C0:2, hold 5.
            // SafetyAddress is therefore 5 whichever key a strategy reads.
            adapter.Values[Tuple.Create(0xF980, 2)] = (ushort)5;
            adapter.Values[Tuple.Create(0xF9C0, 2)] = (ushort)5;
            adapter.Values[Tuple.Create(0x2004, 0)] = (ushort)1;
            // The project holds 9 under the names of the same two keys. ProjectSafetyAddress 9 can
            // only come from the project, and 5 only from the device.
            var project = new ProjectValues(new TestValue("I0XF980.2", 9), new TestValue("I0XF9C0.2", 9));

            // All four strategies are built with the same communication and project and must agree
            // on all three values.
            foreach (var values in new[]
            {
                new AddressConfirmationISeries(communication, project, null).GetConfirmationParameters(device),
                new EncoderConfirmationISeries(communication, project).GetEncoderConfirmationParameters(device),
                new ResetErrorAcknowledgeISeries(communication, project).GetResetErrorAcknowledgeParameters(device),
                new RestartAcknowledgeISeries(communication, project).GetRestartAcknowledgeParameters(device),
            })
            {
                Assert.Equal((ushort)5, values.SafetyAddress);
                Assert.Equal((ushort)9, values.ProjectSafetyAddress);
                Assert.Equal(1, values.AxisType);
            }
        }

        [Fact]
        public void ParametersetReleaseFailsWithoutWritingWhileTheDeviceIsNotReady()
        {
            var settings = new CommonSettingsComponent { DeviceInformation = new TestDevice() };
            var controller = new AdapterController();
            var adapter = new TestCommunicationAdapter();
            controller.Register(adapter);
            var release = new ParametersetReleaseISeries(new DeviceCommunication(controller, settings, new EventAggregator()));

            // The release slot reports 0 (idle), not 2 (ready): no code is written, so the release has not happened.
            adapter.Values[Tuple.Create(0x2110, 13)] = (byte)0;
            Assert.False(release.ReleaseParameterset(settings.DeviceInformation.EngineeringDevice, "AB12", new Checksum(5), 0).Success);
            Assert.False(adapter.Values.ContainsKey(Tuple.Create(0x2111, 2)));
        }

        [Fact]
        public void ParametersetIsNotEnabledAfterAFailedDownload()
        {
            var transfer = new TestTransfer();
            // TestTransfer serves as the transfer manager, its strategy and the parameter set
            // manager. The remaining dependencies are null or test descriptions.
            var functions = new DeviceFunctionsComponent(new EventAggregator(), transfer, transfer, null, new TestDescriptionManager(), new CommonSettingsComponent { DeviceInformation = new TestDevice() }, null, null, null, null, null, null);

            var values = new ReadOnlyCollection<IParameterValue>(new IParameterValue[] { new TestValue("speed", 7) });
            // The download reports failure, so the transfer fails and EnableParameterset is never
            // called: Enabled stays 0.
            Assert.False(functions.TransferParametersetToDevice(values).Success);
            Assert.Equal(0, transfer.Enabled);
        }

        // The project's parameter values, as the parameter manager holds them.
        private class ProjectValues : Lanrovel.Safety.SafetyParameterManager.ParameterManagerComponent
        {
            private readonly ReadOnlyCollection<IParameterValue> values;
            /// <summary>
            /// Passes nulls to the base and serves the given values from ParameterValues, the only
            /// member this class backs.
            /// </summary>
            public ProjectValues(params IParameterValue[] values) : base(null, null, null, null) { this.values = new ReadOnlyCollection<IParameterValue>(values); }
            public override ReadOnlyCollection<IParameterValue> ParameterValues => values;
        }

        // The device's transfer strategy, whose download fails, and the parameter set file writer.
        private class TestTransfer : ITransferManager, IDeviceTransfer, IParametersetManager
        {
            /// <summary>
            /// Counts calls to EnableParameterset; the failed-download test expects 0.
            /// </summary>
            public int Enabled;
            public string StrategyName => Name;
            public IDeviceTransfer GetTransferStrategy(ISafetyOptionDescription safetyOptionDescription) => this;
            public string Name => "test";
            public bool IsParametersetPersistent => true;
            public bool HasSafetyAddressValidation => false;
            public bool IsSavingParameterSetEnabled => true;
            /// <summary>
            /// The download fails every time, with a message and no checksum.
            /// </summary>
            public OperationResult<Checksum> DownloadParameterset(Stream stream) => new OperationResult<Checksum>(false, null, "download failed");
            public OperationResult UploadParameterset(Stream stream) => throw new NotSupportedException();
            public OperationResult EnableParameterset() { Enabled++; return new OperationResult(true); }
            public OperationResult VerifyDownloadPassword(string password, bool verifyDefaultPassword) => throw new NotSupportedException();
            public OperationResult VerifyDownloadPassword(byte[] passwordHash) => throw new NotSupportedException();
            public OperationResult SetDownloadPassword(string password) => throw new NotSupportedException();
            public OperationResult<ushort> ValidateSafetyOptionModuleId(ushort parametersetModuleId) => throw new NotSupportedException();
            public OperationResult<SafetyAddressPair> ValidateSafetyAddress() => throw new NotSupportedException();
            public OperationResult<IEnumerable<SafetyError>> ReadErrorFile(Stream stream) => throw new NotSupportedException();
            public OperationResult<bool> VerifyParameterSetVersion(ReadOnlyCollection<IParameterValue> parameterSet) => throw new NotSupportedException();
            public OperationResult FinalizeDownload(bool confirmDownload, bool retryRequestRejected) => throw new NotSupportedException();
            public bool VerifyDeviceServiceState(bool isDoubleAxis) => throw new NotSupportedException();
            public OperationResult SetDeviceIntoServiceState() => throw new NotSupportedException();
            public OperationResult SetDeviceState(bool isStoState) => throw new NotSupportedException();
            public OperationResult ResetParameterset() => throw new NotSupportedException();
            public Checksum DecodeChecksum(Checksum checksum) => throw new NotSupportedException();
            /// <summary>
            /// Saving the parameter set file succeeds, so only the download fails.
            /// </summary>
            public OperationResult Save(Stream stream, ReadOnlyCollection<IParameterValue> parameterset) => new OperationResult(true);
            public OperationResult<IParametersetDump> Load(Stream stream) => throw new NotSupportedException();
            public OperationResult Export(FileInfo fileInfo, ReadOnlyCollection<IParameterValue> parameterset, ExportFormat format) => throw new NotSupportedException();
            public OperationResult VerifyParametersetFile(string filePath) => throw new NotSupportedException();
            public Checksum CalculateChecksum(ReadOnlyCollection<IParameterValue> parameterValues) => throw new NotSupportedException();
            public OperationResult<Checksum> ValidateStreamData(Stream stream) => throw new NotSupportedException();
        }
    }
}
