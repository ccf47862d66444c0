namespace PELTELOR.ElreVia.ScriptDriverRecipe
{
	using System;
	using System.Linq;
	using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.ScriptEngine;

	/// <summary>
	/// Holds the providers the component model fills in; every APEnvironment member goes through
	/// one lazily built instance.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		public void InjectionComplete()
		{
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectMultipleInstances(Shared = true)]
		public ISharedMultipleInstancesProvider<IScriptDriverProjects> ScriptDriverProjectsProvider { get; private set; }
	}

	/// <summary>
	/// The platform services the recipe script driver uses.
	/// </summary>
	internal static class APEnvironment
	{
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		public static IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		/// <summary>
		/// The first registered projects driver, which turns objects of a project into script objects.
		/// </summary>
		public static IScriptDriverProjects ScriptDriverProjects
		{
			get { return s_bag.Value.ScriptDriverProjectsProvider.Value.First(); }
		}
	}
}
