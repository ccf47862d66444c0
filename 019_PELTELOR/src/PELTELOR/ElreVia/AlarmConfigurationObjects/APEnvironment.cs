/*
 * Gives the alarm configuration code static access to platform services and factories, so callers
 * never resolve them themselves. Every member goes through s_bag, a lazily built DependencyBag
 * whose providers are injected when it is constructed. The first member touched on any thread
 * therefore builds the bag and fills all its providers at once. Properties return the Value of a
 * shared provider, while the Create methods ask a non-shared provider for an object on each call.
 * LanguageModelMgr30 and CompilerVersionMgr8 reach newer interface versions by casting the
 * injected managers.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    static class APEnvironment
    {
        #region exported dependencies parameterless

        /// <summary>
        /// Expression-bodied, so s_bag and the provider are read on each access rather than during
        /// static initialisation; declaring s_bag further down is therefore harmless.
        /// </summary>
        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

		public static IOnlineManager9 OnlineMgr => s_bag.Value.OnlineMgrProvider.Value;

        #endregion

        #region members

        /// <summary>
        /// Lazy&lt;T&gt; built from a factory delegate uses its default thread-safe mode, so the
        /// bag is created exactly once on first use. If DependencyBag's constructor throws, Lazy
        /// caches that exception and every later access to any member here rethrows it.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        public static ITargetSettingsProvider TargetSettingsProvider => s_bag.Value.TargetSettingsProviderProvider.Value;

        /// <summary>
        /// Create methods call the provider each time instead of reading a Value, matching the
        /// DependencyBag providers that are injected without Shared = true.
        /// </summary>
        public static IDatabaseFileAlarmStorageObject CreateDatabaseFileAlarmStorageObject()
        {
            return s_bag.Value.DatabaseFileAlarmStorageObjectProvider.Create();
        }

        public static IAlarmClassObject CreateAlarmClassObject()
        {
            return s_bag.Value.AlarmClassObjectProvider.Create();
        }

        public static IProjectStructureEventListenerManager EventListener => s_bag.Value.EventListenerProvider.Value;

        public static IObjectManagerUtilities3 ObjectMgrUtilities => s_bag.Value.ObjectMgrUtilitiesProvider.Value;

        public static IObjectManager14 ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        public static ITaskConfigUtilities3 CreateTaskConfigUtilities()
        {
            return s_bag.Value.TaskConfigUtilitiesProvider.Create();
        }

        public static ILibraryLoader6 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        public static IMessageStorage MessageStorage => s_bag.Value.MessageStorageProvider.Value;

        public static ITokenBasedReplacer TokenBasedReplacer => s_bag.Value.TokenBasedReplacerProvider.Value;

        public static IAlarmColumnLookup AlarmTableColumns => s_bag.Value.AlarmTableColumnsProvider.Value;

        public static IAlarmNotificationActionColumnLookup AlarmNotificationTableColumns => s_bag.Value.AlarmNotificationTableColumnsProvider.Value;

        public static IDisplayOptionsColumnLookup DisplayOptionsTableColumns => s_bag.Value.DisplayOptionsTableColumnsProvider.Value;

        public static IAdditionalParameterStructureColumnLookup AdditionalParameterStructureTableColumns =>  s_bag.Value.AdditionalParameterStructureTableColumnsProvider.Value;

        public static IAlarmTableComplexElementDelegate CreateAlarmTableComplexElementDelegate()
        {
            return s_bag.Value.AlarmTableComplexElementDelegateProvider.Create();
        }

        public static ITextListObjectChangeNotifier TextListObjectChangeNotifier => s_bag.Value.TextListObjectChangeNotifierProvider.Value;
    
        public static IObjectFactory CreateTextListObjectFactory()
        {
            return s_bag.Value.TextListObjectFactoryProvider.Create();
        }

        /// <summary>
        /// Used in this namespace both to find projects by handle and to load factory icons through
        /// its ResourceManager.
        /// </summary>
        public static IEngine8 Engine => s_bag.Value.EngineProvider.Value;

        public static ILanguageModelManager22 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        /// <summary>
        /// The same managers in the versions whose events the event listener subscribes to: the language model
        /// manager's late language models and after compile (30) and before clear all (25), the compiler version
        /// manager's changing event.
        /// </summary>
        public static ILanguageModelManager30 LanguageModelMgr30 => (ILanguageModelManager30)LanguageModelMgr;

        /// <summary>
        /// This is a direct cast, so if the injected compiler version manager does not implement
        /// ICompilerVersionManager8, reading this property throws InvalidCastException instead of
        /// returning null. LanguageModelMgr30 behaves the same way.
        /// </summary>
        public static ICompilerVersionManager8 CompilerVersionMgr8 => (ICompilerVersionManager8)CompilerVersionMgr;

        public static IRefactoringService RefactoringService => s_bag.Value.RefactoringServiceProvider.Value;

        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        public static IExpressionFinder CreateExpressionFinder()
        {
            return s_bag.Value.ExpressionFinderProvider.Create();
        }

        public static IVisualObjectSearchAlgorithms3 CreateCachingVisualizationAlgorithmHelper()
        {
            return s_bag.Value.CachingVisualizationAlgorithmHelperProvider.Create();
        }

        public static ILanguageModelUtilities LanguageModelUtilities => s_bag.Value.LanguageModelUtilitiesProvider.Value;

        public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

        public static IMessageCategory CompilerMessageCategory => s_bag.Value.CompilerMessageCategoryProvider.Value;

        public static IArchiveWriter3 CreateBinaryArchiveWriter()
        {
            return s_bag.Value.BinaryArchiveWriterProvider.Create();
        }
	    #endregion
	}
}
