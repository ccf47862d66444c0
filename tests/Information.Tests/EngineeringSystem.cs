using Lanrovel.AddIn.DeviceI700;
using Lanrovel.AddIn.Information;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Information.Tests
{
    /// <summary>
    /// The engineering system with the add-in manager: the information add-in found in its assembly (RegisterAssembly,
    /// the way add-in files are loaded), the i700 add-in registered as its host plug-in (414) does, and the i700
    /// function strategy factory found by RegisterStrategyComponents as the loader does. Connection, project,
    /// description and parameter managers, description warnings (101) and customization are Moq doubles.
    /// </summary>
    internal static class EngineeringSystem
    {
        public static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager>();
        public static readonly Mock<IDescriptionWarnings> DescriptionWarnings = new Mock<IDescriptionWarnings>();
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();

        static EngineeringSystem()
        {
            SystemManager.RegisterInstance(ConnectionManager.Object);
            SystemManager.RegisterInstance(Mock.Of<IProjectManager>());
            SystemManager.RegisterInstance(DescriptionWarnings.Object);
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(Mock.Of<ICustomization>(c => c.PackageManager.Title == "Package Manager" && c.EasyStarter.Title == "Easy Starter"));
            SystemManager.Initialize()
                .Add(new AddInManagerModule(addInManager =>
                {
                    ((AddInManager)addInManager).RegisterAssembly(typeof(InformationPageAddIn).Assembly);
                    addInManager.RegisterAddIn(new Devicei700AddIn());
                }));
            SystemManager.Startup();
            SystemManager.RegisterStrategyComponents(typeof(Devicei700AddIn).Assembly);
        }

        public static void Start()
        {
        }

        public static IDevice Device(string encodedType)
        {
            var device = Mock.Of<IDevice>();
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType));
            return device;
        }
    }
}
