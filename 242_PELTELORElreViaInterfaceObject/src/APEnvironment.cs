/*
 * Gives the interface object static access to platform services and factories without holding
 * references of its own. Every member goes through s_bag, so the first call of any of them builds
 * the single DependencyBag, whose constructor has the component model fill its attributed provider
 * properties. The properties return a provider's Value, while the Create methods call a provider's
 * Create each time they are invoked.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.InterfaceObject
{
	/// <summary>APEnvironment is the container for the platform services the interface object uses.</summary>
	internal static class APEnvironment
	{
		/// <summary>
		/// If the bag's constructor throws, the Lazy keeps that exception, and every later read of
		/// any member here throws it again.
		/// </summary>
		public static IEngine11 Engine { get { return s_bag.Value.EngineProvider.Value; } }

		public static IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

		public static ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

		public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }

		public static IRefactoringService RefactoringService { get { return s_bag.Value.RefactoringServiceProvider.Value; } }

		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

		/// <summary>The provider is optional, so this may be null.</summary>
		public static IFeatureSettingsManager FeatureSettingsMgrOrNull { get { return s_bag.Value.FeatureSettingsMgrProvider.Value; } }

		public static IObjectComparer GenericEmbeddedObjectComparer { get { return s_bag.Value.GenericEmbeddedObjectComparerProvider.Value; } }

		public static IGenericEmbeddedObject3WayMerger GenericEmbeddedObject3WayMerger { get { return s_bag.Value.GenericEmbeddedObject3WayMergerProvider.Value; } }

		public static IVarDeclObject CreateVarDeclObject()
		{
			// The provider is typed as ITextVarDeclObject, and its result is handed out here as
			// the wider IVarDeclObject.
			return s_bag.Value.VarDeclObjectProvider.Create();
		}

		/// <summary>The provider is optional, so this may return null.</summary>
		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			// Unlike the other Create methods, its provider is injected with Optional = true.
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}

		public static IInputAssistantService CreateInputAssistantService()
		{
			return s_bag.Value.InputAssistantServiceProvider.Create();
		}

		public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
		{
			return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
		}

		/// <summary>
		/// Lazy with its default mode builds the bag once even when threads race, so injection runs
		/// a single time.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Holds one injected provider per service that APEnvironment offers. The setters are private,
	/// so only the injection call in the constructor fills them.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// GetType() names the type whose attributed properties are to be filled. APEnvironment
			// reads the providers straight after construction.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Left empty, because the bag only holds the providers and sets nothing up from them.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Shared providers are read only through Value. The providers below without Shared are
		/// used only through Create.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine11> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectComparer> GenericEmbeddedObjectComparerProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IGenericEmbeddedObject3WayMerger> GenericEmbeddedObject3WayMergerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextVarDeclObject> VarDeclObjectProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }
	}
}
