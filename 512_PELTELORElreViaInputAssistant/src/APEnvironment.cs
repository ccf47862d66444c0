using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TargetSettings.GeneratedCode;


#pragma warning disable 109
namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Provides static access to all used service objects.
    /// This is basically a wrapper to the Service Locator.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Gets the singleton frameform.
        /// </summary>
        /// <value>The singleton frameform.</value>
        public static IWinFormWrapper FrameForm => s_bag.Value.FrameFormProxy.FrameForm;

        /// <summary>
        /// Gets the FeatureSettingsManager or null if this not supported.
        /// </summary>
        public static IFeatureSettingsManager FeatureSettingsMgrOrNull => s_bag.Value.FeatureSettingsMgrProvider.Value;

        /// <summary>
        /// Gets the TargetSettingsManager.
        /// </summary>
        public static ITargetSettingsManager TargetSettingsMgr => s_bag.Value.TargetSettingsMgrProvider.Value;

        /// <summary>
        /// Each call creates a new category instance rather than reusing a shared one.
        /// </summary>
        public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory()
        {
            return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
        }

        public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
        {
            return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
        }

        /// <summary>
        /// Each call creates a new builder; callers own the returned instance.
        /// </summary>
        public static IIntelliSenseBuilder CreateIntelliSenseBuilder()
        {
            return s_bag.Value.IntelliSenseBuilderProvider.Create();
        }

        /// <summary>
        /// Gets the ObjectManager.
        /// </summary>
        public static IObjectManager ObjectMgr => s_bag.Value.ObjectMgrProvider.Value;

        /// <summary>
        /// Gets the LibraryManager.
        /// </summary>
        public static IManagedLibraryManager15 ManagedLibraryMgr => s_bag.Value.ManagedLibraryMgrProvider.Value;

        /// <summary>
        /// Gets the OptionStorage.
        /// </summary>
        public static IOptionStorage OptionStorage => s_bag.Value.OptionStorageProvider.Value;

        /// <summary>
        /// The engine is shared and resolved on first access of any member through the lazily built
        /// bag.
        /// </summary>
        public static IEngine Engine => s_bag.Value.EngineProvider.Value;

        /// <summary>
        /// Gets the LanguageModelManager.
        /// </summary>
        public static ILanguageModelManager22 LanguageModelMgr => s_bag.Value.LanguageModelMgrProvider.Value;

        /// <summary>
        /// Provides language model services through the shared injected provider.
        /// </summary>
        public static ILMServiceProvider LMServiceProvider => s_bag.Value.LMServiceProviderProvider.Value;

        /// <summary>
        /// Try to create an item provider. Can return null if no ItemProvider for this type Guid is found.
        /// </summary>
        public static IGeneratedCodeInputAssistantItemProvider TryCreateGeneratedCodeInputAssistantItemProvider(Guid typeGuid)
        {
            return s_bag.Value.AnyGeneratedCodeInputAssistantItemProviderProvider.TryCreate(typeGuid);
        }

        /// <summary>
        /// Gets the CompilerVersionManager.
        /// </summary>
        public static ICompilerVersionManager6 CompilerVersionMgr => s_bag.Value.CompilerVersionMgrProvider.Value;

        /// <summary>
        /// Each call creates a new tooltip service instance.
        /// </summary>
        public static IToolTipService2 CreateToolTipService()
        {
            return s_bag.Value.ToolTipServiceProvider.Create();
        }

        public static IObjectManagerUtilities3 ObjectManagerUtilities => s_bag.Value.ObjectManagerUtilitiesProvider.Value;

        public static ILibraryUIServices3 LibraryUiService => s_bag.Value.LibraryUiServiceProvider.Value;

        public static ILibraryLoader12 LibraryLoader => s_bag.Value.LibraryLoaderProvider.Value;

        public static IMessageServiceWithKeys MessageService => s_bag.Value.MessageServiceProvider.Value;

        #region implementation

        /// <summary>
        /// The bag is built on first use, so dependency injection runs then and not at type load;
        /// Lazy's default mode makes this creation thread-safe, and an exception thrown while
        /// building is cached and rethrown on every later access.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        #endregion
    }
}
#pragma warning restore 109
