/*
 * Exposes platform services to the rest of this assembly through static members, all resolved from
 * one lazily built DependencyBag. The first use of any member constructs the bag, whose
 * constructor asks the component model to fill its attributed provider properties. Properties
 * return a provider's Value, while the Create and TryCreate methods call the provider's Create on
 * every call. Providers marked Shared = true are typed as shared providers; the text document,
 * snippet and generic-interface providers are not.
 */
namespace PELTELOR.ElreVia.VarDeclObject
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.ProjectCompare;
	using PELTELOR.ElreVia.ProjectLocalization;
	using PELTELOR.ElreVia.Refactoring;
	using PELTELOR.ElreVia.STSnippetProvider;
	using PELTELOR.ElreVia.TextDocument;
	using System;

	internal static class APEnvironment
	{
		/// <summary>
		/// Every member goes through s_bag.Value, so whichever member is touched first triggers
		/// construction and injection of the bag.
		/// </summary>
		public static ILanguageModelManager LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static IRefactoringService RefactoringService { get { return s_bag.Value.RefactoringServiceProvider.Value; } }
		public static ITextDocument3 CreateTextDocument() { return s_bag.Value.TextDocumentProvider.Create(); }
		/// <summary>
		/// Its provider is injected with Optional = true, as is the localization provider below,
		/// unlike the other providers here.
		/// </summary>
		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create(); }
		public static ISTSnippetProvider CreateSTSnippetProvider() { return s_bag.Value.STSnippetProviderProvider.Create(); }
		public static IIECTextComparer IECTextComparer { get { return s_bag.Value.IECTextComparerProvider.Value; } }
		public static IString3WayMerger LineBasedText3WayMerger { get { return s_bag.Value.LineBasedText3WayMergerProvider.Value; } }
		public static ILocalizationManager LocalizationManagerOrNull { get { return s_bag.Value.LocalizationManagerProvider.Value; } }
		public static IObjectManager6 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static ICrossReferenceService2 CrossReferenceService { get { return s_bag.Value.CrossReferenceServiceProvider.Value; } }
		
		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory uses thread-safe execution-and-publication mode,
		/// so concurrent first calls still create a single DependencyBag.
		/// </summary>
		static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}
	/// <summary>
	/// Holds the injected providers; the private setters are only written by the injection call in
	/// the constructor.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextDocument3> TextDocumentProvider { get; private set; }
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ISTSnippetProvider> STSnippetProviderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IIECTextComparer> IECTextComparerProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IString3WayMerger> LineBasedText3WayMergerProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager6> ObjectMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider { get; private set; }

		public DependencyBag()
		{
			// Passing the runtime type lets the injector find the InjectSingleInstance attributes
			// on this class's properties.
			ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}
		public void InjectionComplete()
		{
			// We don't need notification here.
		}
	}
}
