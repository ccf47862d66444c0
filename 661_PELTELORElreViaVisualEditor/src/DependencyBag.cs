/*
 * Collects the editor's service dependencies in one object and has the component model's singleton
 * populate them during construction. Every dependency is an attributed property with a private
 * setter, so the InjectDependencies call in the constructor is the only assignment path shown
 * here. Most properties hold provider objects typed by a service interface rather than instances
 * of that interface, and the attribute's kind and flags track the provider type:
 * InjectSingleInstance with Shared = true pairs with ISharedSingleInstanceProvider, plain
 * InjectSingleInstance with ISingleInstanceProvider, InjectAnyInstance with IAnyInstanceProvider
 * and InjectMultipleInstances with the multiple-instances providers. Several properties share one
 * provider type and differ only by name.
 */
using PELTELOR.ELREVIA.WebBrowserIntegration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
	partial class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Injection happens inside the constructor, so the component model has already processed
		/// every attributed property by the time a caller holds the new instance. GetType() hands
		/// over the runtime type of the object rather than a fixed typeof(DependencyBag); the two
		/// differ only when the instance is of a derived type.
		/// </summary>
		public DependencyBag()
		{
			Core.ComponentModel.ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// The body is empty, so nothing runs once injection finishes. The bag adds no checks or
		/// setup of its own, and every property keeps whatever value the constructor's injection
		/// call gave it.
		/// </summary>
		public void InjectionComplete()
		{
		}



		/// <summary>
		/// The Shared = true flag matches the ISharedSingleInstanceProvider type, as it does on
		/// every shared single-instance property in this class. When adding a property, keep the
		/// flag and the provider interface in step with that pattern.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// Uses a different attribute from its neighbours and holds the form wrapper proxy directly
		/// instead of a provider. It is one of only two properties in the class not typed as a
		/// provider interface; the other is the type information further down.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IEngine9> EngineProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Options.IOptionStorage> OptionStorageProvider { get; private set; }

		/// <summary>
		/// Shared provider for the object manager. ObjectMgrUtilitiesProvider further down is a
		/// separate shared provider for a utilities interface from another namespace.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Online.IOnlineManager2> OnlineMgrProvider { get; private set; }

		/// <summary>
		/// Do not confuse this with LanguageMgrProvider further down. That one is a non-shared
		/// provider of an ILanguageManager interface from a different namespace, while this one
		/// supplies the shared language model manager.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }
		
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageStorage> MessageStorageProvider { get; private set; }

		/// <summary>
		/// Distinct from TargetSettingsProviderProvider further down. Both are shared, but they
		/// carry different interfaces from the TargetSettings namespace, so the two names are not
		/// interchangeable.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager> TargetSettingsMgrProvider { get; private set; }

		/// <summary>
		/// This and the next two properties all have the type
		/// ISingleInstanceProvider&lt;IPropertyViewEditorFactory&gt;. The compiler cannot tell them
		/// apart, so swapping one for another where they are used still builds; only the property
		/// name selects the right factory.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.PropertyView.IPropertyViewEditorFactory>InputAssistantImagePoolEditorFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.PropertyView.IPropertyViewEditorFactory> InputAssistantImageConstantOrVariableEditorFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.PropertyView.IPropertyViewEditorFactory>InputAssistantTextListEntryEditorFactoryProvider { get; private set; }

		/// <summary>
		/// Non-shared provider for the gradient dialog interface, in the same PropertyView
		/// namespace as the editor factories above.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.PropertyView.IGradientDialog2> GradientEditorDialogProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IElementConverter>ElementConverterTraceToRuntimeTraceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3> ObjectMgrUtilitiesProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IFlatVisualElementList> FlatVisualElementWrapperProvider { get; private set; }

		/// <summary>
		/// This is the first of four properties typed
		/// ISingleInstanceProvider&lt;IDiffGenericSnippetProvider&gt;; the others follow the trace
		/// packet context, the trace variable context and the XY chart packet context. Because they
		/// share a type, a mix-up between them compiles without complaint.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider>InputActionsFromVisuElementDiffSnippetProviderProvider { get; private set; }

		/// <summary>
		/// The archive writer and the reader below come from the same Objects namespace. Both are
		/// non-shared single-instance providers, so they are requested independently of each other.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveWriter> BinaryArchiveWriterProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IArchiveReader> BinaryArchiveReaderProvider { get; private set; }

		/// <summary>
		/// Each diff snippet context property in this class is followed directly by a content
		/// provider property of the common snippet provider type: trace packet here, trace variable
		/// next, and XY chart packet further down. Keep that order when adding a similar pair.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITraceMgrPacketDiffGenericSnippetContext2>
		TraceMgrPacketDiffGenericSnippetContextProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider>
		TraceMgrPacketDiffContentProviderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITraceMgrVariableDiffGenericSnippetContext2>
		TraceMgrVariableDiffGenericSnippetContextProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider>
		TraceMgrVariableDiffContentProviderProvider { get; private set; }

		/// <summary>
		/// Flagged Optional = true. Only three single-instance properties in this class carry the
		/// flag: this one, the text properties service and the PropertyView2 node item factory.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider>
		GenericInterfaceExtensionProviderImplProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.IECTextEditor.IIECTextEditor2> IECTextEditorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITraceMgrVariable> TraceMgrVariableProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.INativeElementVisitor> NativeElementVisitorProvider { get; private set; }
		
		/// <summary>
		/// InjectAnyInstance pairs with IAnyInstanceProvider. The only other property using this
		/// kind is AnyInitialValueProviderProvider further down.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<PELTELOR.ElreVia.VisualElem.IDragDropHandler> AnyDragDropHandlerProvider { get; private set; }

		/// <summary>
		/// Holds a shared provider of version 5 of the profile manager interface.
		/// VisualizationProfileMgrProvider further down is a separate shared provider of version 6,
		/// so the two near-identical names return different interfaces.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager5> VisualProfileMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualizationInterfaceChecksumCalculator>VisualizationInterfaceChecksumCalculatorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IDeclarationKeywordsInputAssistantCategory> DeclarationKeywordsInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory> StandardTypesInputAssistantCategoryProvider { get; private set; }

		/// <summary>
		/// Three properties request different numbered variants of the visual object search
		/// algorithms interface: this one, VisualizationAlgorithmHelperProvider and
		/// Before33VisualizationAlgorithmHelperProvider. Each has its own provider, so choosing a
		/// property fixes which interface version the caller receives.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms3> CachingVisualizationAlgorithmHelperProvider { get; private set; }
		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualEditor.VisuNavigator.IVisuNavigator> VisuNavigatorControlProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms4> VisualizationAlgorithmHelperProvider { get; private set; }
			
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms> Before33VisualizationAlgorithmHelperProvider { get; private set; }

		/// <summary>
		/// This is the only single-instance property with both Shared = true and Optional = true,
		/// and it uses the shared provider type to match the Shared flag.
		/// </summary>
		[InjectSingleInstance(Shared = true, Optional = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualPaintCommands.ITextPropertiesService> TextPropertiesServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IInputHelperAccessRightsDialog2>
		InputForAccessRightsDialogProvider { get; private set; }
		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.PropertyView.IOptionHelperAccessRights>
		OptionsHelperAccessRightsProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable>
		DiffModificationsTableProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IInputActionFromHotkeysDiffSnippetProvider>
		InputActionsFromHotkeysDiffSnippetProviderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericListModificationAlgorithm>
		DiffGenericListModificationProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IUndoManager> UndoMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisuAccessRightHotkeyInfo>
		VisuAccessRightHotkeyInfoProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IHotkeysNameChecker> HotkeysNameCheckerProvider { get; private set; }

		/// <summary>
		/// Multiple-instances injection flagged Optional; the same combination appears on
		/// VisualObjectCategoryProvidersProvider. DeviceCataloguesProvider and
		/// VisualPaintCommandFactoriesProvider use the same attribute without Optional.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.VisualElem.IInputActionFactory>
		InputActionFactoriesProvider { get; private set; }
		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor> SingleLineIECTextEditorProvider { get; private set; }

		/// <summary>
		/// Provider of ILanguageManager from the VisuGenerated namespace. It is unrelated by type
		/// to the shared LanguageModelMgrProvider near the top.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisuGenerated.ILanguageManager> LanguageMgrProvider { get; private set; }

		/// <summary>
		/// Shared provider for library loader version 8. ManagedLibraryMgrProvider further down is
		/// a separate shared provider for the managed library manager interface from the same
		/// LibManObject namespace.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LibManObject.ILibraryLoader8> LibraryLoaderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisuGenerated.IVisuOnlineManager> VisuGeneratedOnlineMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisuGenerated.IVisuMessageManager> VisuGeneratedMessageMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisuGenerated.IVisualizationData3>VisuGeneratedVisualizationDataProvider { get; private set; }

 		/// <summary>
 		/// Non-shared provider of a factory interface from the OnlineExpressionInterpreter
 		/// namespace, placed among the other VisuGenerated-prefixed providers.
 		/// </summary>
 		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArgumentsFactory>
		VisuGeneratedOnlineVarRefCreateArgumentsFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualizationCollector2>VisualizationCollector2Provider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider>
		TargetSettingsProviderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualPaintCommands.ICommandReaderUtility> CommandReaderHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisuGenerated.VisualElement.IInitializeAssignmentsCollector>
		InitializeAssignmentsCollectorProvider { get; private set; }

		/// <summary>
		/// The type argument has no namespace qualifier, unlike almost every other type argument
		/// here, so it resolves through the using directives at the top. Removing or reordering
		/// those directives can break this line even though no other line seems to need them.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ICommonInputAssistantCategories2>
		CommonInputAssistantCategoriesProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.ITargetVisuLight> TargetVisuLightProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericViewer> GenericDiffViewProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository5> VisualElementRepositoryProvider { get; private set; }

		/// <summary>
		/// This and DataArrayComplexPropertyChangeListenerProvider are both
		/// ISingleInstanceProvider&lt;ITableElementDataArrayUpdater&gt;. Only the property name
		/// separates them, so a swap still compiles.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITableElementDataArrayUpdater>
		TwoDimensionalArrayComplexPropertyChangeListenerProvider { get; private set; }

		/// <summary>
		/// Holds type information rather than a provider and is flagged Optional. The matching
		/// painter provider on the next property carries no Optional flag, so the two are declared
		/// with different requirements.
		/// </summary>
		[InjectSingleTypeInformation(Optional = true)]
		public ISpecificTypeInformation GeneratedAssemblyBasedOfflinePainterTypeInfo { get; private set; }

		/// <summary>
		/// Non-shared provider for version 3 of the painter interface, sharing its name prefix with
		/// the optional type information just above.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.IVisualElementPainter3>GeneratedAssemblyBasedOfflinePainterProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITableElementDataArrayUpdater>DataArrayComplexPropertyChangeListenerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITraceConfigDialog4> TraceConfigDialogProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITrendStorageConfigurator2>
		StandaloneTrendStorageConfiguratorProvider { get; private set; }

		/// <summary>
		/// The trace packet and trace variable providers supply the objects whose diff contexts and
		/// content providers appear earlier in the class.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITraceMgrPacket3> TraceMgrPacketProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.RuntimeStorage.IStorageSizeLimit> StorageSizeLimitProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.INameGuidObject> NameGuidObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.TaskConfigUtilities.ITaskConfigUtilities2> TaskConfigUtilitiesProvider { get; private set; }

		/// <summary>
		/// Second and last InjectAnyInstance property, paired with IAnyInstanceProvider like
		/// AnyDragDropHandlerProvider.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<PELTELOR.ElreVia.VisualElem.IInitialValueProvider> AnyInitialValueProviderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ITokenBasedReplacer> TokenBasedReplacerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualEditor.IVisualElemListNodeItemFactory> VisualElemListNodeItemFactoryProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository> VisualizationStylesRepositoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisuGenerated.IVisualisationFactory> VisualisationFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualSourcePosition14> VisualSourcePositionProvider { get; private set; }
		
		/// <summary>
		/// Non-shared provider for the client instantiation interface from the VisualObject
		/// namespace.
		/// </summary>
		[InjectSingleInstance]
 		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualizationClientInstantiation>
		VisualizationInstantiationProvider { get; private set; }

		/// <summary>
		/// This is the only property that combines multiple instances with Shared = true, which is
		/// why it uses ISharedMultipleInstancesProvider rather than IMultipleInstancesProvider. It
		/// is also flagged Optional.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<PELTELOR.ElreVia.Core.Objects.IGeneratedObjectProtector>GeneratedObjectProtectorsProvider { get; private set; }

		/// <summary>
		/// This property and the next are both
		/// ISingleInstanceProvider&lt;IInputAssistantCategory&gt;. The one here is named for the
		/// project and the next for libraries, and nothing in their types keeps them apart.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory>
		AvailableVisualizationsInProjectInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory>
		AvailableVisualizationsInLibrariesInputAssistantCategoryProvider { get; private set; }
		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IVisualElem12>
		GenericVisualElemProvider { get; private set; }

		/// <summary>
		/// Shared provider for the language model utilities, separate from the non-shared token
		/// based replacer provider above, which comes from the same LanguageModelUtilities
		/// namespace.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }
		
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IVisualElemCreatorFactory>
		VisualElemCreatorFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IComplexInputCreatorFactory>
		ComplexInputCreatorFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IInputActionCreatorFactory>
		InputActionCreatorFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IApplicationConfigurationEvaluator>
		ApplicationConfigurationEvaluatorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITraceAppearanceSettingsDialog> AppearanceSettingsDialogProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IAvailableSymbolLibrariesControl>
		AvailableSymbolLibrariesControlProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.IVisualizationTextsLocalization2> TextLocalizationHelperProvider { get; private set; }

		/// <summary>
		/// Non-shared provider of IVisualManagerObject. VisualManagerObjProvider further down is a
		/// shared provider of IVisualManagerObject11, so the two similar names differ in both
		/// sharing and interface.
		/// </summary>
		[InjectSingleInstance]
 		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualManagerObject>VisualManagerObjectProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Views.IDpiAdapter> DpiAdapterProvider { get; private set; }

		/// <summary>
		/// Comes from the _3S.ElreVia.ProjectCompare namespace like the other generic diff types.
		/// GenericObjectComparerProvider below instead comes from PELTELOR.ElreVia.ProjectCompare,
		/// so the two ProjectCompare namespaces should not be confused.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericComparisonService> DiffGenericComparisonServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.TextList.ITextListObject2> TextListObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.TextList.ITextListRow> TextListRowProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.ProjectCompare.IGenericObjectComparer> GenericObjectComparerProvider { get; private set; }

		/// <summary>
		/// Multiple-instances injection without Optional, typed IMultipleInstancesProvider. The
		/// shared DeviceRepositoryProvider that follows is a single-instance property from the same
		/// DeviceObject namespace.
		/// </summary>
		[InjectMultipleInstances]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.DeviceObject.IDeviceCatalogue5>DeviceCataloguesProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.DeviceObject.IDeviceRepository> DeviceRepositoryProvider { get; private set; }

		/// <summary>
		/// Shared provider for the XY chart configurator. XYChartSettingsDialogProvider at the end
		/// of the class is a separate non-shared provider for a dialog interface from the XYChart
		/// sub-namespace.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IXYChartConfigurator2> XYChartConfiguratorProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LibManObject.IManagedLibraryManager8> ManagedLibraryMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IXYChartPacketDiffGenericSnippetContext>
		XYChartPacketDiffGenericSnippetContextProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<_3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider>
		XYChartPacketDiffContentProviderProvider { get; private set; }

		/// <summary>
		/// Shared provider of version 6 of the profile manager interface, alongside the version 5
		/// provider held in VisualProfileMgrProvider.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager6>
		VisualizationProfileMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IWebvisuFileProvider> WebvisuFileProviderProvider { get; private set; }

		/// <summary>
		/// Shared provider of IVisualManagerObject11, not the same property as the non-shared
		/// VisualManagerObjectProvider above.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualManagerObject11> VisualManagerObjProvider { get; private set; }

		/// <summary>
		/// Optional multiple-instances provider whose interface comes from this class's own
		/// VisualEditor namespace, like VisualElemListNodeItemFactoryProvider and
		/// CallbackHelperProvider.
		/// </summary>
		[InjectMultipleInstances(Optional = true)]
		public IMultipleInstancesProvider<PELTELOR.ElreVia.VisualEditor.IVisualObjectCategoryProvider>
		VisualObjectCategoryProvidersProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualProjectSettingsProvider3> VisualProjectSettingsProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IVisuAccessRightInfo>VisuAccessRightInfoProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IReferencedLibrariesSearcher>ReferencedLibrariesHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.ITargetProvidersSearcher> TargetProvidersSearcherProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.TextList.IGlobalTextListSearcher> GlobalTextListSearcherProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualizationTextlistService>
		VisualizationTextlistServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.InputAssistant.IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IHierarchicalPropertiesFactory>
		HierarchicalPropertiesFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.INamedFontDescription2> NamedFontDescriptionProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.INamedStyleColor2> NamedStyleColorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ITextListHelper> TextListHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.ILocalizedPropertiesHelper2>LocalizedPropertiesHelperProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IElementsForLoginVisu>ElementsForLoginVisuProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IHierarchicalPropertiesConfigurationChecker>
		HierarchicalPropertiesCheckerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IHierarchicalPropertiesDataEntry>
		HierarchicalPropertiesDataEntryProvider { get; private set; }

		/// <summary>
		/// Optional single-instance provider from the PropertyView2 namespace, one of the three
		/// single-instance properties flagged this way.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<PELTELOR.ElreVia.PropertyView2.IPropertyView2NodeItemFactory>PropertyView2NodeItemFactoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisuGenerated.VisualElement.IFrameAssignmentsCollector>FrameAssignmentsCollectorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IFontDescription2> FontDescriptionProvider { get; private set; }

		/// <summary>
		/// The HTML5 control references and hash service providers both come from the Html5Controls
		/// namespace imported at the top.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.Html5Controls.IHtml5ControlReferencesProvider>
		Html5ControlReferencesProviderProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.Html5Controls.IHtml5ControlHashService> Html5ControlHashServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.IVisualElementSigning>
		VisualElementSigningProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.Profiles.IAvailableExtensionsControl>
		AvailableExtensionsControlProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualEditor.ICallbackHelper> CallbackHelperProvider { get; private set; }


		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IVisualInterfaceService> VisualInterfaceServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.Core.Objects.IBuildProperty> BuildPropertyProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IImagePoolSearcher2> ImagePoolSearcherProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IVisualInformationService2> VisualizationInformationServiceProvider { get; private set; }

		/// <summary>
		/// The trend recording object and the trend recording manager below are separate non-shared
		/// providers for two different interfaces from the RuntimeStorage namespace.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.RuntimeStorage.ITrendRecordingObject2>
		TrendRecordingObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.RuntimeStorage.ITrendRecordingManagerObject>
		TrendRecordingMgrObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualStyles.IStyleUtilities3> StyleUtilitiesProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IVisuUserMgmtUtilities>
		UtilitiesVisuUserMgmtProvider { get; private set; }

		/// <summary>
		/// Spelled with the upper-case ELREVIA namespace, which is a separate namespace from the
		/// mixed-case ElreVia ones used elsewhere; the first using directive imports it.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ELREVIA.WebBrowserIntegration.IWebBrowserIntegration2> WebBrowserIntegrationProvider { get; private set; }

		/// <summary>
		/// The type argument has no namespace qualifier, so it resolves through the using
		/// directives at the top. The property is a multiple-instances injection with no Optional
		/// flag.
		/// </summary>
		[InjectMultipleInstances]
		public IMultipleInstancesProvider<IOfflinePaintCommandFactoryEx3>
		VisualPaintCommandFactoriesProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IInputAssistantImagePoolEditor>InputAssistantImagePoolTreeTableViewEditorProvider { get; private set; }

		/// <summary>
		/// Last property in the class. It is a non-shared provider for the XY chart settings
		/// dialog, distinct from the shared XYChartConfiguratorProvider above.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElem.XYChart.IXYChartConfigDialog> XYChartSettingsDialogProvider { get; private set; }
	}
}
