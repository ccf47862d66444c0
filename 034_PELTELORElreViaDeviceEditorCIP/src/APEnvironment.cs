using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The host's system instances the CIP editor calls, injected by the component manager on first
    /// use (written from its callers, as the other plug-ins' environments are).
    /// </summary>
    internal static class APEnvironment
    {
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>The type guid of the EDS device description converter factory: no part holds that
        /// converter, so none is named and creating it fails (InstallDevice reports it).</summary>
        public static readonly Guid EdsDeviceDescriptionConverterFactoryTypeGuid = Guid.Empty;

        public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
        public static IEngine3 Engine => s_bag.Value.EngineProvider.Value;
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
        public static IMessageStorage2 MessageStorage => s_bag.Value.MessageStorageProvider.Value;
        public static ILanguageModelManager14 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;
        public static IDeviceManager DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;
        public static IDeviceRepository DeviceRepository => s_bag.Value.DeviceRepositoryProvider.Value;
        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners => s_bag.Value.HiddenObjectAdornersProvider.Value;
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;
        /// <summary>The language model manager's compile events (the notifications check the devices before a compile).</summary>
        public static ILanguageModelManager21 LanguageModelMgrEvents => (ILanguageModelManager21)LanguageModelMgr;
        /// <summary>The device repository's install and update events (the EDS export follows them while it installs its file).</summary>
        public static IDeviceRepository7 DeviceRepository7 => (IDeviceRepository7)DeviceRepository;
        public static ICIPNotification CIPNotification => s_bag.Value.CIPNotificationProvider.Value;
        public static EtherNetIP.IEnipAdapterNotification ENIPAdapterNotification => s_bag.Value.ENIPAdapterNotificationProvider.Value;

        /// <summary>The gateway device factory of the type guid (a plug-in), or null where none is installed.</summary>
        public static Gateways.ICIPGatewayDeviceFactory TryCreateGatewayDeviceFactory(Guid typeGuid) =>
            ComponentManager.Singleton.TryCreateInstance(typeGuid) as Gateways.ICIPGatewayDeviceFactory;

        /// <summary>The command that replaces a device by another description, or null where no plug-in holds it.</summary>
        public static PELTELOR.ElreVia.Core.Commands.IStandardCommand TryCreateReplaceDeviceCmd() =>
            ComponentManager.Singleton.TryCreateInstance(new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}")) as PELTELOR.ElreVia.Core.Commands.IStandardCommand;

        public static IDeviceDescriptionConverterFactory CreateEdsDeviceDescriptionConverterFactory() =>
            (IDeviceDescriptionConverterFactory)ComponentManager.Singleton.CreateInstance(EdsDeviceDescriptionConverterFactoryTypeGuid);
    }

    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        public void InjectionComplete() { }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager14> LanguageModelMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceManager> DeviceMgrProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }

        [InjectMultipleInstances(Shared = true)]
        public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }

        [InjectFrameForm]
        public IWinFormWrapperProxy FrameFormProxy { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICIPNotification> CIPNotificationProvider { get; private set; }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<EtherNetIP.IEnipAdapterNotification> ENIPAdapterNotificationProvider { get; private set; }
    }
}
