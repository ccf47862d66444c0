/*
 * Static access point through which the trend recording code reaches platform services such as the
 * engine, object manager, target settings and library loader. Every accessor here reads
 * s_bag.Value, so the first access to any of them builds one DependencyBag and all later calls go
 * through that same instance. Nothing else is cached in this class.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using ITraceMgrPacket3 = PELTELOR.ElreVia.VisualElem.ITraceMgrPacket3;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>
    /// Simulates the dependency injection environment, provides small abstraction of the FENVAVEL API
    /// </summary>
    internal static partial class APEnvironment
    {
        /// <summary>
        /// Properties return the provider's Value each time they are read. Members whose names
        /// start with Create or TryCreate instead call the provider's Create on every call, so each
        /// call goes back to the provider.
        /// </summary>
        public static IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
        /// <summary>
        /// Profile is read through ProfileInformation rather than a provider's Value, and is
        /// fetched again on every access.
        /// </summary>
        public static Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }
        public static ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
        public static IOnlineManager15 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
        public static IEngine8 Engine { get { return s_bag.Value.EngineProvider.Value; } }
        public static IObjectManager8 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
        public static IGVLBuilder2 CreateGVLBuilder() { return s_bag.Value.GVLBuilderProvider.Create(); }
        public static IObjectManagerUtilities ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }
        public static IParamHelper ParamHelper { get { return s_bag.Value.ParamHelperProvider.Value; } }
        public static IEditorPositionCalculator EditorPositionCalculator { get { return s_bag.Value.EditorPositionCalculatorProvider.Value; } }
        public static IFunctionBlockBuilder CreateFunctionBlockBuilder() { return s_bag.Value.FunctionBlockBuilderProvider.Create(); }
        public static IMethodBuilder CreateMethodBuilder() { return s_bag.Value.MethodBuilderProvider.Create(); }
        public static ITraceMgrPacket3 TryCreateTraceMgrPacket() { return s_bag.Value.TraceMgrPacketProvider.Create(); }
        public static ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
        public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
        public static ILibraryLoader8 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }
        public static ITaskConfigUtilities2 CreateTaskConfigUtilities() { return s_bag.Value.TaskConfigUtilitiesProvider.Create();} 
        public static ITargetSettingsManager TargetSettingsMgr { get { return s_bag.Value.TargetSettingsMgrProvider.Value; } }
        public static IGlobalTextListSearcher CreateGlobalTextListSearcher() { return s_bag.Value.GlobalTextListSearcherProvider.Create(); }
        public static INamedStyleColor2 CreateNamedStyleColor() { return s_bag.Value.NamedStyleColorProvider.Create(); }
        public static IVisualizationProfileManager6 VisualizationProfileMgr { get { return s_bag.Value.VisualizationProfileMgrProvider.Value; } }
        public static IArchiveWriter3 CreateBinaryArchiveWriter() { return s_bag.Value.BinaryArchiveWriterProvider.Create(); }

        /// <summary>
        /// Lazy&lt;T&gt; built from a factory alone uses thread-safe execution and publication, so
        /// concurrent first accesses still create only one DependencyBag. If the factory throws,
        /// Lazy caches that exception and rethrows it on every later access.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
    }
}
