/*
 * Starts one engineering system per test run in a static constructor and exposes its services and
 * the Moq doubles registered into it. The constructor adds the modules and registers every double
 * with SystemManager ahead of Startup. It then creates the current project that NewDevice inserts
 * into. The doubles are static and shared by all tests, so setups stay in place from one test to
 * the next. Tests therefore key their setups by fresh devices, and parallel test runs are disabled
 * for the assembly.
 */
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Implementations.Engine;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Implementations.Safety;
using Lanrovel.Model.Device;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SafetyAndManualControl.Tests
{
    /// <summary>
    /// The engineering system as Initializer starts it, with the safety and manual control modules
    /// and the project manager added to the SystemManager. The device, description, parameter,
    /// package, connection and GCI services are not in reach here: Moq doubles stand in for them.
    /// </summary>
    internal static class ModulesSystem
    {
        /// <summary>
        /// Tests configure these doubles, and the system receives the same objects through
        /// RegisterInstance.
        /// </summary>
        public static readonly Mock<IDeviceManager> DeviceManager = new Mock<IDeviceManager>();
        public static readonly Mock<IDeviceModuleManager> DeviceModuleManager = new Mock<IDeviceModuleManager>();
        public static readonly Mock<IDeviceStrategyManager> DeviceStrategyManager = new Mock<IDeviceStrategyManager>();
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();
        public static readonly Mock<ISafetyDevices> SafetyDevices = new Mock<ISafetyDevices>();
        public static readonly Mock<IModuleRepositoryAccess> ModuleRepositoryAccess = new Mock<IModuleRepositoryAccess>();
        public static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager>();
        public static readonly Mock<IGciManager> GciManager = new Mock<IGciManager>();
        public static readonly Mock<IDeviceDisplayInfoProvider> DisplayInfoProvider = new Mock<IDeviceDisplayInfoProvider>();

        static ModulesSystem()
        {
            // The modules are chained onto the result of Initialize before any instance is
            // registered.
            SystemManager.Initialize()
                .Add(new ProjectManagerModule())
                .Add(new ManualControlModule())
                .Add(new SafetyModule());
            SystemManager.RegisterInstance(DeviceManager.Object);
            SystemManager.RegisterInstance(DeviceModuleManager.Object);
            SystemManager.RegisterInstance(DeviceStrategyManager.Object);
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(SafetyDevices.Object);
            SystemManager.RegisterInstance(ModuleRepositoryAccess.Object);
            SystemManager.RegisterInstance(ConnectionManager.Object);
            SystemManager.RegisterInstance(GciManager.Object);
            SystemManager.RegisterInstance(DisplayInfoProvider.Object);
            // Startup comes after all registrations; the project is created afterwards through the
            // system's own object factory.
            SystemManager.Startup();
            // Every device made by NewDevice is inserted into this project.
            ProjectManager.CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject("Project");
        }

        /// <summary>
        /// Resolved from the started system on every access.
        /// </summary>
        public static IProjectManager ProjectManager => Service<IProjectManager>();

        /// <summary>A service of the started system.</summary>
        public static T Service<T>() => SystemManager.GetService<T>();

        /// <summary>A device of the project, as the object factory creates it.</summary>
        public static IDevice NewDevice()
        {
            // Builds the raw device with an identity child, wraps it through the object factory
            // and adds it to the current project, so project-level calls such as the modified flag
            // apply to it.
            var lxdDevice = new LXDDevice(null);
            lxdDevice.CreateChild<LXDIdentity>();
            var device = SystemManager.GetService<IObjectFactory>().CreateDevice(lxdDevice);
            ProjectManager.Insert(ProjectManager.CurrentProject, device);
            return device;
        }

        /// <summary>Lets the description manager describe the device with the encoded type.</summary>
        public static void Describe(IDevice device, string encodedType)
        {
            // Only the identity's encoded type is set up; a later Describe of the same device
            // replaces this setup.
            var identity = new Mock<IDescriptionIdentity>();
            identity.Setup(i => i.EncodedType).Returns(encodedType);
            var description = new Mock<IDeviceDescription>();
            description.Setup(d => d.Identity).Returns(identity.Object);
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(description.Object);
        }
    }
}
