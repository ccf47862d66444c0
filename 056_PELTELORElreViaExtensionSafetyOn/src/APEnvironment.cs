/*
 * Gives the safety online extension static access to host services such as the engine, object,
 * online and device managers, message service and target settings. Each property reads from one
 * DependencyBag, which is built on first access. Building it makes the component model inject a
 * provider into each attributed property. The property then returns that provider's current
 * instance. LocalTargetSettings reads the controller's byte-order setting through the target
 * settings provider.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
    /// <summary>
    /// Makes the host's system instances available to the safety online extension; they are
    /// injected when first accessed.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; with no mode argument uses ExecutionAndPublication, so even under
        /// concurrent first access the bag, and the injection in its constructor, runs once.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Every call resolves through the provider's Value rather than a stored instance, so
        /// callers should not assume the same object across calls.
        /// </summary>
        public static IEngine9 Engine => s_bag.Value.EngineProvider.Value;

        public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IOnlineManager6 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;

        public static ILanguageModelManager21 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        /// <summary>
        /// The frame form is read from the proxy's FrameForm on each access, not from a shared
        /// single-instance provider like the other members.
        /// </summary>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // Injection runs inside the constructor, so the providers are set before Lazy hands
            // the bag to any caller; GetType() lets the attributes be found on the runtime type.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete()
        {
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager6> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager21> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        /// <summary>
        /// Set by the injector through the private setter, like the provider properties above.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }
    }

    /// <summary>
    /// The target settings that the safety online extension reads.
    /// </summary>
    internal static class LocalTargetSettings
    {
        /// <summary>
        /// Whether the controller orders bytes most significant first.
        /// </summary>
        internal static IRegisteredTargetSetting PritatroByteOrder => APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_PRITATROBYTEORDER);
    }
}
