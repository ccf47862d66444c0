/*
 * Gives the LES adapter plug-in static access to the host engine, the object, online and message
 * managers, the script engine and the other PLC designer plug-ins. Every static property goes
 * through one lazily built DependencyBag. The bag's constructor asks the component model to inject
 * its provider properties. Each property access then reads the provider's Value anew, and nothing
 * is cached in APEnvironment itself. The bag is created on the first use of any of these
 * properties.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin
{
    /// <summary>
    /// Central access of the LES adapter plug-in to the host's managers and the other PLC designer
    /// plug-ins; the bag is built on first access.
    /// </summary>
    public static class APEnvironment
    {
        /// <summary>
        /// Lazy in its default mode runs the factory once, even when several threads read a
        /// property at the same time. If the factory throws, Lazy keeps that exception and throws
        /// it again on every later access.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// The bag is shared by all properties, so reading Engine also creates the providers every
        /// other property uses.
        /// </summary>
        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static IScriptEngine ScriptEngine => s_bag.Value.ScriptEngineProvider.Value;

        public static ILanrovelLesAdapter LanrovelLesAdapter => s_bag.Value.LanrovelLesAdapter.Value;

        public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential.Value;

        public static ILanrovelParameter LanrovelParameter => s_bag.Value.LanrovelParameter.Value;

        public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;

        public static IEngineeringSystemProvider EngineeringSystemProvider => s_bag.Value.EngineeringSystemProvider.Value;
    }

    /// <summary>
    /// Container for the dependency-injected instances; the other PLC designer plug-ins are optional
    /// (Helper.AreAllReferencedPlugInsAvailable checks them).
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        /// <summary>
        /// Injection runs inside the constructor, so the providers are already set when the Lazy
        /// hands out the bag. GetType() names the type whose attributed properties are filled.
        /// </summary>
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Left empty because the bag needs no step after injection. The method is required by
        /// IDependencyInjectable.
        /// </summary>
        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        /// <summary>
        /// The object manager provider is the only one without Optional = true. Every other
        /// provider in the bag carries it.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IScriptEngine> ScriptEngineProvider { get; private set; }

        /// <summary>
        /// The LES adapter interface is not among the plug-ins
        /// Helper.AreAllReferencedPlugInsAvailable tests. The four providers after it are.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelLesAdapter> LanrovelLesAdapter { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelEssential> LanrovelEssential { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelParameter> LanrovelParameter { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngineeringSystemProvider> EngineeringSystemProvider { get; private set; }
    }
}
