/*
 * Gives the rest of the plug-in static access to the host services it uses. Each property reads
 * through one lazily created DependencyBag. The first property access builds the bag, which
 * injects all of its providers, and later accesses reuse that bag. Each property returns the
 * provider's Value, or the proxy's FrameForm, at the moment it is read rather than caching it.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin
{
    public static class APEnvironment
    {
        #region Properties
        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

        public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;

        public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential.Value;

        public static ILanrovelLesAdapter LanrovelLesAdapter => s_bag.Value.LanrovelLesAdapter.Value;

        public static ILanrovelParameter LanrovelParameter => s_bag.Value.LanrovelParameter.Value;

        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static ILanguageModelManager12 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        public static IEngineeringSystemProvider EngineeringSystemProvider => s_bag.Value.EngineeringSystemProvider.Value;

        /// <summary>
        /// Lazy delays injection until the first property is read, so no service is resolved when
        /// the type loads. The default Lazy mode is thread-safe, so concurrent first reads still
        /// build a single bag.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion
    }
}
