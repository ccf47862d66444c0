/*
 * Gives the library manager plug-in static access to the host services it depends on.
 * APEnvironment reads each service through one lazily built DependencyBag, whose constructor asks
 * the component model to fill its attributed provider properties. The first access to a bag-backed
 * member triggers that injection, and later accesses reuse the same bag. Shared providers are read
 * through Value, non-shared ones through Create on each call, and optional single providers may
 * stay null, so the OrNull members return null then. The encrypted archive readers and the profile
 * members go straight to the component manager instead.
 */
using System;
using System.Collections.Generic;
using ELREVIA.Security.SecurityManager;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DocExport;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;
using ELREVIA.Engine;
using ELREVIA.ProjectLanguageModelProvider;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Static facade over the injected services of the library manager. Every member reads through s_bag,
	/// so the first access builds the DependencyBag and every later access reuses it.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// Like every Value-based service member here, this reads the provider of a Shared = true
		/// injection in DependencyBag.
		/// </summary>
		static public IObjectManager14 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

		/// <summary>
		/// Reached through s_bag, so the first call to any bag-backed member builds the bag.
		/// </summary>
		static public IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

		/// <summary>
		/// The library manager of this plug-in, as the host hands it out to every other plug-in.
		/// </summary>
		static public IManagedLibraryManager15 ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }

		/// <summary>
		/// Read through Value each call; no copy is held in this class.
		/// </summary>
		static public ICompilerVersionManager7 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }

		/// <summary>
		/// The cast to the concrete LibraryLoader throws InvalidCastException if the injected
		/// ILibraryLoader16 is of another type.
		/// </summary>
		static public LibraryLoader LibraryLoader { get { return (LibraryLoader)s_bag.Value.LibraryLoaderProvider.Value; } }

		/// <summary>
		/// ParameterTreeTableNode.SetValue parses edited values through a builder created from this
		/// manager.
		/// </summary>
		static public ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

		static public ILMServiceProvider LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }

		/// <summary>
		/// The provider is declared as IUnboundPlaceholderService2, and the cast to the concrete
		/// class throws if the instance is of another type.
		/// </summary>
		static public UnboundPlaceholderService UnboundPlaceholderService { get { return (UnboundPlaceholderService)s_bag.Value.UnboundPlaceholderServiceProvider.Value; } }

		/// <summary>
		/// Shared, like the members above, so all callers reach the instance behind the one
		/// provider.
		/// </summary>
		static public IRequiredLibraryProvider RequiredLibraryProviderSystemInstance { get { return s_bag.Value.RequiredLibraryProviderProvider.Value; } }

		static public IRebrandingHandler RebrandingHandler { get { return s_bag.Value.RebrandingHandlerProvider.Value; } }

		static public IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }

		static public IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

		static public IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

		static public ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

		static public ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }

		static public IDeviceManager DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }

		static public ISandboxService SandboxService { get { return s_bag.Value.SandboxServiceProvider.Value; } }

		static public IProjectInfoServices ProjectInfoServices { get { return s_bag.Value.ProjectInfoServicesProvider.Value; } }

		/// <summary>
		/// Shared counterpart of CreateObjectMgrUtilities: read through Value instead of Create.
		/// </summary>
		static public IObjectManagerUtilities3 ObjectMgrUtilitiesShared { get { return s_bag.Value.ObjectMgrUtilitiesSharedProvider.Value; } }

		/// <summary>
		/// Create is called on every call rather than reading a Value, unlike
		/// ObjectMgrUtilitiesShared.
		/// </summary>
		static public IObjectManagerUtilities3 CreateObjectMgrUtilities() { return s_bag.Value.ObjectMgrUtilitiesProvider.Create(); }

		/// <summary>
		/// Each Create* member calls Create on a non-shared provider and hands back what it
		/// returns.
		/// </summary>
		static public IVersion CreateVersionImpl() { return s_bag.Value.VersionImplProvider.Create(); }

		static public IArchiveWriter CreateBinaryArchiveWriter() { return s_bag.Value.BinaryArchiveWriterProvider.Create(); }

		static public IArchiveReader CreateBinaryArchiveReader() { return s_bag.Value.BinaryArchiveReaderProvider.Create(); }

		static public ILibraryDownloadItem CreateLibraryDownloadItem() { return s_bag.Value.LibraryDownloadItemProvider.Create(); }

		/// <summary>
		/// The readers of encrypted library archives are found by their type guids, so that the plain host runs without them.
		/// </summary>
		static public Guid EncryptedBinaryArchiveReaderTypeGuid { get { return new Guid("{3E0D4E3B-4C85-4F74-9F4A-0C1A1B5F2D60}"); } }

		/// <summary>
		/// Parsed into a new Guid on every read, like EncryptedBinaryArchiveReaderTypeGuid.
		/// </summary>
		static public Guid NewEncryptedBinaryArchiveReaderTypeGuid { get { return new Guid("{9B2B3B5E-1A0C-4C8E-8E0B-7A4C3C6F1E21}"); } }

		/// <summary>
		/// Created through the component manager by type guid rather than through the bag. The cast
		/// throws if the created object is not an IArchiveReader.
		/// </summary>
		static public IArchiveReader CreateEncryptedBinaryArchiveReader() { return (IArchiveReader)ComponentManager.Singleton.CreateInstance(EncryptedBinaryArchiveReaderTypeGuid); }

		/// <summary>
		/// Same path as CreateEncryptedBinaryArchiveReader, using the second type guid.
		/// </summary>
		static public IArchiveReader CreateNewEncryptedBinaryArchiveReader() { return (IArchiveReader)ComponentManager.Singleton.CreateInstance(NewEncryptedBinaryArchiveReaderTypeGuid); }

		/// <summary>
		/// The multiple-instance members read Value or call Create without a null check, unlike the
		/// optional single services below.
		/// </summary>
		static public IEnumerable<ILibraryMappingProvider> LibraryMappingProviders { get { return s_bag.Value.LibraryMappingProvidersProvider.Value; } }

		static public IEnumerable<ISecureServerProvider> SecureServerProviders { get { return s_bag.Value.SecureServerProvidersProvider.Value; } }

		static public IEnumerable<ILibraryDownloadUrlProvider> LibraryDownloadUrlProviders { get { return s_bag.Value.LibraryDownloadUrlProvidersProvider.Value; } }

		/// <summary>
		/// Create is called on each call, so every use asks the provider again.
		/// </summary>
		static public IEnumerable<ISecondLevelPlaceholderResolution> CreateSecondLevelPlaceholderResolutions() { return s_bag.Value.SecondLevelPlaceholderResolutionsProvider.Create(); }

		static public IEnumerable<IRequiredLibraryConsumer> CreateRequiredLibraryConsumers() { return s_bag.Value.RequiredLibraryConsumersProvider.Create(); }

		static public IEnumerable<IRebrandingProvider> CreateRebrandingProviders() { return s_bag.Value.RebrandingProvidersProvider.Create(); }

		#region optional services (null where no plug-in serves them)
		/// <summary>
		/// The provider is injected as ISecurityManager. The as cast gives null both when no
		/// provider was set and when the instance lacks ISecurityManager5.
		/// </summary>
		static public ISecurityManager5 SecurityMgrOrNull { get { return s_bag.Value.SecurityMgrProvider?.Value as ISecurityManager5; } }

		/// <summary>
		/// Narrowed with as from IVersionCompatibilityManager to version 4, so it is null when the
		/// provider is unset or the instance is older.
		/// </summary>
		static public IVersionCompatibilityManager4 VersionCompatibilityManager4OrNull { get { return s_bag.Value.VersionCompatibilityManagerProvider?.Value as IVersionCompatibilityManager4; } }

		/// <summary>
		/// Null when the optional provider was left unset.
		/// </summary>
		static public IOEMLibraryLicenseProvider OEMLibraryLicenseProviderOrNull { get { return s_bag.Value.OEMLibraryLicenseProviderProvider?.Value; } }

		static public IJSONDocExport JSONDocExporterOrNull { get { return s_bag.Value.JSONDocExporterProvider?.Value; } }

		static public ILibDocProvider LibDocProviderOrNull { get { return s_bag.Value.LibDocProviderProvider?.Value; } }

		static public IUnresolvedUnboundPlaceholderUpdater UnresolvedUnboundPlaceholderUpdaterOrNull { get { return s_bag.Value.UnresolvedUnboundPlaceholderUpdaterProvider?.Value; } }

		static public ILibraryDownloadDialogLauncher LibraryDownloadDialogLauncherOrNull { get { return s_bag.Value.LibraryDownloadDialogLauncherProvider?.Value; } }

		/// <summary>
		/// Null when the provider is unset, like the OrNull members, though its name lacks that
		/// suffix.
		/// </summary>
		static public IProjectLanguageModelProvider ProjectLanguageModel { get { return s_bag.Value.ProjectLanguageModelProvider?.Value; } }
		#endregion

		/// <summary>
		/// The profile the host runs with, and its name (the repositories and library settings are kept per profile).
		/// </summary>
		static public Profile Profile { get { return ComponentManager.Singleton.ActiveProfile; } }

		/// <summary>
		/// Also read from the component manager directly.
		/// </summary>
		static public string ProfileName { get { return ComponentManager.Singleton.ActiveProfileName; } }

		/// <summary>
		/// Lazy&lt;T&gt; built from a factory alone is thread-safe, so concurrent first accesses
		/// build a single bag. An exception thrown by the constructor is cached and rethrown on
		/// every later access.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Holder whose properties are filled by the component model from their Inject* attributes.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Injection runs inside the constructor, so the bag is complete by the time the Lazy
		/// returns it. GetType() gives DependencyBag, whose attributed properties are the ones
		/// filled.
		/// </summary>
		public DependencyBag()
		{
			// Fills the properties whose setters are private, going by their Inject attributes.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#region IDependencyInjectable Members
		/// <summary>
		/// Nothing to do after injection; the properties are only read later through APEnvironment.
		/// </summary>
		public void InjectionComplete()
		{
		}
		#endregion

		/// <summary>
		/// The providers marked Shared = true back the Value-based members of APEnvironment.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager15> ManagedLibraryMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager7> CompilerVersionMgrProvider { get; private set; }

		/// <summary>
		/// Declared as ILibraryLoader16, while APEnvironment.LibraryLoader casts the value to the
		/// concrete LibraryLoader.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader16> LibraryLoaderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

		/// <summary>
		/// Declared as IUnboundPlaceholderService2, while APEnvironment casts the value to the
		/// concrete UnboundPlaceholderService.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IUnboundPlaceholderService2> UnboundPlaceholderServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IRequiredLibraryProvider> RequiredLibraryProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IRebrandingHandler> RebrandingHandlerProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ISandboxService> SandboxServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IProjectInfoServices> ProjectInfoServicesProvider { get; private set; }

		/// <summary>
		/// Shared provider for ObjectMgrUtilitiesShared; ObjectMgrUtilitiesProvider below is the
		/// non-shared one for the same interface.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesSharedProvider { get; private set; }

		/// <summary>
		/// Providers without Shared back the Create* members of APEnvironment.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ILibraryDownloadItem> LibraryDownloadItemProvider { get; private set; }

		/// <summary>
		/// Optional multiple-instance providers marked Shared; APEnvironment reads these through
		/// Value.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<ILibraryMappingProvider> LibraryMappingProvidersProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<ISecureServerProvider> SecureServerProvidersProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<ILibraryDownloadUrlProvider> LibraryDownloadUrlProvidersProvider { get; private set; }

		/// <summary>
		/// Without Shared; APEnvironment calls Create on these for each use.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<ISecondLevelPlaceholderResolution> SecondLevelPlaceholderResolutionsProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IRequiredLibraryConsumer> RequiredLibraryConsumersProvider { get; private set; }

		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IRebrandingProvider> RebrandingProvidersProvider { get; private set; }

		/// <summary>
		/// Optional single providers may stay null, and APEnvironment reads each of them with ?. .
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ISecurityManager> SecurityMgrProvider { get; private set; }

		/// <summary>
		/// Injected under the base interface and narrowed to IVersionCompatibilityManager4 by
		/// APEnvironment.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IVersionCompatibilityManager> VersionCompatibilityManagerProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IOEMLibraryLicenseProvider> OEMLibraryLicenseProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IJSONDocExport> JSONDocExporterProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILibDocProvider> LibDocProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IUnresolvedUnboundPlaceholderUpdater> UnresolvedUnboundPlaceholderUpdaterProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILibraryDownloadDialogLauncher> LibraryDownloadDialogLauncherProvider { get; private set; }

		/// <summary>
		/// Read by APEnvironment.ProjectLanguageModel, which returns null when this provider is
		/// unset.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IProjectLanguageModelProvider> ProjectLanguageModelProvider { get; private set; }
	}
}
