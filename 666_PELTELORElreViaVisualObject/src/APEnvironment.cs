/*
 * Gives the visualization code one static access point for its services, managers and factories,
 * and every member forwards to a provider held by a single DependencyBag. The bag is built lazily
 * on the first access to any member and is reused by every later access. No member needs an
 * explicit setup call, but whichever member is touched first pays the bag's construction cost.
 * Most properties hand back a provider's Value unchanged, while Create and TryCreate methods call
 * the provider on each invocation, some passing a type Guid through. No member adds checks,
 * caching or error handling of its own.
 */
namespace PELTELOR.ElreVia.VisualObject
{
	using System;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.OnlineCommands;
	using PELTELOR.ElreVia.UserManagement;
	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.POUObject;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.STObject;
	using PELTELOR.ElreVia.Core.TargetSettings;
	using PELTELOR.ElreVia.TextList;
	using PELTELOR.ElreVia.TextDocument;
	using PELTELOR.ElreVia.VisualElemRepository;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.VisualElemRepository.Profiles;
	using PELTELOR.ElreVia.TaskConfig;
	using PELTELOR.ElreVia.TaskConfigUtilities;
	using PELTELOR.ElreVia.OnlineExpressionInterpreter;
	using PELTELOR.ElreVia.ImagePool;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.DataSourcesObject;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.RepositoryElementsResolver;
	using PELTELOR.ElreVia.DataSourcesObject.Provider;
	using System.Collections.Generic;

	internal static partial class APEnvironment
	{
		/// <summary>
		/// Lazy&lt;T&gt; built with only a factory uses
		/// LazyThreadSafetyMode.ExecutionAndPublication, so concurrent first accesses still run the
		/// DependencyBag constructor once and all see the same bag. If that constructor throws,
		/// Lazy caches the exception and rethrows it on every later access to any member here, so a
		/// failed first access is not retried.
		/// </summary>
		private static System.Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

		/// <summary>
		/// Each property getter dereferences s_bag.Value and then the provider's Value on every
		/// call, so the result is whatever the provider holds at that moment; nothing is stored in
		/// this class.
		/// </summary>
		public static IEngine9 Engine { get { return s_bag.Value.EngineProvider.Value; } }
		public static PELTELOR.ElreVia.Core.Options.IOptionStorage OptionStorage { get { return s_bag.Value.OptionStorageProvider.Value; } }
		public static PELTELOR.ElreVia.Core.Online.IOnlineManager2 OnlineMgr { get { return s_bag.Value.OnlineMgrProvider.Value; } }
		public static PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22 LanguageModelMgr { get { return s_bag.Value.LanguageModelMgrProvider.Value; } }
		public static PELTELOR.ElreVia.Core.LanguageModel.ILMServiceProvider LMServiceProvider { get { return s_bag.Value.LMServiceProviderProvider.Value; } }
		public static PELTELOR.ElreVia.Core.Objects.IObjectManager14 ObjectMgr { get { return s_bag.Value.ObjectMgrProvider.Value; } }
		public static PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager TargetSettingsMgr { get {  return s_bag.Value.TargetSettingsMgrProvider.Value; } }
		public static PELTELOR.ElreVia.Core.IMessageServiceWithKeys MessageService { get { return s_bag.Value.MessageServiceProvider.Value; } }
		/// <summary>
		/// Unlike the properties, Create methods call their provider on every invocation; whether
		/// repeated calls yield distinct objects is decided by the provider, so a caller needing
		/// one instance keeps the returned reference.
		/// </summary>
		public static ITextListObject2 CreateTextListObject() { return s_bag.Value.TextListObjectProvider.Create(); }
		public static ITargetSettingsProvider TargetSettingsProvider { get { return s_bag.Value.TargetSettingsProviderProvider.Value; } }
		/// <summary>
		/// The OrNull suffix is kept as named; this getter does no null check, so callers receive
		/// the provider's Value unchanged, null included, and must test it before use.
		/// </summary>
		public static PELTELOR.ElreVia.Refactoring.IRefactoringService RefactoringServiceOrNull { get { return s_bag.Value.RefactoringServiceProvider.Value; } }
		public static ILanguageModelUtilities2 LanguageModelUtilities { get { return s_bag.Value.LanguageModelUtilitiesProvider.Value; } }
		public static IMessageStorage MessageStorage { get { return s_bag.Value.MessageStorageProvider.Value; } }
		public static PELTELOR.ElreVia.Core.Options.IFeatureSettingsManager FeatureSettingsMgrOrNull { get { return s_bag.Value.FeatureSettingsMgrProvider.Value; } }
		
		/// <summary>
		/// The archive accessors go through different providers: CreateNewBinaryArchiveReader and
		/// CreateNewBinaryArchiveWriter use the NewBinary providers, while
		/// CreateBinaryArchiveWriter uses BinaryArchiveWriterProvider and returns IArchiveWriter3,
		/// and CreateBinaryArchiveReader further down has its own provider too.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateNewBinaryArchiveReader() { return s_bag.Value.NewBinaryArchiveReaderProvider.Create(); }
		public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter CreateNewBinaryArchiveWriter() { return s_bag.Value.NewBinaryArchiveWriterProvider.Create(); }
		public static PELTELOR.ElreVia.Core.Objects.IArchiveWriter3 CreateBinaryArchiveWriter() { return s_bag.Value.BinaryArchiveWriterProvider.Create(); }

		/// <summary>
		/// Profile is read through ProfileInformation rather than a provider's Value, and it is
		/// looked up afresh on each access.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Components.Profile Profile { get { return s_bag.Value.ProfileInformation.Profile; } }
		
		public static IVisualProjectSettingsProvider3 CreateVisualProjectSettings() { return s_bag.Value.VisualProjectSettingsProvider.Create(); }

		public static IVisualizationProfileManager6 VisualizationProfileMgr { get { return s_bag.Value.VisualizationProfileMgrProvider.Value; } }
		public static PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6 CompilerVersionMgr { get { return s_bag.Value.CompilerVersionMgrProvider.Value; } }
		public static PELTELOR.ElreVia.Core.Messages.IMessageCategory VisualMessageCategory { get { return s_bag.Value.VisualMessageCategoryProvider.Value; } }

		/// <summary>
		/// The TryCreate prefix is kept as named; this method still calls the provider's plain
		/// Create and adds no fallback, so its result is passed through as the provider returns it.
		/// </summary>
		public static PELTELOR.ElreVia.VisualElem.IAlarmTableComplexElementDelegate2 TryCreateAlarmTableComplexElementDelegate() { return s_bag.Value.AlarmTableComplexElementDelegateProvider.Create(); }
		public static IAlarmManagerToolkit4 TryCreateAlarmManagerToolkit() { return s_bag.Value.AlarmManagerToolkitProvider.Create(); }
		public static IObjectManagerUtilities3 ObjectManagerUtilities { get { return s_bag.Value.ObjectManagerUtilitiesProvider.Value; } }
		public static ILibraryPlaceholderResolution3 PlaceholderResolution { get { return s_bag.Value.PlaceholderResolutionProvider.Value; } }
		public static IVisualSourcePosition2 CreateVisualSourcePosition() { return s_bag.Value.VisualSourcePositionProvider.Create(); }
		public static ITypeNodeExpressionGenerator CreateExpressionGenerator() { return s_bag.Value.ExpressionGeneratorProvider.Create(); }
		public static PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineExpressionInterpreter2 OnlineExpressionInterpreter { get { return s_bag.Value.OnlineExpressionInterpreterProvider.Value; } }
		public static ITableComplexElementDelegate6 TryCreateTableComplexElementDelegate() { return s_bag.Value.TableComplexElementDelegateProvider.Create(); }
		/// <summary>
		/// The shared delegate comes from a Value property and is typed as the base
		/// ITableComplexElementDelegate, whereas TryCreateTableComplexElementDelegate calls Create
		/// and returns ITableComplexElementDelegate6, so only the created one exposes the newer
		/// interface.
		/// </summary>
		public static ITableComplexElementDelegate SharedTableComplexElementDelegate { get { return s_bag.Value.SharedTableComplexElementDelegateProvider.Value; } }
		public static IApplicationConfigurationEvaluator ApplicationConfigurationEvaluator { get { return s_bag.Value.ApplicationConfigurationEvaluatorProvider.Value; } }
		public static IVisuUsageChecker VisuUsageChecker { get { return s_bag.Value.VisuUsageCheckerProvider.Value; } }
		/// <summary>
		/// Three members return IVisualObjectSearchAlgorithms2: this shared property reads one
		/// provider's Value, and the two Create methods below each go through their own provider,
		/// one being the compatibility variant. Since the type is identical, only the member called
		/// decides which helper is obtained.
		/// </summary>
		public static IVisualObjectSearchAlgorithms2 SharedCachingVisualizationAlgorithmHelper { get { return s_bag.Value.SharedCachingVisualizationAlgorithmHelperProvider.Value; } }
		public static IVisualObjectSearchAlgorithms2 CreateCachingVisualizationAlgorithmHelper() { return s_bag.Value.CachingVisualizationAlgorithmHelperProvider.Create(); }
		public static IVisualObjectSearchAlgorithms2 CreateCompatibilityCachingVisualizationAlgorithmHelper() { return s_bag.Value.CompatibilityCachingVisualizationAlgorithmHelperProvider.Create(); }
		public static IImagePoolSearcher2 CreateImagePoolSearcher() { return s_bag.Value.ImagePoolSearcherProvider.Create(); }
		/// <summary>
		/// This public factory and the internal CreateVisualizationInformationService below return
		/// the same interface from separate providers, so code outside this assembly can reach only
		/// this one.
		/// </summary>
		public static IVisualInformationService2 CreateVisualInformationService() { return s_bag.Value.VisualInformationServiceProvider.Create(); }
		
		/// <summary>
		/// Same as CreateVisualInformationService, but must be used when IVisualInformationService will stay valid even when
		/// visualization changes through undo/redo. Otherwise, e.g. VisualObjectIdentifiers in visual elements might be wrong.
		/// </summary>
		internal static IVisualInformationService2 CreateVisualizationInformationService() { return s_bag.Value.VisualizationInformationServiceProvider.Create(); }
		public static IFlatVisualElementList CreateFlatVisualElementList() { return s_bag.Value.FlatVisualElementListProvider.Create(); }
		public static PELTELOR.ElreVia.VisualElem.IVisualElemList CreateVisualElemList() { return s_bag.Value.VisualElemListProvider.Create(); }


		/// <summary>
		/// DeviceMgr is typed as IDeviceManager10, so callers can use that interface's members
		/// directly without casting.
		/// </summary>
		public static PELTELOR.ElreVia.DeviceObject.IDeviceManager10 DeviceMgr { get { return s_bag.Value.DeviceMgrProvider.Value; } }

		public static PELTELOR.ElreVia.TextList.IGlobalTextListSearcher CreateGlobalTextListSearcher() { return s_bag.Value.GlobalTextListSearcherProvider.Create(); }
		public static PELTELOR.ElreVia.Core.Commands.IStandardCommand UpdateFrameParametersInAllVisualizationsCommandOrNull { get { return s_bag.Value.UpdateFrameParametersInAllVisualizationsCommandProvider.Value; } }
		public static PELTELOR.ElreVia.Core.Messages.IMessageCategory BuildMessageCategory { get { return s_bag.Value.BuildMessageCategoryProvider.Value; } }

		/// <summary>
		/// The data server, device, data source, library manager and image pool factories all
		/// return IObjectFactory from separate providers, so the method chosen, not the type,
		/// determines which factory a caller gets.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateDataServerObjectFactory() { return s_bag.Value.DataServerObjectFactoryProvider.Create(); }

		/// <summary>
		/// CreateTaskConfigObject, CreatePOUObject, CreateSTImplementationObject and
		/// CreateApplicationObject each return whatever their provider's Create yields; this class
		/// does not attach the result to any project or object tree.
		/// </summary>
		public static PELTELOR.ElreVia.TaskConfig.ITaskConfigObject CreateTaskConfigObject() { return s_bag.Value.TaskConfigObjectProvider.Create(); }
		public static ILanguageModelBuilderHelper CreateLanguageModelBuilderHelper() { return s_bag.Value.LanguageModelBuilderHelperProvider.Create(); }


		/// <summary>
		/// Reads TypeGuid directly off the provider rather than a Value or Create result, so the
		/// Guid is obtained without calling any Create method.
		/// </summary>
		public static  Guid BuildPropertyTypeGuid { get { return s_bag.Value.BuildPropertyProvider.TypeGuid; } }

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateDeviceObjectFactory() { return s_bag.Value.DeviceObjectFactoryProvider.Create(); }

		public static PELTELOR.ElreVia.RepositoryElementsResolver.ILibraryResolver LibraryResolver { get { return s_bag.Value.LibraryResolverProvider.Value; } }

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateDataSourceObjectFactory() { return s_bag.Value.DataSourceObjectFactoryProvider.Create(); }

		public static PELTELOR.ElreVia.TaskConfigUtilities.ITaskConfigUtilities CreateTaskConfigUtilities() { return s_bag.Value.TaskConfigUtilitiesProvider.Create(); }

		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateLibManObjectFactory() { return s_bag.Value.LibManObjectFactoryProvider.Create(); }

		/// <summary>
		/// As with the other TryCreate members that call plain Create, the returned INameGuidObject
		/// is handed over without inspection.
		/// </summary>
		public static PELTELOR.ElreVia.VisualElem.INameGuidObject TryCreateNameGuidObject() { return s_bag.Value.NameGuidObjectProvider.Create(); }

		public static IVisualObjectIdentification CreateVisualObjectIdentification() { return s_bag.Value.VisualObjectIdentificationProvider.Create(); }

		public static PELTELOR.ElreVia.POUObject.IPOUObject CreatePOUObject() { return s_bag.Value.POUObjectProvider.Create(); }

		public static PELTELOR.ElreVia.STObject.ISTImplementationObject CreateSTImplementationObject() { return s_bag.Value.STImplementationObjectProvider.Create(); }

		/// <summary>
		/// The Any-prefixed providers take a type Guid and receive it unchanged; here and in
		/// CreateFontDownloadCreator it goes to Create(typeGuid), while
		/// TryCreateLibraryPlaceholderResolution and TryCreateComplexPropertyChangeListener pass it
		/// to TryCreate(typeGuid).
		/// </summary>
		public static IAvailableHotkeysProvider CreateAvailableHotkeysProvider(Guid typeGuid) { return s_bag.Value.AnyAvailableHotkeysProviderProvider.Create(typeGuid); }

		public static ISingleLanguageFont CreateSingleLanguageFont() { return s_bag.Value.SingleLanguageFontProvider.Create(); }
		public static PELTELOR.ElreVia.Core.Objects.IObjectFactory CreateImagePoolFactory() { return s_bag.Value.ImagePoolFactoryProvider.Create(); }
		
		/// <summary>
		/// UserManagement is the general user management service; the visualization-specific
		/// IVisuUserManagement is obtained separately through CreateVisuUserManagement, from its
		/// own provider.
		/// </summary>
		public static PELTELOR.ElreVia.UserManagement.IUserManagement UserManagement { get { return s_bag.Value.UserManagementProvider.Value; } }
		
		public static PELTELOR.ElreVia.DeviceObject.IDeviceRepository DeviceRepository { get { return s_bag.Value.DeviceRepositoryProvider.Value; } }
		public static PELTELOR.ElreVia.LibManObject.ILibraryLoader8 LibraryLoader { get { return s_bag.Value.LibraryLoaderProvider.Value; } }
		public static PELTELOR.ElreVia.LibManObject.IManagedLibraryManager ManagedLibraryMgr { get { return s_bag.Value.ManagedLibraryMgrProvider.Value; } }
		/// <summary>
		/// This is one of the TryCreate members that really calls the provider's TryCreate; the
		/// result goes back unchecked, so callers handle whatever the provider returns for an
		/// unmatched Guid.
		/// </summary>
		public static ILibraryPlaceholderResolution TryCreateLibraryPlaceholderResolution(Guid typeGuid) { return s_bag.Value.AnyLibraryPlaceholderResolutionProvider.TryCreate(typeGuid); }
		
		public static PELTELOR.ElreVia.OnlineCommands.ILoginService CreateLoginService() { return s_bag.Value.LoginServiceProvider.Create(); }
		public static ITextDocument3 CreateTextDocument() { return s_bag.Value.TextDocumentProvider.Create(); }
		/// <summary>
		/// Also passes typeGuid to the provider's TryCreate, with no further handling in this
		/// method.
		/// </summary>
		public static PELTELOR.ElreVia.VisualElem.IComplexPropertyChangeListener TryCreateComplexPropertyChangeListener(Guid typeGuid) { return s_bag.Value.AnyComplexPropertyChangeListenerProvider.TryCreate(typeGuid); }
		public static IVisuUserManagement CreateVisuUserManagement() { return s_bag.Value.VisuUserManagementProvider.Create(); }

		public static IVisualInterfaceService VisualInterfaceService { get { return s_bag.Value.VisualInterfaceServiceProvider.Value; } }


		public static IVisualObjectWrapper CreateVisualObjectWrapper() { return s_bag.Value.VisualObjectWrapperProvider.Create(); }

		/// <summary>
		/// The font members form a set: single font and range info, per-font download info, a
		/// download info set and a Guid-selected download data creator, each created through its
		/// own provider on every call.
		/// </summary>
		public static ISingleFontAndRangeInfo CreateSingleFontAndRangeInfo() { return s_bag.Value.SingleFontAndRangeInfoProvider.Create(); }
		public static IFontDownloadInfo CreateFontDownloadInfo() { return s_bag.Value.FontDownloadInfoProvider.Create(); }
		public static IFontDownloadInfoSet CreateFontDownloadInfoSet() { return s_bag.Value.FontDownloadInfoSetProvider.Create(); }
		public static IFontDownloadDataCreator CreateFontDownloadCreator(Guid typeGuid) { return s_bag.Value.AnyFontDownloadCreatorProvider.Create(typeGuid); }

		/// <summary>
		/// Reads through BinaryArchiveReaderProvider, a different provider from
		/// CreateNewBinaryArchiveReader above, though both return IArchiveReader.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Objects.IArchiveReader CreateBinaryArchiveReader() { return s_bag.Value.BinaryArchiveReaderProvider.Create(); }
		
		public static ITargetVisuLight CreateTargetVisuLight() { return s_bag.Value.TargetVisuLightProvider.Create(); }

		public static PELTELOR.ElreVia.VisualElem.IComplexInputsVariableSearcher CreateComplexInputsVariableSearcher() { return s_bag.Value.ComplexInputsVariableSearcherProvider.Create(); }
		/// <summary>
		/// Returns the provider's IEnumerable unchanged; this class neither copies nor materializes
		/// it, so enumerating it several times behaves however the provider's sequence behaves.
		/// </summary>
		public static IEnumerable<IHiddenObjectAdorner> HiddenObjectAdorners { get { return s_bag.Value.HiddenObjectAdornersProvider.Value; } }

		public static IApplicationObject CreateApplicationObject() { return s_bag.Value.ApplicationObjectProvider.Create(); }


		/// <summary>
		/// TokenBasedReplacer and XYChartConfigurator below are read-only pass-throughs like the
		/// other Value properties.
		/// </summary>
		public static ITokenBasedReplacer TokenBasedReplacer { get { return s_bag.Value.TokenBasedReplacerProvider.Value; } }

		public static PELTELOR.ElreVia.VisualElem.IXYChartConfigurator2 XYChartConfigurator { get { return s_bag.Value.XYChartConfiguratorProvider.Value; } }
		
		/// <summary>
		/// Same interface type as ObjectManagerUtilities near the top, but read from
		/// ObjectMgrUtilitiesProvider, a separate provider field; this class does nothing to make
		/// both properties return the same object.
		/// </summary>
		public static PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3 ObjectMgrUtilities { get { return s_bag.Value.ObjectMgrUtilitiesProvider.Value; } }

		
		/// <summary>
		/// Each call requests a new service object from the provider instead of sharing one through
		/// a property.
		/// </summary>
		public static PELTELOR.ElreVia.Core.Online.IFileContentService CreateFileContentService() { return s_bag.Value.FileContentServiceProvider.Create(); }
		
		/// <summary>
		/// The OrNull suffix is kept as named; the notifier is returned without a null check, as
		/// with DataSourcesEventsOrNull below.
		/// </summary>
		public static PELTELOR.ElreVia.TextList.ITextListObjectChangeNotifier2 TextListObjectChangeNotifierOrNull { get { return s_bag.Value.TextListObjectChangeNotifierProvider.Value; } }
		/// <summary>
		/// Text list enumeration info and the text list service are created per call, while text
		/// list change notifications come from the single property above.
		/// </summary>
		public static PELTELOR.ElreVia.TextList.ITextListEnumerationInfo2 CreateTextListEnumerationInfo() { return s_bag.Value.TextListEnumerationInfoProvider.Create(); }
		public static PELTELOR.ElreVia.TextList.ITextListService CreateTextListService() { return s_bag.Value.TextListServiceProvider.Create(); }

		public static PELTELOR.ElreVia.DataSourcesObject.IDataSourcesEvents DataSourcesEventsOrNull { get { return s_bag.Value.DataSourcesEventsProvider.Value; } }
		/// <summary>
		/// The browse info helper and the browse info set come from two providers and are created
		/// independently of each other.
		/// </summary>
		public static PELTELOR.ElreVia.DataSourcesObject.Provider.IAdditionalBrowseInfoHelper2 CreateAdditionalBrowseInfoHelper() { return s_bag.Value.AdditionalBrowseInfoHelperProvider.Create(); }
		public static PELTELOR.ElreVia.DataSourcesObject.Provider.IAdditionalBrowseInfoSet CreateAdditionalBrowseInfoSet() { return s_bag.Value.AdditionalBrowseInfoSetProvider.Create(); }
		/// <summary>
		/// The function block, program and GVL builders each come from their own provider and are
		/// created on every call.
		/// </summary>
		public static PELTELOR.ElreVia.LanguageModelUtilities.IFunctionBlockBuilder CreateFunctionBlockBuilder() { return s_bag.Value.FunctionBlockBuilderProvider.Create(); }
		public static PELTELOR.ElreVia.LanguageModelUtilities.IProgramBuilder CreateProgramBuilder() { return s_bag.Value.ProgramBuilderProvider.Create(); }
		public static PELTELOR.ElreVia.LanguageModelUtilities.IGVLBuilder CreateGVLBuilder() { return s_bag.Value.GVLBuilderProvider.Create(); }
		public static PELTELOR.ElreVia.VisualElem.INamedFontDescription2 CreateNamedFontDescription() { return s_bag.Value.NamedFontDescriptionProvider.Create(); }
		/// <summary>
		/// MethodImplementationService is a Value property, unlike the builders around it, which
		/// are created per call.
		/// </summary>
		public static PELTELOR.ElreVia.LanguageModelUtilities.IMethodImplementationService MethodImplementationService { get { return s_bag.Value.MethodImplementationServiceProvider.Value; } }
		public static PELTELOR.ElreVia.VisualElem.ITextListHelper CreateTextListHelper() { return s_bag.Value.TextListHelperProvider.Create(); }
		public static PELTELOR.ElreVia.VisualElem.IFontDescription2 CreateFontDescription() { return s_bag.Value.FontDescriptionProvider.Create(); }
		public static PELTELOR.ElreVia.VisualElem.INamedStyleColor2 CreateNamedStyleColor() { return s_bag.Value.NamedStyleColorProvider.Create(); }




		/// <summary>
		/// Although written as a block body, this editor factory behaves like the one-line Create
		/// methods and calls its provider's Create on each invocation.
		/// </summary>
		public static PELTELOR.ElreVia.VisualElem.IInputAssistantImagePoolEditor CreateInputAssistantImagePoolEditor()
		{
			return s_bag.Value.InputAssistantImagePoolEditorProvider.Create();
		}

		/// <summary>
		/// VisualizationStylesRepository is a plain Value pass-through, typed by the namespace
		/// imported at the top of the file.
		/// </summary>
		public static PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository VisualizationStylesRepository { get { return s_bag.Value.VisualizationStylesRepositoryProvider.Value; } }

		/// <summary>
		/// Mirrors CreateInputAssistantImagePoolEditor but uses
		/// InputAssistantTextListEditorProvider, calling its Create on every invocation.
		/// </summary>
		public static PELTELOR.ElreVia.VisualElem.IInputAssistantTextListEditor CreateInputAssistantTextListEditor()
		{
			return s_bag.Value.InputAssistantTextListEditorProvider.Create();
		}
	}
}
