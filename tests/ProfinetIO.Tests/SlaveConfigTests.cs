/*
 * Runs the repository, object manager and configuration controller against a fresh temporary
 * folder and project, so the PROFINET configuration is built through the same components the host
 * uses. InstallDevices converts Data/SmallDevice.xml with the GSDML converter and imports the
 * result and a controller description into a new repository source. Each test then loads an empty
 * project, initializes the configuration controller, adds a PLC object and plugs the controller
 * below it. The first test also plugs the device and reads the controller's configuration back;
 * the second starts monitoring and checks the watch on the connector's parameter. The folder is
 * deleted even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.ProfinetIO.Config;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>
    /// 279: a PROFINET IO device plugged below a controller in the device tree: the configuration controller marks the
    /// controller's configuration to be read again, and its configuration manager reads the device into it from the
    /// device connector of the description that the GSDML converter made.
    /// </summary>
    public class SlaveConfigTests
    {
        private static string TestFolder => Path.GetDirectoryName(typeof(SlaveConfigTests).Assembly.Location);

        /// <summary>The small GSDML file's device and the controller installed in a new repository source.</summary>
        private static IDeviceIdentification[] InstallDevices(string stFolder)
        {
            // All three assemblies are loaded before any system instance is requested from the
            // component manager.
            Assembly.Load("PELTELOR.ElreVia.ProfinetIO");
            Assembly.Load("PELTELOR.ElreVia.DeviceRepository");
            Assembly.Load("PELTELOR.ElreVia.OnlineManager");
            IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            // The source is named after the temporary folder, whose name holds a new GUID, so
            // separate tests don't share a source.
            IRepositorySource source = ((IRepositorySourceCollection2)repository.Sources).AddRepositorySource("PN " + Path.GetFileName(stFolder));
            source.LocationUrl = new Uri(stFolder).AbsoluteUri;

            var factory = (IDeviceDescriptionConverterFactory)ComponentManager.Singleton.CreateInstance(new Guid("{6066AEF4-F19A-41ac-A249-721BDAE32D40}"));
            IDeviceDescriptionConverter converter = factory.Create();
            using (Stream file = File.OpenRead(Path.Combine(TestFolder, "Data", "SmallDevice.xml")))
            {
                Assert.True(converter.Import(file, "GSDML-V2.35-Maker-SmallDevice-20260101.xml"));
            }
            // GetDeviceDescription writes description 0 into this stream, and its position is
            // reset to 0 before import because writing leaves it at the end.
            var description = new MemoryStream();
            converter.GetDeviceDescription(0, description);
            description.Position = 0;
            IDeviceIdentification slave = repository.ImportDevice(description, source, Path.Combine(stFolder, "SmallDevice.devdesc.xml"));
            IDeviceIdentification controller = repository.ImportDevice(Path.Combine(TestFolder, "Data", "Controller.devdesc.xml"), source);
            // Controller first and device second: the tests use ids[0] for the controller and
            // ids[1] for the device.
            return new[] { controller, slave };
        }

        [Fact]
        public void DevicePluggedBelowTheControllerComesIntoItsConfigurationWithSlotModuleAndConnector()
        {
            string stFolder = Path.Combine(Path.GetTempPath(), "pn6-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(stFolder);
            try
            {
                IDeviceIdentification[] ids = InstallDevices(stFolder);
                var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
                // An empty project from a minimal XML document; the mocked primary project carries
                // its handle, so lookups of the primary project land on this one.
                int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "pn", stFolder);
                TestProjectManager.Primary = Mock.Of<IProject>(p => p.Handle == nProject);
                var configController = (ConfigController)ComponentManager.Singleton.GetSystemInstance<IConfigController>();
                ((ISystemInstanceRequiresInitialization)configController).OnAllSystemInstancesAvailable();
                // The concrete ConfigController and TestDeviceManager types are needed to reach
                // PNConfigs, ConfigManager, Plug and CreateInfo.
                var deviceMgr = (TestDeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>();
                ConfigManager configManager = configController.ConfigManager;

                // The project's PLC, at the top of its device tree, that the controller is plugged below.
                Guid plcGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(), "PLC", -1);
                // Plug returns the new object's GUID, which becomes the parent for the next plug.
                Guid controllerGuid = deviceMgr.Plug(nProject, plcGuid, "PN_Controller", ids[0]);
                Guid slaveGuid = deviceMgr.Plug(nProject, controllerGuid, "Small_device", ids[1]);

                // The controller's configuration, loaded when it was plugged, is marked to be read again.
                Assert.True(configController.PNConfigs[controllerGuid].reload);
                // Reading with the controller's info takes in the device plugged below it; the
                // checks follow its description: one slot, the access point module in slot 0 with
                // ident 1, and subslots 1, 0x8000 and 0x8001.
                PNIOConfig config = configManager.LoadUpdateConfig(deviceMgr.CreateInfo(nProject, controllerGuid));
                SlaveConfig slave = config.slaveDevices.Single();
                Assert.Equal(slaveGuid, slave.guid);
                Assert.Equal("Small_device", slave.deviceName);
                Assert.True(slave.isPNIO2);
                Assert.Equal(0, slave.deviceIndex);
                Assert.Equal(new ushort[] { 1 }, slave.slots);
                Assert.Equal("small-device", slave.slaveCom.StationName);
                Assert.Equal(0x0101, slave.slaveParams.deviceID);
                Assert.Equal(0x002A, slave.slaveParams.vendorID);
                Assert.Equal(1u, slave.module.identNr);
                Assert.Equal(0, slave.module.slotNumber);
                Assert.Equal(new[] { 1, 32768, 32769 }, slave.internalSubmodules.Select(s => (int)s.subslotNumber));
                // The index maps the device's GUID to the same SlaveConfig instance held in
                // slaveDevices.
                Assert.Same(slave, config.index[slaveGuid]);

                // The device's connector leads up to its controller's; the controller has no device connector.
                IDeviceManagerInfo slaveInfo = deviceMgr.CreateInfo(nProject, slaveGuid);
                // Walks up from the device's child connector to the master connector;
                // LoadSlaveConfig on the controller itself returns null.
                Assert.Equal(ConfigManager.MODULETYPE_MASTER, configManager.GetPNMasterConnector(configManager.GetSlaveChildConnector(slaveInfo)).ModuleType);
                Assert.Null(configManager.LoadSlaveConfig(deviceMgr.CreateInfo(nProject, controllerGuid)));
            }
            finally
            {
                Directory.Delete(stFolder, true);
            }
        }

        /// <summary>Monitoring of the controller starts: the device states parameter of its host connector is watched.</summary>
        [Fact]
        public void MonitoringStartOnTheControllerWatchesTheDeviceStatesOfItsConnector()
        {
            string stFolder = Path.Combine(Path.GetTempPath(), "pn6-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(stFolder);
            try
            {
                IDeviceIdentification[] ids = InstallDevices(stFolder);
                var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
                int nProject = objectMgr.LoadProject(new MemoryStream(Encoding.UTF8.GetBytes("<Project Profile='p'/>")), "pn", stFolder);
                TestProjectManager.Primary = Mock.Of<IProject>(p => p.Handle == nProject);
                var configController = (ConfigController)ComponentManager.Singleton.GetSystemInstance<IConfigController>();
                ((ISystemInstanceRequiresInitialization)configController).OnAllSystemInstancesAvailable();
                var deviceMgr = (TestDeviceManager)ComponentManager.Singleton.GetSystemInstance<IDeviceManager>();
                Guid plcGuid = objectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), Mock.Of<IDeviceObject>(), "PLC", -1);
                Guid controllerGuid = deviceMgr.Plug(nProject, plcGuid, "PN_Controller", ids[0]);
                // Single requires exactly one connector of the master module type on the
                // controller.
                IConnector connector = deviceMgr.CreateInfo(nProject, controllerGuid).FindConnectors(ConfigManager.MODULETYPE_MASTER, null).Single();
                // Parameter 517 of the host parameter set must be a Moq mock, or Mock.Get throws;
                // it is made watchable and returns a mocked watch.
                Mock<IParameter> states = Mock.Get(connector.HostParameterSet.GetParameter(517));
                states.SetupGet(p => p.CanWatch).Returns(true);
                states.Setup(p => p.CreateWatch()).Returns(Mock.Of<IOnlineVarRef>());

                // StartMonitoring has an event handler's signature and is called directly with no
                // sender.
                configController.PNConfigs[controllerGuid].diagManager.StartMonitoring(null, EventArgs.Empty);

                // Starting once must create exactly one watch on the parameter.
                states.Verify(p => p.CreateWatch(), Times.Once());
            }
            finally
            {
                Directory.Delete(stFolder, true);
            }
        }
    }
}
