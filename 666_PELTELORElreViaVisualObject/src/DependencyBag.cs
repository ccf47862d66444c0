/*
 * Collects, in one object, provider handles for the many services that visualization code works
 * with, and has them assigned by the component model rather than by callers. The constructor
 * passes the new instance and its runtime type to the component model singleton, which assigns
 * each attributed property. The private setters keep outside code from assigning them afterwards.
 * Each property holds a provider rather than the service itself, and its attribute states how the
 * entry is requested: shared or not, optional or not, and whether it asks for a single instance,
 * any instance, multiple instances or the active profile.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.TaskConfigUtilities;
using Newtonsoft.Json;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.VisualObject
{
	partial class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Injection starts inside the constructor, so whoever creates a bag gets it back only
		/// after InjectDependencies has returned. No separate initialization call is needed before
		/// the properties are read.
		/// </summary>
		public DependencyBag()
		{
			// Passing this.GetType() rather than a fixed typeof gives the component model the
			// runtime type of the instance to inspect. Every bag asks the same
			// ComponentModel.Singleton, so all instances are filled from one component model.
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, this.GetType());
		}

		/// <summary>
		/// Empty body: the bag keeps no state beyond the injected properties, so it has nothing of
		/// its own to finish or validate here.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// In every entry of the bag, the attribute and the property type agree. Entries with
		/// Shared = true are typed as ISharedSingleInstanceProvider, or
		/// ISharedMultipleInstancesProvider for the multiple-instance entry. Single-instance
		/// entries without it are typed as ISingleInstanceProvider. Changing one side without the
		/// other would make the declared type disagree with how the entry is requested.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager2> OnlineMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager14> ObjectMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextListObject2> TextListObjectProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }
		/// <summary>
		/// Optional = true appears on ten entries in this bag; every other entry carries no
		/// Optional setting. Keep that in mind when adding code that reads an optional entry next
		/// to a required one.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IRefactoringService> RefactoringServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities2> LanguageModelUtilitiesProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IFeatureSettingsManager> FeatureSettingsMgrProvider { get; private set; }
		/// <summary>
		/// NewBinaryArchiveReaderProvider here and BinaryArchiveReaderProvider further down both
		/// request IArchiveReader with identical attribute settings. In code that reads them, only
		/// the property name tells them apart.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveReader> NewBinaryArchiveReaderProvider { get; private set; }
		/// <summary>
		/// IArchiveWriter here and IArchiveWriter3 on the next entry are distinct interfaces with
		/// their own providers, both non-shared.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveWriter> NewBinaryArchiveWriterProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveWriter3> BinaryArchiveWriterProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualProjectSettingsProvider3> VisualProjectSettingsProvider { get; private set; }

		/// <summary>
		/// Unlike every other entry, this holds the profile information object directly rather than
		/// a provider. It is also the only property marked InjectActiveProfile. The type is written
		/// with its full namespace because no using directive in this file imports
		/// PELTELOR.ElreVia.Core.Components.
		/// </summary>
		[InjectActiveProfile]
		public PELTELOR.ElreVia.Core.Components.IProfileInformation ProfileInformation { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualizationProfileManager6> VisualizationProfileMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }
		/// <summary>
		/// VisualMessageCategoryProvider and BuildMessageCategoryProvider both request a shared
		/// IMessageCategory with the same attribute settings. Only the property name separates the
		/// visualization category from the build category.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageCategory> VisualMessageCategoryProvider { get; private set; }
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IAlarmTableComplexElementDelegate2> AlarmTableComplexElementDelegateProvider { get; private set; }
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IAlarmManagerToolkit4> AlarmManagerToolkitProvider { get; private set; }
		/// <summary>
		/// ObjectManagerUtilitiesProvider here and ObjectMgrUtilitiesProvider further down request
		/// the same shared IObjectManagerUtilities3 with identical settings. They are separate
		/// properties, each assigned during injection.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectManagerUtilitiesProvider { get; private set; }
		/// <summary>
		/// The shared ILibraryPlaceholderResolution3 requested here is a different interface from
		/// the ILibraryPlaceholderResolution requested through
		/// AnyLibraryPlaceholderResolutionProvider. The two entries also differ in their
		/// attributes.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryPlaceholderResolution3> PlaceholderResolutionProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualSourcePosition2> VisualSourcePositionProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITypeNodeExpressionGenerator> ExpressionGeneratorProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineExpressionInterpreter2> OnlineExpressionInterpreterProvider { get; private set; }
		/// <summary>
		/// This optional, non-shared ITableComplexElementDelegate6 entry and the required, shared
		/// ITableComplexElementDelegate entry after it request different interfaces under different
		/// settings. A change to one does not carry over to the other.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<ITableComplexElementDelegate6> TableComplexElementDelegateProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITableComplexElementDelegate> SharedTableComplexElementDelegateProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IApplicationConfigurationEvaluator> ApplicationConfigurationEvaluatorProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IParamHelper> ParamHelperProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisuUsageChecker> VisuUsageCheckerProvider { get; private set; }
		/// <summary>
		/// Three entries request IVisualObjectSearchAlgorithms2: this shared one and the two
		/// non-shared ones that follow. Because they share an interface, the property name is what
		/// selects the shared provider, the caching one or the compatibility one.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualObjectSearchAlgorithms2> SharedCachingVisualizationAlgorithmHelperProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualObjectSearchAlgorithms2> CachingVisualizationAlgorithmHelperProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualObjectSearchAlgorithms2> CompatibilityCachingVisualizationAlgorithmHelperProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }
		/// <summary>
		/// VisualInformationServiceProvider and VisualizationInformationServiceProvider near the
		/// end both request a non-shared IVisualInformationService2 with the same attribute.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualInformationService2> VisualInformationServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementListProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualElemList> VisualElemListProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceManager10> DeviceMgrProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IGlobalTextListSearcher> GlobalTextListSearcherProvider { get; private set; }
		/// <summary>
		/// Both Optional and Shared are set here, written in the opposite order from the other
		/// shared optional entries. Attribute named arguments are order-independent in C#, so this
		/// changes nothing.
		/// </summary>
		[InjectSingleInstance(Optional = true, Shared = true)]
		public ISharedSingleInstanceProvider<IStandardCommand> UpdateFrameParametersInAllVisualizationsCommandProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageCategory> BuildMessageCategoryProvider { get; private set; }
		/// <summary>
		/// Five entries request a non-shared IObjectFactory: the data server, device, data source,
		/// library manager and image pool factories. None of their attributes sets anything, so the
		/// declared type and attribute are identical across all five. Only the property name
		/// distinguishes which factory a caller reads.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectFactory> DataServerObjectFactoryProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITaskConfigObject> TaskConfigObjectProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IBuildProperty3> BuildPropertyProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectFactory> DeviceObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryResolver> LibraryResolverProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectFactory> DataSourceObjectFactoryProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITaskConfigUtilities> TaskConfigUtilitiesProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectFactory> LibManObjectFactoryProvider { get; private set; }
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<INameGuidObject> NameGuidObjectProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualObjectIdentification> VisualObjectIdentificationProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IPOUObject> POUObjectProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }
		/// <summary>
		/// Four properties in this bag use InjectAnyInstance, and each is typed
		/// IAnyInstanceProvider. They follow the same pattern of matching the attribute to the
		/// provider type as the single-instance entries.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IAvailableHotkeysProvider> AnyAvailableHotkeysProviderProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ISingleLanguageFont> SingleLanguageFontProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICrossReferenceService2> CrossReferenceServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IObjectFactory> ImagePoolFactoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IUserManagement> UserManagementProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDeviceRepository> DeviceRepositoryProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader8> LibraryLoaderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IManagedLibraryManager> ManagedLibraryMgrProvider { get; private set; }
		/// <summary>
		/// This entry requests ILibraryPlaceholderResolution as an any-instance provider. The
		/// earlier PlaceholderResolutionProvider requests the numbered
		/// ILibraryPlaceholderResolution3 as a shared single instance.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<ILibraryPlaceholderResolution> AnyLibraryPlaceholderResolutionProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ILoginService> LoginServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextDocument3> TextDocumentProvider { get; private set; }
		[InjectAnyInstance]
		public IAnyInstanceProvider<IComplexPropertyChangeListener> AnyComplexPropertyChangeListenerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisuUserManagement> VisuUserManagementProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualInterfaceService> VisualInterfaceServiceProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualObjectWrapper> VisualObjectWrapperProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ISingleFontAndRangeInfo> SingleFontAndRangeInfoProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFontDownloadInfo> FontDownloadInfoProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFontDownloadInfoSet> FontDownloadInfoSetProvider { get; private set; }
		/// <summary>
		/// AnyFontDownloadCreatorProvider is the last of the four any-instance entries. The
		/// surrounding font entries, such as FontDownloadInfoProvider and
		/// FontDownloadInfoSetProvider, are ordinary non-shared single instances.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IFontDownloadDataCreator> AnyFontDownloadCreatorProvider { get; private set; }
		/// <summary>
		/// This is the second IArchiveReader entry, matching NewBinaryArchiveReaderProvider in type
		/// and attribute.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITargetVisuLight> TargetVisuLightProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IComplexInputsVariableSearcher> ComplexInputsVariableSearcherProvider { get; private set; }
		/// <summary>
		/// This is the only entry marked InjectMultipleInstances, and its type is
		/// ISharedMultipleInstancesProvider to match. It combines Shared and Optional in one
		/// attribute.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<IHiddenObjectAdorner> HiddenObjectAdornersProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IApplicationObject> ApplicationObjectProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITokenBasedReplacer> TokenBasedReplacerProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IXYChartConfigurator2> XYChartConfiguratorProvider { get; private set; }
		/// <summary>
		/// This is the second shared IObjectManagerUtilities3 entry, identical in type and
		/// attribute to ObjectManagerUtilitiesProvider.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFileContentService> FileContentServiceProvider { get; private set; }
		/// <summary>
		/// TextListObjectChangeNotifierProvider and DataSourcesEventsProvider below are the last
		/// two optional entries, both shared. The text list entries around them, such as
		/// TextListEnumerationInfoProvider and TextListServiceProvider, are required and
		/// non-shared.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<ITextListObjectChangeNotifier2> TextListObjectChangeNotifierProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextListEnumerationInfo2> TextListEnumerationInfoProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextListService> TextListServiceProvider { get; private set; }
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<IDataSourcesEvents> DataSourcesEventsProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IAdditionalBrowseInfoHelper2> AdditionalBrowseInfoHelperProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IAdditionalBrowseInfoSet> AdditionalBrowseInfoSetProvider { get; private set; }
		/// <summary>
		/// The function block, language model helper, program and GVL builder entries form a group
		/// of consecutive non-shared single-instance requests. Each has its own interface, so none
		/// of them can be mixed up by type.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFunctionBlockBuilder> FunctionBlockBuilderProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ILanguageModelBuilderHelper> LanguageModelBuilderHelperProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IProgramBuilder> ProgramBuilderProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IGVLBuilder> GVLBuilderProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<INamedFontDescription2> NamedFontDescriptionProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMethodImplementationService> MethodImplementationServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextListHelper> TextListHelperProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFontDescription2> FontDescriptionProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<INamedStyleColor2> NamedStyleColorProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantImagePoolEditor> InputAssistantImagePoolEditorProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantTextListEditor> InputAssistantTextListEditorProvider { get; private set; }

		/// <summary>
		/// This repeats the IVisualInformationService2 request made by
		/// VisualInformationServiceProvider, with the same non-shared attribute.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualInformationService2> VisualizationInformationServiceProvider { get; private set; }
		/// <summary>
		/// The interface is written with its full namespace because no using directive in this file
		/// imports PELTELOR.ElreVia.VisualStyles. It is requested as a shared single instance, like
		/// most repository and manager entries in the bag.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository> VisualizationStylesRepositoryProvider { get; private set; }
    }
}
