/*
 * Builds one engineering system shared by all LFL tests. A static constructor registers a Moq
 * double for each outside service with SystemManager, adds the LflManagement and TCI modules and
 * starts the system, and Get resolves services from it. Tests reach the doubles through the public
 * fields to set up, raise and verify calls, so the same mocks serve every test class. The
 * assembly-wide attribute turns off parallel test runs, so one test's setups are not replaced
 * while another runs.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Implementations.LflManagement;
using Lanrovel.Implementations.TCI;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Lfl.Tests
{
    /// <summary>
    /// The engineering system as the program starts these parts: the LFL management and TCI modules
    /// added to the SystemManager. The services they use are other parts: Moq doubles stand in for them.
    /// </summary>
    internal static class LflSystem
    {
        /// <summary>
        /// Public so tests can call Setup, Raise and Verify on them; the Object of each is the
        /// instance registered in SystemManager, so a setup here changes what the modules get.
        /// </summary>
        public static readonly Mock<IDeviceManager> DeviceManager = new Mock<IDeviceManager>();
        public static readonly Mock<INavigator> Navigator = new Mock<INavigator>();
        public static readonly Mock<IProjectManager> ProjectManager = new Mock<IProjectManager>();
        public static readonly Mock<IDeviceModuleManager> DeviceModuleManager = new Mock<IDeviceModuleManager>();
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();
        public static readonly Mock<IParameterFileManager> ParameterFileManager = new Mock<IParameterFileManager>();
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        public static readonly Mock<ILxdDescriptionManager> LxdDescriptionManager = new Mock<ILxdDescriptionManager>();
        public static readonly Mock<ISafetyManager> SafetyManager = new Mock<ISafetyManager>();
        public static readonly Mock<IDependencyManager> DependencyManager = new Mock<IDependencyManager>();

        /// <summary>
        /// Runs once, on first use of LflSystem; the doubles are registered before the modules are
        /// added and Startup runs, so they are already in SystemManager when the modules start.
        /// </summary>
        static LflSystem()
        {
            SystemManager.RegisterInstance(DeviceManager.Object);
            SystemManager.RegisterInstance(Navigator.Object);
            SystemManager.RegisterInstance(ProjectManager.Object);
            SystemManager.RegisterInstance(DeviceModuleManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(ParameterFileManager.Object);
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(LxdDescriptionManager.Object);
            SystemManager.RegisterInstance(SafetyManager.Object);
            SystemManager.RegisterInstance(DependencyManager.Object);
            SystemManager.Initialize()
                .Add(new LflManagementModule())
                .Add(new TCIModule());
            SystemManager.Startup();
        }

        /// <summary>
        /// Resolves from SystemManager; the first call runs the static constructor, so the system
        /// is started before any lookup.
        /// </summary>
        public static TService Get<TService>()
        {
            return SystemManager.GetService<TService>();
        }
    }
}
