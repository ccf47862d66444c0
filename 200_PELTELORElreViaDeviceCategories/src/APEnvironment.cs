/*
 * Engine is reached through a lazily built DependencyBag. The first read of Engine constructs the
 * bag, whose constructor has the component model inject a shared engine provider into
 * EngineProvider. Each later read returns that provider's current value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.DeviceCategories
{
    /// <summary>
    /// Used to insulate the application from engine assemblies.
    /// </summary>
    internal static class APEnvironment
    {
        #region public static APProperties

        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        #endregion

        #region private static Lazy<DependencyBag> s_bag

        /// <summary>
        /// The default Lazy constructor is thread-safe, so concurrent first reads still build and
        /// inject only one bag.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion
    }

    internal class DependencyBag : IDependencyInjectable
    {
        #region public DependencyBag()

        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #endregion

        #region private

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

        public void InjectionComplete()
        {}

        #endregion
    }
}
