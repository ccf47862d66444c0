/*
 * Holds many service providers in one object. Each public property carries an injection attribute
 * and is left for the component model to fill when the constructor hands the instance and its
 * runtime type to InjectDependencies. Most properties hold provider interfaces rather than the
 * services themselves. The one exception is FrameFormProxy, which holds the proxy directly. No
 * code in the class assigns any property, so a provider read before construction has finished has
 * not been set.
 */
namespace PELTELOR.ElreVia.VisuGenerated
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.ComponentModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualObject;

	/// <summary>
	/// Implements IDependencyInjectable. Its content is the attributed properties below, plus an
	/// InjectionComplete that does nothing.
	/// </summary>
	internal class DependencyBag : IDependencyInjectable
	{
		/// <summary>
		/// Injection happens inside the constructor, so a new bag has whatever the component model
		/// supplied as soon as construction returns. An exception thrown by the injection call
		/// propagates out of the constructor.
		/// </summary>
		public DependencyBag()
		{
			// GetType() yields the runtime type of this instance, not the static type
			// DependencyBag, and that is the type passed alongside the instance.
			ComponentModel.Singleton.InjectDependencies(this, GetType());
		}

		/// <summary>
		/// Left empty; the bag does no follow-up work of its own once its properties are set.
		/// </summary>
		public void InjectionComplete()
		{
		}

		/// <summary>
		/// Every single-instance property with Shared = true is typed
		/// ISharedSingleInstanceProvider, and every one without it is typed
		/// ISingleInstanceProvider. A new property should keep the same pairing.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.Messages.IMessageCategory> VisualMessageCategoryProvider { get; private set; }
		
		/// <summary>
		/// Injector <see cref="OnlineManager.OnlineManager"/>.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IOnlineManager> OnlineMgrProvider { get; private set; }

		/// <summary>
		/// Injector fuer ImagePool Suche.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<global::PELTELOR.ElreVia.ImagePool.IImagePoolSearcher> ImagePoolSearcherProvider { get; private set; }

		/// <summary>
		/// Injector OnlineExpressionInterpreter.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<OnlineExpressionInterpreter.IOnlineExpressionInterpreter2> OnlineExpressionInterpreterProvider { get; private set; }

		/// <summary>
		/// Injector IVisualisationParameters.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualisationParameters3> VisualisationParametersProvider { get; private set; }

		/// <summary>
		/// Injector factory for IOnlineVarRefCreateArguments.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<OnlineExpressionInterpreter.IOnlineVarRefCreateArgumentsFactory> OnlineVarRefCreateArgumentsFactoryProvider { get; private set; }

		/// <summary>
		/// Injector VisualObjectWrapper.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualObjectWrapper> VisualObjectWrapperProvider { get; private set; }
		
		/// <summary>
		/// Injector <see cref="TypeNodeCollector"/>.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITypeNodeCollector5> TypeNodeCollectorCompleteProvider { get; private set; }
		/// <summary>
		/// Shared provider of IObjectManager8, paired with a shared attribute like the properties
		/// above.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IObjectManager8> ObjectMgrProvider { get; private set; }
        /// <summary>
        /// Shared provider of IMessageStorage, declared with the same shared pairing.
        /// </summary>
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IMessageStorage> MessageStorageProvider { get; private set; }
		
		/// <summary>
		/// Injector für die <see cref="ILanguageModelUtilities"/>.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.LanguageModelUtilities.ILanguageModelUtilities> LanguageModelUtilitiesProvider { get; private set; }

		/// <summary>
		/// Injector IVisualSourcePosition.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualSourcePosition2> VisualSourcePositionProvider { get; private set; }

		/// <summary>
		/// Komplett cachender Standardalgorithmus Suche.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms3> CachingVisualizationAlgorithmHelperProvider { get; private set; }

		/// <summary>
		/// Injector für IValidFlagHelper.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IValidFlagHelper2> ValidFlagHelperProvider { get; private set; }
		
		/// <summary>
		/// Injector VisualProfileManager.
		/// </summary>
		[InjectSingleInstance(Shared=true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager5> VisualProfileMgrProvider { get; private set; }
		
		/// <summary>
        /// Injector for <see cref="VisualizationTextsLocalization"/> of the active profile.
		/// </summary>
		[InjectSingleInstance]
        public ISingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.IVisualizationTextsLocalization> ActiveProfileLocalizationHelperProvider { get; private set; }
		
		/// <summary>
		/// Injector <see cref="PELTELOR.ElreVia.VisualElemRepository.VisualElementRepository"/>.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }

		/// <summary>
		/// Injector für <see cref="IEngine"/>.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IEngine> EngineProvider { get; private set; }

		/// <summary>
		/// Injector <see cref="PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager"/>.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager22> LanguageModelMgrProvider { get; private set; }
		
		/// <summary>
		/// Unlike the other properties, this one holds the frame form wrapper proxy itself through
		/// InjectFrameForm, not a provider for it.
		/// </summary>
		[InjectFrameForm]
		public IWinFormWrapperProxy FrameFormProxy { get; private set; }
		
		/// <summary>
		/// Injector MessageService.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.IMessageServiceWithKeys> MessageServiceProvider { get; private set; }

		/// <summary>
		/// An any-instance provider over object, so it is not narrowed to one interface.
		/// AnyVisualElemAdditionalCheckProvider below is the typed counterpart.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<object> AnyProvider { get; private set; }

		/// <summary>
		/// Injector for IVisualElemAdditionalCheck.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IVisualElemAdditionalCheck> AnyVisualElemAdditionalCheckProvider { get; private set; }
		/// <summary>
		/// Non-shared provider for IVisualInterfaceService3; its attribute carries no Shared flag.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualInterfaceService3> VisualInterfaceServiceProvider { get; private set; }

		/// <summary>
		/// Injector ILinebreakProcessor.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualPaintCommands.ILinebreakProcessor> LinebreakProcessorProvider { get; private set; }
		
		/// <summary>
		/// Injektor für IComplexInputsVariableSearcher.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IComplexInputsVariableSearcher> ComplexInputsVariableSearcherProvider { get; private set; }

		/// <summary>
		/// Injector ICompilerVersionManager.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager6> CompilerVersionMgrProvider { get; private set; }

		/// <summary>
		/// Injector for IObjectManagerUtilities.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.ObjectManagerUtilities.IObjectManagerUtilities3> ObjectManagerUtilitiesProvider { get; private set; }



		/// <summary>
		/// Injector ITextListObject.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.TextList.ITextListObject2> TextListObjectProvider{ get; private set; }

		/// <summary>
		/// Injector ITextListRow.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.TextList.ITextListRow> TextListRowProvider{ get; private set; }

		/// <summary>
		/// Injector IHierarchicalPropertiesConfigurationChecker.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<PELTELOR.ElreVia.VisualObject.IHierarchicalPropertiesConfigurationChecker> HierarchicalPropertiesConfigurationCheckerProvider{ get; private set; }

		/// <summary>
		/// Non-shared provider for IFontDescription2, following the same non-shared pairing as the
		/// other plain single-instance entries.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IFontDescription2> FontDescriptionProvider { get; private set; }
	}
}
