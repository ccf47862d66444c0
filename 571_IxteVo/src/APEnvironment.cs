/*
 * Gives the plug-in static access to the host's services. Every member reads through one lazily
 * built DependencyBag, and building that bag runs the dependency injection, so nothing is injected
 * until the first member is touched. Lazy<T> with a factory delegate builds the bag at most once,
 * even when several threads touch it at the same time. The property getters return their
 * provider's Value on each read. The two methods call Create on their provider each time they are
 * invoked.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.EthercatModularDevice;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Views;

namespace IxteVo
{
    static class APEnvironment
    {

        public static IDeviceRepository7 DeviceRepository
        {
            get { return s_bag.Value.DeviceRepositoryProvider.Value; }
        }

        public static Guid EdsDeviceDescriptionConverterFactoryTypeGuid
        {
            // Reads only the TypeGuid of the converter factory provider without calling Create, so
            // it names the same factory that CreateEdsDeviceDescriptionConverterFactory produces.
            get { return s_bag.Value.EdsDeviceDescriptionConverterFactoryProvider.TypeGuid; }
        }

        public static IWinFormWrapper FrameForm
        {
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService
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
        /// Despite the Try prefix, the method does no checking of its own. Its result is whatever
        /// Create on the optional ReplaceDeviceCmdProvider yields.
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
            // The adorner provider is injected as shared and optional, and its Value is passed
            // through unchanged.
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
