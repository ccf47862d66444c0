using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using System;
using PELTELOR.ElreVia.OnlineWin;
using Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;

namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin
{
    /// <summary>
    /// This class returns shared instances of components which are registered by the current plugin.
    /// </summary>
    public static class APEnvironment
    {
        /// <summary>
        /// The bag, and with it every dependency injection, is created on first access to any
        /// property below, so nothing is resolved while the plugin assembly is merely loaded.
        /// Lazy&lt;T&gt; uses its default thread-safe mode here, so concurrent first calls still
        /// build only one bag.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Provides access to the current IObjectManager.
        /// </summary>
        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// Provides access to the current IEngine.
        /// </summary>
        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

        /// <summary>
        /// Provides access to the current ILanrovelUtilities.
        /// </summary>
        public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;

        /// <summary>
        /// Provides access to the current ILanrovelLESAdapter.
        /// </summary>
        public static ILanrovelLesAdapter LanrovelLesAdapter => s_bag.Value.LanrovelLesAdapter.Value;

        /// <summary>
        /// Provides access to the current ILanrovelLinuxController.
        /// </summary>
        public static ILanrovelLinuxController LanrovelLinuxController => s_bag.Value.LanrovelLinuxController.Value;

        /// <summary>
        /// Provides access to the current ILanrovelEssential.
        /// </summary>
        public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential.Value;

        /// <summary>
        /// Provides access to the current IOnlineManager.
        /// </summary>
        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        /// <summary>
        /// Provides access to the current IMessageStorage.
        /// </summary>
        public static IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        /// <summary>
        /// Provides access to the current ILanguageModelManager.
        /// </summary>
        public static ILanguageModelManager12 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Provides access to the current IObjectManagerUtilities.
        /// </summary>
        public static IObjectManagerUtilities ObjectManagerUtilities => s_bag.Value.ObjectManagerUtilities.Value;

        /// <summary>
        /// Provides access to the current IEngineeringSystemProvider.
        /// </summary>
        public static IEngineeringSystemProvider EngineeringSystemProvider => s_bag.Value.EngineeringSystemProvider.Value;
    }
}
