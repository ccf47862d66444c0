namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
    using Lanrovel.PlcDesigner.LESAdapter.Contracts;
    using Lanrovel.PlcDesigner.Parameter.Contracts;
    using Lanrovel.PlcDesigner.Utilities.Contracts;
    using System;

    /// <summary>
    /// Provide easy and fast way to obtain environment information.
    /// </summary>
    public static class APEnvironment
    {
        /// <summary>
        /// Gets the <see cref="IObjectManager13"/>.
        /// </summary>
        public static IObjectManager13 ObjectMgr
        {
            get
            {
                // Each read goes through the shared provider, so the current instance is returned
                // rather than one captured at load time.
                return s_bag.Value.ObjectMgrProvider.Value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IEngine5"/>.
        /// </summary>
        public static IEngine5 Engine
        {
            get
            {
                return s_bag.Value.EngineProvider.Value;
            }
        }

        /// <summary>
        /// Gets the <see cref="ILanrovelUtilities"/>.
        /// </summary>
        public static ILanrovelUtilities LanrovelUtilities
        {
            get
            {
                // This service and the LES adapter, parameter and engineering-system services are
                // injected as optional. Callers compare the result with null before relying on it.
                return s_bag.Value.LanrovelUtilities.Value;
            }
        }

        /// <summary>
        /// Gets the <see cref="ILanrovelLesAdapter"/>.
        /// </summary>
        public static ILanrovelLesAdapter LanrovelLesAdapter
        {
            get
            {
                return s_bag.Value.LanrovelLesAdapter.Value;
            }
        }

        /// <summary>
        /// Gets the <see cref="ILanrovelParameter"/>.
        /// </summary>
        public static ILanrovelParameter LanrovelParameter
        {
            get
            {
                return s_bag.Value.LanrovelParameter.Value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IOnlineManager"/>.
        /// </summary>
        public static PELTELOR.ElreVia.Core.Online.IOnlineManager OnlineMgr
        {
            get
            {
                return s_bag.Value.OnlineMgrProvider.Value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IEngineeringSystemProvider" />.
        /// </summary>
        public static IEngineeringSystemProvider EngineeringSystemProvider
        {
            get
            {
                return s_bag.Value.EngineeringSystemProvider.Value;
            }
        }

        /// <summary>
        /// The bag is built on the first read of any property below, and only once. Lazy's default
        /// mode makes that construction thread-safe. Injection runs inside the bag's constructor,
        /// so that first read must come after the component model can resolve instances.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() =>
        {
            return new DependencyBag();
        });
    }
}
