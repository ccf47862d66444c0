/*
 * Gives the interface editor static access to the object manager, the engine, and factories for
 * the switchable declaration editor, the generic extension provider and the IEC diff viewer. Each
 * accessor reads one lazily built DependencyBag, whose constructor has the component model inject
 * its provider properties. The first call to any accessor therefore performs the injection, and
 * later calls reuse the same bag.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TabularDeclarationEditor;

namespace PELTELOR.ElreVia.InterfaceEditor
{
	internal static class APEnvironment
	{
		public static IObjectManager ObjectMgr
		{
			get
			{
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		}

		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static ISwitchableDeclarationEditor CreateSwitchableDeclarationEditor()
		{
			return s_bag.Value.SwitchableDeclarationEditorProvider.Create();
		}

		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}

		public static IIECEmbeddedDiffViewer CreateIECEmbeddedDiffViewer()
		{
			return s_bag.Value.IECEmbeddedDiffViewerProvider.Create();
		}

		/// <summary>
		/// Lazy's default thread-safe mode runs the factory once, even when first accesses race.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		#region Constructors

		public DependencyBag()
		{
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		#endregion // Constructors

		#region Dependencies

		/// <summary>
		/// Empty, since nothing has to happen once the properties are set.
		/// </summary>
		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ISwitchableDeclarationEditor> SwitchableDeclarationEditorProvider { get; private set; }

		/// <summary>
		/// Marked optional, unlike the other providers, so it may stay unset after injection.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IIECEmbeddedDiffViewer> IECEmbeddedDiffViewerProvider { get; private set; }

		#endregion // Dependencies
	}
}
