/*
 * Gives the data sources code one static point of access to the host's services and object
 * factories, filled in by the component model's dependency injection. Every accessor in
 * APEnvironment reads through the lazily built DependencyBag, so the first call to any of them
 * runs the injection, and later calls reuse the same bag. Properties return the value held by a
 * shared provider, while the Create and TryCreate methods call Create on a non-shared provider. No
 * call order is needed from callers, since whichever member is touched first triggers
 * construction.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	/// <summary>
	/// Static facade over DependencyBag. Every member reads from s_bag.Value, so adding a new
	/// service needs both a provider property on DependencyBag and an accessor here.
	/// </summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// Reads the shared provider's Value rather than keeping a copy, so each call asks the
		/// provider again instead of holding a reference in this class.
		/// </summary>
		public static IMessageServiceWithKeys MessageService
		{
			get
			{
				return s_bag.Value.MessageServiceProvider.Value;
			}
		}

		public static IOnlineManager2 OnlineMgr
		{
			get
			{
				return s_bag.Value.OnlineMgrProvider.Value;
			}
		}

		/// <summary>
		/// Backed by a provider whose injection attribute sets Optional, unlike most shared
		/// services here, which is why the accessor name carries OrNull.
		/// </summary>
		public static IFeatureSettingsManager FeatureSettingsMgrOrNull
		{
			get
			{
				return s_bag.Value.FeatureSettingsMgrProvider.Value;
			}
		}

		public static ITargetSettingsManager TargetSettingsMgr
		{
			get
			{
				return s_bag.Value.TargetSettingsMgrProvider.Value;
			}
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get
			{
				return s_bag.Value.TargetSettingsProviderProvider.Value;
			}
		}

		public static IObjectManager ObjectMgr
		{
			get
			{
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		}

		/// <summary>
		/// Uses a non-shared single-instance provider and calls Create, unlike the shared services
		/// above that are read through Value.
		/// </summary>
		public static ITaskConfigUtilities CreateTaskConfigUtilities()
		{
			return s_bag.Value.TaskConfigUtilitiesProvider.Create();
		}

		public static ILibraryLoader6 LibraryLoader
		{
			get
			{
				return s_bag.Value.LibraryLoaderProvider.Value;
			}
		}

		public static IMessageStorage MessageStorage
		{
			get
			{
				return s_bag.Value.MessageStorageProvider.Value;
			}
		}

		public static ITaskConfigObject CreateTaskConfigObject()
		{
			return s_bag.Value.TaskConfigObjectProvider.Create();
		}

		public static IEngine5 Engine
		{
			get
			{
				return s_bag.Value.EngineProvider.Value;
			}
		}

		/// <summary>
		/// Its provider is marked Optional in the injection attribute, in line with the TryCreate
		/// prefix on this method's name.
		/// </summary>
		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}

		public static ITaskObject CreateTaskObject()
		{
			return s_bag.Value.TaskObjectProvider.Create();
		}

		public static ILanguageModelManager15 LanguageModelMgr
		{
			get
			{
				return s_bag.Value.LanguageModelMgrProvider.Value;
			}
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get
			{
				return s_bag.Value.CompilerVersionMgrProvider.Value;
			}
		}

		public static IMessageCategory CompilerMessageCategory
		{
			get
			{
				return s_bag.Value.CompilerMessageCategoryProvider.Value;
			}
		}

		/// <summary>
		/// Backed by a multiple-instances provider marked Optional, so the result is an enumerable
		/// of factories rather than a single one.
		/// </summary>
		public static IEnumerable<IProviderFactory> CreateProviderFactories()
		{
			return s_bag.Value.ProviderFactoriesProvider.Create();
		}

		public static IProgramBuilder CreateProgramBuilder()
		{
			return s_bag.Value.ProgramBuilderProvider.Create();
		}

		public static IFunctionBlockBuilder CreateFunctionBlockBuilder()
		{
			return s_bag.Value.FunctionBlockBuilderProvider.Create();
		}

		public static IFunctionBlockBuilder2 CreateInterfaceBuilder()
		{
			return s_bag.Value.InterfaceBuilderProvider.Create();
		}

		public static IMethodBuilder2 CreateMethodBuilder()
		{
			return s_bag.Value.MethodBuilderProvider.Create();
		}

		public static IGVLBuilder CreateGVLBuilder()
		{
			return s_bag.Value.GVLBuilderProvider.Create();
		}

		public static IBrowseControl CreateBrowseControl()
		{
			return s_bag.Value.BrowseControlProvider.Create();
		}

		public static IUndoManager CreateUndoMgr()
		{
			return s_bag.Value.UndoMgrProvider.Create();
		}

		public static DUTObject.IDUTObject CreateDUTObject()
		{
			return s_bag.Value.DUTObjectProvider.Create();
		}

		public static PELTELOR.ElreVia.STObject.ISTImplementationObject CreateSTImplementationObject()
		{
			return s_bag.Value.STImplementationObjectProvider.Create();
		}

		public static POUObject.IPOUObject CreatePOUObject()
		{
			return s_bag.Value.POUObjectProvider.Create();
		}

		public static IFolderObject CreateFolderObject()
		{
			return s_bag.Value.FolderObjectProvider.Create();
		}

		public static GVLObject.IGVLObject CreateGVLObject()
		{
			return s_bag.Value.GVLObjectProvider.Create();
		}

		public static ILanguageModelBuilderHelper CreateLanguageModelBuilderHelper()
		{
			return s_bag.Value.LanguageModelBuilderHelperProvider.Create();
		}

		public static IDpiAdapter DpiAdapter
		{
			get
			{
				return s_bag.Value.DpiAdapterProvider.Value;
			}
		}

		public static RepositoryElementsResolver.ILibraryResolver LibraryResolver
		{
			get
			{
				return s_bag.Value.LibraryResolverProvider.Value;
			}
		}

		public static IArchiveWriter CreateNewBinaryArchiveWriter() {
			return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
		}

		public static PELTELOR.ElreVia.ImagePool.IImagePoolObject3 CreateImagePoolObject()
		{
			return s_bag.Value.ImagePoolObjectProvider.Create();
		}

		public static ImagePool.IImagePoolItem CreateImagePoolItem()
		{
			return s_bag.Value.ImagePoolItemProvider.Create();
		}

		public static IObjectManagerUtilities3 ObjectMgrUtilities
		{
			get {
				return s_bag.Value.ObjectMgrUtilitiesProvider.Value;
			}
		}

		/// <summary>
		/// Like the generic interface extension provider, this provider is injected with Optional
		/// set, matching the TryCreate name.
		/// </summary>
		public static IProviderCredentialsProvider TryCreateProviderCredentialsImpl()
		{
			return s_bag.Value.ProviderCredentialsImplProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider LMServiceProvider
		{
			get
			{
				return s_bag.Value.LMServiceProviderProvider.Value;
			}
		}

		/// <summary>
		/// Lazy&lt;T&gt; built from a factory delegate uses its default thread-safe mode:
		/// concurrent first accesses construct DependencyBag only once, and an exception thrown by
		/// the constructor is cached and rethrown on later accesses.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
		{
			return new DependencyBag();
		});
	}

	/// <summary>
	/// Holder for the injected providers. Each public property carries an injection attribute that
	/// tells the component model what to supply; the setters are private, so only injection fills
	/// them.
	/// </summary>
	class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Asks the component model singleton to inject into this object, passing its own runtime
		/// type, so all attributed properties are set by the time the constructor returns.
		/// </summary>
		public DependencyBag()
		{
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Called by the component model once injection has finished. No further setup is done
		/// here, because the properties are used as injected.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Shared = true selects a shared single-instance provider, matching the
		/// ISharedSingleInstanceProvider property type; the properties without Shared use
		/// ISingleInstanceProvider instead.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider {
			get;
			private set;
		}

		/// <summary>
		/// Shared and Optional are both set, the only shared service here marked Optional.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider {
			get;
			private set;
		}

		/// <summary>
		/// No Shared flag, so the property type is ISingleInstanceProvider and APEnvironment uses
		/// Create on it.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITaskConfigUtilities> TaskConfigUtilitiesProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITaskConfigObject> TaskConfigObjectProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine5> EngineProvider {
			get;
			private set;
		}

		/// <summary>
		/// Optional without Shared: a non-shared provider that the injection attribute allows to be
		/// optional.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITaskObject> TaskObjectProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager15> LanguageModelMgrProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider {
			get;
			private set;
		}

		/// <summary>
		/// The only multiple-instances injection in the bag, also marked Optional.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<IProviderFactory> ProviderFactoriesProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IProgramBuilder> ProgramBuilderProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IGVLBuilder> GVLBuilderProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IBrowseControl> BrowseControlProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IUndoManager> UndoMgrProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<POUObject.IPOUObject> POUObjectProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IFolderObject> FolderObjectProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<STObject.ISTImplementationObject> STImplementationObjectProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<DUTObject.IDUTObject> DUTObjectProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<GVLObject.IGVLObject> GVLObjectProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IFunctionBlockBuilder> FunctionBlockBuilderProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IFunctionBlockBuilder2> InterfaceBuilderProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IMethodBuilder2> MethodBuilderProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<ILanguageModelBuilderHelper> LanguageModelBuilderHelperProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider {
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<RepositoryElementsResolver.ILibraryResolver> LibraryResolverProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider {
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.ImagePool.IImagePoolItem> ImagePoolItemProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.ImagePool.IImagePoolObject3> ImagePoolObjectProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// Second non-shared provider marked Optional, read by TryCreateProviderCredentialsImpl.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IProviderCredentialsProvider> ProviderCredentialsImplProvider
		{
			get;
			private set;
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider> LMServiceProviderProvider
		{
			get;
			private set;
		}
	}
}
