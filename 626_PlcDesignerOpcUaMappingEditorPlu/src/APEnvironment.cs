/*
 * Gives the plug-in static access to host services such as the object manager, engine, undo and
 * message storage, language model, online manager and utility contracts. Every member goes through
 * one shared DependencyBag that is built on first use. Properties return a provider's Value, while
 * the Create methods call the provider's Create on each call.
 */
namespace PlcDesigner.OpcUaMappingEditor.PlugIn
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Project;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using Lanrovel.PlcDesigner.Essential.Contracts;
    using Lanrovel.PlcDesigner.Utilities.Contracts;
    using System;

    public static class APEnvironment
    {
        /// <summary>
        /// The default Lazy&lt;T&gt; mode builds the bag once, even under concurrent first access,
        /// and reuses it for all later calls.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #region Interface to Amplifier3S

        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

        /// <summary>
        /// This calls Create each time, so callers should hold on to the returned undo manager
        /// instead of calling this again.
        /// </summary>
        public static IUndoManager CreateUndoMgr() => s_bag.Value.UndoMgrProvider.Create();

        public static IFolderObject CreateFolderObject() => s_bag.Value.FolderObjectProvider.Create();

        public static IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static ILanguageModelManagerCompileEvents LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IObjectManagerUtilities ObjectManagerUtilities => s_bag.Value.ObjectManagerUtilities.Value;

        public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;

        public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential.Value;

        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        #endregion
    }
}
