/*
 * Gives the library manager editor static access to host services: each member forwards to a
 * provider held in one DependencyBag, which is built lazily on the first member access and reused
 * for the lifetime of the class. Every provider marked Shared in DependencyBag is exposed here as
 * a property that reads the provider's Value. Every other provider is reached through a Create or
 * TryCreate method that calls the provider's Create on each call. Nothing is cached here beyond
 * the bag itself, so each read goes back to its provider. The bag's constructor runs the
 * dependency injection, so the first caller of any member pays that cost, and any failure there
 * appears at that first access.
 */
using System;
using System.Collections.Generic;
using ELREVIA.WebView2Wrapper;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectInfoObject;
namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// No member checks whether its backing provider is null; if injection leaves a provider unset,
	/// the member that reads it throws NullReferenceException.
	/// </summary>
	static class APEnvironment
	{
		#region FrameForm
		/// <summary>
		/// Reads the form through the injected proxy on each access instead of storing it, so
		/// callers get whatever the proxy holds at that moment.
		/// </summary>
		static public IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
		#endregion

		#region MessageService
		static public IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		#endregion

		#region UndoMgr
		/// <summary>
		/// Each call goes to the non-shared provider's Create again; no instance is held in this
		/// class between calls.
		/// </summary>
		static public IUndoManager2 CreateUndoMgr() { return s_bag.Value.UndoMgrProvider.Create(); }
		#endregion

		#region ProjectInfoObject
		static public IProjectInfoObject CreateProjectInfoObject() { return s_bag.Value.ProjectInfoObjectProvider.Create(); }
		#endregion

		#region VersionImpl
		static public IVersion CreateVersionImpl() { return s_bag.Value.VersionImplProvider.Create(); }
		#endregion

		#region TargetSettingsMgr
		static public ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
		#endregion

		#region ObjectMgr
		static public IObjectManager14 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		#endregion

		#region BinaryArchiveWriter
		static public IArchiveWriter CreateBinaryArchiveWriter() { return s_bag.Value.BinaryArchiveWriterProvider.Create(); }
		#endregion

		#region BinaryArchiveReader
		static public IArchiveReader CreateBinaryArchiveReader() { return s_bag.Value.BinaryArchiveReaderProvider.Create(); }
		#endregion

		#region PlaceholderResolution
		static public ILibraryPlaceholderResolution2 PlaceholderResolution { get { return s_bag.Value.PlaceholderResolutionProvider.Value; } }
		#endregion

		#region ManagedLibraryMgr
		static public IManagedLibraryManager15 ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }
		#endregion

		#region LibraryLoader
		static public ILibraryLoader16 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }
		#endregion

		#region OptionStorage
		static public IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		#endregion

		#region NavigatorControl
		static public INavigatorControl CreateNavigatorControl() { return s_bag.Value.NavigatorControlProvider.Create(); }
		#endregion

		#region Engine
		static public IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		#endregion

		#region GenericInterfaceExtensionProviderImpl
		/// <summary>
		/// The Try prefix pairs with Optional = true on the backing provider in DependencyBag. The
		/// component model decides what Create yields when nothing is registered; this class does
		/// not.
		/// </summary>
		static public IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create(); }
		#endregion

		#region LanguageModelMgr
		static public ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		#endregion

		#region LMServiceProvider
		static public ILMServiceProvider LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }
		#endregion

		#region CompilerVersionMgr
		static public ICompilerVersionManager7 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
		#endregion

		#region ReloadedSourceLibraries
		static public IReloadedSourceLibraries ReloadedSourceLibraries { get { return s_bag.Value.ReloadedSourceLibrariesProvider.Value; } }
		#endregion

		#region PLCFilter
		/// <summary>
		/// This is the other single-instance provider flagged Optional, and it follows the same
		/// rule as TryCreateGenericInterfaceExtensionProviderImpl.
		/// </summary>
		static public IDeviceCatalogueFilter TryCreatePLCFilter() { return s_bag.Value.PLCFilterProvider.Create(); }
		#endregion

		#region DeviceRepository
		static public IDeviceRepository DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }
		#endregion

		#region LibraryFilterProviders
		/// <summary>
		/// Collection properties return the shared provider's Value enumerable as it is, without
		/// copying or filtering it. The backing provider here is marked Optional.
		/// </summary>
		static public IEnumerable<ILibraryFilterProvider>LibraryFilterProviders { get { return s_bag.Value.LibraryFilterProvidersProvider.Value; } }
		#endregion

		#region GetType
		/// <summary>
		/// Maps a type GUID, such as the one FeatureGroupProvider.TypeGuid reads from its ClassID
		/// attribute, to a Type by asking the injected type-information service.
		/// </summary>
		static public Type GetType(Guid typeGuid) { return s_bag.Value.AnyTypeInfo.GetType(typeGuid); }
		#endregion

		#region LibManEditorExtensions
		/// <summary>
		/// Unlike the collection properties, extensions and view factories come from non-shared
		/// multiple-instances providers, so they are reached through Create on every call.
		/// </summary>
		static public IEnumerable<ILibManEditorExtension>CreateLibManEditorExtensions() { return s_bag.Value.LibManEditorExtensionsProvider.Create(); }
		#endregion

		#region LibManEditorViewFactories
		static public IEnumerable<ILibManEditorViewFactory>CreateLibManEditorViewFactories() { return s_bag.Value.LibManEditorViewFactoriesProvider.Create(); }
		#endregion

		#region LibraryDownloadUrlProviders
		static public IEnumerable<ILibraryDownloadUrlProvider>LibraryDownloadUrlProviders { get { return s_bag.Value.LibraryDownloadUrlProvidersProvider.Value; } }
		#endregion

		#region CustomizedLibManEditorViewFactorySelectors
		static public IEnumerable<ICustomizedLibManEditorViewFactorySelector>CustomizedLibManEditorViewFactorySelectors { get { return s_bag.Value.CustomizedLibManEditorViewFactorySelectorsProvider.Value; } }
		#endregion

		#region TargetSettingsProvider
		static public ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
		#endregion

		#region ProjectInfoServices
		static public IProjectInfoServices3 ProjectInfoServices { get { return s_bag.Value.ProjectInfoServicesProvider.Value; } }
		#endregion

		#region SecurityMgr
		static public ISecurityManager5 SecurityMgr { get { return s_bag.Value.SecurityMgrProvider.Value; } }
		#endregion

		#region CompiledLibraryCreator
		static public ICompiledLibraryCreator CompiledLibraryCreator { get { return s_bag.Value.CompiledLibraryCreatorProvider.Value; } }
		#endregion

		#region LibraryDownloadMgr
		static public ILibraryDownloadManager LibraryDownloadMgr { get { return s_bag.Value.LibraryDownloadMgrProvider.Value; } }
		#endregion

		#region MessageStorage
		static public IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		#endregion

		#region ObjectMgrUtilities
		static public IObjectManagerUtilities3 ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }
		#endregion

		#region LanguageModelUtilities
		static public ILanguageModelUtilities LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }
		#endregion

		#region OnlineUIMgr
		static public IOnlineUIServices5 OnlineUIMgr { get { return s_bag.Value.OnlineUIMgrProvider.Value; } }
		#endregion

		#region OnlineMgr
		static public IOnlineManager3 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
		#endregion

		#region ConvertAndInstallLibraryHooks
		static public IEnumerable<IConvertAndInstallLibraryHook>CreateConvertAndInstallLibraryHooks() { return s_bag.Value.ConvertAndInstallLibraryHooksProvider.Create(); }
		#endregion

		#region SecureServerProviders
		static public IEnumerable<ELREVIA.Security.SecurityManager.ISecureServerProvider>SecureServerProviders { get { return s_bag.Value.SecureServerProvidersProvider.Value; } }
		#endregion

		#region WebView2Wrapper
		static public IWebView2Wrapper CreateWebView2Wrapper() { return s_bag.Value.WebView2WrapperProvider.Create(); }
		#endregion

		#region LibraryUIServices
		static public ILibraryUIServices4 LibraryUIServices { get { return s_bag.Value.LibraryUIServicesProvider.Value; } }
		#endregion

		#region RequiredLibraryProvider
		static public IRequiredLibraryProvider2 RequiredLibraryProvider { get { return s_bag.Value.RequiredLibraryProviderProvider.Value; } }
		#endregion

		#region UnboundPlaceholderService
		static public IUnboundPlaceholderService2 UnboundPlaceholderService { get { return s_bag.Value.UnboundPlaceholderServiceProvider.Value; } }
		#endregion

		#region LengthyOperationWindow
		static public ILengthyOperationWindow CreateLengthyOperationWindow() { return s_bag.Value.LengthyOperationWindowProvider.Create(); }
		#endregion

		#region DiffModificationsTable
		static public IDiffGenericModificationsTable CreateDiffModificationsTable() { return s_bag.Value.DiffModificationsTableProvider.Create(); }
		#endregion

		#region GenericDiffView
		static public IDiffGenericViewer CreateGenericDiffView() { return s_bag.Value.GenericDiffViewProvider.Create(); }
		#endregion

		#region LanguageModelManagerConsolidated
		static public _ILanguageModelManagerConsolidated LanguageModelManagerConsolidated { get { return s_bag.Value.LanguageModelManagerConsolidatedProvider.Value; } }
		#endregion

		#region DisplayNameParser
		static public IDisplayNameParser DisplayNameParser { get { return s_bag.Value.DisplayNameParserProvider.Value; } }
		#endregion

		#region VersionParser
		static public IVersionParser VersionParser { get { return s_bag.Value.VersionParserProvider.Value; } }
		#endregion

		#region RebrandingHandler
		static public IRebrandingHandler RebrandingHandler { get { return s_bag.Value.RebrandingHandlerProvider.Value; } }
		#endregion

		#region LibraryManagerTestAutomationSupport
		/// <summary>
		/// This is the only provider-backed member typed to a concrete class rather than an
		/// interface, yet it goes through a shared provider like the others.
		/// </summary>
		static public PELTELOR.ElreVia.LibManEditor.TestAutomation.LibraryManagerTestAutomationSupport LibraryManagerTestAutomationSupport { get { return s_bag.Value.LibraryManagerTestAutomationSupportProvider.Value; } }
		#endregion

		#region HardCodedUpdateProvider
		static public IHardCodedUpdateProvider HardCodedUpdateProvider { get { return s_bag.Value.HardCodedUpdateProviderProvider.Value; } }
		#endregion

		#region SelectLibraryToInstallProvider
		static public ISelectLibraryToInstallProvider SelectLibraryToInstallProvider { get { return s_bag.Value.SelectLibraryToInstallProviderProvider.Value; } }
		#endregion

		#region bag creation
		/// <summary>
		/// Lazy built with only a factory uses the thread-safe execution-and-publication mode, so
		/// concurrent first accesses create one DependencyBag. If its constructor throws, Lazy
		/// caches that exception and every later member access rethrows it.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
		#endregion
	}
}
