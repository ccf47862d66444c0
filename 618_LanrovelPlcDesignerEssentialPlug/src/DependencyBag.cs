using System.ComponentModel.Design;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.ProjectInfoObject;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Essential.Plugin
{
    class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Fills the attributed properties below from the component model; every property stays
            // null until this call returns.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        #region IDependencyInjectable
        /// <summary>
        /// Required by IDependencyInjectable; no work is needed once injection has finished.
        /// </summary>
        public void InjectionComplete()
        {
        }
        #endregion

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager12> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IProjectInfoServices> ProjectInfoServices { get; private set; }

        /// <summary>
        /// Optional, so a missing utilities plug-in leaves this provider unresolved instead of
        /// failing injection; callers check Helper.AreAllReferencedPlugInsAvailable first.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager11> DeviceMgrProvider { get; private set; }

        /// <summary>
        /// Proxy to the main window wrapper; its FrameForm can be null, which
        /// Helper.PlcDesignerForm handles.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilities { get; private set; }

    }
}
