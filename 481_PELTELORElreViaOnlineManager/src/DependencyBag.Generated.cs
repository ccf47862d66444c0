/*
 * Gathers the components the online manager code depends on into one object by having the
 * component model fill its attributed properties during construction. Most properties hold a
 * provider rather than the component itself, and each attribute picks how the value is resolved: a
 * single instance, multiple instances, any instance, the frame form or the active profile, in some
 * cases marked shared or optional. Callers create a bag and read the providers they need. No other
 * state is kept here.
 */
using System;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.ObjectsWin;
using PELTELOR.ElreVia.Core.EngineWin;
using PELTELOR.ElreVia.Core.OnlineWin;
using PELTELOR.ElreVia.SecurityWin;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Implements IDependencyInjectable so the component model can treat it as an injection target.
	/// Every property has a private setter, so outside code cannot assign the values directly.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag() 
		{
			// Injection runs inside the constructor, so new DependencyBag() hands back an object
			// whose properties have already been processed. GetType() passes the runtime type, so
			// the injector reads the attributes of the actual instance, including a subclass if
			// one is created.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}
		
		/// <summary>
		/// The body is empty, so completing injection triggers no extra setup here.
		/// </summary>
		public void InjectionComplete()
		{
		}
					
		/// <summary>
		/// In this class each attribute with Shared = true sits on a property typed as a shared
		/// provider interface, and each attribute without it sits on a non-shared one. A new entry
		/// should keep the flag and the property type in step.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// Unlike most entries, this one and ProfileInformation receive the object itself instead
		/// of a provider that wraps it.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		/// <summary>
		/// Resolves the concrete OnlineManager class rather than an interface, so this entry is
		/// tied to that implementation.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.OnlineManager.OnlineManager> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.DeviceCommunicationEditor.IDeviceAddressHandler2> DeviceAddressHandlerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Logging.ILoggerTextTranslatorFactory> LoggerTextTranslatorFactoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.DeviceObject.IDeviceManager> DeviceMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		/// <summary>
		/// Code386Provider and AnyCodegeneratorProvider both target ICodegenerator, one through
		/// InjectSingleInstance and the other through InjectAnyInstance.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator> Code386Provider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.OnlineCommands.IOnlineCodeStateProvider2> OnlineCodeStateProviderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> XmlArchiveReaderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> XmlArchiveWriterProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.UserManagement.IUserManagement> UserManagementProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Breakpoints.IBPManager7> BPMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine8> EngineProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.IAddressInfoFactory> AddressInfoFactoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager30> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider3> LMServiceProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.DeviceObject.IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		/// <summary>
		/// From here on, five optional, non-shared IMultipleInstancesProvider entries collect
		/// gateway clients, config editor factories, feature checkers, sync file providers and
		/// login handlers.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.Core.Online.GwClient.IGatewayClient> GatewayClientsProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.Core.Online.IGatewayConfigEditorFactory> GatewayConfigEditorFactoriesProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.Core.Online.IOnlineFeatureChecker> OnlineFeatureCheckersProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.Core.Online.ISyncOnlineFileProvider> SyncOnlineFileProvidersProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.Core.Online.IInteractiveLoginHandler> InteractiveLoginHandlersProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IDynamicModuleProvider> DynamicModuleProviderProvider { get; private set; }

		/// <summary>
		/// InjectActiveProfile takes no Shared or Optional settings here and yields the profile
		/// information directly.
		/// </summary>
		[InjectActiveProfile()]
		public IProfileInformation ProfileInformation { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.Core.Online.ICustomDownloadTagProvider> CustomDownloadTagProvidersProvider { get; private set; }

		/// <summary>
		/// Despite its singular name, this is a multiple-instances provider like the entry above
		/// it.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.Core.Online.ICompactDownloadBlobProvider> CompactDownloadBlobProvider { get; private set; }

		/// <summary>
		/// Typed over object, so its generic argument places no interface constraint on what it
		/// hands out.
		/// </summary>
		[InjectAnyInstance()]
		public IAnyInstanceProvider<object> AnyProvider { get; private set; }

		[InjectAnyInstance()]
		public IAnyInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator> AnyCodegeneratorProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.IAddressCalculator> AddressCalculatorProvider { get; private set; }

		/// <summary>
		/// This is one of two entries that combine InjectMultipleInstances with Shared = true. The
		/// other is LoggerEntriesHandlerListProvider, and both use
		/// ISharedMultipleInstancesProvider.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<PELTELOR.ElreVia.Core.Objects.IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Security.ISecurityManager3> SecurityMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.ILoggerEntriesCustomizer> LoggerEntriesCustomizerProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IGatewayConnectionCustomizer> GatewayConnectionCustomizerProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.ICustomMonitoringConfigurator> CustomMonitoringConfiguratorProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineUtility2> OnlineUtility2Provider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.GatewayService.IGatewayService> GatewayServiceProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<PELTELOR.ElreVia.Core.Online.ILoggerEntriesHandler> LoggerEntriesHandlerListProvider { get; private set; }

		/// <summary>
		/// Declared with global:: so the ELREVIA root namespace is not looked up inside the
		/// PELTELOR namespaces this file sits in.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<global::ELREVIA.Online.Services.ISecurityEncryptionService2> SecurityEncryptionServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IDownloadInfoProvider> DownloadInfoProviderProvider { get; private set; }

		/// <summary>
		/// This interface sits one namespace deeper, under Core.Online.OnlineManager, than the
		/// other online-service dependencies.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.Core.Online.OnlineManager.ILicensedSoftwareMetricCheckableDuringDownloadProvider> LicensedSoftwareMetricProvidersProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }

		/// <summary>
		/// This entry and OnlineMessageCategoryProvider request the same IMessageCategory interface
		/// with identical attribute settings. Only the property names differ.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageCategory> DownloadMessageCategoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageCategory> OnlineMessageCategoryProvider { get; private set; }

		/// <summary>
		/// The only dependency drawn from the _3S.ELREVIA namespace root. It is shared and not
		/// marked optional.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<_3S.ELREVIA.Environment.IInactivityService> InactivityServiceProvider { get; private set; }
	}
}
