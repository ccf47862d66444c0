using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.ComponentDirectory.Plugin
{
    /// <summary>
    /// Dependency injection class
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Engine provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        /// <summary>
        /// Object manager provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        /// <summary>
        /// Language model manager provider
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager12> LanguageModelMgrProvider { get; private set; }

        /// <summary>
        /// Lanrovel utilities provider
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public DependencyBag()
        {
            // Fills the provider properties when the bag is built; APEnvironment builds it lazily
            // on first access, so injection happens once per process.
            PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Method that is called after all dependencies were injected.
        /// </summary>
        public void InjectionComplete()
        {
        }
    }
}
