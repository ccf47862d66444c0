/*
 * Gives static access to the engine and option storage through one dependency bag, built on first
 * use. The bag's constructor has the component model fill its two provider properties. Every later
 * read of Engine or OptionStorage goes through the matching provider's Value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace ELREVIA.WebBrowserIntegration
{
    static class APEnvironment
    {
        /// <summary>
        /// Lazy with a delegate runs in thread-safe execution-and-publication mode, so the bag and
        /// its injection run once even when first accessed from several threads.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(delegate
        {
            return new DependencyBag();
        });

        public static IEngine10 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
    }
}
