using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Model.Device;
using Xunit;

namespace Device.Tests
{
    public class DeviceTests
    {
        static DeviceTests()
        {
            DeviceSystem.Start();
        }

        private static IIdentification Identification => SystemManager.GetService<IIdentification>();

        private static IDescriptionManager DescriptionManager => SystemManager.GetService<IDescriptionManager>();

        private static IDeviceDescription LoadDescription()
        {
            DescriptionManager.LoadDescriptionIndex();
            return DescriptionManager.DeviceDescriptions.Single();
        }

        // The device module registers its services; the description index is read from the
        // packages of the configured description folder, and a multiple slot of the description
        // gives one slot description per possible module.
        [Fact]
        public void DeviceModuleServicesReadTheDescriptionIndex()
        {
            Assert.Same(Identification, SystemManager.GetService<IOnlineIdentification>());

            IDeviceDescription description = LoadDescription();

            Assert.Equal(DeviceSystem.EncodedType, description.Identity.EncodedType);
            Assert.Equal(new System.Version(1, 2), description.Identity.Version);
            Assert.Equal(new[] { "Module[1]", "Module[2]" }, DescriptionManager.GetSlotDescriptions(description).Select(slot => slot.Id));
            Assert.Equal(0, DescriptionManager.GetDeviceModuleDescriptions(description).Count);
        }

        // A device answering the type of the description is identified by it through the
        // identification strategy its description names; one answering another type is heard but
        // not identified; a closed connection gives no response at all.
        [Fact]
        public void DeviceIsIdentifiedByTheDescriptionItsResponseFits()
        {
            IDeviceDescription description = LoadDescription();

            var identified = Identification.Identify(DeviceSystem.Connect("1"), null);
            var other = Identification.Identify(DeviceSystem.Connect("2"), null);

            Assert.Same(description, identified.SelectedDescription);
            Assert.True(identified.ResponseReceived);
            Assert.True(identified.IsLanrovelDevice);
            Assert.Equal(new System.Version(1, 2), identified.OnlineSoftwareVersion);
            Assert.Null(other.SelectedDescription);
            Assert.True(other.ResponseReceived);

            var closed = DeviceSystem.Connect("1");
            DeviceSystem.Adapter.Close(closed.Channel);
            var none = Identification.Identify(closed, null);
            Assert.False(none.ResponseReceived);
            Assert.Null(none.SelectedDescription);
        }

        // A device created from its description keeps it; inserting it into the project and
        // deleting it are told as device added and devices removed.
        [Fact]
        public void DeviceManagerTellsWhenDevicesAreAddedAndRemoved()
        {
            IDeviceDescription description = LoadDescription();
            var deviceManager = SystemManager.GetService<IDeviceManager>();
            var projectManager = SystemManager.GetService<IProjectManager>();
            var added = new List<IDevice>();
            var removed = new List<IDevice>();
            deviceManager.DeviceAdded += (sender, e) => added.Add(e.Device);
            deviceManager.DevicesRemoved += (sender, e) => removed.AddRange(e.Devices);

            IDevice device = deviceManager.CreateDevice(description);
            projectManager.Insert(projectManager.CurrentProject, device);

            Assert.Equal(new[] { device }, added);
            Assert.Contains(device, deviceManager.Devices);
            Assert.Same(description, DescriptionManager.GetDescription(device));
            Assert.Equal(DeviceSystem.EncodedType, SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device).Identity.LanrovelSoftwareIdentification.EncodedType);
            Assert.Equal(2, SystemManager.GetService<IDeviceModuleManager>().GetSlots(device).Count());

            deviceManager.DeleteDevice(device);

            Assert.Equal(new[] { device }, removed);
            Assert.DoesNotContain(device, deviceManager.Devices);
        }

        // The states the observation strategies report are served from the cache; without a
        // cached state a device without an STO strategy gets an error result, not an exception.
        [Fact]
        public void ReportedStatesAreKeptAndMissingStrategiesGiveErrorResults()
        {
            IDevice device = SystemManager.GetService<IDeviceManager>().CreateDevice(LoadDescription());
            var stoState = SystemManager.GetService<ISTOState>();
            var productCode = SystemManager.GetService<IProductCode>();

            Assert.True(stoState.GetSTOState(device, true).HasError);
            stoState.NotifySTOStateChanged(device, new AxisSTOState { AxisSpecifier = AxisSpecifier.AxisB, State = STOState.Active });
            Assert.Equal(STOState.Active, stoState.GetSTOState(device, true).Result[AxisSpecifier.AxisB]);
            Assert.False(stoState.HasSTOState(device));

            // The TA number is the low 10 bits of the product code.
            Assert.Equal(0x345u, productCode.GetTANumberFromProductCode(0x12345));
            Assert.False(SystemManager.GetService<IResetError>().CanResetError(device));
        }
    }
}
