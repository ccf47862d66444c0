// Members of DependencyBag.cs moved here unchanged: they name types of parts that are not built yet
// (the visual editor, element repository, styles, paint commands, generated visualization, trend recording,
// simulation, ...) or of this assembly's files that are still out. Out for now (164's OutForNow.props).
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
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.Simulation;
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
	partial class DependencyBag
	{
		/// <summary>
		/// The getter is public but the setter private, so code outside this class cannot assign
		/// any of these providers. OfflineRendererProvider further down has this same interface
		/// type; the two are told apart only by their property names.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualizationRenderer> OfflineVisualizationRendererProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IVisualElementRepository> VisualElementRepositoryProvider { get; private set; }
		/// <summary>
		/// Each check found here is initialized with the check text, the element and the visual
		/// object, then its Check returns a message to report or null when the element's
		/// configuration passes.
		/// </summary>
		[InjectAnyInstance]
		public IAnyInstanceProvider<IVisualElemAdditionalCheck> AnyVisualElemAdditionalCheckProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualisationFactory> VisualisationFactoryProvider { get; private set; }
		[InjectAnyInstance]
		public IAnyInstanceProvider<IComplexElementInitializationProvider> AnyComplexElementInitializationProviderProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<PELTELOR.ElreVia.VisualElem.IEditorPositionCalculator> EditorPositionCalculatorProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IStyleEntriesVisualElementAttributesEvaluator> StyleEntriesVisualElementAttributesEvaluatorProvider { get; private set; }
		/// <summary>
		/// GeneratedAssemblyBasedOfflinePainterProvider further down is typed to the painter's
		/// third interface, while this one is typed to its seventh.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualElementPainter7> VisualElementPainterProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IImagePoolObjectProperty> ImagePoolObjectPropertyProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IStyleUtilities3> StyleUtilitiesProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ISimulationManager> SimulationMgrProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ISVGFileInfoCache> SVGFileInfoCacheProvider { get; private set; }
		/// <summary>
		/// This provider and TypeNodeCollectorCompleteProvider below share the interface type
		/// ITypeNodeCollector3; only their property names separate the checks-only collector from
		/// the complete one.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITypeNodeCollector3> TypeNodeCollectorChecksOnlyProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITypeNodeCollector3> TypeNodeCollectorCompleteProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualisationFactoryCreateArgumentsBuilder2> VisualisationFactoryCreateArgumentsBuilderProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IDynamicArrayProcessorDelegate> DynamicArrayProcessorDelegateProvider { get; private set; }
		/// <summary>
		/// This one is marked Optional, so a caller must allow for no converter being present.
		/// </summary>
		[InjectMultipleInstances(Shared = true, Optional = true)]
		public ISharedMultipleInstancesProvider<ILanguageModelConverter> LanguageModelConvertersProvider { get; private set; }
		/// <summary>
		/// Optional as well. An implementer returns the extra variables and expressions an element
		/// needs and adds its errors to the list the caller passes in.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IWebVisuXmlGeneratorHelper> WebVisuXmlGeneratorHelperProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<ITextlistCollector> TextlistCollectorProvider { get; private set; }
		/// <summary>
		/// Optional, so trend recording may be absent.
		/// </summary>
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<ITrendRecordingObject2> TrendRecordingObjectProvider { get; private set; }
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<ICommandReaderUtility> CommandReaderUtilityProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IRectangularShape> RectangularShapeProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IExpressionFinder> ExpressionFinderProvider { get; private set; }
		/// <summary>
		/// The answers are cached inside the instance, so an instance kept past one check run would
		/// answer from what it found earlier.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisuUsageCheckerCached> VisuUsageCheckerCachedProvider { get; private set; }
		[InjectSingleInstance]
		public ISingleInstanceProvider<IStyleElementImageUtilities> StyleElemImageUtilProvider { get; private set; }
		/// <summary>
		/// Typed to the third painter interface, while VisualElementPainterProvider above is typed
		/// to the seventh.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualElementPainter3> GeneratedAssemblyBasedOfflinePainterProvider { get; private set; }
		/// <summary>
		/// Optional, so the set of providers may be empty. Each provider's Active and its other
		/// answers refer to the project and object it was given in Initialize, so Initialize has to
		/// come first.
		/// </summary>
		[InjectMultipleInstances(Optional=true)]
		public IMultipleInstancesProvider<IVisualEditorRestrictionProvider> VisualEditorRestrictionProvider { get; private set; }
		[InjectSingleInstance(Optional = true)]
		public ISingleInstanceProvider<IHierarchicalEditorColumnTitleConverter> HierarchicalEditorColumnTitleConverterProvider { get; private set; }
		/// <summary>
		/// Shares the interface type of OfflineVisualizationRendererProvider at the top.
		/// </summary>
		[InjectSingleInstance]
		public ISingleInstanceProvider<IVisualizationRenderer> OfflineRendererProvider { get; private set; }
	    /// <summary>
	    /// The hash service computes a hash from a control's identification. Its
	    /// StringRepresentation is the value compared with the accepted hash stored in the
	    /// project's control references.
	    /// </summary>
	    [InjectSingleInstance]
	    public ISingleInstanceProvider<IHtml5ControlHashService> Html5ControlHashServiceProvider { get; private set; }
	    /// <summary>
	    /// This provider loads a project's HTML5 control references by project handle and saves
	    /// them back to the same handle.
	    /// </summary>
	    [InjectSingleInstance]
	    public ISingleInstanceProvider<IHtml5ControlReferencesProvider> Html5ControlReferencesProviderProvider { get; private set; }
        /// <summary>
        /// Verifying an HTML5 control yields a VerificationResult and signature info. An Unsigned
        /// result leaves the decision to the content hash instead of the signature hash.
        /// </summary>
        [InjectSingleInstance]
		public ISingleInstanceProvider<IVisualElementSigning> VisualElementSigningProvider { get; private set; }
		/// <summary>
		/// Shared, as are the other style, simulation and cache providers marked this way.
		/// </summary>
		[InjectSingleInstance(Shared = true)]
		public ISharedSingleInstanceProvider<IStyleListHelper3> StyleListHelperProvider { get; private set; }
	}
}
