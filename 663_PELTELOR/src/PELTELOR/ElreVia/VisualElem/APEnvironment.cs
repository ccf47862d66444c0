/*
 * Gives the visual-element code one static access point to its collaborating services and objects,
 * all drawn from a single DependencyBag that is built lazily. Properties return a provider's
 * Value. Methods named Create or TryCreate call the matching provider method, and some pass a type
 * Guid so the provider can choose among implementations. None of these members keeps state of its
 * own beyond s_bag, and no call order is required: whichever member runs first builds the bag, and
 * every later member reuses it.
 */
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.VisualElem
{
	internal static partial class APEnvironment
	{
		/// <summary>
		/// System.Lazy built from only a factory delegate uses the thread-safe
		/// ExecutionAndPublication mode, so concurrent first callers still end up with one
		/// DependencyBag. The constructor runs on the first access of any member below, not when
		/// the type loads. If that constructor throws, this Lazy caches the exception and rethrows
		/// it on every later access, for as long as this Lazy instance is the one held in s_bag.
		/// </summary>
		private static System.Lazy<DependencyBag> s_bag =
			new System.Lazy<DependencyBag>(() => new DependencyBag());

		public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService
		{
			// Like every property here, this reads the provider's Value rather than calling
			// Create, so whether callers share one instance is decided by the provider, not by
			// this class.
			get { return s_bag.Value.MessageServiceProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm
		{
			// This is the only member that does not go through a provider's Value or Create; it
			// reads FrameFormProxy.FrameForm on each access, so the result is whatever the proxy
			// exposes at that moment.
			get { return s_bag.Value.FrameFormProxy.FrameForm; }
		}

		public static PELTELOR.ElreVia.Core.IEngine3 Engine
		{
			// The interface names carry numeric suffixes such as IEngine3. Callers needing an
			// older interface get it through this same property, so narrowing the return type here
			// would affect every caller at once.
			get { return s_bag.Value.EngineProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22 LanguageModelMgr
		{
			get { return s_bag.Value.LanguageModelMgrProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider LMServiceProvider
		{
			get { return s_bag.Value.LMServiceProviderProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage
		{
			get { return s_bag.Value.OptionStorageProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Objects.IObjectManager ObjectMgr
		{
			get { return s_bag.Value.ObjectMgrProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
		{
			get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage
		{
			get { return s_bag.Value.MessageStorageProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr
		{
			get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
		}

		public static IApplicationConfigurationEvaluator ApplicationConfigurationEvaluator
		{
			get { return s_bag.Value.ApplicationConfigurationEvaluatorProvider.Value; }
		}

		public static PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3 ObjectMgrUtilities
		{
			get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
		}

		public static PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager6 VisualProfileMgr
		{
			get { return s_bag.Value.VisualProfileMgrProvider.Value; }
		}

		/// <summary>
		/// Both this method and CreateCachingVisualizationAlgorithmHelper return
		/// IVisualObjectSearchAlgorithms2, but they use separate providers, so the two results are
		/// not interchangeable just because their types match.
		/// </summary>
		public static PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper()
		{
			return s_bag.Value.VisualizationAlgorithmHelperProvider.Create();
		}

		public static IVisualInterfaceService2 CreateVisualInterfaceService()
		{
			return s_bag.Value.VisualInterfaceServiceProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.ITargetVisuLight TryCreateTargetVisuLight()
		{
			// The Try prefix exists only in the name; the body calls the same parameterless Create
			// as the other factories, so any difference in failure handling lies entirely in
			// TargetVisuLightProvider.
			return s_bag.Value.TargetVisuLightProvider.Create();
		}

		public static PELTELOR.ElreVia.TextList.IGlobalTextListSearcher CreateGlobalTextListSearcher()
		{
			return s_bag.Value.GlobalTextListSearcherProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Messages.IMessageCategory VisualMessageCategory
		{
			// VisualMessageCategory and CompilerMessageCategory have the same interface type but
			// separate providers, so messages filed under one do not appear under the other by any
			// link made here.
			get { return s_bag.Value.VisualMessageCategoryProvider.Value; }
		}

		public static IGlobalImagePoolSearcher CreateGlobalImagePoolSearcher()
		{
			return s_bag.Value.GlobalImagePoolSearcherProvider.Create();
		}

		public static PELTELOR.ElreVia.PropertyView.IPropertyViewNodeItemFactory CreatePropertyViewNodeItemFactory()
		{
			return s_bag.Value.PropertyViewNodeItemFactoryProvider.Create();
		}

		public static PELTELOR.ElreVia.PropertyView2.IPropertyView2NodeItemFactory TryCreatePropertyView2NodeItemFactory()
		{
			// As with TryCreateTargetVisuLight, this TryCreate method calls the provider's plain
			// Create, so its behaviour on failure is set by the provider, not by this wrapper.
			return s_bag.Value.PropertyView2NodeItemFactoryProvider.Create();
		}

		public static IVisuUserMgmtUtilities CreateUtilitiesVisuUserMgmt()
		{
			return s_bag.Value.UtilitiesVisuUserMgmtProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateBinaryArchiveWriter()
		{
			// The writer and the reader come from two independent providers. Nothing in this class
			// ties them together, so any round trip between them depends on the providers
			// producing matching formats.
			return s_bag.Value.BinaryArchiveWriterProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateBinaryArchiveReader()
		{
			return s_bag.Value.BinaryArchiveReaderProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantService CreateInputAssistantService()
		{
			return s_bag.Value.InputAssistantServiceProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableFrameElementsByElementInputAssistantCategory()
		{
			// Every input assistant category factory has its own provider, even where several
			// return the shared IInputAssistantCategory type. Adding a category therefore needs
			// both a new bag member and a new method here.
			return s_bag.Value.AvailableFrameElementsByElementInputAssistantCategoryProvider.Create();
		}

		public static System.Collections.Generic.IEnumerable<IInputActionFactory> CreateInputActionFactories()
		{
			// The sequence is returned exactly as the provider creates it, and nothing here
			// materialises it. Whether enumerating it more than once repeats any work depends on
			// the provider's sequence type.
			return s_bag.Value.InputActionFactoriesProvider.Create();
		}

		public static IVisualElemDelegate TryCreateVisualElemDelegate(System.Guid typeGuid)
		{
			// The Guid is passed unchanged to TryCreate. The provider alone decides which delegate
			// type a Guid maps to and what comes back for an unknown Guid.
			return s_bag.Value.AnyVisualElemDelegateProvider.TryCreate(typeGuid);
		}

		public static IComplexPropertyChangeListener TryCreateComplexPropertyChangeListener(System.Guid typeGuid)
		{
			return s_bag.Value.AnyComplexPropertyChangeListenerProvider.TryCreate(typeGuid);
		}

		public static IImagePoolSearcher2 CreateImagePoolSearcher()
		{
			return s_bag.Value.ImagePoolSearcherProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.IAvailableHotkeysProvider CreateAllStandardKeysHotkeyProvider()
		{
			// The bag member is named after the method plus a Provider suffix, which is why it
			// ends in ProviderProvider here; TargetSettingsProviderProvider follows the same
			// pattern.
			return s_bag.Value.AllStandardKeysHotkeyProviderProvider.Create();
		}

		public static PELTELOR.ElreVia.PropertyView.IPropertyViewEditor CreatePropertyViewEditor(System.Guid typeGuid)
		{
			// This editor is obtained through Create(typeGuid), while the editor and renderer
			// factories further down go through TryCreate(typeGuid). Switching a caller between
			// the two forms can change how an unmatched Guid is handled.
			return s_bag.Value.AnyPropertyViewEditorProvider.Create(typeGuid);
		}


		public static PELTELOR.ElreVia.VisualObject.IHotkeysNameChecker CreateHotkeysNameChecker()
		{
			return s_bag.Value.HotkeysNameCheckerProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableLanguagesInProjectInputAssistantCategory()
		{
			return s_bag.Value.AvailableLanguagesInProjectInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableLanguagesInLibrariesInputAssistantCategory()
		{
			return s_bag.Value.AvailableLanguagesInLibrariesInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableVisualizationsInProjectInputAssistantCategory()
		{
			return s_bag.Value.AvailableVisualizationsInProjectInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableVisualizationsInLibrariesInputAssistantCategory()
		{
			return s_bag.Value.AvailableVisualizationsInLibrariesInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.IVisualSourcePosition9 CreateVisualSourcePosition()
		{
			return s_bag.Value.VisualSourcePositionProvider.Create();
		}

		public static _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable CreateDiffModificationsTable()
		{
			// Both diff helpers come from a different root namespace than the rest of these types,
			// yet they are obtained through the same bag and the same Create pattern.
			return s_bag.Value.DiffModificationsTableProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.IFlatVisualElementList CreateFlatVisualElementWrapper()
		{
			return s_bag.Value.FlatVisualElementWrapperProvider.Create();
		}

		public static PELTELOR.ElreVia.IECTextEditor.IIECTextEditor CreateIECTextEditor()
		{
			return s_bag.Value.IECTextEditorProvider.Create();
		}

		public static PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor10 CreateSingleLineIECTextEditor()
		{
			return s_bag.Value.SingleLineIECTextEditorProvider.Create();
		}

		public static PELTELOR.ElreVia.ActionObject.IActionObject2 CreateActionObject()
		{
			return s_bag.Value.ActionObjectProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Objects.IMetaObject CreateMetaObject()
		{
			return s_bag.Value.MetaObjectProvider.Create();
		}

		public static PELTELOR.ElreVia.STObject.ISTImplementationObject CreateSTImplementationObject()
		{
			return s_bag.Value.STImplementationObjectProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider
		{
			// The interface's own name already ends in Provider, and the bag member appends one
			// more, following the naming used throughout this class.
			get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableTracesInProjectInputAssistantCategory()
		{
			return s_bag.Value.AvailableTracesInProjectInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableActiveXInputAssistantCategory()
		{
			return s_bag.Value.AvailableActiveXInputAssistantCategoryProvider.Create();
		}

		public static IImagePoolUtilities CreateImagePoolUtilitiesExternAccess()
		{
			return s_bag.Value.ImagePoolUtilitiesExternAccessProvider.Create();
		}

		public static PELTELOR.ElreVia.PropertyView.IPropertyViewEditorFactory TryCreatePropertyViewEditorFactory(System.Guid typeGuid)
		{
			// This and TryCreatePropertyViewRendererFactory each forward the Guid to a dedicated
			// Any… provider. The same Guid can therefore resolve differently for editors, editor
			// factories and renderer factories.
			return s_bag.Value.AnyPropertyViewEditorFactoryProvider.TryCreate(typeGuid);
		}

		public static PELTELOR.ElreVia.PropertyView.IPropertyViewRendererFactory TryCreatePropertyViewRendererFactory(System.Guid typeGuid)
		{
			return s_bag.Value.AnyPropertyViewRendererFactoryProvider.TryCreate(typeGuid);
		}

		public static IVisualInformationService2 CreateVisualizationInformationService()
		{
			// This method and CreateVisualInformationService both return
			// IVisualInformationService2, but they come from two different providers. Callers pick
			// a source by choosing the method, not the type.
			return s_bag.Value.VisualizationInformationServiceProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateApplicationInputAssistantCategory()
		{
			return s_bag.Value.ApplicationInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
		{
			return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.ObjectCommands.IMultipleSelectionDialog3 CreateMultipleSelectionDialog()
		{
			return s_bag.Value.MultipleSelectionDialogProvider.Create();
		}

		public static object Create(System.Guid typeGuid)
		{
			// This is the untyped counterpart of the Guid-based factories: AnyProvider decides
			// what is built for the Guid. Callers must cast the returned object themselves, so a
			// Guid that yields a different type only shows up as a failed cast at the call site.
			return s_bag.Value.AnyProvider.Create(typeGuid);
		}

		public static PELTELOR.ElreVia.VisuGenerated.IRequiredExternalMethods8 CreateRequiredExternalMethods()
		{
			return s_bag.Value.RequiredExternalMethodsProvider.Create();
		}

		public static ITokenBasedReplacer TokenBasedReplacer
		{
			// Properties such as this one, ParamHelper and TypeHelper expose helpers through
			// Value, while builders like CreateIntelliSenseBuilder call Create. Keep that split
			// when adding members, because callers may rely on which form they receive.
			get { return s_bag.Value.TokenBasedReplacerProvider.Value; }
		}

		public static PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities
		{
			get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateParameterInputAssistantCategory()
		{
			return s_bag.Value.ParameterInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IIntelliSenseBuilder CreateIntelliSenseBuilder()
		{
			return s_bag.Value.IntelliSenseBuilderProvider.Create();
		}

		public static PELTELOR.ElreVia.LanguageModelUtilities.IParamHelper ParamHelper
		{
			get { return s_bag.Value.ParamHelperProvider.Value; }
		}

		public static IFontPicker2 CreateFontPicker()
		{
			return s_bag.Value.FontPickerProvider.Create();
		}

		public static PELTELOR.ElreVia.LanguageModelUtilities.ITypeHelper TypeHelper
		{
			get { return s_bag.Value.TypeHelperProvider.Value; }
		}

		public static ITraceConfigurationUtilities2 TraceConfigurationUtilities
		{
			get { return s_bag.Value.TraceConfigurationUtilitiesProvider.Value; }
		}

		public static IElementReplacementAction CreateElementReplacementAction()
		{
			return s_bag.Value.ElementReplacementActionProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Online.IOfflineDeviceTraceManager DeviceTraceMgr
		{
			get { return s_bag.Value.DeviceTraceMgrProvider.Value; }
		}

		public static IVisualElem CreateGenericVisualElem()
		{
			// This generic element comes from its own provider and is not routed through
			// Create(Guid). A caller that needs a specific element type should use the Guid-based
			// path instead.
			return s_bag.Value.GenericVisualElemProvider.Create();
		}

		public static IUnitConversionInputAssistantCategory CreateAvailableUnitConversionsInputAssistantCategory()
		{
			return s_bag.Value.AvailableUnitConversionsInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableDateTimeInputAssistantCategory()
		{
			return s_bag.Value.AvailableDateTimeInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 CreateCachingVisualizationAlgorithmHelper()
		{
			// This is the counterpart of CreateVisualizationAlgorithmHelper with the same return
			// type but a separate provider, so callers choose the caching or non-caching variant
			// only by which method they call.
			return s_bag.Value.CachingVisualizationAlgorithmHelperProvider.Create();
		}

		public static PELTELOR.ElreVia.LibManObject.ILibraryLoader6 LibraryLoader
		{
			get { return s_bag.Value.LibraryLoaderProvider.Value; }
		}

		public static PELTELOR.ElreVia.Core.Views.IDpiAdapter DpiAdapter
		{
			get { return s_bag.Value.DpiAdapterProvider.Value; }
		}

		public static IDynamicEnumMemberVisibilityChecker TryCreateDynamicEnumMemberVisibilityChecker(System.Guid typeGuid)
		{
			// Like the other TryCreate(Guid) members, this hands the Guid straight to its
			// provider, so an unknown Guid yields whatever that provider returns and is not
			// checked here.
			return s_bag.Value.AnyDynamicEnumMemberVisibilityCheckerProvider.TryCreate(typeGuid);
		}

		public static PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmManagerToolkit CreateAlarmManagerToolkit()
		{
			return s_bag.Value.AlarmManagerToolkitProvider.Create();
		}

		public static PELTELOR.ElreVia.TextList.ITextListEnumerationInfo CreateTextListEnumerationInfo()
		{
			return s_bag.Value.TextListEnumerationInfoProvider.Create();
		}

		public static IVisualInformationService2 CreateVisualInformationService()
		{
			return s_bag.Value.VisualInformationServiceProvider.Create();
		}

		public static PELTELOR.ElreVia.Core.Messages.IMessageCategory CompilerMessageCategory
		{
			get { return s_bag.Value.CompilerMessageCategoryProvider.Value; }
		}

		public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableFrameElementsByAccessPathInputAssistantCategory()
		{
			return s_bag.Value.AvailableFrameElementsByAccessPathInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.PropertyView.IGradientDialog2 CreateGradientEditorDialog()
		{
			return s_bag.Value.GradientEditorDialogProvider.Create();
		}

		public static PELTELOR.ElreVia.PropertyView.IGradientControl2 CreateGradientControl()
		{
			return s_bag.Value.GradientControlProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.IReferencedLibrariesSearcher CreateReferencedLibrariesHelper()
		{
			return s_bag.Value.ReferencedLibrariesHelperProvider.Create();
		}

		public static PELTELOR.ElreVia.PropertyView.ITextListProvider CreateTextList()
		{
			return s_bag.Value.TextListProvider.Create();
		}

		public static IXYChartElementInitialization CreateXYChartElementInitialization()
		{
			return s_bag.Value.XYChartElementInitializationProvider.Create();
		}

		public static _3S.ElreVia.ProjectCompare.IDiffGenericListModificationAlgorithm CreateDiffGenericListModificationAlgorithm()
		{
			return s_bag.Value.DiffGenericListModificationAlgorithmProvider.Create();
		}

		public static IXYChartConfigurator XYChartConfigurator
		{
			get { return s_bag.Value.XYChartConfiguratorProvider.Value; }
		}

		public static PELTELOR.ElreVia.VisualObject.ISingleFontAndRangeInfo CreateSingleFontAndRangeInfo()
		{
			return s_bag.Value.SingleFontAndRangeInfoProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.IVisualManagerObject11 VisualManagerObject
		{
			// Manager-style objects such as this one, DeviceTraceMgr and LibraryLoader are read
			// through Value on every access. Nothing here caches the result a second time, so each
			// read asks the provider again.
			get { return s_bag.Value.VisualManagerObjectProvider.Value; }
		}

		public static IElementVersionUpdaterService ElementVersionUpdaterService
		{
			get { return s_bag.Value.ElementVersionUpdaterServiceProvider.Value; }
		}

		public static IEditorPositionCalculator EditorPositionCalculator
		{
			get { return s_bag.Value.EditorPositionCalculatorProvider.Value; }
		}



		public static PELTELOR.ElreVia.VisualObject.IInputAssistantCategoryVisuInProjectSelect CreateVisualizationsInProjectInputAssCategorySelect()
		{
			// The two Select category factories return different interfaces for the project and
			// library cases, unlike the earlier Available… categories, which share
			// IInputAssistantCategory.
			return s_bag.Value.VisualizationsInProjectInputAssCategorySelectProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.IInputAssistantCategoryVisuInLibrarySelect CreateVisualizationsInLibrariesInputAssCategorySelect()
		{
			return s_bag.Value.VisualizationsInLibrariesInputAssCategorySelectProvider.Create();
		}

		public static ILocalizedPropertiesHelper CreateLocalizedPropertiesHelper()
		{
			return s_bag.Value.LocalizedPropertiesHelperProvider.Create();
		}

		public static IFontDescription2 CreateFontDescription()
		{
			return s_bag.Value.FontDescriptionProvider.Create();
		}

		public static PELTELOR.ElreVia.AlarmConfigurationObjects.IAlarmGroupTemplateCollector AlarmGroupTemplateCollector
		{
			// Alarm helpers come in both styles: this collector is read through Value, while
			// CreateAlarmManagerToolkit calls Create, so only the provider determines whether they
			// share state.
			get { return s_bag.Value.AlarmGroupTemplateCollectorProvider.Value; }
		}

		public static ICommonInputAssistantCategories2 CreateCommonInputAssistantCategories()
		{
			// This last factory follows the same single-step forwarding as the rest: it touches
			// s_bag.Value, which builds the bag if this is the first call, and then delegates to
			// the provider's Create.
			return s_bag.Value.CommonInputAssistantCategoriesProvider.Create();
		}

	}
}
