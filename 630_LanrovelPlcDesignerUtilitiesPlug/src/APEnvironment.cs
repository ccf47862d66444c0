/*
 * Every property reads through one lazily built DependencyBag, so the first access to any of them
 * creates the bag, and its constructor asks the component model to fill the provider properties.
 * Each property then returns its provider's Value, and no instance reference is kept in this
 * class. Engine, DeviceMgr, OnlineMgr and MessageStorage come from providers marked Optional;
 * ObjectMgr, ObjectManagerUtilities and LanrovelUtilities come from providers that are not.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// Central global access to the ELREVIA core APIs and the utilities contract.
    /// </summary>
    public static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default mode is thread-safe, so the bag and its injection run
        /// once even when first reads race.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// The provider is asked each time the property is read.
        /// </summary>
        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

        public static IObjectManager13 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IObjectManagerUtilities ObjectManagerUtilities => s_bag.Value.ObjectManagerUtilitiesProvider.Value;

        public static IDeviceManager11 DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        /// <summary>
        /// This plug-in itself, as the host hands it out.
        /// </summary>
        public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;
    }

    /// <summary>
    /// Container for all dependency-injected singletons. The host's engine, device, online and
    /// message managers are optional: a host without them still hands out the utilities.
    /// </summary>
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the providers are set before the Lazy
            // hands the bag out; GetType() passes the runtime type to be scanned.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Nothing to do here, because every member is read through its provider on demand.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// Optional = true marks this provider and the device, online and message providers; the
        /// object manager, utilities and plug-in providers are not marked.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IEngine5> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager13> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManagerUtilities> ObjectManagerUtilitiesProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IDeviceManager11> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanrovelUtilities> LanrovelUtilities { get; private set; }
    }
}
