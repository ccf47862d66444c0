/*
 * Starts the engineering platform at most once per process. The method asks the system manager for
 * a module container and registers one customization object under two interfaces. It then fills
 * the container with the feature modules, starts the system manager, and only after that
 * initializes the modules. Three modules get a private callback from this class rather than a
 * finished list. These callbacks hand a fixed set of add-ins, device strategy registrars or
 * install package strategies to whichever manager the module passes in.
 */
using Lanrovel.AddIn.DeviceIPC;
using Lanrovel.AddIn.ParameterList;
using Lanrovel.DriveCommissioningData.Implementations;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Customization.Lanrovel;
using Lanrovel.Engineering.Device.ControllerPlatform.Implementations;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.EasyLicense.Implementations;
using Lanrovel.Engineering.GuiSupport.Implementations;
using Lanrovel.Engineering.ManualDeviceControl.Main.Implementations.Engine;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Implementations.Action;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Implementations.ApplicationController;
using Lanrovel.Implementations.ApplicationLogic;
using Lanrovel.Implementations.Communication;
using Lanrovel.Implementations.Configuration;
using Lanrovel.Implementations.ConnectionManager;
using Lanrovel.Implementations.DataTransferManager;
using Lanrovel.Implementations.Device;
using Lanrovel.Implementations.DeviceApplication;
using Lanrovel.Implementations.DeviceApplicationBuilder;
using Lanrovel.Implementations.Encoder;
using Lanrovel.Implementations.ErrorTexts;
using Lanrovel.Implementations.ErrorTextsExportManager;
using Lanrovel.Implementations.GciManager;
using Lanrovel.Implementations.HelpManager;
using Lanrovel.Implementations.HelpManager.ErrorHints;
using Lanrovel.Implementations.HelpManager.ParameterHints;
using Lanrovel.Implementations.HelpManager.Utilities;
using Lanrovel.Implementations.ModuleRepository;
using Lanrovel.Implementations.Motor;
using Lanrovel.Implementations.Navigator;
using Lanrovel.Implementations.Notification;
using Lanrovel.Implementations.PackageBuilder;
using Lanrovel.Implementations.Packages;
using Lanrovel.Implementations.Parameter;
using Lanrovel.Implementations.ParameterFileManager;
using Lanrovel.Implementations.ParameterGuiManager;
using Lanrovel.Implementations.ParameterMenu;
using Lanrovel.Implementations.ParameterSetTransfer;
using Lanrovel.Implementations.ParameterStateManager;
using Lanrovel.Implementations.Password;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Implementations.Safety;
using Lanrovel.Implementations.ServiceDataUpload;
using Lanrovel.Implementations.SliceIO;
using Lanrovel.Implementations.WriteAccessProtection;
using Lanrovel.PackageStrategy.StrategyLibrary;

namespace Lanrovel.Engineering.Core
{
    /// <summary>This class is the starting point of the engineering platform.</summary>
    public static class Initializer
    {
        /// <summary>
        /// The application title is used only to build the customization object, so it ends up only
        /// in that object.
        /// </summary>
        public static void StartEngineeringSystem(string applicationTitle)
        {
            // A repeated call returns here without registering or adding anything. This means the
            // title from any later call is ignored, and the first caller's customization stays in
            // place.
            if (SystemManager.IsInitialized)
            {
                return;
            }
            // The container returned here is filled by the chained Add calls below. It is
            // initialized as the last step of this method, after the system manager has started.
            EngineeringModulesContainer modulesContainer = SystemManager.Initialize();
            // Register the customization as instance implementing multiple interfaces.
            var customization = new Customization.Lanrovel.Customization(applicationTitle);
            // The same object is registered under both interfaces, so a consumer of either
            // interface reaches one shared instance and its state.
            SystemManager.RegisterInstance<ICustomization>(customization);
            SystemManager.RegisterInstance<ICustomization2>(customization);
            // Finally assemble all services and their dependencies until the modules
            // are initialized from within a correct dependency order.
            modulesContainer
                .Add(new ControllerPlatformModule())
                .Add(new EasyLicenseModule())
                .Add(new GuiSupportModule())
                .Add(new ActionModule())
                .Add(new AddInManagerModule(RegisterAddIns))
                .Add(new ApplicationControllerModule())
                .Add(new ApplicationLogicModule())
                .Add(new CommunicationModule())
                .Add(new ConfigurationModule())
                .Add(new ConnectionManagerModule())
                .Add(new DataTransferModule())
                .Add(new DeviceModule(RegisterDeviceStrategies))
                .Add(new DeviceApplicationModule())
                .Add(new DeviceApplicationBuilderModule())
                .Add(new EncoderModule())
                .Add(new ErrorTextsModule())
                .Add(new ErrorTextExportModule())
                .Add(new GciModule())
                .Add(new HelpManagerModule())
                .Add(new HelpManagerErrorHintsModule())
                .Add(new HelpManagerParameterHintsModule())
                .Add(new HelpManagerUtilitiesModule())
                .Add(new ManualControlModule())
                .Add(new MotorModule())
                .Add(new NavigatorModule())
                .Add(new NotificationModule())
                .Add(new PackageBuilderModule())
                .Add(new ModuleRepositoryModule())
                .Add(new PackagesModule(RegisterInstallPackageStrategies))
                .Add(new ParameterModule())
                .Add(new ParameterFileManagerModule())
                .Add(new ParameterGuiManagerModule())
                .Add(new ParameterMenuModule())
                .Add(new ParameterSetTransferModule())
                .Add(new ParameterStateManagerModule())
                .Add(new PasswordModule())
                .Add(new ProjectManagerModule())
                .Add(new SafetyModule())
                .Add(new ServiceDataUploadModule())
                .Add(new SliceIOModule())
                .Add(new SliceIOGuiModule())
                .Add(new global::Engineering.Implementations.IoLink.IoLinkModule())
                .Add(new WriteAccessProtectionModule())
                .Add(new DriveCommissioningModule());

            // Startup runs only after the customization instances are registered and every module
            // has been added. InitializeModules comes after it, so modules are initialized against
            // a system manager that has already started.
            SystemManager.Startup();
            modulesContainer.InitializeModules();
        }

        /// <summary>
        /// This is passed as a delegate to AddInManagerModule. The module decides when it runs and
        /// which manager it receives; this method only supplies the add-ins.
        /// </summary>
        private static void RegisterAddIns(IAddInManager addInManager)
        {
            // The chain relies on RegisterAddIn returning a manager to call again. Two add-ins are
            // registered, in the order written.
            addInManager
                .RegisterAddIn(new DeviceIPCAddIn())
                .RegisterAddIn(new ParameterListAddIn());
        }

        /// <summary>
        /// This is handed to DeviceModule as its callback. It passes the manager two registrar
        /// objects and does not list individual device strategies here.
        /// </summary>
        private static void RegisterDeviceStrategies(Engineering.Device.Contracts.Services.IDeviceStrategyManager deviceStrategyManager)
        {
            // Each AddDeviceStrategies call returns a manager, which allows the second registrar
            // to be added in the same expression.
            deviceStrategyManager
                .AddDeviceStrategies(new DeviceStrategiesRegistrar())
                .AddDeviceStrategies(new DeviceStrategiesRegistrarCommon());
        }

        /// <summary>
        /// This is handed to PackagesModule as its callback. It registers the install strategies
        /// that package installation can draw on, and the module decides when that happens.
        /// </summary>
        private static void RegisterInstallPackageStrategies(IPackageStrategyManager packageStrategyManager)
        {
            // All seventeen strategies are registered under the same IInstallPackageStrategy type
            // argument, so the manager holds them as a group for that one interface. A new install
            // strategy needs its own RegisterStrategy line in this chain.
            packageStrategyManager
            .RegisterStrategy<IInstallPackageStrategy>(new Application9400InstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new ApplicationTemplateInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new DeviceDescriptionInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new EncoderDescriptionInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new EngToolEnvInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new ErrorHintsInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new FastProfileInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new FastProjectTemplatesInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new FirmwareInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new LibrariesFileInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new MotorDescriptionInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new MotorWithUserPackageIdInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new OnlineHelpInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new PackagesAttributesInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new ParameterHintsInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new StandardInstallStrategy())
            .RegisterStrategy<IInstallPackageStrategy>(new UserDeviceDescriptionPdbStrategy());
        }
    }
}
