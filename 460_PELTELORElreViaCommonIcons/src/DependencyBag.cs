/*
 * Holds the engine provider, filled by component-model injection during construction for the lazy
 * engine accessor.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.CommonIcons
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Private setter: only injection assigns this.
        /// </summary>
        [InjectSingleInstance(Shared=true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
    }
}
