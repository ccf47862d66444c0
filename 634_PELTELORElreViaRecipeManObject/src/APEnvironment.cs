/*
 * Exposes the host's services to the rest of this plugin through static members of APEnvironment.
 * Each member reads a provider out of one shared DependencyBag and returns that provider's current
 * value, a newly created instance, or its type GUID. The bag is built lazily on the first member
 * access, and its constructor hands itself to ComponentModel.Singleton.InjectDependencies, which
 * fills the attributed provider properties. Callers therefore need no setup order: any member may
 * be the first to touch the environment, and all later accesses share the same bag. Adding a
 * service means declaring an attributed provider property in DependencyBag and a matching accessor
 * in APEnvironment.
 */
using System;
using ComponentModel = PELTELOR.ElreVia.Core.ComponentModel;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.LanguageModelUtilities;

using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.OnlineUI;


namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// Zugriff auf die Dependencies
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// Unlike the other accessors, this one goes through a form proxy injected with
		/// InjectFrameForm rather than a single-instance provider, and it returns the proxy's
		/// current FrameForm on each read.
		/// </summary>
		public static IWinFormWrapper FrameForm
		{
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		/// <summary>
		/// Each Value-based accessor reads the provider again on every call instead of caching the
		/// service, so the caller gets whatever the provider's Value returns at that moment.
		/// </summary>
		public static IMessageServiceWithKeys MessageService
		{
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Online.IOnlineManager OnlineMgr
		{
			get { return s_bag.Value.OnlineMgrProvider.Value; }
		}

		/// <summary>
		/// Its provider is declared with Optional = true in DependencyBag, as is the one behind
		/// OnlineUIMgrOrNull; every other shared provider here is declared without that flag.
		/// </summary>
		public static IFeatureSettingsManager FeatureSettingsMgrOrNull
		{
			get { return s_bag.Value.FeatureSettingsMgrProvider.Value; }
		}

		public static ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static ITargetSettingsProvider TargetSettingsProvider
		{
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static IMessageCategory RecipeMessageCategory
		{
			get { return s_bag.Value.RecipeMessageCategoryProvider.Value; }
		}

		public static ILibraryLoader6 LibraryLoader
		{
			get { return s_bag.Value.LibraryLoaderProvider.Value; }
		}

		public static IRefactoringService RefactoringService
		{
			get { return s_bag.Value.RefactoringServiceProvider.Value; }
		}

		public static IMessageStorage MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		public static ILanguageModelUtilities LanguageModelUtilities
		{
			get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
		}

		public static ICrossReferenceService2 CrossReferenceService
		{
			get { return s_bag.Value.CrossReferenceServiceProvider.Value; }
		}

		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static IEngine3 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static ILanguageModelManager22 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static IMessageCategory CompilerMessageCategory
		{
			get { return s_bag.Value.CompilerMessageCategoryProvider.Value; }
		}

		public static IStructuredTreeBuilder StructuredTreeBuilder
		{
			get { return s_bag.Value.StructuredTreeBuilderProvider.Value; }
		}

		public static IRecipeUtilities RecipeUtilities
		{
			get { return s_bag.Value.RecipeUtilitiesProvider.Value; }
		}

		public static PELTELOR.ElreVia.OnlineUI.IOnlineUIServices5 OnlineUIMgrOrNull
		{
			get { return s_bag.Value.OnlineUIMgrProvider.Value; }
		}

		/// <summary>
		/// Calls Create on a non-shared ISingleInstanceProvider, so each call goes to the provider
		/// anew instead of returning one shared Value.
		/// </summary>
		public static PELTELOR.ElreVia.GVLObject.IPersistentVariable CreatePersistentVariable()
		{
			return s_bag.Value.PersistentVariableProvider.Create();
		}

		/// <summary>
		/// typeGuid selects which ICodegenerator implementation the any-instance provider creates,
		/// and it is passed through unchanged.
		/// </summary>
		public static PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator CreateCodegenerator(Guid typeGuid)
		{
			return s_bag.Value.AnyCodegeneratorProvider.Create(typeGuid);
		}

		/// <summary>
		/// Reads only the TypeGuid of the IBuildProperty provider and creates no instance.
		/// </summary>
		public static Guid BuildPropertyTypeGuid
		{
			get { return s_bag.Value.BuildPropertyProvider.TypeGuid; }
		}

		public static PELTELOR.ElreVia.LibManObject.IManagedLibraryManager ManagedLibraryMgr
		{
			get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider LMServiceProvider
		{
			get { return s_bag.Value.LMServiceProviderProvider.Value; }
		}

		/// <summary>
		/// A Lazy&lt;T&gt; built from a factory with no mode argument uses ExecutionAndPublication,
		/// so concurrent first accesses build only one DependencyBag. If the constructor throws,
		/// that exception is cached and rethrown on every later access to any member.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Deklaration seiner Dependencies
	/// </summary>
	/// <remarks>
	/// Die Dependencies werden insgesamt in einer Klasse verwaltet.
	/// </remarks>
	class DependencyBag : ComponentModel.IDependencyInjectable
	{
		/// <summary>
		/// All providers are filled here in one pass, before the Lazy hands the bag to any
		/// accessor, so a bag whose construction succeeded is never seen partly injected.
		/// </summary>
		public DependencyBag()
		{
			ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Left empty because there is no derived state to build after injection; the accessors
		/// read the providers on demand.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Shared = true providers expose a Value, which the accessors in APEnvironment read. The
		/// non-shared providers further down expose Create and TypeGuid instead.
		/// </summary>
		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider
		{
			get;
			private set;
		}


		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IMessageCategory> RecipeMessageCategoryProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IEngine3> EngineProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// This is the only property injected with InjectFrameForm. It holds a proxy whose
		/// FrameForm is read at access time.
		/// </summary>
		[ComponentModel.InjectFrameForm]
		public ComponentModel.IWinFormWrapperProxy FrameFormProxy
		{
			get;
			private set;
		}
		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IStructuredTreeBuilder> StructuredTreeBuilderProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<IRecipeUtilities> RecipeUtilitiesProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// This is the second provider marked Optional = true, and APEnvironment exposes it as
		/// OnlineUIMgrOrNull.
		/// </summary>
		[ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
		public ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.OnlineUI.IOnlineUIServices5> OnlineUIMgrProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// Declared without Shared, so it is an ISingleInstanceProvider, used through Create in
		/// CreatePersistentVariable.
		/// </summary>
		[ComponentModel.InjectSingleInstance]
		public ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.GVLObject.IPersistentVariable> PersistentVariableProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// InjectAnyInstance supplies a provider that creates an instance for a type GUID given at
		/// call time; CreateCodegenerator uses it.
		/// </summary>
		[ComponentModel.InjectAnyInstance]
		public ComponentModel.IAnyInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator> AnyCodegeneratorProvider
		{
			get;
			private set;
		}

		/// <summary>
		/// Used only for its TypeGuid, which BuildPropertyTypeGuid reads.
		/// </summary>
		[ComponentModel.InjectSingleInstance]
		public ComponentModel.ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IBuildProperty> BuildPropertyProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.LibManObject.IManagedLibraryManager> ManagedLibraryMgrProvider
		{
			get;
			private set;
		}

		[ComponentModel.InjectSingleInstance(Shared = true)]
		public ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider> LMServiceProviderProvider
		{
			get;
			private set;
		}
	}
}
