using Lanrovel.Engineering;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.EasyLicense.Implementations;
using Lanrovel.Engineering.GuiSupport.Implementations;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.HelpManager.ParameterHints;
using Lanrovel.AddIn.ParameterList;
using Lanrovel.Implementations.AddInManagement;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ParameterListPrintAndHints.Tests
{
    /// <summary>
    /// The engineering system as Initializer.StartEngineeringSystem starts these parts: their
    /// modules added to the SystemManager. The customization (498 is out), the parameter,
    /// description, device module and module repository managers are not in this build's reach
    /// here: Moq doubles stand in for them. The add-in manager gets the parameter list add-in as
    /// Initializer.RegisterAddIns hands it over.
    /// </summary>
    internal static class ModulesSystem
    {
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        public static readonly Mock<IDeviceModuleManager> DeviceModuleManager = new Mock<IDeviceModuleManager>();
        public static readonly Mock<IModuleRepositoryAccess> ModuleRepositoryAccess = new Mock<IModuleRepositoryAccess>();

        static ModulesSystem()
        {
            SystemManager.Initialize()
                .Add(new EasyLicenseModule())
                .Add(new GuiSupportModule())
                .Add(new HelpManagerParameterHintsModule())
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAddIn(new ParameterListAddIn())));
            SystemManager.Startup();
            var customization = new Mock<ICustomization>();
            customization.Setup(c => c.CompanyNameKey).Returns("Lanrovel");
            SystemManager.RegisterInstance(customization.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(DeviceModuleManager.Object);
            SystemManager.RegisterInstance(ModuleRepositoryAccess.Object);
        }

        public static TService Get<TService>()
        {
            return SystemManager.GetService<TService>();
        }
    }
}
