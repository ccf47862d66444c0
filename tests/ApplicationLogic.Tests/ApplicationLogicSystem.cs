using System.Collections.Generic;
using System.IO;
using DorsaVo;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.ApplicationLogic;
using Lanrovel.Implementations.Communication;
using Lanrovel.Model.Device;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ApplicationLogic.Tests
{
    /// <summary>
    /// The engineering system as the loader starts it: the implementation assemblies beside the
    /// tests (application logic, project manager, connection manager, communication) are loaded
    /// and started by the SystemManager; the communication pool holds the simulation adapter.
    /// The device, parameter, description, navigator, configuration and device application
    /// services are not in this build's reach here: Moq doubles stand in for them.
    /// </summary>
    internal static class ApplicationLogicSystem
    {
        public static readonly List<IDevice> Devices = new List<IDevice>();
        public static readonly Mock<IDeviceManager> DeviceManager = new Mock<IDeviceManager>();
        public static readonly Mock<IDeviceModuleManager> DeviceModuleManager = new Mock<IDeviceModuleManager>();
        public static readonly Mock<IDeviceStrategyManager> DeviceStrategyManager = new Mock<IDeviceStrategyManager>();
        public static readonly Mock<IApplicationManager> ApplicationManager = new Mock<IApplicationManager>();
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();
        public static readonly Mock<INavigator> Navigator = new Mock<INavigator>();
        public static readonly Mock<IConfiguration> Configuration = new Mock<IConfiguration>();
        public static readonly Mock<IDeviceApplicationManager> DeviceApplicationManager = new Mock<IDeviceApplicationManager>();
        public static readonly Mock<IIdentification> Identification = new Mock<IIdentification>();

        static ApplicationLogicSystem()
        {
            SystemManager.Initialize();
            SystemManager.LoadImplementations(Path.GetDirectoryName(typeof(ApplicationLogicSystem).Assembly.Location), ex => { });

            // Mono cannot list the types of the application logic assembly (its WPF window), so the
            // loader skips it here: its module is added as the loader adds it.
            SystemManager.Initialize().Add(new ApplicationLogicModule());
            SystemManager.Startup();

            var simulation = new CommunicationAdapterSimulation();
            for (var id = 1; id <= 3; id++)
            {
                simulation.CreateDevice(id.ToString(), new LXDDevice(null));
            }

            var pool = new CommunicationAdapterPool();
            pool.Register(simulation);
            SystemManager.RegisterInstance<ICommunicationAdapterPool>(pool);
            SystemManager.RegisterInstance<ICommunication>(new CommunicationComponent());
            DeviceManager.Setup(m => m.Devices).Returns(() => new ReadOnlyCollection<IDevice>(Devices));
            DeviceManager.Setup(m => m.CreateDevice(It.IsAny<IDeviceDescription>())).Returns(() => NewDevice());
            SystemManager.RegisterInstance(DeviceManager.Object);
            SystemManager.RegisterInstance(DeviceModuleManager.Object);
            SystemManager.RegisterInstance(DeviceStrategyManager.Object);
            SystemManager.RegisterInstance(ApplicationManager.Object);
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(Navigator.Object);
            SystemManager.RegisterInstance(Configuration.Object);
            SystemManager.RegisterInstance(DeviceApplicationManager.Object);
            SystemManager.RegisterInstance(Identification.Object);

            ProjectManager.CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject("Project");
        }

        public static IApplicationLogic Logic => SystemManager.GetService<IApplicationLogic>();

        public static IProjectManager ProjectManager => SystemManager.GetService<IProjectManager>();

        public static IConnectionManager ConnectionManager => SystemManager.GetService<IConnectionManager>();

        /// <summary>A device of the project manager, as the device manager creates it.</summary>
        public static IDevice NewDevice()
        {
            var lxdDevice = new LXDDevice(null);
            lxdDevice.CreateChild<LXDIdentity>();
            return SystemManager.GetService<IObjectFactory>().CreateDevice(lxdDevice);
        }

        /// <summary>An open connection of the simulation adapter ("1" to "3").</summary>
        public static Lanrovel.Engineering.Communication.Contracts.Model.IConnection Connection(string id)
        {
            return ConnectionManager.CreateConnection(new ConnectionInformation(id, "SimulationChannel", "", ""));
        }
    }
}
