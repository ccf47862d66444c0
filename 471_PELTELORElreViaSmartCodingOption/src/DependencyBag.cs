/*
 * Holds the option storage and engine providers, which the component model injects when the bag is
 * constructed.
 */
using Component = PELTELOR.ElreVia.Core.ComponentModel.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.SmartCodingOptions
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection happens in the constructor because APEnvironment reads the provider
            // properties straight after creating the bag.
            Component.Singleton.InjectDependencies(this, GetType());
        }
		
		public void InjectionComplete()  {  }

		[InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }
    }
}
