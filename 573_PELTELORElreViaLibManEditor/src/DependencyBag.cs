/*
 * Holds the host service providers that APEnvironment forwards to; the component model's
 * dependency injection fills them when an instance is built. Each property carries an attribute
 * telling the injector what to supply: a single-instance or multiple-instances provider, with
 * Shared choosing the shared provider interfaces and Optional letting the dependency be absent.
 * Two properties instead take the frame form proxy and the type-information service. Every
 * attributed provider's property type matches its Shared flag: ISharedSingleInstanceProvider or
 * ISharedMultipleInstancesProvider when Shared is true, and the plain provider interface
 * otherwise.
 */
using ELREVIA.Security.SecurityManager;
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
using PELTELOR.ElreVia.LibManEditor.TestAutomation;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectInfoObject;
namespace PELTELOR.ElreVia.LibManEditor
{
	class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Injection runs inside the constructor, so the bag has been through it by the time new
		/// returns. Passing the runtime type lets the component model find the attributed
		/// properties; nothing in this class assigns them itself.
		/// </summary>
		public DependencyBag()
		{
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies( this, GetType() );
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// Required by IDependencyInjectable and left empty, so no check runs after injection. A
		/// provider left null shows up only when an APEnvironment member first reads it.
		/// </summary>
		public void InjectionComplete()
		{
		}

		#endregion

		/// <summary>
		/// A single-instance attribute without Shared pairs with ISingleInstanceProvider, which
		/// APEnvironment reaches only through Create methods such as CreateUndoMgr.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IUndoManager2> UndoMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IProjectInfoObject> ProjectInfoObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVersion> VersionImplProvider { get; private set; }

		/// <summary>
		/// Shared single-instance providers like this one are read through Value by APEnvironment
		/// properties. This is the most frequent form in the class.
		/// </summary>
		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ILibraryPlaceholderResolution2> PlaceholderResolutionProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IManagedLibraryManager15> ManagedLibraryMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ILibraryLoader16> LibraryLoaderProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<INavigatorControl> NavigatorControlProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		/// <summary>
		/// APEnvironment exposes this Optional single-instance provider as
		/// TryCreateGenericInterfaceExtensionProviderImpl. PLCFilterProvider is the only other
		/// single-instance provider flagged Optional.
		/// </summary>
		[InjectSingleInstance( Optional = true )]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ICompilerVersionManager7> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IReloadedSourceLibraries> ReloadedSourceLibrariesProvider { get; private set; }

		[InjectSingleInstance( Optional = true )]
		public ISingleInstanceProvider<IDeviceCatalogueFilter> PLCFilterProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		/// <summary>
		/// This is not a provider but a proxy to the host frame form; APEnvironment.FrameForm reads
		/// the form through it on each access.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// Shared and Optional multiple-instances provider; APEnvironment returns its Value
		/// enumerable directly as LibraryFilterProviders.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional=true )]
		public ISharedMultipleInstancesProvider<ILibraryFilterProvider> LibraryFilterProvidersProvider { get; private set; }

		/// <summary>
		/// Type-information service used by APEnvironment.GetType to turn a type GUID into a Type.
		/// </summary>
		[InjectAnyTypeInformation]
		public IAnyTypeInformation AnyTypeInfo { get; private set; }

		/// <summary>
		/// Non-shared multiple-instances providers like this one are reached through
		/// APEnvironment's Create methods, which ask the provider again on every call.
		/// </summary>
		[InjectMultipleInstances( Optional = true )]
		public IMultipleInstancesProvider<ILibManEditorExtension> LibManEditorExtensionsProvider { get; private set; }

		[InjectMultipleInstances( Optional = true )]
		public IMultipleInstancesProvider<ILibManEditorViewFactory> LibManEditorViewFactoriesProvider { get; private set; }

		[InjectMultipleInstances( Optional = true, Shared = true)]
		public ISharedMultipleInstancesProvider<ILibraryDownloadUrlProvider> LibraryDownloadUrlProvidersProvider { get; private set; }

		[InjectMultipleInstances(Optional = true, Shared = true)]
		public ISharedMultipleInstancesProvider<ICustomizedLibManEditorViewFactorySelector>CustomizedLibManEditorViewFactorySelectorsProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IProjectInfoServices3> ProjectInfoServicesProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ISecurityManager5> SecurityMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ICompiledLibraryCreator> CompiledLibraryCreatorProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ILibraryDownloadManager> LibraryDownloadMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IOnlineUIServices5> OnlineUIMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IOnlineManager3> OnlineMgrProvider { get; private set; }

		[InjectMultipleInstances( Optional = true )]
		public IMultipleInstancesProvider<IConvertAndInstallLibraryHook> ConvertAndInstallLibraryHooksProvider { get; private set; }

		/// <summary>
		/// Its interface type comes from the ELREVIA.Security namespace, imported here, so
		/// APEnvironment spells out the full name.
		/// </summary>
		[InjectMultipleInstances(Shared=true, Optional = true)]
		public ISharedMultipleInstancesProvider<ISecureServerProvider> SecureServerProvidersProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ILibraryUIServices4> LibraryUIServicesProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IRequiredLibraryProvider2> RequiredLibraryProviderProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IUnboundPlaceholderService2> UnboundPlaceholderServiceProvider { get; private set; }

		/// <summary>
		/// Non-shared, so APEnvironment.CreateWebView2Wrapper calls Create each time a wrapper is
		/// requested.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IWebView2Wrapper> WebView2WrapperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ILengthyOperationWindow> LengthyOperationWindowProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<_ILanguageModelManagerConsolidated> LanguageModelManagerConsolidatedProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IDisplayNameParser> DisplayNameParserProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IVersionParser> VersionParserProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IRebrandingHandler> RebrandingHandlerProvider { get; private set; }

		/// <summary>
		/// Typed to the concrete LibraryManagerTestAutomationSupport class from the TestAutomation
		/// namespace rather than to an interface, yet still requested as a shared single instance.
		/// </summary>
		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<LibraryManagerTestAutomationSupport> LibraryManagerTestAutomationSupportProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IHardCodedUpdateProvider> HardCodedUpdateProviderProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ISelectLibraryToInstallProvider> SelectLibraryToInstallProviderProvider { get; private set; }
	}
}
