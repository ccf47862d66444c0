/*
 * Gives the edit commands lazy access to the engine: the first read of Engine builds one
 * DependencyBag, whose constructor has the component model inject a shared engine provider.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.EditCommands
{
	static class APEnvironment
	{
		static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>Only to be used after all dependencies are injected</summary>
		public static IEngine Engine
		{
            get { return s_bag.Value.EngineProvider.Value; }
		}
	}

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
		{
            // Fills EngineProvider; Engine dereferences it, so this injection has to succeed
            // before any engine access.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

		public void InjectionComplete()
		{
        }
    }
}
