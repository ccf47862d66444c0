/*
 * Gives the ST object code static access to platform services. Every member reads one provider
 * property of a single DependencyBag. That bag is built on first use through a Lazy and is filled
 * by the component model's dependency injection inside its constructor. The Create and TryCreate
 * methods call Create on a provider, while the properties return the provider's Value. No member
 * can see the bag before injection has run, because the Lazy hands it out only after the
 * constructor finishes.
 */
using System;
using Core = PELTELOR.ElreVia.Core;
using TextDocument = PELTELOR.ElreVia.TextDocument;
using Refactoring = PELTELOR.ElreVia.Refactoring;
using STSnippetProvider = PELTELOR.ElreVia.STSnippetProvider;
using ProjectLocalization = PELTELOR.ElreVia.ProjectLocalization;

namespace _3S.ElreVia.STObject
{
	static class APEnvironment
	{
		#region Singletons
		public static TextDocument.ITextDocument3 CreateTextDocument()
		{
			return s_bag.Value.TextDocumentProvider.Create();
		}

		public static Refactoring.IRefactoringService RefactoringService
		{
			get { return s_bag.Value.RefactoringServiceProvider.Value; }
		}

		public static STSnippetProvider.ISTSnippetProvider CreateSTSnippetProvider()
		{
			return s_bag.Value.STSnippetProviderProvider.Create();
		}

		public static Core.IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		/// <summary>
		/// Reads the provider injected with Optional = true; STImplementationObject stores the
		/// result and checks it for null before every use.
		/// </summary>
		public static Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}

		public static global::PELTELOR.ElreVia.ProjectCompare.IIECTextComparer IECTextComparer
		{
			get { return s_bag.Value.IECTextComparerProvider.Value; }
		}

		public static global::PELTELOR.ElreVia.ProjectCompare.IString3WayMerger LineBasedText3WayMerger
		{
			get { return s_bag.Value.LineBasedText3WayMergerProvider.Value; }
		}

		public static Core.LanguageModel.ILanguageModelManager LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		/// <summary>
		/// The localization provider is injected as optional, so callers test this property for
		/// null before using it.
		/// </summary>
		public static ProjectLocalization.ILocalizationManager LocalizationManagerOrNull
		{
			get { return s_bag.Value.LocalizationManagerProvider.Value; }
		}
		#endregion

		/// <summary>
		/// Lazy in its default thread-safety mode builds the bag at most once, even when several
		/// threads reach APEnvironment first at the same time, so injection runs a single time.
		/// </summary>
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>
	/// Target for injection: the constructor hands the instance to the component model, which fills
	/// each property marked InjectSingleInstance through its private setter.
	/// </summary>
	class DependencyBag : Core.ComponentModel.IDependencyInjectable
	{
		public DependencyBag()
		{
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#region IDependencyInjectable Members

		/// <summary>
		/// Nothing to do after injection; APEnvironment reads the providers only when one of its
		/// members is first used.
		/// </summary>
		public void InjectionComplete()
		{
		}

		[Core.ComponentModel.InjectSingleInstance()]
		public Core.ComponentModel.ISingleInstanceProvider<TextDocument.ITextDocument3> TextDocumentProvider { get; private set; }

		/// <summary>
		/// Properties marked Shared = true are typed as shared providers and read through Value;
		/// the others are read through Create.
		/// </summary>
		[Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<Refactoring.IRefactoringService> RefactoringServiceProvider { get; private set; }

		[Core.ComponentModel.InjectSingleInstance()]
		public Core.ComponentModel.ISingleInstanceProvider<STSnippetProvider.ISTSnippetProvider> STSnippetProviderProvider { get; private set; }

		[Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<Core.IEngine> EngineProvider { get; private set; }

		[Core.ComponentModel.InjectSingleInstance(Optional = true)]
		public Core.ComponentModel.ISingleInstanceProvider<Core.IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<global::PELTELOR.ElreVia.ProjectCompare.IIECTextComparer> IECTextComparerProvider { get; private set; }

		[Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<global::PELTELOR.ElreVia.ProjectCompare.IString3WayMerger> LineBasedText3WayMergerProvider { get; private set; }

		[Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<Core.LanguageModel.ILanguageModelManager> LanguageModelMgrProvider { get; private set; }

		[Core.ComponentModel.InjectSingleInstance(Shared = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[Core.ComponentModel.InjectSingleInstance(Shared = true, Optional = true)]
		public Core.ComponentModel.ISharedSingleInstanceProvider<ProjectLocalization.ILocalizationManager> LocalizationManagerProvider { get; private set; }

		#endregion
	}
}
