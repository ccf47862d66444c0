/*
 * Gives CommonUtility code static access to the engine and the language model manager. The first
 * use of either property creates a DependencyBag, whose constructor asks the component model to
 * inject both shared providers.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.CommonUtility
{
	/// <summary>Accesses the ElreVia environment.</summary>
	internal static class APEnvironment
	{
		public static IEngine Engine
		{
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static ILanguageModelManager LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		/// <summary>
		/// Lazy&lt;T&gt; in its default mode creates the bag once, even when the first accesses are
		/// concurrent.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}

	/// <summary>Provides system plug-ins for CommonUtility.</summary>
	internal class DependencyBag : IDependencyInjectable
	{
		public DependencyBag()
		{
			// Injection runs inside the constructor, so both providers are filled in before Lazy
			// hands out the bag.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		#region IDependencyInjectable Members

		public void InjectionComplete() { }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager> LanguageModelMgrProvider { get; private set; }
		#endregion
	}

}
