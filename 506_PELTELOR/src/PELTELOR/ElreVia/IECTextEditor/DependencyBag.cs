/*
 * Gathers the many services the text editor uses into a single object whose provider properties
 * are filled by the component model when the object is constructed. Each property is a provider,
 * not the service itself, and its attribute flags decide how it is injected: Shared, Optional, or
 * multiple instances. Every Shared = true attribute sits on an ISharedSingleInstanceProvider
 * property, and every other single-instance attribute sits on an ISingleInstanceProvider property,
 * so a new entry should keep that pairing.
 */
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.WatchList;
using ELREVIA.OnlineHelp;
using ELREVIA.WhiteParseTrees;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            // GetType() gives the runtime type, so the component model is handed the actual type
            // of the instance being built. No code in this class assigns the private setters, so
            // their values come only through this call.
            ComponentModel.Singleton.InjectDependencies(this, GetType());
        }

        /// <summary>
        /// Left empty, so nothing extra runs once injection finishes.
        /// </summary>
        public void InjectionComplete()
        {
        }

        /// <summary>
        /// A shared provider: the Shared flag and the ISharedSingleInstanceProvider type appear
        /// together on every such member.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineManager5> OnlineMgrProvider { get; private set; }
        /// <summary>
        /// A non-shared single-instance provider, the form used by most of the input assistant
        /// categories below.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IVariablesInputAssistantCategory2> VariablesInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IDeclarationKeywordsInputAssistantCategory> DeclarationKeywordsInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<ISTImplementationKeywordsInputAssistantCategory> STImplementationKeywordsInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IConversionOperatorsInputAssistantCategory> ConversionOperatorsInputAssistantCategoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }
        /// <summary>
        /// The first of five members marked Optional = true; the others are the change-force-value
        /// service, the generic interface extension provider, the localization manager and the
        /// smart tags providers.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IInputAssistantItemPredictorFactory> DeclarationPartItemPredictorFactoryProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }
        /// <summary>
        /// Four formatter properties (program, function, method, action) share the type
        /// IInputAssistantArgumentsFormatter and differ only by name, while the function block
        /// formatter uses IInputAssistantArgumentsFormatter2.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter> STProgramArgumentsFormatterProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter2> STFunctionBlockArgumentsFormatterProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter> STFunctionArgumentsFormatterProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter> STMethodArgumentsFormatterProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IInputAssistantArgumentsFormatter> STActionArgumentsFormatterProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IWatchListView> WatchListViewProvider { get; private set; }
        /// <summary>
        /// Optional, and not shared.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IChangeForceValueService> ChangeForceValueServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBPManager7> BPMgrProvider { get; private set; }
        /// <summary>
        /// Version 3 of the auto-declare service interface, requested without the Shared flag.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<IAutoDeclareService3> AutoDeclareServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBookmarkManager3> BookmarkMgrProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IEngine10> EngineProvider { get; private set; }
        /// <summary>
        /// Optional, and not shared.
        /// </summary>
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<IGenericInterfaceExtensionProvider> GenericInterfaceExtensionProviderImplProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IDiffEngine> DiffEngineProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IString3WayMerger> String3WayMergerProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILanguageModelManager27> LanguageModelMgrProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<ILineScanner> LineScannerProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IToolTipService> ToolTipServiceProvider { get; private set; }
        /// <summary>
        /// The only member that combines Shared and Optional.
        /// </summary>
        [InjectSingleInstance(Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<ILocalizationManager> LocalizationManagerProvider { get; private set; }
        /// <summary>
        /// The only multiple-instances member, so its provider type is IMultipleInstancesProvider
        /// rather than a single-instance provider.
        /// </summary>
        [InjectMultipleInstances(Optional = true)]
        public IMultipleInstancesProvider<ISmartTagsProvider> SmartTagsProvidersProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IIntellisenseScopeInfoProvider> ScopeInfoProviderProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
        /// <summary>
        /// The text document provider is not shared.
        /// </summary>
        [InjectSingleInstance]
        public ISingleInstanceProvider<ITextDocument> TextDocumentProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IBrowserCommandHelper4> BrowserCommandHelperProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IPrecompileCrossReferenceService2> PrecompileCrossReferenceServiceProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IIntellisenseHelper> IntellisenseHelperProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
        [InjectSingleInstance]
        public ISingleInstanceProvider<IIntellisenseIconProvidingService> IntellisenseIconProvidingServiceProvider { get; private set; }
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IOnlineHelpUtilities> OnlineHelpUtilitiesProvider { get; private set; }
        /// <summary>
        /// Shared like the other manager- and service-level members; adding a member here means
        /// adding a property with a matching attribute, since the constructor injects every
        /// attributed property in one call.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IWhiteParserService2> WhiteParserServiceProvider { get; private set; }
    }
}
