using System;
using System.Globalization;
using Lanrovel.Safety.ChecksumCalculator;
using Lanrovel.Safety.CommonSettings;
using Lanrovel.Safety.DeviceCommunication;
using Lanrovel.Safety.DeviceFunctions;
using Lanrovel.Safety.DeviceFunctions.ConfirmationStrategies;
using Lanrovel.Safety.Integration.Adapters;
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
            Assert.True(descriptions.LoadSafetyOptionDescription(device, DescriptionManagerTests.MakePackage("0"), CultureInfo.InvariantCulture).Success);
            var controller = new AdapterController();
            var adapter = new TestCommunicationAdapter();
            controller.Register(adapter);
            var communication = new DeviceCommunication(controller, settings, new EventAggregator());
            var functions = new ConfirmationFunctions(descriptions, communication, null,
                new IAddressConfirmationStrategy[] { new AddressConfirmationISeries(communication, null, null) },
                new IParametersetReleaseStrategy[0], new ISafetyEncoderConfirmationStrategy[0], new IRestartAcknowledgeStrategy[0], new IResetErrorAcknowledgeStrategy[0]);
            var command = Tuple.Create(0x2110, 12);
            var code = Tuple.Create(0x2111, 2);
            var values = new ConfirmationParameterValues("AB12", 5, 7, 0, null);

            Assert.True(functions.IsAddressConfirmationSupported(device));
            Assert.False(functions.IsSafetyEncoderConfirmationSupported(device));

            // The device is ready, and finishes the command (state 0) once the code arrives.
            adapter.Values[command] = (byte)2;
            adapter.OnWrite = key => { if (key.Equals(code)) adapter.Values[command] = (byte)0; };
            var confirmed = functions.ConfirmSafetyAddress(device, values);
            Assert.True(confirmed.Success, string.Join("; ", confirmed.Messages));
            var written = Assert.IsType<uint>(adapter.Values[code]);

            // The same values give the same code; a device that rejects it (state 3) reports its error number.
            adapter.Values[command] = (byte)2;
            adapter.Values[Tuple.Create(0x2111, 1)] = 77u;
            adapter.OnWrite = key => { if (key.Equals(code)) adapter.Values[command] = (byte)3; };
            var rejected = functions.ConfirmSafetyAddress(device, values);
            Assert.Equal(written, adapter.Values[code]);
            Assert.False(rejected.Success);
            Assert.Contains("(77)", string.Join("; ", rejected.Messages));

            // Not started on the device, or the device offline: nothing is written.
            adapter.Values[command] = (byte)3;
            adapter.Values.Remove(code);
            Assert.False(functions.ConfirmSafetyAddress(device, values).Success);
            adapter.State = ConnectionState.Offline;
            adapter.Values[command] = (byte)2;
            Assert.False(functions.ConfirmSafetyAddress(device, values).Success);
            Assert.False(adapter.Values.ContainsKey(code));
        }
    }
}
