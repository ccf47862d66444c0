/*
 * Wires the muting component to the description manager and a strategy manager with two I-series
 * muting strategies, which talk to a fake adapter through DeviceCommunication. The test checks
 * that muting support depends on a loaded description, whose StrategyList names
 * MutingStrategyISeries. Before loading, muting is unsupported and reads as inactive. After
 * loading, the state comes from address 10352 sub 1 and the identification from addresses 8192 and
 * 63872 sub 2 of the adapter's value table.
 */
using System;
using System.Globalization;
using Lanrovel.Safety.ChecksumCalculator;
using Lanrovel.Safety.CommonSettings;
using Lanrovel.Safety.DeviceCommunication;
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.MutingInputStates;
using Lanrovel.Safety.MutingInputStates.Strategy;
using Lanrovel.Safety.Strategies;
using Prism.Events;
using Xunit;

namespace Safety.Tests
{
    public class MutingTests
    {
        [Fact]
        public void MutingUsesDescribedStrategyToReadStateAndIdentificationFromDevice()
        {
            var settings = new CommonSettingsComponent { DeviceInformation = new TestDevice() };
            var device = settings.DeviceInformation.EngineeringDevice;
            var descriptions = new Lanrovel.Safety.DescriptionManager.DescriptionManager(new ChecksumCalculation(), settings);
            var controller = new AdapterController();
            var adapter = new TestCommunicationAdapter();
            controller.Register(adapter);
            var events = new EventAggregator();
            var communication = new DeviceCommunication(controller, settings, events);
            // Both strategies are offered to MutingManager; which one applies is decided with the
            // loaded description's MutingStrategy entry.
            var strategies = new IMutingStrategy[] { new MutingStrategyISeriesAck(events, communication, settings, null, null, null, null), new MutingStrategyISeries(events, communication, settings, null, null, null, null) };
            var muting = new Muting(descriptions, new MutingManager(strategies));

            // No description loaded yet: no strategy, and the state falls back to inactive.
            Assert.False(muting.IsMutingSupported);
            Assert.Equal(MutingState.Inactive, muting.GetMutingState().ResultObject);

            // The description is loaded for the device the settings hold, the one GetMutingState
            // reads from.
            Assert.True(descriptions.LoadSafetyOptionDescription(device, DescriptionManagerTests.MakePackage("0"), CultureInfo.InvariantCulture).Success);
            Assert.True(muting.IsMutingSupported);
            // 0x0001FFFF and 0x0000FFFF differ only in bit 16 (0x00010000), so that bit alone
            // turns Active into Inactive while the low 16 bits are set in both.
            adapter.Values[Tuple.Create(10352, 1)] = 0x0001FFFFu;
            Assert.Equal(MutingState.Active, muting.GetMutingState().ResultObject);
            adapter.Values[Tuple.Create(10352, 1)] = 0x0000FFFFu;
            // ReadMutingState takes the device explicitly, where GetMutingState uses the settings'
            // device.
            Assert.Equal(MutingState.Inactive, muting.ReadMutingState(device).ResultObject);

            adapter.Values[Tuple.Create(8192, 2)] = "SN42";
            // The safety address is stored as a ushort and comes back as the number 9.
            adapter.Values[Tuple.Create(63872, 2)] = (ushort)9;
            var identification = muting.GetIdentificationParameters(device);
            Assert.True(identification.Success);
            Assert.Equal("SN42", identification.ResultObject.SerialNumber);
            Assert.Equal(9, identification.ResultObject.SafetyAddress);
        }
    }
}
