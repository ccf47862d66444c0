/*
 * Gives the rest of the plugin static access to the host services it uses. Each property reads
 * through one DependencyBag that is created on first access, so whichever property is read first
 * triggers dependency injection for all of them. Later reads go back through the bag's providers,
 * and the frame form goes through its proxy, rather than being stored here.
 */
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using PELTELOR.ElreVia.ScriptEngine;
using System;

namespace Lanrovel.PlcDesigner.Essential.Plugin
{
    public static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; with only a factory uses thread-safe ExecutionAndPublication mode, so the
        /// bag and its injection are built once even if several threads touch APEnvironment at the
        /// same time.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;
        public static ILanguageModelManager30 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
        public static IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;
        public static IProjectInfoServices ProjectInfoServices => s_bag.Value.ProjectInfoServices.Value;
        /// <summary>
        /// Backed by an Optional injection in DependencyBag.
        /// Helper.AreAllReferencedPlugInsAvailable tests this property against null before
        /// plugin.Init subscribes any handlers.
        /// </summary>
        public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;
        public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential.Value;
        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;
        public static IDeviceManager11 DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;
        /// <summary>
        /// Read through a proxy rather than a single-instance provider. Helper.PlcDesignerForm
        /// treats a null result as "no main window".
        /// </summary>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
        public static IObjectManagerUtilities ObjectManagerUtilities => s_bag.Value.ObjectManagerUtilities.Value;
        public static IScriptEngine ScriptEngine => s_bag.Value.ScriptEngineProvider.Value;
        public static ILanrovelLesAdapter LanrovelLesAdapter => s_bag.Value.LanrovelLesAdapter.Value;
    }
}
