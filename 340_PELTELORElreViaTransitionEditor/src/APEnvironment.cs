/*
 * Gives the transition editor static access to the host's object manager, engine, localization
 * manager and a factory of generic interface extension providers. All of them are read from one
 * DependencyBag, which the Lazy below creates on the first member access. The bag's constructor
 * has the component model fill its injected provider properties. The three shared providers are
 * read through Value, while TryCreateGenericInterfaceExtensionProviderImpl asks its provider to
 * Create on each call.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.TransitionEditor
{
	/// <summary>
	/// Static access point for the host services the transition editor calls, injected into one
	/// DependencyBag on first member access.
	/// </summary>
	internal static class APEnvironment
	{
		public static IObjectManager ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }

		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }

		public static ILocalizationManager LocalizationManagerOrNull { get { return s_bag.Value.LocalizationManagerProvider.Value; } }

		public static IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
		{
			return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
		}

		/// <summary>
		/// A Lazy built from a factory alone runs that factory once, even under concurrent first
		/// access, so injection happens a single time.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so the bag's properties are filled before any
			// member of APEnvironment reads them.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// IDependencyInjectable requires this member; the bag has no work to do after injection.
		/// </summary>
		public void InjectionComplete() { }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }

		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
	}
}
