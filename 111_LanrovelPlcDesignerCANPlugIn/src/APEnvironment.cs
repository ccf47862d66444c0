/*
 * Hands the CAN plug-in the host's engine, object manager, its own service and the other PLC
 * designer plug-ins through static properties. All of them read from a single DependencyBag, built
 * on first access, whose constructor has the host's component model fill its attributed provider
 * properties. Every property read goes back to the provider's Value, so no instance is cached in
 * this class.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;

namespace Lanrovel.PlcDesigner.CAN.PlugIn
{
    /// <summary>
    /// Central access of the CAN plug-in to the host's managers and the other PLC designer plug-ins.
    /// </summary>
    public static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safe mode builds the bag only once, even if two
        /// threads read a property first at the same time; injection therefore runs on first use,
        /// not when the type loads.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static ILanrovelLesAdapter LanrovelLesAdapter => s_bag.Value.LanrovelLesAdapter.Value;

        public static ILanrovelParameter LanrovelParameter => s_bag.Value.LanrovelParameter.Value;

        public static IEngineeringSystemProvider EngineeringSystemProvider => s_bag.Value.EngineeringSystemProvider.Value;

        /// <summary>
        /// This plug-in itself, as the host hands it out.
        /// </summary>
        public static ILanrovelCan LanrovelCan => s_bag.Value.LanrovelCan.Value;
    }

    /// <summary>
    /// Container for the dependency-injected singletons; the other plug-ins are optional.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Passing GetType() lets the injector find the InjectSingleInstance attributes on this
            // bag's properties and set them through their private setters.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Only ObjectMgrProvider and LanrovelCan are declared without Optional; the other four
        /// providers are marked as allowed to be missing from the host.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelParameter> LanrovelParameter { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanrovelCan> LanrovelCan { get; private set; }
    }
}
