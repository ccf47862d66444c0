/*
 * Gives the ladder editor one static access point to the services and editor components it uses,
 * all reached through a single lazily built DependencyBag. Property getters return a provider's
 * Value, while the Create methods, and NormalizationDetectionService, call a provider's Create
 * instead. Callers should not assume that two Create calls hand back the same object. FrameForm is
 * the one member that reads through a proxy rather than a provider. No member takes arguments or
 * keeps state of its own, so calls need no particular order; the first call to any member triggers
 * construction of the shared bag.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Analysis;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.LegacyConversion;
using PELTELOR.ELREVIA.LadderObject.Modification;
using PELTELOR.ELREVIA.LadderObject.Serialization;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ELREVIA.LadderObjectAP.Compare;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TransitionEditor;
using PELTELOR.ELREVIA.LadderEditor;
using PELTELOR.ELREVIA.LadderEditor.Compare;

namespace PELTELOR.ELREVIA.LadderEditor {
	/// <summary>
	/// Being static, this class gives every caller in the assembly the same bag. Being internal,
	/// its accessors are reachable only from within this assembly.
	/// </summary>
	internal static class APEnvironment {
		
		/// <summary>
		/// Each property re-reads s_bag.Value on every access instead of caching the service in a
		/// field of its own, so the caller gets whatever the provider's Value returns at that
		/// moment.
		/// </summary>
		public static IObjectManager8 ObjectMgr {
			get {
				// Example: the first ObjectMgr read builds the bag and then asks its
				// ObjectMgrProvider for Value; a later Engine read reuses that same bag and asks
				// EngineProvider.
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		}
		
		public static IEngine3 Engine {
			get {
				return s_bag.Value.EngineProvider.Value;
			}
		}
		
		public static ILayoutService LayoutService {
			get {
				return s_bag.Value.LayoutServiceProvider.Value;
			}
		}
		
		public static IIdentificationService IdentificationService {
			get {
				return s_bag.Value.IdentificationServiceProvider.Value;
			}
		}
		
		/// <summary>
		/// Unlike the neighbouring properties, this goes through the bag's FrameFormProxy and reads
		/// its FrameForm, not a provider's Value.
		/// </summary>
		public static IWinFormWrapper FrameForm {
			get {
				return s_bag.Value.FrameFormProxy.FrameForm;
			}
		}
		
		public static IThemeService ThemeService {
			get {
				return s_bag.Value.ThemeServiceProvider.Value;
			}
		}
		
		public static IModificationService3 Modification {
			get {
				return s_bag.Value.ModificationProvider.Value;
			}
		}
		
		public static ILanguageModelManager27 LanguageModelMgr {
			get {
				return s_bag.Value.LanguageModelMgrProvider.Value;
			}
		}
		
		public static IOptionStorage OptionStorage {
			get {
				return s_bag.Value.OptionStorageProvider.Value;
			}
		}
		
		public static ILMServiceProvider LMServiceProvider {
			get {
				return s_bag.Value.LMServiceProviderProvider.Value;
			}
		}
		
		public static IIntellisenseScopeInfoProvider ScopeInfoProvider {
			get {
				return s_bag.Value.ScopeInfoProviderProvider.Value;
			}
		}
		
		public static IOnlineManager OnlineMgr {
			get {
				return s_bag.Value.OnlineMgrProvider.Value;
			}
		}
		
		public static IMonitoringExpressionService MonitoringExpressionService {
			get {
				return s_bag.Value.MonitoringExpressionServiceProvider.Value;
			}
		}
		
		public static IBPManager7 BPMgr {
			get {
				return s_bag.Value.BPMgrProvider.Value;
			}
		}
		
		public static ILegacyConversionService LegacyConversionService {
			get {
				return s_bag.Value.LegacyConversionServiceProvider.Value;
			}
		}
		
		public static INormalizationService NormalizationService {
			get {
				return s_bag.Value.NormalizationServiceProvider.Value;
			}
		}
		
		public static IMessageServiceWithKeys MessageService {
			get {
				return s_bag.Value.MessageServiceProvider.Value;
			}
		}
		
		public static ICompoundSelectionDataService CompoundSelectionData {
			get {
				return s_bag.Value.CompoundSelectionDataProvider.Value;
			}
		}
		
		public static ISymbolInformationService4 SymbolInformationService {
			get {
				return s_bag.Value.SymbolInformationServiceProvider.Value;
			}
		}
		
		/// <summary>
		/// From here the factory methods delegate to the provider's Create on every call, and this
		/// class caches none of the results, so a caller that needs the same instance again must
		/// keep the reference itself.
		/// </summary>
		public static IUndoManager CreateUndoMgr() {
			return s_bag.Value.UndoMgrProvider.Create();
		}
		
		public static IPOUEditor CreatePOUEditor() {
			return s_bag.Value.POUEditorProvider.Create();
		}
		
		public static IPropertyAccessorEditor CreatePropertyAccessorEditor() {
			return s_bag.Value.PropertyAccessorEditorProvider.Create();
		}
		
		public static IMethodEditor CreateMethodEditor() {
			return s_bag.Value.MethodEditorProvider.Create();
		}
		
		public static ITransitionEditor CreateTransitionEditor() {
			return s_bag.Value.TransitionEditorProvider.Create();
		}
		
		public static IActionEditor CreateActionEditor() {
			return s_bag.Value.ActionEditorProvider.Create();
		}
		
		public static ISerializationService CreateJsonSerializationService() {
			return s_bag.Value.JsonSerializationServiceProvider.Create();
		}
		
		public static ISingleLineIECTextEditor12 CreateSingleLineIECTextEditor() {
			return s_bag.Value.SingleLineIECTextEditorProvider.Create();
		}
		
		public static IInputAssistantService CreateInputAssistantService() {
			return s_bag.Value.InputAssistantServiceProvider.Create();
		}
		
		public static IIntelliSenseBuilder CreateIntelliSenseBuilder() {
			return s_bag.Value.IntelliSenseBuilderProvider.Create();
		}
		
		public static IIECTextEditor7 CreateIECTextEditor() {
			return s_bag.Value.IECTextEditorProvider.Create();
		}
		
		public static IActionObject2 CreateActionObject() {
			return s_bag.Value.ActionObjectProvider.Create();
		}
		
		public static ISTImplementationObject CreateSTImplementationObject() {
			return s_bag.Value.STImplementationObjectProvider.Create();
		}
		
		public static IChangeForceValueService CreateChangeForceValueService() {
			return s_bag.Value.ChangeForceValueServiceProvider.Create();
		}
		
		public static IStructuredTypesInputAssistantCategory CreateStructuredTypesInputAssistantCategory() {
			return s_bag.Value.StructuredTypesInputAssistantCategoryProvider.Create();
		}
		
		public static IPOUsInputAssistantCategory CreatePOUsInputAssistantCategory() {
			return s_bag.Value.POUsInputAssistantCategoryProvider.Create();
		}
		
		public static IVariablesInputAssistantCategory CreateVariablesInputAssistantCategory() {
			return s_bag.Value.VariablesInputAssistantCategoryProvider.Create();
		}
		
		public static IInstanceCallsInputAssistantCategory CreateInstanceCallsInputAssistantCategory() {
			return s_bag.Value.InstanceCallsInputAssistantCategoryProvider.Create();
		}
		
		public static IFBDImplementationKeywordsInputAssistantCategory CreateFBDImplementationKeywordsInputAssistantCategory() {
			return s_bag.Value.FBDImplementationKeywordsInputAssistantCategoryProvider.Create();
		}
		
		public static IConversionOperatorsInputAssistantCategory CreateConversionOperatorsInputAssistantCategory() {
			return s_bag.Value.ConversionOperatorsInputAssistantCategoryProvider.Create();
		}
		
		public static ILabelsInputAssistantCategory CreateLabelsInputAssistantCategory() {
			return s_bag.Value.LabelsInputAssistantCategoryProvider.Create();
		}
		
		public static IPOUEmbeddedDiffViewer CreatePOUEmbeddedDiffViewer() {
			return s_bag.Value.POUEmbeddedDiffViewerProvider.Create();
		}
		
		public static IActionEmbeddedDiffViewer CreateActionEmbeddedDiffViewer() {
			return s_bag.Value.ActionEmbeddedDiffViewerProvider.Create();
		}
		
		public static IMethodEmbeddedDiffViewer CreateMethodEmbeddedDiffViewer() {
			return s_bag.Value.MethodEmbeddedDiffViewerProvider.Create();
		}
		
		public static IPropertyAccessorEmbeddedDiffViewer CreatePropertyAccessorEmbeddedDiffViewer() {
			return s_bag.Value.PropertyAccessorEmbeddedDiffViewerProvider.Create();
		}
		
		public static ITransitionEmbeddedDiffViewer CreateTransitionEmbeddedDiffViewer() {
			return s_bag.Value.TransitionEmbeddedDiffViewerProvider.Create();
		}
		
		public static ILadderEmbeddedDiffViewer CreateLadderEmbeddedDiffViewer() {
			return s_bag.Value.LadderEmbeddedDiffViewerProvider.Create();
		}
		
		public static ILadderImplementationObjectDiff CreateLadderDiff() {
			return s_bag.Value.LadderDiffProvider.Create();
		}
		
		/// <summary>
		/// This is named like a property but is a method that calls Create, so it behaves like the
		/// factory methods around it rather than like the shared-Value properties.
		/// </summary>
		public static INormalizationDetectionService NormalizationDetectionService() {
			return s_bag.Value.NormalizationDetectionServiceProvider.Create();
		}
		
		public static IAutoDeclareService4 CreateAutoDeclareService() {
			return s_bag.Value.AutoDeclareServiceProvider.Create();
		}
		
		/// <summary>
		/// BookmarkMgr and MessageStorage are Value properties even though they sit among the
		/// factory methods; their position in the class does not change how they resolve.
		/// </summary>
		public static IBookmarkManager3 BookmarkMgr {
			get {
				return s_bag.Value.BookmarkMgrProvider.Value;
			}
		}
		
		public static IMessageStorage2 MessageStorage {
			get {
				return s_bag.Value.MessageStorageProvider.Value;
			}
		}
		
		/// <summary>
		/// This is the last factory method and follows the same Create pattern as the ones above.
		/// </summary>
		public static IToolTipService CreateToolTipService() {
			return s_bag.Value.ToolTipServiceProvider.Create();
		}
		
		/// <summary>
		/// A Lazy&lt;T&gt; built from a factory with no mode argument uses ExecutionAndPublication
		/// thread safety, so the bag is constructed once even if several threads reach a member
		/// first at the same time. If the DependencyBag constructor throws, Lazy caches that
		/// exception and rethrows it on every later access, so every member of this class then
		/// fails the same way.
		/// </summary>
		private static readonly Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());
	}
}
