/*
 * A static access point through which the EtherCAT code reaches platform services, editors,
 * converters and the active profile. Every member reads through s_bag, so the first access to any
 * of them builds one DependencyBag and has the component model fill its attributed provider
 * properties. Property members return a provider's Value, while the Create and TryCreate methods
 * ask a provider for an instance at each call. ExistsAnyExternalConverter only inspects the
 * registered type GUIDs and does not call Create.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.LegacyOnlineManager;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.LibManObject;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceEditorEthercat.ExternalConverter;
using PELTELOR.ElreVia.EthercatModularDevice;

namespace PELTELOR.ElreVia.Ethercat
{
    static class APEnvironment
    {
        /// <summary>
        /// Like every member below, this goes through s_bag.Value, so the first call of any member
        /// is the one that runs dependency injection.
        /// </summary>
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }

        /// <summary>
        /// The window comes from the injected frame-form proxy, not from an instance provider.
        /// </summary>
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }

        public static IOnlineManager3 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
        public static IDeviceManager10 DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }
        public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }

        public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }

        public static IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static ILibraryLoader8 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }

        public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }

        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }

        /// <summary>
        /// Each call goes to the provider's Create rather than reading a Value, so callers should
        /// not expect to get the same object back twice.
        /// </summary>
        public static ITaskConfigObject CreateTaskConfigObject() { return s_bag.Value.TaskConfigObjectProvider.Create(); }

        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }

        public static ITaskObject CreateTaskObject() { return s_bag.Value.TaskObjectProvider.Create(); }

        public static ILanguageModelManager17 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        public static IBuilder3 CreateDeviceDescriptionBuilder() { return s_bag.Value.DeviceDescriptionBuilderProvider.Create(); }

        public static IDeviceRepository3 DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }

        /// <summary>
        /// The converters come from an optional multiple-instance provider, so the sequence may
        /// hold no converter at all.
        /// </summary>
        public static IEnumerable<IExternalConverter> CreateExternalConverters() { return s_bag.Value.ExternalConvertersProvider.Create(); }

        /// <summary>
        /// Lets callers test for converters by checking the provider's TypeGuids with Any(),
        /// without calling CreateExternalConverters.
        /// </summary>
        public static bool ExistsAnyExternalConverter { get { return s_bag.Value.ExternalConvertersProvider.TypeGuids.Any(); } }

        /// <summary>
        /// Goes through an any-instance provider keyed by the given type GUID; the Try in the name
        /// and OrNull-style members below mean callers should check the result.
        /// </summary>
        public static IModularDeviceProfileFactory TryCreateModularDeviceProfileFactory(Guid typeGuid) { return s_bag.Value.AnyModularDeviceProfileFactoryProvider.TryCreate(typeGuid); }

        /// <summary>
        /// The provider behind this is injected with Optional = true, unlike most others in the
        /// bag.
        /// </summary>
        public static ILegacyOnlineManager LegacyOnlineMgrOrNull { get { return s_bag.Value.LegacyOnlineMgrProvider.Value; } }

        /// <summary>
        /// Returns a plain object from the untyped any-instance provider, so callers must cast the
        /// result to the type they expect for typeGuid.
        /// </summary>
        public static object Create(Guid typeGuid) { return s_bag.Value.AnyProvider.Create(typeGuid); }

        public static EthercatService EthercatService { get { return s_bag.Value.EthercatServiceProvider.Value; } }

        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners { get { return s_bag.Value.HiddenObjectAdornersProvider.Value; } }

        public static Core.Objects.IObjectFactory CreateDeviceObjectFactory() { return s_bag.Value.DeviceObjectFactoryProvider.Create(); }

        public static IEnumerable<IAdditionalEtherCATDevDescConverter> CreateAdditionalConverters() { return s_bag.Value.AdditionalConvertersProvider.Create(); }
        /// <summary>
        /// Read from the profile information injected through InjectActiveProfile rather than from
        /// a provider's Value.
        /// </summary>
        public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }

        /// <summary>
        /// Lazy&lt;T&gt; with only a factory uses ExecutionAndPublication mode, so concurrent first
        /// accesses still build one bag and run injection once.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }

    /// <summary>
    /// Holds the providers that APEnvironment forwards to; the bag's only job is to be the target
    /// of injection.
    /// </summary>
    class DependencyBag : IDependencyInjectable {
        public DependencyBag() {
            // Passing GetType() lets the component model find the Inject attributes on the
            // properties below and assign them through their private setters.
            Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Part of IDependencyInjectable; nothing has to happen after injection here, so the body
        /// is empty.
        /// </summary>
        public void InjectionComplete() {
        }

        /// <summary>
        /// Shared = true marks providers whose Value APEnvironment reads; the ones without it, such
        /// as TaskConfigObjectProvider, are the ones it calls Create on.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager3> OnlineMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILibraryLoader8> LibraryLoaderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

        /// <summary>
        /// No Shared flag here, and APEnvironment.CreateTaskConfigObject calls Create on this
        /// provider rather than reading a Value.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskConfigObject> TaskConfigObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<ITaskObject> TaskObjectProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager17> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<IBuilder3> DeviceDescriptionBuilderProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository3> DeviceRepositoryProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        /// <summary>
        /// Filled through its own attribute; APEnvironment reads the window through the proxy's
        /// FrameForm at each access.
        /// </summary>
        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        /// <summary>
        /// Optional multiple-instance injection, so no converter needs to be registered for the bag
        /// to be built.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IExternalConverter> ExternalConvertersProvider { get; private set; }

        /// <summary>
        /// An any-instance provider that APEnvironment calls TryCreate on with a type GUID.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<IModularDeviceProfileFactory> AnyModularDeviceProfileFactoryProvider {
            get;
            private set;
        }

        /// <summary>
        /// Optional = true together with Shared = true; APEnvironment exposes this as
        /// LegacyOnlineMgrOrNull.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILegacyOnlineManager> LegacyOnlineMgrProvider { get; private set; }

        /// <summary>
        /// Typed as object, so it can serve any registered type GUID through APEnvironment.Create.
        /// </summary>
        [InjectAnyInstance]
        public IAnyInstanceProvider<object> AnyProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<EthercatService> EthercatServiceProvider { get; private set; }

        /// <summary>
        /// Combines Optional and Shared for multiple instances; APEnvironment hands out its Value
        /// as the adorner sequence.
        /// </summary>
        [InjectMultipleInstances(Optional = true, Shared = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectSingleInstance]
        public ISingleInstanceProvider<Core.Objects.IObjectFactory> DeviceObjectFactoryProvider { get; private set; }

        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<IAdditionalEtherCATDevDescConverter> AdditionalConvertersProvider { get; private set; }
        /// <summary>
        /// Injected through its own attribute rather than a provider; APEnvironment.Profile reads
        /// its Profile property.
        /// </summary>
        [InjectActiveProfile]
        public IProfileInformation ProfileInformation { get; private set; }
    }
}
