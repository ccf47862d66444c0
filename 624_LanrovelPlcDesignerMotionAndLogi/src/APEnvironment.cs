/*
 * Gives the plugin one static access point to the host's services: compiler, libraries, devices,
 * language model, messages, objects, online, options and script engine. Each property reads one
 * member of a shared DependencyBag, so callers never build or pass that bag themselves. The bag is
 * created on the first access to any property, and every later access reuses that same instance.
 */
using System;
using System.Security.Cryptography;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Utilities;

using Lanrovel.PlcDesigner.Essential.Contracts;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Contracts;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin
{
    public static class APEnvironment
    {
        /// <summary>
        /// Lazy&lt;T&gt; built with only a factory uses thread-safe ExecutionAndPublication mode,
        /// so concurrent first accesses still run the DependencyBag constructor once. If that
        /// constructor throws, the exception is cached, and every later property access rethrows it
        /// instead of retrying.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Unlike the other members, this reads a field of ProfileInformation directly rather than
        /// the Value of a provider.
        /// </summary>
        public static string ProfileName => s_bag.Value.ProfileInformation.ProfileName;

        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        /// <summary>
        /// Comes from the same provider that CreateCleanAllCommand uses, so the GUID and the
        /// command built there share one source.
        /// </summary>
        public static Guid CleanAllCommandTypeGuid => s_bag.Value.CleanAllCommandProvider.TypeGuid;

        public static ILibraryLoader12 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        public static IDeviceManager11 DeviceMgr => s_bag.Value.DeviceMgrProvider.Value;

        /// <summary>
        /// Calls the provider's Create on every invocation instead of reading a Value, so callers
        /// should not assume two calls return the same object.
        /// </summary>
        public static IStandardCommand CreateCleanAllCommand() => s_bag.Value.CleanAllCommandProvider.Create();

        public static ILibManObject11 LibManObject => s_bag.Value.LibManObjectProvider.Value;

        public static IManagedLibraryManager16 ManagedLibraryManager => s_bag.Value.ManagedLibraryManager.Value;

        public static ILibraryProfileManager3 LibraryProfileManager => s_bag.Value.LibraryProfileManager.Value;

        public static IObjectManagerUtilities ObjectManagerUtilities => s_bag.Value.ObjectManagerUtilities.Value;

        public static ILanrovelEssential LanrovelEssential => s_bag.Value.LanrovelEssential.Value;

        public static ILanrovelMotionAndLogic LanrovelMotionAndLogic => s_bag.Value.LanrovelMotionAndLogic.Value;

        public static ILanrovelUtilities LanrovelUtilities => s_bag.Value.LanrovelUtilities.Value;

        public static IDeviceRepository9 DeviceRepository => s_bag.Value.DeviceRepositoryMgr.Value;

        public static IEngine5 Engine => s_bag.Value.EngineProvider.Value;

        public static ILanguageModelManager30 LanguageModelMgr => s_bag.Value.LanguageModelMgr.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        public static IMessageStorage3 MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static IObjectManager22 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static IOnlineManager OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IScriptEngine ScriptEngine => s_bag.Value.ScriptEngineProvider.Value;
    }
}
