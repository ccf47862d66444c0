using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Util;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills the attributed provider properties below through the component model when the
            // bag is constructed.
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.Core.IEngine5> EngineProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.Core.Objects.IObjectManager13> ObjectMgrProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Optional, so injection still completes without this plugin; callers check for null
        /// through AreAllReferencedPlugInsAvailable.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<Lanrovel.PlcDesigner.Utilities.Contracts.ILanrovelUtilities> LanrovelUtilities
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.Core.Online.IOnlineManager> OnlineMgrProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.Core.Messages.IMessageStorage2> MessageStorageProvider
        {
            get;
            private set;
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<_3S.ElreVia.Core.LanguageModel.ILanguageModelManager12> LanguageModelMgrProvider
        {
            get;
            private set;
        }
    }
}
