/*
 * Gives code anywhere in the visual editor static access to shared editor services and factories,
 * so they need not be passed around. Every member forwards to one DependencyBag held in the lazily
 * initialised s_bag field, so the first access to any member builds the bag and later accesses
 * reuse it. Service-style properties return a provider's Value. The Create methods call a
 * provider's Create, the TryCreate methods hand a type Guid to a keyed provider, and the
 * CreateFirst methods take the first entry of a multi-entry provider. Apart from s_bag, the class
 * keeps no state, so each call returns whatever its provider yields at that moment.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.XYChart;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualEditor.VisuNavigator;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisuGenerated.VisualElement;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.VisualEditor
{

  /// <summary>
  /// Provides access to several classes via static properties.
  /// </summary>
  internal static partial class APEnvironment
  {
    /// <summary>
    /// Returns the message service provider's Value on each call without caching it here. The first
    /// call to this or any other member is also what constructs the dependency bag through
    /// s_bag.Value.
    /// </summary>
    public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService
    {
      get { return s_bag.Value.MessageServiceProvider.Value; }
    }

    /// <summary>
    /// Unlike the neighbouring service properties, this goes through a proxy's FrameForm rather
    /// than a provider's Value, so the result is whatever form the proxy holds at the moment of the
    /// call.
    /// </summary>
    public static PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm
    {
      get { return s_bag.Value.FrameFormProxy.FrameForm; }
    }

    /// <summary>
    /// The engine is read through the same bag as every other member, so a failure while the bag is
    /// being constructed shows up here just as it would in any other accessor.
    /// </summary>
    public static PELTELOR.ElreVia.Core.IEngine9 Engine
    {
      get { return s_bag.Value.EngineProvider.Value; }
    }

    public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage
    {
      get { return s_bag.Value.OptionStorageProvider.Value; }
    }

    public static PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectMgr
    {
      get { return s_bag.Value.ObjectMgrProvider.Value; }
    }

    /// <summary>
    /// Hands back the compiler version manager exactly as its provider's Value supplies it; no null
    /// check or conversion is done here.
    /// </summary>
    public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr
    {
      get { return s_bag.Value.CompilerVersionMgrProvider.Value; }
    }

    public static PELTELOR.ElreVia.Core.Online.IOnlineManager2 OnlineMgr
    {
      get { return s_bag.Value.OnlineMgrProvider.Value; }
    }

    public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22 LanguageModelMgr
    {
      get { return s_bag.Value.LanguageModelMgrProvider.Value; }
    }

    public static PELTELOR.ElreVia.Core.Messages.IMessageStorage MessageStorage
    {
      get { return s_bag.Value.MessageStorageProvider.Value; }
    }

    /// <summary>
    /// Comes from a different bag entry than TargetSettingsProvider further down, so the two target
    /// settings objects can be changed independently.
    /// </summary>
    public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr
    {
      get { return s_bag.Value.TargetSettingsMgrProvider.Value; }
    }

    /// <summary>
    /// Each Create method in this class calls its provider's Create on every invocation instead of
    /// reading a stored Value. Whether that yields a new editor factory each time is up to the
    /// provider.
    /// </summary>
    public static PELTELOR.ElreVia.PropertyView.IPropertyViewEditorFactory CreateInputAssistantImagePoolEditorFactory()
    {
      return s_bag.Value.InputAssistantImagePoolEditorFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.PropertyView.IPropertyViewEditorFactory CreateInputAssistantImageConstantOrVariableEditorFactory()
    {
      return s_bag.Value.InputAssistantImageConstantOrVariableEditorFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.PropertyView.IPropertyViewEditorFactory CreateInputAssistantTextListEntryEditorFactory()
    {
      return s_bag.Value.InputAssistantTextListEntryEditorFactoryProvider.Create();
    }

    /// <summary>
    /// Obtains the gradient dialog from the provider's Create, so dialog construction is decided in
    /// the bag rather than in the calling code.
    /// </summary>
    public static PELTELOR.ElreVia.PropertyView.IGradientDialog2 CreateGradientEditorDialog()
    {
      return s_bag.Value.GradientEditorDialogProvider.Create();
    }

    /// <summary>
    /// Supplies the element converter that turns a trace element into a runtime trace; the
    /// conversion itself is done by the returned object, not here.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.IElementConverter CreateElementConverterTraceToRuntimeTrace()
    {
      return s_bag.Value.ElementConverterTraceToRuntimeTraceProvider.Create();
    }

    public static PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3 ObjectMgrUtilities
    {
      get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; }
    }

    public static PELTELOR.ElreVia.VisualObject.IFlatVisualElementList CreateFlatVisualElementWrapper()
    {
      return s_bag.Value.FlatVisualElementWrapperProvider.Create();
    }

    /// <summary>
    /// Returns a diff snippet provider for input actions taken from visual elements. Its interface
    /// is written with the fully qualified _3S ProjectCompare namespace, unlike the PELTELOR
    /// namespaces imported above.
    /// </summary>
    public static _3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider CreateInputActionsFromVisuElementDiffSnippetProvider()
    {
      return s_bag.Value.InputActionsFromVisuElementDiffSnippetProviderProvider.Create();
    }

    /// <summary>
    /// The binary archive writer here and the reader below come from two separate bag entries, so
    /// rebinding one of them does not affect the other.
    /// </summary>
    public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateBinaryArchiveWriter()
    {
      return s_bag.Value.BinaryArchiveWriterProvider.Create();
    }

    public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateBinaryArchiveReader()
    {
      return s_bag.Value.BinaryArchiveReaderProvider.Create();
    }

    /// <summary>
    /// Trace packet diffs use a pair of objects: this snippet context and the content provider
    /// created two methods below, each from its own provider entry.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.ITraceMgrPacketDiffGenericSnippetContext2 CreateTraceMgrPacketDiffGenericSnippetContext()
    {
      return s_bag.Value.TraceMgrPacketDiffGenericSnippetContextProvider.Create();
    }

    public static _3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider CreateTraceMgrPacketDiffContentProvider()
    {
      return s_bag.Value.TraceMgrPacketDiffContentProviderProvider.Create();
    }

    /// <summary>
    /// Mirrors the packet pair above for a single trace variable: the snippet context comes from
    /// here and the matching content provider from CreateTraceMgrVariableDiffContentProvider.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.ITraceMgrVariableDiffGenericSnippetContext2 CreateTraceMgrVariableDiffGenericSnippetContext()
    {
      return s_bag.Value.TraceMgrVariableDiffGenericSnippetContextProvider.Create();
    }

    public static _3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider CreateTraceMgrVariableDiffContentProvider()
    {
      return s_bag.Value.TraceMgrVariableDiffContentProviderProvider.Create();
    }

    /// <summary>
    /// Despite the Try prefix, this calls the provider's plain Create, the same as the ordinary
    /// Create methods, and passes no key.
    /// </summary>
    public static PELTELOR.ElreVia.Core.IGenericInterfaceExtensionProvider TryCreateGenericInterfaceExtensionProviderImpl()
    {
      return s_bag.Value.GenericInterfaceExtensionProviderImplProvider.Create();
    }
    /// <summary>
    /// Provides the multi-line IEC text editor; the single-line variant further down comes from a
    /// separate provider.
    /// </summary>
    public static PELTELOR.ElreVia.IECTextEditor.IIECTextEditor2 CreateIECTextEditor()
    {
      return s_bag.Value.IECTextEditorProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.ITraceMgrVariable CreateTraceMgrVariable()
    {
      return s_bag.Value.TraceMgrVariableProvider.Create();
    }

    /// <summary>
    /// Declared internal, like CreateCallbackHelper near the end; because the enclosing class is
    /// itself internal, every member is reachable only from within the assembly in either case.
    /// </summary>
    internal static PELTELOR.ElreVia.VisualObject.INativeElementVisitor CreateNativeElementVisitor()
    {
      return s_bag.Value.NativeElementVisitorProvider.Create();
    }

    /// <summary>
    /// Looks up a drag-and-drop handler by element type Guid through the provider's TryCreate. The
    /// outcome for a Guid that the provider does not know is decided by that provider, and the
    /// result is returned without a check.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.IDragDropHandler TryCreateDragDropHandler(Guid typeGuid)
    {
      return s_bag.Value.AnyDragDropHandlerProvider.TryCreate(typeGuid);
    }

    /// <summary>
    /// Returns the profile manager as IVisualizationProfileManager5 from one bag entry.
    /// VisualizationProfileMgr further down returns IVisualizationProfileManager6 from a different
    /// entry, so callers that need the newer interface must use that one.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager5 VisualProfileMgr
    {
      get { return s_bag.Value.VisualProfileMgrProvider.Value; }
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualizationInterfaceChecksumCalculator CreateVisualizationInterfaceChecksumCalculator()
    {
      return s_bag.Value.VisualizationInterfaceChecksumCalculatorProvider.Create();
    }

    /// <summary>
    /// The four input assistant category factories here and below each call their own provider, so
    /// variables, structured types, declaration keywords and standard types can be bound
    /// separately.
    /// </summary>
    public static PELTELOR.ElreVia.InputAssistant.IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory()
    {
      return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
    }

    public static PELTELOR.ElreVia.InputAssistant.IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory()
    {
      return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
    }

    public static PELTELOR.ElreVia.InputAssistant.IDeclarationKeywordsInputAssistantCategory CreateDeclarationKeywordsInputAssistantCategory()
    {
      return s_bag.Value.DeclarationKeywordsInputAssistantCategoryProvider.Create();
    }

    public static PELTELOR.ElreVia.InputAssistant.IStandardTypesInputAssistantCategory CreateStandardTypesInputAssistantCategory()
    {
      return s_bag.Value.StandardTypesInputAssistantCategoryProvider.Create();
    }

    /// <summary>
    /// Three search algorithm helpers come from three separate providers: this one typed
    /// IVisualObjectSearchAlgorithms3, CreateVisualizationAlgorithmHelper typed
    /// IVisualObjectSearchAlgorithms4, and CreateBefore33VisualizationAlgorithmHelper typed as the
    /// base interface.
    /// </summary>
    public static PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms3 CreateCachingVisualizationAlgorithmHelper()
    {
      return s_bag.Value.CachingVisualizationAlgorithmHelperProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualEditor.VisuNavigator.IVisuNavigator CreateVisuNavigatorControl()
    {
      return s_bag.Value.VisuNavigatorControlProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms4 CreateVisualizationAlgorithmHelper()
    {
      return s_bag.Value.VisualizationAlgorithmHelperProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms CreateBefore33VisualizationAlgorithmHelper()
    {
      return s_bag.Value.Before33VisualizationAlgorithmHelperProvider.Create();
    }

    /// <summary>
    /// Returns the provider's Value unchanged with no null check, so any null from the provider
    /// reaches the caller as is.
    /// </summary>
    public static PELTELOR.ElreVia.VisualPaintCommands.ITextPropertiesService TextPropertiesServiceOrNull
    {
      get { return s_bag.Value.TextPropertiesServiceProvider.Value; }
    }

    /// <summary>
    /// The access rights dialog input and the options helper below are separate provider entries,
    /// even though both deal with access rights.
    /// </summary>
    public static PELTELOR.ElreVia.VisualObject.IInputHelperAccessRightsDialog2 CreateInputForAccessRightsDialog()
    {
      return s_bag.Value.InputForAccessRightsDialogProvider.Create();
    }

    public static PELTELOR.ElreVia.PropertyView.IOptionHelperAccessRights CreateOptionsHelperAccessRights()
    {
      return s_bag.Value.OptionsHelperAccessRightsProvider.Create();
    }

    /// <summary>
    /// The diff modifications table, the list modification algorithm two methods down and the
    /// comparison service later on are each created by their own provider.
    /// </summary>
    public static _3S.ElreVia.ProjectCompare.IDiffGenericModificationsTable CreateDiffModificationsTable()
    {
      return s_bag.Value.DiffModificationsTableProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.IInputActionFromHotkeysDiffSnippetProvider CreateInputActionsFromHotkeysDiffSnippetProvider()
    {
      return s_bag.Value.InputActionsFromHotkeysDiffSnippetProviderProvider.Create();
    }

    public static _3S.ElreVia.ProjectCompare.IDiffGenericListModificationAlgorithm CreateDiffGenericListModification()
    {
      return s_bag.Value.DiffGenericListModificationProvider.Create();
    }

    /// <summary>
    /// Every caller gets whatever undo manager the provider's Create returns; nothing in this class
    /// shares or tracks the instances it hands out.
    /// </summary>
    public static PELTELOR.ElreVia.Core.Objects.IUndoManager CreateUndoMgr()
    {
      return s_bag.Value.UndoMgrProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisuAccessRightHotkeyInfo CreateVisuAccessRightHotkeyInfo()
    {
      return s_bag.Value.VisuAccessRightHotkeyInfoProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IHotkeysNameChecker CreateHotkeysNameChecker()
    {
      return s_bag.Value.HotkeysNameCheckerProvider.Create();
    }

    /// <summary>
    /// Returns the provider's sequence of input action factories directly, without copying or
    /// materialising it, so enumerating the result twice runs the provider's sequence twice.
    /// </summary>
    public static IEnumerable<IInputActionFactory> CreateInputActionFactories()
    {
      return s_bag.Value.InputActionFactoriesProvider.Create();
    }

    public static ISingleLineIECTextEditor CreateSingleLineIECTextEditor()
    {
      return s_bag.Value.SingleLineIECTextEditorProvider.Create();
    }

    public static PELTELOR.ElreVia.VisuGenerated.ILanguageManager CreateLanguageMgr()
    {
      return s_bag.Value.LanguageMgrProvider.Create();
    }

    /// <summary>
    /// Returns the library loader from its provider's Value; ManagedLibraryMgr further down reads a
    /// different provider entry.
    /// </summary>
    public static PELTELOR.ElreVia.LibManObject.ILibraryLoader8 LibraryLoader
    {
      get { return s_bag.Value.LibraryLoaderProvider.Value; }
    }

    /// <summary>
    /// The online manager, message manager and visualization data for generated visualizations come
    /// from three separate providers, so each can be swapped on its own.
    /// </summary>
    public static PELTELOR.ElreVia.VisuGenerated.IVisuOnlineManager CreateVisuGeneratedOnlineMgr()
    {
      return s_bag.Value.VisuGeneratedOnlineMgrProvider.Create();
    }

    public static PELTELOR.ElreVia.VisuGenerated.IVisuMessageManager CreateVisuGeneratedMessageMgr()
    {
      return s_bag.Value.VisuGeneratedMessageMgrProvider.Create();
    }

    public static PELTELOR.ElreVia.VisuGenerated.IVisualizationData3 CreateVisuGeneratedVisualizationData()
    {
      return s_bag.Value.VisuGeneratedVisualizationDataProvider.Create();
    }

    public static PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArgumentsFactory CreateVisuGeneratedOnlineVarRefCreateArgumentsFactory()
    {
      return s_bag.Value.VisuGeneratedOnlineVarRefCreateArgumentsFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualizationCollector2 CreateVisualizationCollector2()
    {
      return s_bag.Value.VisualizationCollector2Provider.Create();
    }

    /// <summary>
    /// Reads TargetSettingsProviderProvider, a separate entry from the TargetSettingsMgr property
    /// above.
    /// </summary>
    public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsProvider TargetSettingsProvider
    {
      get { return s_bag.Value.TargetSettingsProviderProvider.Value; }
    }

    public static PELTELOR.ElreVia.VisualPaintCommands.ICommandReaderUtility CreateCommandReaderHelper()
    {
      return s_bag.Value.CommandReaderHelperProvider.Create();
    }

    public static PELTELOR.ElreVia.VisuGenerated.VisualElement.IInitializeAssignmentsCollector CreateInitializeAssignmentsCollector()
    {
      return s_bag.Value.InitializeAssignmentsCollectorProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.ICommonInputAssistantCategories2 CreateCommonInputAssistantCategories()
    {
      return s_bag.Value.CommonInputAssistantCategoriesProvider.Create();
    }

    public static PELTELOR.ElreVia.InputAssistant.IInputAssistantService CreateInputAssistantService()
    {
      return s_bag.Value.InputAssistantServiceProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.ITargetVisuLight CreateTargetVisuLight()
    {
      return s_bag.Value.TargetVisuLightProvider.Create();
    }

    public static _3S.ElreVia.ProjectCompare.IDiffGenericViewer CreateGenericDiffView()
    {
      return s_bag.Value.GenericDiffViewProvider.Create();
    }

    /// <summary>
    /// Returns the visual element repository from its provider's Value each time it is read; this
    /// class stores no copy of it.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository5 VisualElementRepository
    {
      get { return s_bag.Value.VisualElementRepositoryProvider.Value; }
    }

    /// <summary>
    /// This listener and CreateDataArrayComplexPropertyChangeListener share the
    /// ITableElementDataArrayUpdater interface but come from two different providers, so the
    /// two-dimensional and plain array cases can be handled by different implementations.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.ITableElementDataArrayUpdater CreateTwoDimensionalArrayComplexPropertyChangeListener()
    {
      return s_bag.Value.TwoDimensionalArrayComplexPropertyChangeListenerProvider.Create();
    }

    /// <summary>
    /// Returns only the Type recorded in a type info entry of the bag, without creating an
    /// instance. Creating the painter itself goes through a separate provider in the next method.
    /// </summary>
    public static Type GeneratedAssemblyBasedOfflinePainterTypeOrNull
    {
      get { return s_bag.Value.GeneratedAssemblyBasedOfflinePainterTypeInfo.Type; }
    }

    public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementPainter3 CreateGeneratedAssemblyBasedOfflinePainter()
    {
      return s_bag.Value.GeneratedAssemblyBasedOfflinePainterProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.ITableElementDataArrayUpdater CreateDataArrayComplexPropertyChangeListener()
    {
      return s_bag.Value.DataArrayComplexPropertyChangeListenerProvider.Create();
    }

    /// <summary>
    /// Supplies the trace configuration dialog; the appearance settings dialog further down comes
    /// from a separate provider.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.ITraceConfigDialog4 CreateTraceConfigDialog()
    {
      return s_bag.Value.TraceConfigDialogProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.ITrendStorageConfigurator2 CreateStandaloneTrendStorageConfigurator()
    {
      return s_bag.Value.StandaloneTrendStorageConfiguratorProvider.Create();
    }

    /// <summary>
    /// Trace packets and trace variables from CreateTraceMgrVariable are built by separate
    /// providers, which matches the separate diff snippet pairs kept for each above.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.ITraceMgrPacket3 CreateTraceMgrPacket()
    {
      return s_bag.Value.TraceMgrPacketProvider.Create();
    }

    public static PELTELOR.ElreVia.RuntimeStorage.IStorageSizeLimit CreateStorageSizeLimit()
    {
      return s_bag.Value.StorageSizeLimitProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.INameGuidObject CreateNameGuidObject()
    {
      return s_bag.Value.NameGuidObjectProvider.Create();
    }

    public static PELTELOR.ElreVia.TaskConfigUtilities.ITaskConfigUtilities2 CreateTaskConfigUtilities()
    {
      return s_bag.Value.TaskConfigUtilitiesProvider.Create();
    }

    /// <summary>
    /// Works like TryCreateDragDropHandler: the type Guid is passed to the provider's TryCreate,
    /// and the result, whatever it is for an unknown Guid, is returned without a check.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.IInitialValueProvider TryCreateInitialValueProvider(Guid typeGuid)
    {
      return s_bag.Value.AnyInitialValueProviderProvider.TryCreate(typeGuid);
    }

    public static PELTELOR.ElreVia.LanguageModelUtilities.ITokenBasedReplacer CreateTokenBasedReplacer()
    {
      return s_bag.Value.TokenBasedReplacerProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualEditor.IVisualElemListNodeItemFactory CreateVisualElemListNodeItemFactory()
    {
      return s_bag.Value.VisualElemListNodeItemFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository VisualizationStylesRepository
    {
      get { return s_bag.Value.VisualizationStylesRepositoryProvider.Value; }
    }

    public static PELTELOR.ElreVia.VisuGenerated.IVisualisationFactory CreateVisualisationFactory()
    {
      return s_bag.Value.VisualisationFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualSourcePosition14 CreateVisualSourcePosition()
    {
      return s_bag.Value.VisualSourcePositionProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualizationClientInstantiation CreateVisualizationInstantiation()
    {
      return s_bag.Value.VisualizationInstantiationProvider.Create();
    }

    /// <summary>
    /// Unlike CreateInputActionFactories, this sequence is read from a provider's Value, not built
    /// by a Create call.
    /// </summary>
    public static IEnumerable<IGeneratedObjectProtector> GeneratedObjectProtectors
    {
      get { return s_bag.Value.GeneratedObjectProtectorsProvider.Value; }
    }

    /// <summary>
    /// The project and library visualization categories below both return IInputAssistantCategory
    /// but come from two providers, so the same interface can be backed by different
    /// implementations.
    /// </summary>
    public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableVisualizationsInProjectInputAssistantCategory()
    {
      return s_bag.Value.AvailableVisualizationsInProjectInputAssistantCategoryProvider.Create();
    }

    public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory CreateAvailableVisualizationsInLibrariesInputAssistantCategory()
    {
      return s_bag.Value.AvailableVisualizationsInLibrariesInputAssistantCategoryProvider.Create();
    }

    /// <summary>
    /// Creates a generic visual element as IVisualElem12. The creator factories that follow come
    /// from their own providers and are not linked to this instance.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.IVisualElem12 CreateGenericVisualElem()
    {
      return s_bag.Value.GenericVisualElemProvider.Create();
    }

    public static PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities LanguageModelUtilities
    {
      get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; }
    }

    public static PELTELOR.ElreVia.VisualElem.IVisualElemCreatorFactory CreateVisualElemCreatorFactory()
    {
      return s_bag.Value.VisualElemCreatorFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.IComplexInputCreatorFactory CreateComplexInputCreatorFactory()
    {
      return s_bag.Value.ComplexInputCreatorFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.IInputActionCreatorFactory CreateInputActionCreatorFactory()
    {
      return s_bag.Value.InputActionCreatorFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.IApplicationConfigurationEvaluator CreateApplicationConfigurationEvaluator()
    {
      return s_bag.Value.ApplicationConfigurationEvaluatorProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.ITraceAppearanceSettingsDialog CreateAppearanceSettingsDialog()
    {
      return s_bag.Value.AppearanceSettingsDialogProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IAvailableSymbolLibrariesControl CreateAvailableSymbolLibrariesControl()
    {
      return s_bag.Value.AvailableSymbolLibrariesControlProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElemRepository.IVisualizationTextsLocalization2 CreateTextLocalizationHelper()
    {
      return s_bag.Value.TextLocalizationHelperProvider.Create();
    }

    /// <summary>
    /// Returns IVisualManagerObject from a provider's Create; the VisualManagerObj property further
    /// down reads IVisualManagerObject11 from a different provider's Value, so the two are not the
    /// same bag entry.
    /// </summary>
    public static PELTELOR.ElreVia.VisualObject.IVisualManagerObject CreateVisualManagerObject()
    {
      return s_bag.Value.VisualManagerObjectProvider.Create();
    }

    /// <summary>
    /// Reads the DPI adapter from its provider's Value; scaling decisions are made by the returned
    /// object, not here.
    /// </summary>
    public static PELTELOR.ElreVia.Core.Views.IDpiAdapter DpiAdapter
    {
      get { return s_bag.Value.DpiAdapterProvider.Value; }
    }

    public static _3S.ElreVia.ProjectCompare.IDiffGenericComparisonService CreateDiffGenericComparisonService()
    {
      return s_bag.Value.DiffGenericComparisonServiceProvider.Create();
    }

    /// <summary>
    /// Text list objects and text list rows come from two separate providers; this class does not
    /// link a row to any list.
    /// </summary>
    public static PELTELOR.ElreVia.TextList.ITextListObject2 CreateTextListObject()
    {
      return s_bag.Value.TextListObjectProvider.Create();
    }

    public static PELTELOR.ElreVia.TextList.ITextListRow CreateTextListRow()
    {
      return s_bag.Value.TextListRowProvider.Create();
    }

    public static PELTELOR.ElreVia.ProjectCompare.IGenericObjectComparer CreateGenericObjectComparer()
    {
      return s_bag.Value.GenericObjectComparerProvider.Create();
    }

    /// <summary>
    /// Takes the first device catalogue the provider can create through CreateFirst; any further
    /// catalogues that provider has are not reachable through this class.
    /// </summary>
    public static PELTELOR.ElreVia.DeviceObject.IDeviceCatalogue5 CreateFirstDeviceCatalogue()
    {
      return s_bag.Value.DeviceCataloguesProvider.CreateFirst();
    }

    public static PELTELOR.ElreVia.DeviceObject.IDeviceRepository DeviceRepository
    {
      get { return s_bag.Value.DeviceRepositoryProvider.Value; }
    }

    public static PELTELOR.ElreVia.VisualElem.IXYChartConfigurator2 XYChartConfigurator
    {
      get { return s_bag.Value.XYChartConfiguratorProvider.Value; }
    }

    public static PELTELOR.ElreVia.LibManObject.IManagedLibraryManager8 ManagedLibraryMgr
    {
      get { return s_bag.Value.ManagedLibraryMgrProvider.Value; }
    }

    /// <summary>
    /// Completes the third diff pair, for XY chart packets, built the same way as the trace packet
    /// and trace variable pairs above.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.IXYChartPacketDiffGenericSnippetContext CreateXYChartPacketDiffGenericSnippetContext()
    {
      return s_bag.Value.XYChartPacketDiffGenericSnippetContextProvider.Create();
    }

    public static _3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider CreateXYChartPacketDiffContentProvider()
    {
      return s_bag.Value.XYChartPacketDiffContentProviderProvider.Create();
    }

    /// <summary>
    /// Separate from VisualProfileMgr above; this entry is typed IVisualizationProfileManager6.
    /// </summary>
    public static IVisualizationProfileManager6 VisualizationProfileMgr
    {
      get { return s_bag.Value.VisualizationProfileMgrProvider.Value; }
    }

    public static PELTELOR.ElreVia.VisualObject.IWebvisuFileProvider WebvisuFileProvider
    {
      get { return s_bag.Value.WebvisuFileProviderProvider.Value; }
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualManagerObject11 VisualManagerObj
    {
      get { return s_bag.Value.VisualManagerObjProvider.Value; }
    }

    /// <summary>
    /// Returns the category providers as an IEnumerable straight from the provider's Create,
    /// without copying it.
    /// </summary>
    public static IEnumerable<IVisualObjectCategoryProvider> CreateVisualObjectCategoryProviders()
    {
      return s_bag.Value.VisualObjectCategoryProvidersProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualProjectSettingsProvider3 CreateVisualProjectSettings()
    {
      return s_bag.Value.VisualProjectSettingsProvider.Create();
    }

    /// <summary>
    /// The access right info here and the hotkey access right info above are separate provider
    /// entries, even though both describe access rights.
    /// </summary>
    public static IVisuAccessRightInfo CreateVisuAccessRightInfo()
    {
      return s_bag.Value.VisuAccessRightInfoProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IReferencedLibrariesSearcher CreateReferencedLibrariesHelper()
    {
      return s_bag.Value.ReferencedLibrariesHelperProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.ITargetProvidersSearcher CreateTargetProvidersSearcher()
    {
      return s_bag.Value.TargetProvidersSearcherProvider.Create();
    }

    public static PELTELOR.ElreVia.TextList.IGlobalTextListSearcher CreateGlobalTextListSearcher()
    {
      return s_bag.Value.GlobalTextListSearcherProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IVisualizationTextlistService CreateVisualizationTextlistService()
    {
      return s_bag.Value.VisualizationTextlistServiceProvider.Create();
    }

    public static PELTELOR.ElreVia.InputAssistant.IIntelliSenseBuilder CreateIntelliSenseBuilder()
    {
      return s_bag.Value.IntelliSenseBuilderProvider.Create();
    }

    /// <summary>
    /// The hierarchical properties factory, the configuration checker and the data entry further
    /// down are created by three separate providers.
    /// </summary>
    public static PELTELOR.ElreVia.VisualObject.IHierarchicalPropertiesFactory CreateHierarchicalPropertiesFactory()
    {
      return s_bag.Value.HierarchicalPropertiesFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.INamedFontDescription2 CreateNamedFontDescription()
    {
      return s_bag.Value.NamedFontDescriptionProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.INamedStyleColor2 CreateNamedStyleColor()
    {
      return s_bag.Value.NamedStyleColorProvider.Create();
    }

    public static ITextListHelper CreateTextListHelper()
    {
      return s_bag.Value.TextListHelperProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.ILocalizedPropertiesHelper2 CreateLocalizedPropertiesHelper()
    {
      return s_bag.Value.LocalizedPropertiesHelperProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IElementsForLoginVisu CreateElementsForLoginVisu()
    {
      return s_bag.Value.ElementsForLoginVisuProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IHierarchicalPropertiesConfigurationChecker CreateHierarchicalPropertiesChecker()
    {
      return s_bag.Value.HierarchicalPropertiesCheckerProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualObject.IHierarchicalPropertiesDataEntry CreateHierarchicalPropertiesDataEntry()
    {
      return s_bag.Value.HierarchicalPropertiesDataEntryProvider.Create();
    }

    /// <summary>
    /// Like TryCreateGenericInterfaceExtensionProviderImpl, this calls the provider's plain Create
    /// despite the Try prefix.
    /// </summary>
    public static IPropertyView2NodeItemFactory TryCreatePropertyView2NodeItemFactory()
    {
      return s_bag.Value.PropertyView2NodeItemFactoryProvider.Create();
    }

    public static PELTELOR.ElreVia.VisuGenerated.VisualElement.IFrameAssignmentsCollector CreateFrameAssignmentsCollector()
    {
      return s_bag.Value.FrameAssignmentsCollectorProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.IFontDescription2 CreateFontDescription()
    {
      return s_bag.Value.FontDescriptionProvider.Create();
    }

    public static IHtml5ControlReferencesProvider CreateHtml5ControlReferencesProvider()
    {
      return s_bag.Value.Html5ControlReferencesProviderProvider.Create();
    }

    /// <summary>
    /// The HTML5 control hash service and the element signing service below are separate providers,
    /// so replacing one does not change the other.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElemRepository.Html5Controls.IHtml5ControlHashService CreateHtml5ControlHashService()
    {
      return s_bag.Value.Html5ControlHashServiceProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementSigning CreateVisualElementSigning()
    {
      return s_bag.Value.VisualElementSigningProvider.Create();
    }

    public static IAvailableExtensionsControl CreateAvailableExtensionsControl()
    {
      return s_bag.Value.AvailableExtensionsControlProvider.Create();
    }

    /// <summary>
    /// Internal like CreateNativeElementVisitor; it hands out the callback helper from its
    /// provider's Create.
    /// </summary>
    internal static PELTELOR.ElreVia.VisualEditor.ICallbackHelper CreateCallbackHelper()
    {
      return s_bag.Value.CallbackHelperProvider.Create();
    }

    /// <summary>
    /// Lazy with only a factory uses thread-safe initialisation, so concurrent first calls still
    /// build exactly one DependencyBag. If the DependencyBag constructor throws, Lazy caches that
    /// exception and every later member access rethrows it.
    /// </summary>
    static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
  
    public static PELTELOR.ElreVia.VisualElem.IVisualInterfaceService CreateVisualInterfaceService()
    {
      return s_bag.Value.VisualInterfaceServiceProvider.Create();
    }

    public static PELTELOR.ElreVia.Core.Objects.IBuildProperty CreateBuildProperty()
    {
      return s_bag.Value.BuildPropertyProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.IImagePoolSearcher2 CreateImagePoolSearcher()
    {
      return s_bag.Value.ImagePoolSearcherProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.IVisualInformationService2 CreateVisualizationInformationService()
    {
      return s_bag.Value.VisualizationInformationServiceProvider.Create();
    }

    /// <summary>
    /// Trend recording objects and their manager object are created by two separate providers; this
    /// class does not connect them.
    /// </summary>
    public static PELTELOR.ElreVia.RuntimeStorage.ITrendRecordingObject2 CreateTrendRecordingObject()
    {
      return s_bag.Value.TrendRecordingObjectProvider.Create();
    }

    public static PELTELOR.ElreVia.RuntimeStorage.ITrendRecordingManagerObject CreateTrendRecordingMgrObject()
    {
      return s_bag.Value.TrendRecordingMgrObjectProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualStyles.IStyleUtilities3 CreateStyleUtilities()
    {
      return s_bag.Value.StyleUtilitiesProvider.Create();
    }

    public static PELTELOR.ElreVia.VisualElem.IVisuUserMgmtUtilities CreateUtilitiesVisuUserMgmt()
    {
      return s_bag.Value.UtilitiesVisuUserMgmtProvider.Create();
    }

    /// <summary>
    /// Reads TypeGuid from the same BuildPropertyProvider that CreateBuildProperty uses, so the
    /// Guid and the created build property come from a single bag entry.
    /// </summary>
    public static Guid BuildPropertyTypeGuid
    {
      get { return s_bag.Value.BuildPropertyProvider.TypeGuid; }
    }

    public static PELTELOR.ELREVIA.WebBrowserIntegration.IWebBrowserIntegration2 WebBrowserIntegration
    {
      get { return s_bag.Value.WebBrowserIntegrationProvider.Value; }
    }

    /// <summary>
    /// Like CreateFirstDeviceCatalogue, this uses the provider's CreateFirst, so only the first
    /// paint command factory is reachable through this class.
    /// </summary>
    public static PELTELOR.ElreVia.VisualPaintCommands.IOfflinePaintCommandFactoryEx3 CreateFirstVisualPaintCommandFactory()
    {
      return s_bag.Value.VisualPaintCommandFactoriesProvider.CreateFirst();
    }

    public static PELTELOR.ElreVia.VisualElem.IInputAssistantImagePoolEditor CreateInputAssistantImagePoolTreeTableViewEditor()
    {
      return s_bag.Value.InputAssistantImagePoolTreeTableViewEditorProvider.Create();
    }

    /// <summary>
    /// Creates the XY chart settings dialog from its own provider, separate from the
    /// XYChartConfigurator property read above.
    /// </summary>
    public static PELTELOR.ElreVia.VisualElem.XYChart.IXYChartConfigDialog CreateXYChartSettingsDialog()
    {
      return s_bag.Value.XYChartSettingsDialogProvider.Create();
    }
  }
}
