/*
 * Gives the online manager static access to the host environment's services and factories, all
 * routed through one DependencyBag that is built lazily. Every member reads s_bag.Value, so the
 * bag is constructed on the first access to any member and reused after that. Lazy<T> in its
 * default mode runs that construction only once, even when several threads touch it first at the
 * same time. Most properties return a provider's Value, while methods call a Create or TryCreate
 * method on their provider each time they are invoked. The class keeps no other state and needs no
 * particular call order.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.GatewayService;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Core.LanguageModel;
using global::ELREVIA.Online.Services;
using _3S.ELREVIA.Environment;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Static and internal, so only this assembly can reach it, and every member is a one-line
	/// forward to the shared bag.
	/// </summary>
	static internal class APEnvironment
	{
		#region add-on services with mandatory availability

		/// <summary>
		/// Lazy wrapper around all properties of this class
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// Unlike most properties, this reads a member of ProfileInformation directly rather than a
		/// provider's Value. FrameForm likewise reads FrameFormProxy.FrameForm.
		/// </summary>
		public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;
		/// <summary>
		/// If the DependencyBag constructor itself read any APEnvironment member, Lazy&lt;T&gt;
		/// would detect the recursive Value access and throw InvalidOperationException, so the bag
		/// must be buildable without this class.
		/// </summary>
		public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
		public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
		public static OnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;
		/// <summary>
		/// Methods named Create... forward to the provider's Create on every call instead of
		/// reading a cached Value. Whether repeated calls yield the same object is up to the
		/// provider.
		/// </summary>
		public static IDeviceAddressHandler2 CreateDeviceAddressHandler() => s_bag.Value.DeviceAddressHandlerProvider.Create();
		public static ILoggerTextTranslatorFactory CreateLoggerTextTranslatorFactory() => s_bag.Value.LoggerTextTranslatorFactoryProvider.Create();
		public static IDeviceManager DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;
		public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;
		public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;
		public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
		/// <summary>
		/// The Try prefix adds no handling here. The call forwards to Create exactly like the other
		/// factory methods, so the provider alone decides what comes back when the service is
		/// unavailable.
		/// </summary>
		public static IOnlineCodeStateProvider2 TryCreateOnlineCodeStateProvider()
			=> s_bag.Value.OnlineCodeStateProviderProvider.Create();
		public static IArchiveReader CreateXmlArchiveReader() => s_bag.Value.XmlArchiveReaderProvider.Create();
		public static IArchiveWriter CreateXmlArchiveWriter() => s_bag.Value.XmlArchiveWriterProvider.Create();
		public static ICodegenerator CreateCode386() => s_bag.Value.Code386Provider.Create();
		public static IUserManagement UserManagementOrNull => s_bag.Value.UserManagementProvider.Value;
		public static ILanguageModelUtilities2 LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;
		public static IBPManager7 BPMgr => s_bag.Value.BPMgrProvider.Value;
		public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;
		public static IEngine8 Engine => s_bag.Value.EngineProvider.Value;
		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
			=> s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		public static IAddressInfoFactory AddressInfoFactory => s_bag.Value.AddressInfoFactoryProvider.Value;
		public static ILanguageModelManager30 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
		public static ILMServiceProvider3 LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;
		public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;
		public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;
		public static IEnumerable<IGatewayClient> CreateGatewayClients() => s_bag.Value.GatewayClientsProvider.Create();
		public static IEnumerable<IGatewayConfigEditorFactory> CreateGatewayConfigEditorFactories()
			=> s_bag.Value.GatewayConfigEditorFactoriesProvider.Create();
		public static IEnumerable<IOnlineFeatureChecker> CreateOnlineFeatureCheckers()
			=> s_bag.Value.OnlineFeatureCheckersProvider.Create();
		public static IEnumerable<ISyncOnlineFileProvider> CreateSyncOnlineFileProviders()
			=> s_bag.Value.SyncOnlineFileProvidersProvider.Create();
		public static IEnumerable<IInteractiveLoginHandler> CreateInteractiveLoginHandlers()
			=> s_bag.Value.InteractiveLoginHandlersProvider.Create();
		public static IDynamicModuleProvider TryCreateDynamicModuleProvider()
			=> s_bag.Value.DynamicModuleProviderProvider.Create();
		public static IEnumerable<ICustomDownloadTagProvider> CreateCustomDownloadTagProviders()
			=> s_bag.Value.CustomDownloadTagProvidersProvider.Create();
		/// <summary>
		/// Returns the whole sequence from CompactDownloadBlobProvider.Create, and selecting an
		/// element is left to the caller.
		/// </summary>
		public static IEnumerable<ICompactDownloadBlobProvider> TryCreateFirstCompactDownloadBlob()
			=> s_bag.Value.CompactDownloadBlobProvider.Create();
		/// <summary>
		/// Guid-keyed lookups share AnyProvider. TryCreate and Create differ only in which method
		/// of that provider they call, while CreateCodegenerator uses the separate
		/// AnyCodegeneratorProvider.
		/// </summary>
		public static object TryCreate(Guid typeGuid) => s_bag.Value.AnyProvider.TryCreate(typeGuid);
		public static object Create(Guid typeGuid) => s_bag.Value.AnyProvider.Create(typeGuid);
		public static ICodegenerator CreateCodegenerator(Guid typeGuid) => s_bag.Value.AnyCodegeneratorProvider.Create(typeGuid);
		public static IAddressCalculator TryCreateAddressCalculator() => s_bag.Value.AddressCalculatorProvider.Create();
		/// <summary>
		/// Exposed as a property reading Value, whereas the other sequences are obtained through
		/// Create methods.
		/// </summary>
		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners => s_bag.Value.HiddenObjectAdornersProvider.Value;

		#endregion

		#region add-on services with optional availability

		/// <summary>
		/// Optional members are reached exactly like the mandatory ones, and nothing here checks
		/// availability, so the provider and the caller decide what an absent service yields.
		/// </summary>
		public static ISecurityManager3 SecurityMgr => s_bag.Value.SecurityMgrProvider.Value;
		public static ILoggerEntriesCustomizer LoggerEntriesCustomizerOrNull => s_bag.Value.LoggerEntriesCustomizerProvider.Value;
		public static IGatewayConnectionCustomizer GatewayConnectionCustomizerOrNull => s_bag.Value.GatewayConnectionCustomizerProvider.Value;
		public static ICustomMonitoringConfigurator CustomMonitoringConfiguratorOrNull => s_bag.Value.CustomMonitoringConfiguratorProvider.Value;
		public static IOnlineUtility2 TryCreateOnlineUtility2() => s_bag.Value.OnlineUtility2Provider.Create();
		public static IGatewayService GatewayService => s_bag.Value.GatewayServiceProvider.Value;
		public static IEnumerable<ILoggerEntriesHandler> LoggerEntriesHandlerList => s_bag.Value.LoggerEntriesHandlerListProvider.Value;
		public static ISecurityEncryptionService2 SecurityEncryptionService => s_bag.Value.SecurityEncryptionServiceProvider.Value;
		public static IDownloadInfoProvider DownloadInfoProvider => s_bag.Value.DownloadInfoProviderProvider.Value;
		public static IEnumerable<ILicensedSoftwareMetricCheckableDuringDownloadProvider> CreateLicensedSoftwareMetricProviders()
			=> s_bag.Value.LicensedSoftwareMetricProvidersProvider.Create();
		public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;
		public static IMessageCategory DownloadMessageCategoryOrNull => s_bag.Value.DownloadMessageCategoryProvider.Value;
		public static IMessageCategory OnlineMessageCategoryOrNull => s_bag.Value.OnlineMessageCategoryProvider.Value;
		public static IInactivityService InactivityService => s_bag.Value.InactivityServiceProvider.Value;

		#endregion
	}
}
