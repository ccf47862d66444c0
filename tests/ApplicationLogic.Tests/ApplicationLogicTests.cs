/*
 * Tests the application logic against the system that ApplicationLogicSystem starts once: the real
 * application logic, project manager and connection manager over the simulation adapter, with Moq
 * doubles for the device, module, strategy, application and description services. Each test makes
 * devices with NewDevice or DeviceOfType, drives Logic or one of its services, and checks the
 * doubles' recorded calls or the resulting project and connection state. The doubles, the Devices
 * list and the current project are static, so setups, devices and folders left by one test are
 * still there in the next, and the tests run one after another.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.ApplicationLogic;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Moq;
using Xunit;
using static ApplicationLogic.Tests.ApplicationLogicSystem;

namespace ApplicationLogic.Tests
{
    public class ApplicationLogicTests
    {
        /// <summary>
        /// Reading a static field of ApplicationLogicSystem runs its static constructor, so the
        /// system is started and the project exists before any test body calls Logic.
        /// </summary>
        public ApplicationLogicTests()
        {
            Assert.NotNull(ApplicationLogicSystem.Devices);
        }

        /// <summary>
        /// Sets up the shared description double so that the new device's description has an
        /// identity with the given encoded type and version 1.0. Devices made with "E1" therefore
        /// share a type and a device made with "E2" does not; the link test expects pairing the
        /// "E2" device with an "E1" one to throw.
        /// </summary>
        private static IDevice DeviceOfType(string encodedType)
        {
            var device = NewDevice();
            var identity = Mock.Of<IDescriptionIdentity>(i => i.EncodedType == encodedType && i.Version == new Version(1, 0));
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity == identity));
            return device;
        }

        [Fact]
        public void TheModuleRegistersTheApplicationLogicServicesInTheSystemManager()
        {
            Assert.IsType<ApplicationLogicComponent>(Logic);
            Assert.Same(Logic, SystemManager.GetService<IApplicationLogic>());
            var assembly = typeof(ApplicationLogicModule).Assembly;
            Assert.Same(assembly, SystemManager.GetService<IDeviceLinks>().GetType().Assembly);
            Assert.Same(assembly, SystemManager.GetService<IDoubleAxes>().GetType().Assembly);
            Assert.Same(assembly, SystemManager.GetService<IDeviceDisplayInfoProvider>().GetType().Assembly);
            Assert.Same(assembly, SystemManager.GetService<IDeviceListConfiguration>().GetType().Assembly);
        }

        [Fact]
        public void ADeviceIsCreatedFromAnIdentificationResultWithItsModulesAndApplication()
        {
            var description = Mock.Of<IDeviceDescription>();
            var moduleDescription = Mock.Of<IDeviceModuleDescription>();
            var slot = Mock.Of<ISlot>();
            var application = Mock.Of<IApplicationDescription>();
            var modules = new[]
            {
                Mock.Of<IDeviceModuleIdentificationResult>(m => m.SlotDescription == Mock.Of<ISlotDescription>(s => s.Id == "S1") && m.SelectedDescription == moduleDescription),
                Mock.Of<IDeviceModuleIdentificationResult>(m => m.SlotDescription == null && m.SelectedDescription == moduleDescription),
            };
            var result = Mock.Of<IIdentificationResult>(r => r.SelectedDescription == description
                && r.IdentifiedDeviceModules == new ReadOnlyCollection<IDeviceModuleIdentificationResult>(modules)
                && r.IdentifiedApplication == application);
            // Only the "S1" lookup is set up, and the verify below expects exactly one insert into
            // that slot, so the second module, whose slot description is null, must not be
            // inserted into it.
            DeviceModuleManager.Setup(m => m.GetSlot(It.IsAny<IDevice>(), "S1")).Returns(slot);

            var device = Logic.CreateDevice(result);

            Assert.NotNull(device);
            DeviceModuleManager.Verify(m => m.InsertDeviceModule(moduleDescription, slot), Times.Once);
            ApplicationManager.Verify(m => m.InsertApplication(application, device), Times.Once);
            // The connection manager keeps the identification result the device was made from and
            // returns that very instance.
            Assert.Same(result, ConnectionManager.GetIdentificationResult(device));
        }

        [Fact]
        public void CreatingADeviceTakesTheExtensionsDescriptionAndNeedsASelectedOne()
        {
            Assert.Throws<ArgumentNullException>(() => Logic.CreateDevice(null));
            // A result whose SelectedDescription is Moq's default null yields no device rather
            // than an exception.
            Assert.Null(Logic.CreateDevice(Mock.Of<IIdentificationResult>()));

            var identified = Mock.Of<IDeviceDescription>();
            var extended = Mock.Of<IDeviceDescription>();
            var result = Mock.Of<IIdentificationResult>(r => r.SelectedDescription == identified);
            var extension = Mock.Of<IIdentificationExtension>(e => e.GetDeviceDescription(result) == extended
                && e.GetDeviceModuleDescriptions(result) == new ReadOnlyCollection<IDeviceModuleIdentificationResult>(new IDeviceModuleIdentificationResult[0]));
            // When an identification extension is found for the identified description, the device
            // is built from the extension's description: the verifies below show that CreateDevice
            // got extended once and identified never.
            DeviceStrategyManager.Setup(m => m.GetStrategy<IIdentificationExtension>(identified)).Returns(extension);

            Assert.NotNull(Logic.CreateDevice(result));
            DeviceManager.Verify(m => m.CreateDevice(extended), Times.Once);
            DeviceManager.Verify(m => m.CreateDevice(identified), Times.Never);
        }

        [Fact]
        public void AConnectionIsInUseWhileADeviceHoldsItAndItsChannelClosesWhenNoneDoes()
        {
            Assert.Throws<ArgumentNullException>(() => Logic.IsConnectionInUse(null));
            var deviceConnection = Connection("3");
            var device = NewDevice();
            Devices.Add(device);
            // Removing the device from Devices on deletion keeps the list that the double returns
            // in step once the logic deletes the device.
            DeviceManager.Setup(m => m.DeleteDevice(device)).Callback(() => Devices.Remove(device));
            ConnectionManager.Connect(device, deviceConnection);

            var connection = Connection("1");
            Assert.False(Logic.IsConnectionInUse(connection));
            var unidentified = Logic.AddUnidentifiedDevice(connection);
            Assert.True(Logic.IsConnectionInUse(connection));
            // The unidentified device is placed in the project under a parent displayed as "Online
            // Devices".
            Assert.Equal("Online Devices", ProjectManager.GetParent(unidentified).DisplayName);

            // The channel stays open while the connected device still uses it.
            Logic.RemoveUnidentifiedDevice(unidentified);
            Assert.False(Logic.IsConnectionInUse(connection));
            Assert.True(Logic.IsConnectionInUse(deviceConnection));
            Assert.True(connection.Channel.IsOpen);

            // Both connections use "SimulationChannel", so once the device goes and nothing holds
            // either connection, the device's connection and the shared channel both close.
            Logic.RemoveDevice(device);
            Assert.False(deviceConnection.IsOpen);
            Assert.False(connection.Channel.IsOpen);
        }

        [Fact]
        public void DeviceLinksPairCompatibleDevicesOnceAndDropThePairWhenADeviceLeavesTheProject()
        {
            var links = SystemManager.GetService<IDeviceLinks>();
            var offline = DeviceOfType("E1");
            var online = DeviceOfType("E1");
            var other = DeviceOfType("E2");
            var removed = new List<IDevice>();
            links.DeviceLinkRemoved += (sender, e) => removed.Add(e.Device1);

            // With true as the third argument the pair shares a description, which
            // UseSharedDeviceDescription reports for online until the link is replaced.
            links.AddDeviceLink(offline, online, true);
            Assert.Same(online, links.GetLinkedDevice(offline));
            Assert.True(links.UseSharedDeviceDescription(online));
            Assert.Throws<ApplicationException>(() => links.AddDeviceLink(other, online));
            Assert.Same(offline, links.GetLinkedDevice(online));

            // A new link takes the device out of its old one.
            var second = DeviceOfType("E1");
            links.AddDeviceLink(second, online);
            Assert.False(links.HasLink(offline));
            Assert.False(links.UseSharedDeviceDescription(online));
            links.RemoveLink(online);
            // The list holds only second: displacing offline raised no DeviceLinkRemoved event,
            // and RemoveLink(online) raised one whose Device1 is second.
            Assert.Equal(new[] { second }, removed);

            var folder = SystemManager.GetService<IObjectFactory>().CreateOnlineFolder("Folder");
            ProjectManager.Insert(ProjectManager.CurrentProject, folder);
            ProjectManager.Insert(folder, offline);
            links.AddDeviceLink(offline, online);
            // Removing the folder takes offline out of the project, and its link to online goes
            // with it.
            ProjectManager.Remove(folder);
            Assert.False(links.HasLink(online));
        }

        [Fact]
        public void ADoubleAxisWhoseAxisLeavesTheProjectLeavesItsPartnerASingleAxis()
        {
            var doubleAxes = SystemManager.GetService<IDoubleAxes>();
            var axisA = DeviceOfType("E1");
            var axisB = DeviceOfType("E1");
            var folder = SystemManager.GetService<IObjectFactory>().CreateOnlineFolder("Axes");
            ProjectManager.Insert(ProjectManager.CurrentProject, folder);
            ProjectManager.Insert(folder, axisA);
            ProjectManager.Insert(ProjectManager.CurrentProject, axisB);
            doubleAxes.AddDoubleAxis(axisA, axisB);
            var changes = new List<DoubleAxisEventArgs>();
            // The handler is added after AddDoubleAxis, so only changes caused by removing the
            // folder are counted, and there is exactly one.
            doubleAxes.DoubleAxisLinkChanged += (sender, e) => changes.Add(e);

            ProjectManager.Remove(folder);

            Assert.False(doubleAxes.IsPartOfDoubleAxis(axisB));
            Assert.Single(changes);
        }
    }
}
