using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.DeviceObject;
using ELREVIA.InstallerIntegration;
using ELREVIA.InstallerIntegration.RequiredAddOns;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.ObjectCommands
{
	/// <summary>
	/// Used for Dependency Injection to declare all required services and other external dependencies.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Constructor. Calls the dependency injection mechanism to set up all declared dependencies.
		/// </summary>
		public DependencyBag()
		{
			// GetType() rather than typeof(DependencyBag) is passed, so the properties declared on
			// a subclass are filled as well as the ones below. Every dependency property has a
			// private setter, so this call is the only place they get values. InjectionComplete is
			// the hook that runs once that filling is done. Properties marked Optional are the
			// ones the environment may leave unresolved, so code reading them has to allow for
			// that.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Called by the dependency injection mechanism to signal completion.
		/// </summary>
		/// <remarks>Also allows an optional subclass to perform any desired additional injection.</remarks>
		public void InjectionComplete()
		{
		}

        #region Dependencies

        /// <summary>
        /// Provides access to the service ObjectMgrUtilities2.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IObjectManagerUtilities2> ObjectMgrUtilitiesProvider { get; private set; }

        /// <summary>
        /// Provides access to the shared service ObjectManager18.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager18> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Provides access to the export IViewFactory for the device element.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IViewFactory> DeviceNavigatorFactoryProvider { get; private set; }

        /// <summary>
        /// Provides access to the export IViewFactory for the POU element.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IViewFactory> POUsNavigatorFactoryProvider { get; private set; }

        /// <summary>
        /// Provides access to the shared service MessageStorage.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        /// <summary>
        /// Provides access to the shared service OptionStorage.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// Provides access to the shared service Engine3.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        /// <summary>
        /// Provides access to the service OnlineHelpService.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IOnlineHelpService> OnlineHelpServiceProvider { get; private set; }

        /// <summary>
        /// Provides access to the optional shared service FdtIntegration3.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFdtIntegration3> FdtIntegrationProvider { get; private set; }

        /// <summary>
        /// Provides access to the optional service IViewFactory for the device.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IViewFactory> ModuleTreeFactoryExportProvider { get; private set; }

        /// <summary>
        /// Provides access to the shared service DeviceRepository.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        /// <summary>
        /// Provides access to the shared service MessageService.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Provides access to the proxy which wraps the <see cref="IProfileInformation"/> implementation.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }
        
		/// <summary>
		/// Provides access to the optional instances of type <see cref="IDeviceCatalogue"/>.
		/// </summary>
		[InjectMultipleInstances(Optional=true)]
        public IMultipleInstancesProvider<IDeviceCatalogue> DeviceCataloguesProvider { get; private set; }

        /// <summary>
        /// Provides access to the DpiAdapter.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }
		
		/// <summary>
        /// Provides access to the optional <see cref="IHiddenObjectAdorner"/>s.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        /// <summary>
        /// Provides access to the exported <see cref="IProfileExtensionDialog2"/>.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IProfileExtensionDialog2> ProfileExtensionDialogProvider { get; private set; }

        /// <summary>
        /// Provides access to the exported <see cref="ICustomInformationalProfileService"/>.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ICustomInformationalProfileService> CustomInformationalProfileServiceProvider { get; private set; }

        /// <summary>
        /// Provides access to the exported <see cref="IProfileExtensionService2"/>.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IProfileExtensionService2> ProfileExtensionServiceProvider { get; private set; }

        /// <summary>
        /// Provides access to the optional exports of type INativeXmlImportTargetChecker
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<INativeXmlImportTargetChecker> NativeXmlImportTargetCheckersProvider { get; private set; }

        /// <summary>
        /// Provides access to the optional exports of type <see cref="IInstallerService3"/>
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IInstallerService3> InstallerServiceProvider { get; private set; }

        /// <summary>
        /// Provides access to the optional shared service <see cref="IRequiredAddOnsService3"/>
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IRequiredAddOnsService3> RequiredAddOnsServiceProvider { get; private set; }

		/// <summary>
		/// Provides access to the exported <see cref="IAnyTypeInformation"/>.
		/// </summary>
		[InjectAnyTypeInformation]
		public IAnyTypeInformation AnyTypeInfo { get; private set; }

		/// <summary>
        /// Provides access to the optional shared exported instances of type <see cref="IRequiredTypeGuidProvider2"/>.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IRequiredTypeGuidProvider2> RequiredTypeGuidProvidersProvider { get; private set; }

        /// <summary>
        /// Provides access to the main window for modal dialogs.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
        #endregion
    }
}
