/*
 * Collects the ladder editor's service dependencies in one object that fills itself when
 * constructed. The constructor hands the instance and its runtime type to the component model
 * singleton, which sets the attribute-marked properties. Most properties hold provider wrappers
 * rather than the services themselves. Properties marked Shared = true are typed as
 * ISharedSingleInstanceProvider and the rest as ISingleInstanceProvider. The frame form is the one
 * exception: it is injected as a proxy. The class keeps no other state, and none of its own code
 * assigns the properties.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.TransitionEditor;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ELREVIA.LadderObject.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ELREVIA.LadderObject.Modification;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ELREVIA.LadderObject.Layout;
using PELTELOR.ELREVIA.LadderObject.LegacyConversion;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ELREVIA.LadderEditor.Compare;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ELREVIA.LadderObject.Analysis;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ELREVIA.LadderObjectAP.Compare;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Bookmarks;


namespace PELTELOR.ELREVIA.LadderEditor {
	/// <summary>
	/// The only members are injected auto-properties with private setters. The class never writes
	/// these setters itself, so each value is whatever the injection call in the constructor leaves
	/// there.
	/// </summary>
	class DependencyBag : IDependencyInjectable {

		/// <summary>
		/// Injection runs inside the constructor, so the properties can be read as soon as new
		/// DependencyBag() returns; this class has no separate initialization call to make first.
		/// </summary>
		public DependencyBag() {

			// this.GetType() passes the runtime type rather than typeof(DependencyBag), so if the
			// class is ever derived from, the derived type is what the component model receives.
			PELTELOR.ElreVia.Core.ComponentModel.ComponentModel.Singleton.InjectDependencies( this, this.GetType() );
		}

		/// <summary>
		/// The IDependencyInjectable completion hook is empty, so no setup or validation of the
		/// injected providers happens here after injection.
		/// </summary>
		public void InjectionComplete() {
		}

		/// <summary>
		/// Every property whose attribute sets Shared = true is typed
		/// ISharedSingleInstanceProvider, and every property without it is typed
		/// ISingleInstanceProvider; a new property should keep the same pairing of attribute flag
		/// and provider type.
		/// </summary>
		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine3> EngineProvider { get; private set; }

		/// <summary>
		/// This is the first non-shared provider. The editor-specific providers that follow, for
		/// POU, property accessor, method, transition and action, all use the plain
		/// ISingleInstanceProvider.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IPOUEditor> POUEditorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IPropertyAccessorEditor> PropertyAccessorEditorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IMethodEditor> MethodEditorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITransitionEditor> TransitionEditorProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IActionEditor> ActionEditorProvider { get; private set; }


		[InjectSingleInstance]
		public ISingleInstanceProvider<ISerializationService> JsonSerializationServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILayoutService> LayoutServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IIdentificationService> IdentificationServiceProvider { get; private set; }

		/// <summary>
		/// This is the only property marked InjectFrameForm instead of InjectSingleInstance. It
		/// receives an IWinFormWrapperProxy directly rather than a provider wrapper.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IThemeService> ThemeServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ISingleLineIECTextEditor12> SingleLineIECTextEditorProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IModificationService3> ModificationProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ICompoundSelectionDataService> CompoundSelectionDataProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IUndoManager> UndoMgrProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInputAssistantService> InputAssistantServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IIntelliSenseBuilder> IntelliSenseBuilderProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILanguageModelManager27> LanguageModelMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOptionStorage> OptionStorageProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ILMServiceProvider> LMServiceProviderProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IIntellisenseScopeInfoProvider> ScopeInfoProviderProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IMonitoringExpressionService> MonitoringExpressionServiceProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IBPManager7> BPMgrProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<ILegacyConversionService> LegacyConversionServiceProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<INormalizationService> NormalizationServiceProvider { get; private set; }

		[InjectSingleInstance( Shared = true )]
		public ISharedSingleInstanceProvider<IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IIECTextEditor7> IECTextEditorProvider { get; private set; }

		/// <summary>
		/// This and the next property provide object instances (an action object and an ST
		/// implementation object) rather than services or editors.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IActionObject2> ActionObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ISTImplementationObject> STImplementationObjectProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IChangeForceValueService> ChangeForceValueServiceProvider { get; private set; }

		/// <summary>
		/// The seven consecutive non-shared providers starting here each cover one input assistant
		/// category, from structured types through labels.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IStructuredTypesInputAssistantCategory> StructuredTypesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IPOUsInputAssistantCategory> POUsInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IVariablesInputAssistantCategory> VariablesInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IInstanceCallsInputAssistantCategory> InstanceCallsInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IFBDImplementationKeywordsInputAssistantCategory> FBDImplementationKeywordsInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IConversionOperatorsInputAssistantCategory> ConversionOperatorsInputAssistantCategoryProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ILabelsInputAssistantCategory> LabelsInputAssistantCategoryProvider { get; private set; }

		/// <summary>
		/// The six embedded diff viewer providers starting here cover POU, action, method, property
		/// accessor and transition, the same five object kinds the ladder editor factories accept,
		/// plus a ladder-specific viewer.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IPOUEmbeddedDiffViewer> POUEmbeddedDiffViewerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IActionEmbeddedDiffViewer> ActionEmbeddedDiffViewerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IMethodEmbeddedDiffViewer> MethodEmbeddedDiffViewerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IPropertyAccessorEmbeddedDiffViewer> PropertyAccessorEmbeddedDiffViewerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ITransitionEmbeddedDiffViewer> TransitionEmbeddedDiffViewerProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<ILadderEmbeddedDiffViewer> LadderEmbeddedDiffViewerProvider { get; private set; }

		/// <summary>
		/// This provider supplies a ladder implementation object diff rather than a viewer, so it
		/// stands apart from the viewer providers above it.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ILadderImplementationObjectDiff> LadderDiffProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ISymbolInformationService4> SymbolInformationServiceProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<IAutoDeclareService4> AutoDeclareServiceProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IBookmarkManager3> BookmarkMgrProvider { get; private set; }

		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IMessageStorage2> MessageStorageProvider { get; private set; }

		[InjectSingleInstance]
		public ISingleInstanceProvider<INormalizationDetectionService> NormalizationDetectionServiceProvider { get; private set; }

		/// <summary>
		/// This is the last injected property. A new dependency needs an inject attribute and a
		/// private setter like the others, or the component model has nothing marked to fill.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IToolTipService> ToolTipServiceProvider { get; private set; }

	}
}
