/*
 * Gives the text document code static access to the object manager and engine: the first read of
 * either property creates one DependencyBag, whose constructor asks the component model to fill
 * its two shared single-instance provider properties, and each read returns that provider's Value.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.TextDocument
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

        public static Core.IEngine Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        /// <summary>
        /// The Lazy constructor used here is thread-safe by default, so concurrent first reads
        /// share one bag and one injection pass.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(delegate
        {
            return new DependencyBag();
        });
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<Core.IEngine> EngineProvider { get; private set; }
    }
}
