/*
 * Brings up the package manager runtime once per process. It starts tracing next to the
 * executable, registers the configuration, custom settings, license and packages modules with
 * SystemManager, runs their startup and then starts the services. The packages module is given a
 * callback that fills its strategy manager with install, import and release strategies. Calls made
 * after SystemManager reports itself initialized return at once, so repeated calls do nothing.
 */
using System.ComponentModel;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
using Lanrovel.Implementations.Configuration;
using Lanrovel.Engineering.Settings.Implementations;
using Lanrovel.Engineering.EasyLicense.Implementations;
using Lanrovel.Implementations.Packages;
using Lanrovel.PackageStrategy.ReleaseStrategyLibrary;
using Lanrovel.PackageStrategy.StrategyLibrary;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Development;
using Lanrovel.PackageStrategy.ImportStrategyLibrary;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.FastProjectTemplates;
using System.IO;

namespace Lanrovel.PackageManagerCmd
{
    /// <summary>
    /// Static-only helper; Program calls InitializeEnvironment with the executable path and a null
    /// invoker.
    /// </summary>
    internal class PackageManagerCmdStartUp
    {
        /// <summary>
        /// Initializes the package manager environment.
        /// </summary>
        public static void InitializeEnvironment(FileInfo executablePath, ISynchronizeInvoke synchronizeInvoke)
        {
            // Returns at once on a second call, so tracing and modules are set up only once.
            if (SystemManager.IsInitialized)
            {
                return;
            }
            // FileInfo.Directory is the folder containing the executable, so tracing is set up
            // there before any module is added or started.
            TracingStartUp.InitializeTracing(executablePath.Directory);

            // Adds the modules and runs their startup first; StartServices below then runs on the
            // initialized manager.
            InitializeServices(synchronizeInvoke);

            // *** start the system manager ***
            SystemManager.StartServices();
            // Program passes null, so in this tool no services receive the invoker and only the
            // module setup above takes effect.
            if (synchronizeInvoke != null)
            {
                SystemManager.InjectServices(synchronizeInvoke);
            }
        }

        /// <summary>
        /// Initializes the services.
        /// </summary>
        private static void InitializeServices(ISynchronizeInvoke synchronizeInvoke)
        {
            // Guards a second time, so modules are only added when SystemManager has not yet been
            // initialized.
            if (SystemManager.IsInitialized)
            {
                return;
            }

            // add all modules you what you want to use
            SystemManager.Initialize(synchronizeInvoke)
                .Add(new ConfigurationModule())
                .Add(new CustomSettingsModule())
                .Add(new EasyLicenseModule())
                .Add(new PackagesModule(packageStrategyManager =>
                {
                    // The packages module calls this back with its strategy manager. Install
                    // strategies are registered first, then import, then release, each as a new
                    // instance.
                    RegisterInstallPackageStrategies(packageStrategyManager);
                    RegisterImportPackageStrategies(packageStrategyManager);
                    RegisterReleasePackageStrategies(packageStrategyManager);
                }
                ))
				;

            // (with this you execute all collected module starts)
            SystemManager.Startup();
        }

        /// <summary>
        /// Registers the strategies of the strategy library
        /// </summary>
        private static void RegisterInstallPackageStrategies(IPackageStrategyManager packageStrategyManager)
        {
            // Adds 17 install strategies, one new instance of each; RegisterStrategy returns the
            // manager, which lets the calls chain. A new install strategy is added by appending
            // another call here.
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
               .RegisterStrategy<IInstallPackageStrategy>(new UserDeviceDescriptionPdbStrategy())
               ;
        }

        /// <summary>
        /// Registers the strategies of the strategy library
        /// </summary>
        private static void RegisterImportPackageStrategies(IPackageStrategyManager packageStrategyManager)
        {
            // Adds 17 import strategies under IImportModuleStrategy, chained the same way as the
            // install list.
            packageStrategyManager
               .RegisterStrategy<IImportModuleStrategy>(new ApplicationImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new ApplicationTemplateImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new DeviceDescriptionImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new EasyUiDesignerProjectTemplatesImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new EncoderDescriptionImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new ErrorHintsImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new FastProjectTemplatesImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new FirmwareImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new LibrariesFileImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new MotorDataExchangeFileImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new MotorDescriptionImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new OnlineHelpImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new PackagesAttributesImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new ParameterHintsImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new PDBImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new PlcDesignerTemplateImportStrategy())
               .RegisterStrategy<IImportModuleStrategy>(new MultipleBaseDeviceLXDImportStrategy())
               ;
        }

        /// <summary>
        /// Registers the strategies of the strategy library
        /// </summary>
        private static void RegisterReleasePackageStrategies(IPackageStrategyManager packageStrategyManager)
        {
            // Only one release strategy, for device descriptions, is registered.
            packageStrategyManager
               .RegisterStrategy<IReleasePackageStrategy>(new DeviceDescriptionReleaseStrategy())
               ;
        }
    }
}
