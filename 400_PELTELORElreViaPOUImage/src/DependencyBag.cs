/*
 * Fills dependencies through the component model: the constructor asks the singleton injector to
 * populate the engine provider property, which APEnvironment then reads.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.POUImage
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        [InjectSingleInstanceAttribute(Shared = true)]
        public PELTELOR.ElreVia.Core.ComponentModel.ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider { get; private set; }

        public void InjectionComplete()
        {
            // Nothing to do
        }
    }
}
