namespace PELTELOR.ElreVia.VisuGenerated
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Compression;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.ObjectManagerUtilities;
    using PELTELOR.ElreVia.UnitConversionObject;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualPaintCommands;
    using System;
    using PELTELOR.ElreVia.ImagePool;
    using PELTELOR.ElreVia.OnlineExpressionInterpreter;
    using PELTELOR.ElreVia.VisualElemRepository;
    using PELTELOR.ElreVia.VisualElemRepository.Profiles;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.ObjectsWin;

    /// <summary>
    /// This is the static entry point to host services. Every member forwards to one shared
    /// DependencyBag, so the bag and its providers are built once for all callers.
    /// </summary>
    internal static class APEnvironment
    {
        /// <summary>
        /// Lazy defers building the bag until the first member is used. With this constructor
        /// Lazy&lt;T&gt; uses ExecutionAndPublication, so concurrent first accesses still create
        /// only one bag. If the DependencyBag constructor throws, that exception is cached and
        /// rethrown on every later access.
        /// </summary>
        private static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        /// <summary>
        /// Gets the ElreVia main window.
        /// </summary>
        public static IWinFormWrapper FrameForm
        {
            // The main window is read through FrameFormProxy on each access, not from a provider's
            // Value like the other properties.
            get { return s_bag.Value.FrameFormProxy.FrameForm; }
        }

        /// <summary>
        /// Gets the message service.
        /// </summary>
        public static IMessageServiceWithKeys MessageService
        {
            // Properties return a provider's Value, while the Create methods call the provider's
            // Create on every invocation. Whether either gives a shared instance is up to the
            // providers.
            get { return s_bag.Value.MessageServiceProvider.Value; }
        }

        /// <summary>
        /// Gets the category in the message service that depends on the current language profile.
        /// </summary>
        /// <value>A category</value>
        public static IMessageCategory VisualMessageCategory
        {
            get { return s_bag.Value.VisualMessageCategoryProvider.Value; }
        }

        /// <summary>
        /// Method to get the online manager.
        /// </summary>
        public static IOnlineManager OnlineMgr
        {
            get { return s_bag.Value.OnlineMgrProvider.Value; }
        }

        /// <summary>
        /// ShouldAddWarning calls Initialize on a searcher with the project handle and object guid
        /// before it calls SearchForImagePool.
        /// </summary>
        public static IImagePoolSearcher CreateImagePoolSearcher()
        {
            return s_bag.Value.ImagePoolSearcherProvider.Create();
        }

        /// <summary>
        /// Gets the online expression interpreter
        /// </summary>
        public static IOnlineExpressionInterpreter2 OnlineExpressionInterpreter
        {
            get { return s_bag.Value.OnlineExpressionInterpreterProvider.Value; }
        }

        /// <summary>
        /// creates visualisation parameters
        /// </summary>
        /// <returns></returns>
        public static IVisualisationParameters3 CreateVisualisationParameters()
        {
            return s_bag.Value.VisualisationParametersProvider.Create();
        }

        /// <summary>
        /// creates an OnlineVarRef create arguments factory
        /// </summary>
        /// <returns></returns>
        public static IOnlineVarRefCreateArgumentsFactory CreateOnlineVarRefCreateArgumentsFactory()
        {
            return s_bag.Value.OnlineVarRefCreateArgumentsFactoryProvider.Create();
        }

        /// <summary>
        /// creates a visual object wrapper
        /// </summary>
        /// <returns></returns>
        public static IVisualObjectWrapper CreateVisualObjectWrapper()
        {
            return s_bag.Value.VisualObjectWrapperProvider.Create();
        }

        /// <summary>
        /// creates a COmpleteTypeNodeCollector
        /// </summary>
        /// <returns></returns>
        public static ITypeNodeCollector5 CreateTypeNodeCollectorComplete()
        {
            return s_bag.Value.TypeNodeCollectorCompleteProvider.Create();
        }

        /// <summary>
        /// Gets the object manager.
        /// </summary>
        public static IObjectManager8 ObjectMgr
        {
            get { return s_bag.Value.ObjectMgrProvider.Value; }
        }

        /// <summary>
        /// Gets the client for the message storage.
        /// </summary>
        public static IMessageStorage MessageStorage
        {
            get { return s_bag.Value.MessageStorageProvider.Value; }
        }

        /// <summary>
        /// gets the method to determine Language Model Utilities
        /// </summary>
        public static ILanguageModelUtilities LanguageModelUtilities
        {
            get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
        }

        /// <summary>
        /// creates a visual source position object
        /// </summary>
        /// <returns></returns>
        public static IVisualSourcePosition2 CreateVisualSourcePosition()
        {
            return s_bag.Value.VisualSourcePositionProvider.Create();
        }

        /// <summary>
        /// Creates a class that helps creating search paths for visualisation objects
        /// </summary>
        /// <returns></returns>
        public static IVisualInterfaceService3 CreateVisualInterfaceService()
        {
            return s_bag.Value.VisualInterfaceServiceProvider.Create();
        }

        /// <summary>
        /// Creates a caching visualization algorithm helper object
        /// </summary>
        /// <returns></returns>
        public static IVisualObjectSearchAlgorithms3 CreateCachingVisualizationAlgorithmHelper()
        {
            return s_bag.Value.CachingVisualizationAlgorithmHelperProvider.Create();
        }

        /// <summary>
        /// Creates an IValidFlagHelper
        /// </summary>
        /// <returns></returns>
        public static IValidFlagHelper2 CreateValidFlagHelper()
        {
            return s_bag.Value.ValidFlagHelperProvider.Create();
        }

        /// <summary>
        /// Gets the profile manager.
        /// </summary>
        public static IVisualizationProfileManager5 VisualProfileMgr
        {
            get { return s_bag.Value.VisualProfileMgrProvider.Value; }
        }

        /// <summary>
        /// Gets the localization helper for the active profile.
        /// </summary>
        public static IVisualizationTextsLocalization CreateActiveProfileLocalizationHelper()
        {
            // The helper is requested anew on every call, and nothing is cached here even while
            // the active profile stays the same.
            return s_bag.Value.ActiveProfileLocalizationHelperProvider.Create();
        }

        /// <summary>
        /// provides the object to get the visual element repository 
        /// </summary>
        public static IVisualElementRepository VisualElementRepository
        {
            get { return s_bag.Value.VisualElementRepositoryProvider.Value; }
        }

        /// <summary>
        /// gets the ElreVia engine
        /// </summary>
        public static IEngine Engine
        {
            get { return s_bag.Value.EngineProvider.Value; }
        }

        /// <summary>
        /// provides the object to manage the language model
        /// </summary>
        public static ILanguageModelManager22 LanguageModelMgr
        {
            get { return s_bag.Value.LanguageModelMgrProvider.Value; }
        }

        /// <summary>
        /// Creation by type GUID returns a plain object, so the result has to be cast to whatever
        /// interface the caller expects.
        /// </summary>
        public static object Create(Guid typeGuid)
        {
            return s_bag.Value.AnyProvider.Create(typeGuid);
        }

        /// <summary>
        /// Creates an instance of the type with the specified GUID/guid.
        /// </summary>
        /// <param name="typeGuid">GUID of the type to instantiate.</param>
        /// <returns>The instantiate visual element additional check service.</returns>
        public static IVisualElemAdditionalCheck CreateVisualElemAdditionalCheck(Guid typeGuid)
        {
            // This is the same GUID-based creation as Create, but through a provider typed to
            // IVisualElemAdditionalCheck, so no cast is needed.
            return s_bag.Value.AnyVisualElemAdditionalCheckProvider.Create(typeGuid);
        }

        /// <summary>
        /// creates a linebreak processor
        /// </summary>
        /// <returns></returns>
        public static ILinebreakProcessor CreateLinebreakProcessor()
        {
            return s_bag.Value.LinebreakProcessorProvider.Create();
        }

        /// <summary>
        /// gets the complex input variabele searcher
        /// </summary>
        public static IComplexInputsVariableSearcher CreateComplexInputsVariableSearcher()
        {
            return s_bag.Value.ComplexInputsVariableSearcherProvider.Create();
        }

        /// <summary>
        /// gets the compiler version manager
        /// </summary>
        public static ICompilerVersionManager6 CompilerVersionMgr
        {
            // CompilerVersions.GE_V35_8 reads this on every query, so each version check also goes
            // through the lazy bag.
            get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
        }

        /// <summary>
        /// Gets object manager utilities.
        /// </summary>
        public static IObjectManagerUtilities3 ObjectManagerUtilities
        {
            get { return s_bag.Value.ObjectManagerUtilitiesProvider.Value; }
        }

        /// <summary>
        /// provides the textlist object
        /// </summary>
        /// <returns>a textlist object</returns>
        public static ITextListObject2 CreateTextListObject()
        {
            return s_bag.Value.TextListObjectProvider.Create();
        }

        public static ITextListRow CreateTextListRow()
        {
            return s_bag.Value.TextListRowProvider.Create();
        }

        /// <summary>
        /// method to get the hierarchical properties configuration checker
        /// </summary>
        /// <returns></returns>
        public static IHierarchicalPropertiesConfigurationChecker CreateHierarchicalPropertiesConfigurationChecker()
        {
            return s_bag.Value.HierarchicalPropertiesConfigurationCheckerProvider.Create();
        }

        /// <summary>
        /// gets the method to create a FontDescription
        /// </summary>
        public static IFontDescription2 CreateFontDescription()
        {
            return s_bag.Value.FontDescriptionProvider.Create();
        }
    }
}
