/*
 * Gives the plug-in one static access point to host services. The first use of any member builds a
 * single DependencyBag through a Lazy, and the bag's constructor has the component model fill its
 * provider properties. Lazy's default thread-safety mode means concurrent first callers still
 * share one bag. Each property then reads its provider's Value on every call instead of caching
 * the result. The Create methods go to a provider's Create on every call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ScriptEngine;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.EtherCAT.Contracts;
using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.Parameter.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin
{
    public static class APEnvironment
    {
        /// <summary>
        /// Deferred so that injection happens on first use, not when the type loads; every member
        /// below goes through this one bag.
        /// </summary>
        static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());


        public static IObjectManager13 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
        /// <summary>
        /// Unlike its neighbours, this reads through a proxy object rather than a provider, so the
        /// form is taken from FrameFormProxy at each access.
        /// </summary>
        public static IWinFormWrapper FrameForm { get { return s_bag.Value.FrameFormProxy.FrameForm; } }
        public static IMessageStorage2 MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
        /// <summary>
        /// The bag only provides IOnlineManager, so this explicit cast throws InvalidCastException
        /// if the injected manager does not also implement IOnlineManager2.
        /// </summary>
        public static IOnlineManager2 OnlineMgr { get { return (IOnlineManager2)s_bag.Value.OnlineMgrProvider.Value; } }
        public static IObjectManagerUtilities ObjectManagerUtilities { get { return s_bag.Value.ObjectManagerUtilities.Value; } }
        /// <summary>
        /// Each call goes to the provider's Create rather than to a Value, and the reader factory
        /// below works the same way.
        /// </summary>
        public static IArchiveWriter CreateNewBinaryArchiveWriter()
        {
            return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
        }
        public static IArchiveReader CreateNewBinaryArchiveReader()
        {
            return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
        }

        public static IEngine5 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IDeviceManager11 DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }

        public static IPLCopenXMLImportService CreatePLCopenXMLImportService()
        {
            return s_bag.Value.PLCopenXMLImportServiceProvider.Create();
        }
        public static IDeviceRepository DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }

        public static IEngineeringSystemProvider EngineeringSystemProvider { get { return s_bag.Value.EngineeringSystemProvider.Value; } }
        
        public static IScriptEngine ScriptEngine { get { return s_bag.Value.ScriptEngineProvider.Value; } }
        public static ILanguageModelManager12 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }

        /// <summary>
        /// These four come from optional injections, and Common.AreAllReferencedPlugInsAvailable
        /// tests exactly these four for null.
        /// </summary>
        public static ILanrovelUtilities LanrovelUtilities { get { return s_bag.Value.LanrovelUtilities.Value; } }
        public static ILanrovelEssential LanrovelEssential { get { return s_bag.Value.LanrovelEssential.Value; } }
        public static ILanrovelLesAdapter LanrovelLesAdapter { get { return s_bag.Value.LanrovelLesAdapter.Value; } }
        public static ILanrovelParameter LanrovelParameter { get { return s_bag.Value.LanrovelParameter.Value; } }
        public static ILanrovelEtherCat LanrovelEtherCat { get { return s_bag.Value.LanrovelEtherCat.Value; } }
    }
}
