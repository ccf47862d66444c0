/*
 * Static entry point through which the trace object code reaches its shared services. Each
 * property reads the lazily created DependencyBag and returns the Value of the matching injected
 * provider, so nothing is cached here and instance lifetime is left to the provider. The bag, and
 * with it all dependency injection, is built on the first read of any property.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.TraceObject
{
    internal static class APEnvironment
    {
        public static IEngine3 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IObjectManager14 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
        public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
        public static ILanguageModelManager14 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        public static IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
        public static ICrossReferenceService2 CrossReferenceService { get { return s_bag.Value.CrossReferenceServiceProvider.Value; } }
        public static ILanguageModelUtilities LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }
        public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
        /// <summary>
        /// Its provider is the only one DependencyBag injects with Optional = true, so unlike the
        /// other properties this service may be unavailable and callers should not assume a usable
        /// result.
        /// </summary>
        public static IOnlineUIServices5 OnlineUIMgrOrNull { get { return s_bag.Value.OnlineUIMgrProvider.Value; } }
        public static IObjectManagerUtilities3 ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }
        public static ITypeHelper TypeHelper { get { return s_bag.Value.TypeHelperProvider.Value; } }
        public static IParamHelper ParamHelper { get { return s_bag.Value.ParamHelperProvider.Value; } }
        public static ILMCompileOptions CompileOptions { get { return s_bag.Value.CompileOptionsProvider.Value; } }

        /// <summary>
        /// The default Lazy constructor is thread-safe, so concurrent first reads build a single
        /// bag; an exception thrown while constructing it is cached and rethrown on every later
        /// read.
        /// </summary>
        private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
