/*
 * Gives the wizard static access to four host services. The first read of any property creates a
 * single DependencyBag through the Lazy. The bag's constructor asks the component model to inject
 * shared single-instance providers into its attributed properties. Each static property then
 * returns its provider's Value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.StandardProjectWizard
{
    /// <summary>Static access to the host services the wizard uses, injected once on first use.</summary>
    static class APEnvironment
    {
        /// <summary>
        /// Lazy built from a factory defaults to thread-safe execution, so the bag and its
        /// injection run once even when threads race on first use.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing the runtime type lets the injector find the attributed provider properties
            // declared below.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing follows injection here; the providers are read only when a service is requested.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
    }
}
