using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.ProjectInfoObject;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;

namespace Lanrovel.PlcDesigner.Essential.Plugin
{
    public static class APEnvironment
    {
        /// <summary>
        /// The bag is built on first access to any property, so dependency injection runs lazily
        /// and only once per process.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Each property resolves through a shared provider on every access; none of them caches
        /// the resolved instance here.
        /// </summary>
        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;
        public static ILanguageModelManager12 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
        public static IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;
        public static IProjectInfoServices ProjectInfoServices => s_bag.Value.ProjectInfoServices.Value;
        /// <summary>
        /// May be null, because the utilities dependency is injected as optional.
        /// </summary>
        public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;
        public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential.Value;
        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;
        public static IDeviceManager11 DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
        public static IObjectManagerUtilities ObjectManagerUtilities => s_bag.Value.ObjectManagerUtilities.Value;
    }
}
