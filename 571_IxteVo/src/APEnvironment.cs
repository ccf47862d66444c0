using System;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;

using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.EthercatModularDevice;

using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.Core.Views;

namespace IxteVo
{
    /// <summary>
    /// Static access to services from the component model. The bag is created on the first property
    /// access, and injection happens at that point.
    /// </summary>
    static class APEnvironment
    {

        public static IDeviceRepository7 DeviceRepository
        {
            // Each accessor reads the provider's value at call time, so nothing apart from the bag
            // itself is cached here.
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static Guid EdsDeviceDescriptionConverterFactoryTypeGuid
        {
            get { return s_bag.Value.EdsDeviceDescriptionConverterFactoryProvider.TypeGuid; }
        }

        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static _3S.ElreVia.Core.IMessageServiceWithKeys MessageService
        {
            get { return s_bag.Value.MessageServiceProvider.Value;}
        }

        public static IDeviceManager DeviceMgr
        {
            get { return s_bag.Value.DeviceMgrProvider.Value; }
        }

        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// Its provider is injected as optional, so it may be absent.
        /// </summary>
        public static IStandardCommand TryCreateReplaceDeviceCmd()
        {
            return s_bag.Value.ReplaceDeviceCmdProvider.Create();
        }

        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        public static IEngine8 Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        public static ILanguageModelManager6 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners
        {
            get { return s_bag.Value.HiddenObjectAdornersProvider.Value; }
        }

        public static IDeviceDescriptionConverterFactory CreateEdsDeviceDescriptionConverterFactory()
        {
            return s_bag.Value.EdsDeviceDescriptionConverterFactoryProvider.Create();
        }

        /***************************** Private *********************************/

        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
