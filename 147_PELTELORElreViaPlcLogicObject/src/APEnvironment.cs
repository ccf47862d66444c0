/*
 * Gives this assembly's classes static access to framework services through one DependencyBag that
 * is built the first time any member here is read. Building the bag asks the component model to
 * fill its attributed provider properties. The shared services (target settings manager and
 * provider, object manager, engine) are read from each provider's Value on every access.
 * CreateApplicationObject instead calls Create on a non-shared provider each time it runs.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;

namespace PELTELOR.ElreVia.PlcLogicObject
{
    static class APEnvironment
    {
        public static IApplicationObject CreateApplicationObject()
        {
            return s_bag.Value.ApplicationObjectProvider.Create();
        }

        public static ITargetSettingsManager TargetSettingsMgr
        {
            get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
        }

        public static ITargetSettingsProvider TargetSettingsProvider
        {
            get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
        }

        public static IObjectManager ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IEngine3 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// Lazy defers dependency injection until first use, and its default thread-safety mode
        /// runs the factory delegate at most once even with concurrent first readers.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            return new DependencyBag();
        });
    }

    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection fills the properties marked with InjectSingleInstance; every APEnvironment
            // accessor depends on this having run, and the bag is only built through s_bag.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable Members
        /// <summary>
        /// Nothing needs to happen after injection, so this hook of IDependencyInjectable is left
        /// empty.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion

        #region Dependency properties
        [InjectSingleInstance]
        public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }
        #endregion
    }
}
