/*
 * Gives this editor static access to the platform services it uses: the engine, object manager,
 * option storage, DPI adapter and an optional online help provider. Each property reads from one
 * lazily created DependencyBag, whose constructor has the component model fill its attributed
 * provider properties. The first read of any property triggers that injection, so none of these
 * services are resolved before something in the editor needs them. The online help provider is
 * requested as optional, and callers test what it returns for null.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;


namespace PELTELOR.ElreVia.WorkspaceEditor
{

	static class APEnvironment
	{
		public static IEngine3 Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}
		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}
		public static IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}
		public static IOnlineHelpServiceProvider OnlineHelpServiceProviderOrNull
		{
			get { return s_bag.Value.OnlineHelpServiceProviderProvider.Value; }
		}
		public static IDpiAdapter DpiAdapter
		{
			get { return s_bag.Value.DpiAdapterProvider.Value; }
		}

		/// <summary>
		/// With the default Lazy mode, the bag is built only once, on first access, even if several
		/// threads read a property at the same time.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	internal class DependencyBag : IDependencyInjectable
	{
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		/// <summary>
		/// Optional, so a missing online help component does not stop injection. Callers use the
		/// OrNull property and check its value.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IOnlineHelpServiceProvider> OnlineHelpServiceProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }

		public DependencyBag()
		{
			// Fills every property marked InjectSingleInstance on this instance. InjectionComplete
			// needs no extra setup afterwards.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete() { }
	}

}
