// Written from its callers in 201 (no part holds it): the POU editor's static access point to the platform services,
// injected into one DependencyBag on first member access, as the other editors' APEnvironment classes do.
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using _3S.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.POUEditor
{
	/// <summary>
	/// Each member reads its service through the one DependencyBag held by s_bag, so the first use
	/// of any member builds the bag and runs injection, and later uses reuse that same bag.
	/// </summary>
	internal static class APEnvironment
	{
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }

		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

		/// <summary>May return null because the provider is injected as optional.</summary>
		public static ILocalizationManager LocalizationManagerOrNull { get { return s_bag.Value.LocalizationManagerProvider.Value; } }

		/// <summary>May return null because the provider is injected as optional.</summary>
		public static ICodeIndicatorService CodeIndicatorServiceOrNull { get { return s_bag.Value.CodeIndicatorServiceProvider.Value; } }

		/// <summary>
		/// Reads a provider of multiple instances, so callers get an enumeration of protectors
		/// rather than one service; that provider is injected as optional.
		/// </summary>
		public static IEnumerable<IGeneratedObjectProtector> GeneratedObjectProtectors { get { return s_bag.Value.GeneratedObjectProtectorsProvider.Value; } }

		public static IMultiEmbeddedDiffViewerHelper MultiEmbeddedDiffViewerHelper { get { return s_bag.Value.MultiEmbeddedDiffViewerHelperProvider.Value; } }

		/// <summary>
		/// Calls Create on the provider each time, unlike the properties above, which read the
		/// provider's Value.
		/// </summary>
		public static ISwitchableDeclarationEditor CreateSwitchableDeclarationEditor() { return s_bag.Value.SwitchableDeclarationEditorProvider.Create(); }

		public static IIECEmbeddedDiffViewer CreateIECEmbeddedDiffViewer() { return s_bag.Value.IECEmbeddedDiffViewerProvider.Create(); }

		/// <summary>
		/// Its provider is injected as optional and without Shared, unlike the other two that back
		/// the Create methods.
		/// </summary>
		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl() { return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create(); }

		/// <summary>
		/// A Lazy built from a factory uses thread-safe execution and publication by default, so
		/// concurrent first accesses still construct and inject only one bag.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so the Lazy hands out the bag only after its
			// provider properties are set; GetType() lets the component model find the Inject
			// attributes declared on this class.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Left empty because the bag needs no further work once its properties are injected.
		/// </summary>
		public void InjectionComplete() { }

		/// <summary>
		/// Only the component model writes these private setters, during injection; nothing in this
		/// class changes them afterwards.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		/// <summary>
		/// Optional marks the two single services whose APEnvironment accessors carry the OrNull
		/// suffix.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ICodeIndicatorService> CodeIndicatorServiceProvider { get; private set; }

		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IGeneratedObjectProtector> GeneratedObjectProtectorsProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMultiEmbeddedDiffViewerHelper> MultiEmbeddedDiffViewerHelperProvider { get; private set; }

		/// <summary>
		/// Injected without Shared, like the next two providers, and used through Create instead of
		/// Value.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ISwitchableDeclarationEditor> SwitchableDeclarationEditorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IIECEmbeddedDiffViewer> IECEmbeddedDiffViewerProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
	}
}
