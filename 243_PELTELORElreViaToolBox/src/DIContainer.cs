using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ToolBox
{
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Fills this bag's own properties marked with InjectSingleInstance from the shared
			// component model.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		public void InjectionComplete()
		{
			// No single injection logic necessary
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
	}

	/// <summary>
	/// Helper class to hide the complexity to inject lazy or eager loaded dependencies in a Plug.
	/// Since this class has only references to PELTELOR dependencies and itself, it won't introduce a memory
	/// leak because of circular references.
	/// </summary>
	static class APEnvironment
	{
		/// <summary>
		/// The bag and its injection run only once, on first access to either property; the default
		/// Lazy mode makes that first creation thread-safe.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// Each read goes through the shared provider rather than caching the instance here.
		/// </summary>
		public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

		public static IEngine Engine { get { return s_bag.Value.EngineProvider.Value; } }
	}
}
