// In no part: the start of PackageManager.exe, written from the programs that start it (the
// tray's StartPackageManager) and from the tray's and the command line's own starts.
namespace Lanrovel.PackageManager
{
    using System;
    using System.IO;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Customization;
    using Lanrovel.Engineering.Customization.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
    using Lanrovel.Implementations.DownloadManagement;
    using Lanrovel.Implementations.Packages;
    using Lanrovel.Implementations.ZenmeTo;
    using Lanrovel.PackageStrategy.ImportStrategyLibrary;
    using Lanrovel.PackageStrategy.ImportStrategyLibrary.FastProjectTemplates;
    using Lanrovel.PackageStrategy.StrategyLibrary;

    /// <summary>
    /// MainForm takes its module repository from SystemManager while it is being constructed, so
    /// the setup made here must be complete before any MainForm is created.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Stops with -1 where the signed customization beside the program is missing or refused,
        /// as the tray and the command line do; else shows the main window.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            // Only loading the customization is guarded, and only against CustomizationException;
            // any other exception is not caught here.
            try
            {
                // Assembly.Location gives the program's own file, so the customization is looked
                // up in the Customization folder beside it. Where no directory can be taken from
                // it, the empty string makes the path relative to the working directory.
                var directory = Path.GetDirectoryName(typeof(Program).Assembly.Location) ?? string.Empty;
                // The customization is registered before InitializeEnvironment calls Initialize,
                // so it is in SystemManager ahead of any module.
                SystemManager.RegisterInstance<ICustomization>(new Customization(new FileInfo(Path.Combine(directory, "Customization\\Customization.xml"))));
            }
            catch (CustomizationException)
            {
                // The -1 becomes the process exit code, and no window is shown.
                return -1;
            }

            // Both calls come before any window is created, which
            // SetCompatibleTextRenderingDefault requires.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Services are started before MainForm is constructed, because MainForm's field
            // initializer asks SystemManager for IModuleRepository.
            InitializeEnvironment();
            // Blocks until the main window closes; 0 is then the exit code.
            Application.Run(new MainForm());
            return 0;
        }

        /// <summary>Starts the package services with the strategies the tray registers.</summary>
        internal static void InitializeEnvironment()
        {
            // A second call does nothing, so the modules and strategies are registered only once
            // per process.
            if (SystemManager.IsInitialized)
            {
                return;
            }

            // Modules are added to the builder that Initialize returns, and only then do Startup
            // and StartServices run, in that order. The package module receives its install and
            // import strategies through the callback, each registered against its own interface.
            SystemManager.Initialize()
                .Add(new DownloadManagementModule())
                .Add(new ZenmeToModule())
                .Add(new PackagesModule(strategies => strategies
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
                    .RegisterStrategy<IImportModuleStrategy>(new ParameterHintsImportStrategy())));
            SystemManager.Startup();
            SystemManager.StartServices();
        }
    }
}
