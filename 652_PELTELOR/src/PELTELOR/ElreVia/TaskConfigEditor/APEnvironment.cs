/*
 * Gives the task configuration editor static access to its services, each read through a single
 * DependencyBag that is created lazily on first use of any member. Properties return the
 * provider's Value, while the Create and TryCreate methods call the provider's Create on every
 * call, so callers decide how long to keep what they get. OnlineUIMgr and OnlineUI read the same
 * provider and differ only in the interface type they expose. PlaceholderResolutionTypeGuid reads
 * its provider's TypeGuid instead of building anything.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Simulation;
using PELTELOR.ElreVia.TaskConfig;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    /// <summary>
    /// Every member dereferences s_bag.Value, so the first access from any thread builds the bag
    /// and later accesses reuse it.
    /// </summary>
    internal static class APEnvironment
	{
		public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;
		public static IOnlineManager3 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;
		public static IDeviceManager DeviceMgrOrNull => s_bag.Value.DeviceMgrProvider.Value;
		public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;
		public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;
		public static IObjectManager8 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;
		public static IOnlineUIServices5 OnlineUIMgr => s_bag.Value.OnlineUIMgrProvider.Value;
		/// <summary>
		/// Calls Create on each invocation; nothing is cached here, unlike the Value properties.
		/// </summary>
		public static ILibraryPlaceholderResolution TryCreatePlaceholderResolution() => s_bag.Value.PlaceholderResolutionProvider.Create();
		public static Guid PlaceholderResolutionTypeGuid => s_bag.Value.PlaceholderResolutionProvider.TypeGuid;
		public static ILibraryLoader9 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;
		public static IPOUObject CreatePOUObject() => s_bag.Value.POUObjectProvider.Create();
		public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;
		public static IEngine9 Engine => s_bag.Value.EngineProvider.Value;
		public static IDiffGenericViewer CreateGenericDiffView() => s_bag.Value.GenericDiffViewProvider.Create();
		public static IDiffGenericModificationsTable CreateDiffModificationsTable() => s_bag.Value.DiffModificationsTableProvider.Create();
		public static IDiffGenericListModificationAlgorithm CreateDiffGenericListModification() => s_bag.Value.DiffGenericListModificationProvider.Create();
		public static ILanguageModelManager30 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;
		public static ILanguageModelUtilities2 LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;
		public static IEnumerable<IImplementationObjectFactory> CreateImplementationObjectFactories() => s_bag.Value.ImplementationObjectFactoriesProvider.Create();
		public static IUndoManager CreateUndoMgr() => s_bag.Value.UndoMgrProvider.Create();
		public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;
		public static IObjectManagerUtilities ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;
		/// <summary>
		/// Same provider as OnlineUIMgr, exposed through the IOnlineUIServices2 interface.
		/// </summary>
		public static IOnlineUIServices2 OnlineUI => s_bag.Value.OnlineUIMgrProvider.Value;
		public static EventListener EventListener => s_bag.Value.EventListenerProvider.Value;
		public static IEnumerable<ITaskConfigEditorExtensionFactory> TaskConfigEditorExtensionFactories => s_bag.Value.TaskConfigEditorExtensionFactoriesProvider.Value;
		public static ILMServiceProvider4 LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;
		public static ISimulationManager SimulationManager => s_bag.Value.SimulationManagerProvider.Value;
		/// <summary>
		/// The Lazy constructor taking only a factory uses ExecutionAndPublication mode, so the bag
		/// is built once even under concurrent first access, and an exception thrown by the factory
		/// is cached and rethrown on every later access.
		/// </summary>
		private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}
}
