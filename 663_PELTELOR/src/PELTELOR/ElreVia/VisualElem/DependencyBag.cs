/*
 * Gathers the services that the visual element code uses into one object whose properties are
 * filled by the component model's dependency injection. Constructing a DependencyBag hands the new
 * instance and its runtime type to the component model singleton, which fills the attributed
 * properties. Each property holds a provider rather than the service itself, so consumers reach
 * the service through that provider when they need it. The attribute on each property chooses the
 * provider kind: shared single instance, non-shared single instance, any instance, multiple
 * instances, or the frame form proxy. InjectionComplete is the interface callback and does nothing
 * here.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using ComponentModel = PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.VisualElem
{
	internal partial class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Parameterless, so callers just create the bag with new; all setters are private, so the
		/// injection call in this constructor is what populates the properties.
		/// </summary>
		public DependencyBag()
		{
			// Written as ComponentModel.ComponentModel because the ComponentModel alias names the
			// namespace, and the second part names the class inside it. Injection runs during
			// construction, so code that reads a provider after new returns sees whatever the
			// component model has assigned by then.
			ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Required by IDependencyInjectable; it has an empty body, so no checks or derived setup
		/// happen after the properties are filled.
		/// </summary>
		public void InjectionComplete() { }

		/// <summary>
		/// In this class, Shared = true always comes with an ISharedSingleInstanceProvider
		/// property, and a plain InjectSingleInstance always comes with an ISingleInstanceProvider.
		/// Keep the attribute flag and the provider type in step when adding or changing an entry.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// The only property filled through InjectFrameForm. It holds a WinForms wrapper proxy
		/// directly instead of a provider wrapper.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine3> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManager> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IApplicationConfigurationEvaluator> ApplicationConfigurationEvaluatorProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualizationProfileManager6> VisualProfileMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IDpiAdapter> DpiAdapterProvider { get; private set; }

		/// <summary>
		/// Has the same provider type as CachingVisualizationAlgorithmHelperProvider further down.
		/// They are separate properties, each with its own attribute, so keep them apart when
		/// renaming or merging entries.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualObjectSearchAlgorithms2> VisualizationAlgorithmHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualInterfaceService2> VisualInterfaceServiceProvider { get; private set; }

		/// <summary>
		/// Marked Optional. Only this property, PropertyView2NodeItemFactoryProvider and
		/// InputActionFactoriesProvider carry that flag in this class.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<ITargetVisuLight> TargetVisuLightProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IGlobalTextListSearcher> GlobalTextListSearcherProvider { get; private set; }

		/// <summary>
		/// Uses IMessageCategory, the same interface as CompilerMessageCategoryProvider. Both are
		/// shared, so only the property name tells the two categories apart for a caller.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageCategory> VisualMessageCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IGlobalImagePoolSearcher> GlobalImagePoolSearcherProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IPropertyViewNodeItemFactory> PropertyViewNodeItemFactoryProvider { get; private set; }

		/// <summary>
		/// The interface is qualified with PropertyView2 because no using directive here imports
		/// that namespace. Like TargetVisuLightProvider, it is marked Optional.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<PropertyView2.IPropertyView2NodeItemFactory> PropertyView2NodeItemFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisuUserMgmtUtilities> UtilitiesVisuUserMgmtProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		/// <summary>
		/// The first of many properties typed
		/// ISingleInstanceProvider&lt;IInputAssistantCategory&gt;. Each category the input
		/// assistant offers is a separate property with the same provider type, so the property
		/// name is what selects the category.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> AvailableFrameElementsByElementInputAssistantCategoryProvider { get; private set; }

		/// <summary>
		/// The only multiple-instances entry, and also Optional. It pairs InjectMultipleInstances
		/// with IMultipleInstancesProvider and stands for a set of IInputActionFactory
		/// implementations rather than a single one.
		/// </summary>
		[InjectMultipleInstances(Optional=true)]
		public IMultipleInstancesProvider<IInputActionFactory> InputActionFactoriesProvider { get; private set; }

		/// <summary>
		/// Any-instance entries pair InjectAnyInstance with IAnyInstanceProvider. The same form is
		/// used for the complex property change listener, the property view editor and renderer
		/// factories, AnyProvider and the dynamic enum visibility checkers.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IVisualElemDelegate> AnyVisualElemDelegateProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IComplexPropertyChangeListener> AnyComplexPropertyChangeListenerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IAvailableHotkeysProvider> AllStandardKeysHotkeyProviderProvider { get; private set; }


		[InjectSingleInstance]
		public ISingleInstanceProvider<IHotkeysNameChecker> HotkeysNameCheckerProvider { get; private set; }

		/// <summary>
		/// The four properties from here on split the language and visualization categories by
		/// origin: items in the project versus items in libraries. Each one is a separate injected
		/// category.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> AvailableLanguagesInProjectInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> AvailableLanguagesInLibrariesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> AvailableVisualizationsInProjectInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> AvailableVisualizationsInLibrariesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualSourcePosition9> VisualSourcePositionProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IDiffGenericModificationsTable> DiffModificationsTableProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IIECTextEditor> IECTextEditorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IActionObject2> ActionObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IMetaObject> MetaObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ISingleLineIECTextEditor10> SingleLineIECTextEditorProvider { get; private set; }

		/// <summary>
		/// Holds ITargetSettingsProvider, a different interface from the ITargetSettingsManager
		/// behind TargetSettingsMgrProvider. Both are shared.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITargetSettingsProvider> TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> AvailableTracesInProjectInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> AvailableActiveXInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IImagePoolUtilities> ImagePoolUtilitiesExternAccessProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IPropertyViewEditorFactory> AnyPropertyViewEditorFactoryProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IPropertyViewRendererFactory> AnyPropertyViewRendererFactoryProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IPropertyViewEditor> AnyPropertyViewEditorProvider { get; private set; }

		/// <summary>
		/// Same provider type as VisualInformationServiceProvider further down. The two are
		/// distinct properties with identical attributes.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualInformationService2> VisualizationInformationServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> ApplicationInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IMultipleSelectionDialog3> MultipleSelectionDialogProvider { get; private set; }

		/// <summary>
		/// Typed on object, so it is not limited to one interface. Whatever it returns has to be
		/// cast before any specific member can be used.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<object> AnyProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IRequiredExternalMethods8> RequiredExternalMethodsProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITokenBasedReplacer> TokenBasedReplacerProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> ParameterInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IParamHelper> ParamHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IFontPicker2> FontPickerProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITypeHelper> TypeHelperProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ITraceConfigurationUtilities2> TraceConfigurationUtilitiesProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IElementReplacementAction> ElementReplacementActionProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOfflineDeviceTraceManager> DeviceTraceMgrProvider { get; private set; }

		/// <summary>
		/// Provides an IVisualElem through a non-shared single-instance provider, unlike the shared
		/// manager-style services above.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualElem> GenericVisualElemProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IUnitConversionInputAssistantCategory> AvailableUnitConversionsInputAssistantCategoryProvider { get; private set; }

		/// <summary>
		/// Duplicates the provider type of VisualizationAlgorithmHelperProvider. Callers pick the
		/// caching or non-caching helper only by which property they read.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualObjectSearchAlgorithms2> CachingVisualizationAlgorithmHelperProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILibraryLoader6> LibraryLoaderProvider { get; private set; }

		[InjectAnyInstance]
		public IAnyInstanceProvider<IDynamicEnumMemberVisibilityChecker> AnyDynamicEnumMemberVisibilityCheckerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IAlarmManagerToolkit> AlarmManagerToolkitProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextListEnumerationInfo> TextListEnumerationInfoProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> AvailableDateTimeInputAssistantCategoryProvider { get; private set; }

		/// <summary>
		/// Second property for IVisualInformationService2, alongside
		/// VisualizationInformationServiceProvider.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualInformationService2> VisualInformationServiceProvider { get; private set; }

		/// <summary>
		/// Second shared IMessageCategory provider, alongside VisualMessageCategoryProvider.
		/// Swapping the two would send messages to the other category.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageCategory> CompilerMessageCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategory> AvailableFrameElementsByAccessPathInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IGradientDialog2> GradientEditorDialogProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IGradientControl2> GradientControlProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IReferencedLibrariesSearcher> ReferencedLibrariesHelperProvider { get; private set; }

		/// <summary>
		/// The property name drops the usual Provider suffix, but the value is still a provider
		/// wrapping an ITextListProvider. Reading it therefore yields a provider, and asking that
		/// provider yields the text list provider.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextListProvider> TextListProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IXYChartElementInitialization> XYChartElementInitializationProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IDiffGenericListModificationAlgorithm> DiffGenericListModificationAlgorithmProvider { get; private set; }

		/// <summary>
		/// The XY chart configurator is shared, while XYChartElementInitializationProvider just
		/// above is not. The two chart entries use different provider kinds.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IXYChartConfigurator> XYChartConfiguratorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ISingleFontAndRangeInfo> SingleFontAndRangeInfoProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualManagerObject11> VisualManagerObjectProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IElementVersionUpdaterService> ElementVersionUpdaterServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEditorPositionCalculator> EditorPositionCalculatorProvider { get; private set; }

		/// <summary>
		/// Typed IFileLimit, whereas the two entries after it use ICountRecordsLimit and
		/// IStorageSizeLimit. These three properties give the file, record count and storage size
		/// limit services.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFileLimit> NoLimitProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ICountRecordsLimit> CountRecordsLimitProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IStorageSizeLimit> StorageSizeLimitProvider { get; private set; }

		/// <summary>
		/// Uses the dedicated IInputAssistantCategoryVisuInProjectSelect interface, not the plain
		/// IInputAssistantCategory of
		/// AvailableVisualizationsInProjectInputAssistantCategoryProvider. Both the plain and
		/// select forms are injected side by side.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategoryVisuInProjectSelect> VisualizationsInProjectInputAssCategorySelectProvider { get; private set; }

		/// <summary>
		/// The library counterpart of the entry above, typed
		/// IInputAssistantCategoryVisuInLibrarySelect rather than IInputAssistantCategory.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantCategoryVisuInLibrarySelect> VisualizationsInLibrariesInputAssCategorySelectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ILocalizedPropertiesHelper> LocalizedPropertiesHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IFontDescription2> FontDescriptionProvider { get; private set; }

		/// <summary>
		/// Shared, like the other collector and manager services, so every consumer of the bag
		/// receives the same shared provider.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IAlarmGroupTemplateCollector> AlarmGroupTemplateCollectorProvider { get; private set; }

		/// <summary>
		/// A single provider for ICommonInputAssistantCategories2, injected in addition to the
		/// individual IInputAssistantCategory properties above rather than in their place.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ICommonInputAssistantCategories2> CommonInputAssistantCategoriesProvider { get; private set; }

	}
}
