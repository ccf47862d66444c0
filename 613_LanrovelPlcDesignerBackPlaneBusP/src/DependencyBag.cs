/*
 * Holds the platform services the plugin uses, each as a shared single-instance provider filled in
 * by the component model; APEnvironment creates one instance lazily and reads every service
 * through it.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Util;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the providers are assigned before any
            // caller can read them; the private setters leave assignment to the injector.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine5> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager13> ObjectMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Optional = true lets the plugin load without this service;
        /// Common.AreAllReferencedPlugInsAvailable tests for it before Init hooks any events.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelUtilities> LanrovelUtilities
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage2> MessageStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21> LanguageModelMgrProvider
        {
            get;
            private set;
        }
    }
}
