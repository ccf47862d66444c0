/*
 * Prepares the process-wide service environment once: it sets up tracing next to the executable,
 * registers the service modules with SystemManager, connects the module repository server, starts
 * the services and, when a synchronizing object is given, injects services into it. The package
 * module receives a callback that registers the install and import package strategies on the
 * strategy manager it provides. InitializeEnvironment must run before anything uses these
 * services; later calls return at once because of IsInitialized. A failure to connect the
 * repository server is only traced, so startup continues without it.
 */
namespace Lanrovel.PackageManagerSysTray
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using Lanrovel.Engineering;
	using Lanrovel.Engineering.GuiSupport.Implementations;
	using Lanrovel.Engineering.PackageManagement.Contracts.Services;
	using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
	using Lanrovel.Implementations.Configuration;
	using Lanrovel.Implementations.DownloadManagement;
	using Lanrovel.Implementations.HelpManager;
	using Lanrovel.Implementations.ZenmeTo;
	using Lanrovel.Implementations.Packages;
	using Lanrovel.PackageManager.Utilities;
	using Lanrovel.PackageStrategy.ImportStrategyLibrary;
	using Lanrovel.PackageStrategy.ImportStrategyLibrary.FastProjectTemplates;
	using Lanrovel.PackageStrategy.StrategyLibrary;
	using Lanrovel.Engineering.EasyLicense.Implementations;
	using Lanrovel.Implementations.ModuleRepository;
	using Lanrovel.Implementations.PackageBuilder;
	using Lanrovel.Engineering.Settings.Implementations;

	internal class PackageManagerSysTrayStartUp
	{
		public static bool IsInitialized { get; private set; }

		private static ITracing tracing;

		public static void InitializeEnvironment(FileInfo executablePath, ISynchronizeInvoke synchronizeInvoke)
		{
			// The flag is set before any work, so a second call returns at once even if the first
			// call threw part-way.
			if (IsInitialized)
				return;
			IsInitialized = true;

			// Tracing is set up first, in the executable's directory, so the later steps can
			// trace.
			TracingStartUp.InitializeTracing(executablePath.Directory);

			InitializeServices(synchronizeInvoke);

			// With a synchronizing object, tracing is obtained for it; with null, as passed by
			// Program, it is obtained for the PackageUtilities type.
			tracing = synchronizeInvoke != null
				? SystemManager.GetTracing(synchronizeInvoke)
				: SystemManager.GetTracing(typeof(PackageUtilities));

			try
			{
				// Only this connection is guarded: its exception is traced and the remaining steps
				// still run.
				SystemManager.ConnectService<IModuleRepositoryServer>();
			}
			catch (Exception exception)
			{
				tracing.Exception(exception);
			}

			SystemManager.StartServices();

			// Injection happens only after StartServices, and only when a synchronizing object was
			// supplied.
			if (synchronizeInvoke != null)
				SystemManager.InjectServices(synchronizeInvoke);
		}

		private static void InitializeServices(ISynchronizeInvoke synchronizeInvoke)
		{
			// Leaves an already initialized SystemManager untouched, so modules are never added
			// twice.
			if(SystemManager.IsInitialized)
				return;

			// Each Add returns the builder, so all modules are chained on one Initialize call and
			// Startup runs only after every module is added.
			SystemManager.Initialize(synchronizeInvoke)
				.Add(new ConfigurationModule())
				.Add(new CustomSettingsModule())
				.Add(new DownloadManagementModule())
				.Add(new EasyLicenseModule())
				.Add(new GuiSupportModule())
				.Add(new HelpManagerModule())
				.Add(new ZenmeToModule())
				.Add(new ModuleRepositoryModule())
				.Add(new PackageBuilderModule())
				.Add(new PackagesModule(packageStrategyManager =>
				    {
						RegisterInstallPackageStrategies(packageStrategyManager);
						RegisterImportPackageStrategies(packageStrategyManager);
					}));
			SystemManager.Startup();
		}

		/// <summary>
		/// Registers 17 strategies under IInstallPackageStrategy; RegisterStrategy returns the
		/// manager, which lets the calls chain.
		/// </summary>
		private static void RegisterInstallPackageStrategies(IPackageStrategyManager packageStrategyManager)
		{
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

		/// <summary>
		/// Registers 16 strategies under IImportModuleStrategy through the same chained calls.
		/// </summary>
		private static void RegisterImportPackageStrategies(IPackageStrategyManager packageStrategyManager)
		{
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
				.RegisterStrategy<IImportModuleStrategy>(new PlcDesignerTemplateImportStrategy());
		}
	}
}
