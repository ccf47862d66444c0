// Members of APEnvironment.cs moved here unchanged: they name types of parts that are not built yet
// (the visual editor, element repository, styles, paint commands, generated visualization, trend recording,
// simulation, ...) or of this assembly's files that are still out. Out for now (164's OutForNow.props).
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Simulation;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualPaintCommands;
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
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TaskConfigUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
	internal static partial class APEnvironment
	{
		/// <summary>
		/// Every member here reads s_bag.Value and goes to one provider. Properties return the
		/// provider's Value, and Create methods return the provider's Create() result on each call.
		/// Nothing is cached in these members, so whether instances are shared depends on the
		/// provider.
		/// </summary>
		public static IVisualElementRepository VisualElementRepository { get { return s_bag.Value.VisualElementRepositoryProvider.Value; } }
		/// <summary>
		/// The implementation is chosen by type guid: AnyVisualElemAdditionalCheckProvider.Create
		/// receives the guid as given, and the complex element initialization provider below works
		/// the same way.
		/// </summary>
		public static IVisualElemAdditionalCheck CreateVisualElemAdditionalCheck(Guid typeGuid) { return s_bag.Value.AnyVisualElemAdditionalCheckProvider.Create(typeGuid); }
		public static IVisualisationFactory CreateVisualisationFactory() { return s_bag.Value.VisualisationFactoryProvider.Create(); }
		public static IComplexElementInitializationProvider CreateComplexElementInitializationProvider(Guid typeGuid) { return s_bag.Value.AnyComplexElementInitializationProviderProvider.Create(typeGuid); }
		public static PELTELOR.ElreVia.LanguageModelUtilities.IParamHelper ParamHelper { get { return s_bag.Value.ParamHelperProvider.Value; } }
		public static PELTELOR.ElreVia.VisualElem.IEditorPositionCalculator EditorPositionCalculator { get { return s_bag.Value.EditorPositionCalculatorProvider.Value; } }
		public static PELTELOR.ElreVia.VisualStyles.IStyleEntriesVisualElementAttributesEvaluator CreateStyleEntriesVisualElementAttributesEvaluator() { return s_bag.Value.StyleEntriesVisualElementAttributesEvaluatorProvider.Create(); }
		/// <summary>
		/// This painter (IVisualElementPainter7) and the generated-assembly based offline painter
		/// (IVisualElementPainter3) come from separate providers, so obtaining one does not obtain
		/// the other.
		/// </summary>
		public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementPainter7 CreateVisualElementPainter() { return s_bag.Value.VisualElementPainterProvider.Create(); }
		public static PELTELOR.ElreVia.Core.Objects.IBuildProperty3 CreateBuildProperty() { return s_bag.Value.BuildPropertyProvider.Create(); }
		public static PELTELOR.ElreVia.Core.LanguageModel.ICrossReferenceService2 CrossReferenceService { get { return s_bag.Value.CrossReferenceServiceProvider.Value; } }
		public static PELTELOR.ElreVia.ImagePool.IImagePoolObjectProperty CreateImagePoolObjectProperty() { return s_bag.Value.ImagePoolObjectPropertyProvider.Create(); }
		public static PELTELOR.ElreVia.VisualStyles.IStyleUtilities3 StyleUtilities { get { return s_bag.Value.StyleUtilitiesProvider.Value; } }
		public static PELTELOR.ElreVia.Simulation.ISimulationManager SimulationMgr { get { return s_bag.Value.SimulationMgrProvider.Value; } }
		public static PELTELOR.ElreVia.ImagePool.ISVGFileInfoCache SVGFileInfoCache { get { return s_bag.Value.SVGFileInfoCacheProvider.Value; } }
		/// <summary>
		/// The checks-only and complete collectors share ITypeNodeCollector3 but come from two
		/// different providers. A caller picks the variant by which method it calls, not by an
		/// argument.
		/// </summary>
		public static ITypeNodeCollector3 CreateTypeNodeCollectorChecksOnly() { return s_bag.Value.TypeNodeCollectorChecksOnlyProvider.Create(); }
		public static ITypeNodeCollector3 CreateTypeNodeCollectorComplete() { return s_bag.Value.TypeNodeCollectorCompleteProvider.Create(); }
		public static IVisualisationFactoryCreateArgumentsBuilder2 CreateVisualisationFactoryCreateArgumentsBuilder() { return s_bag.Value.VisualisationFactoryCreateArgumentsBuilderProvider.Create(); }
		public static PELTELOR.ElreVia.VisuGenerated.IDynamicArrayProcessorDelegate CreateDynamicArrayProcessorDelegate() { return s_bag.Value.DynamicArrayProcessorDelegateProvider.Create(); }
		/// <summary>
		/// CreateOfflineVisualizationRenderer and CreateOfflineRenderer both return
		/// IVisualizationRenderer, but they read different providers and may give different
		/// implementations.
		/// </summary>
		public static PELTELOR.ElreVia.VisualEditor.IVisualizationRenderer CreateOfflineVisualizationRenderer() { return s_bag.Value.OfflineVisualizationRendererProvider.Create(); }
		/// <summary>
		/// The converters come as one enumerable from the provider's Value, not as a separate
		/// Create per converter.
		/// </summary>
		public static IEnumerable<ILanguageModelConverter> LanguageModelConverters { get { return s_bag.Value.LanguageModelConvertersProvider.Value; } }
		/// <summary>
		/// The TryCreate methods call the provider's Create exactly as the Create methods do, and
		/// pass its result to the caller unchanged.
		/// </summary>
		public static IWebVisuXmlGeneratorHelper TryCreateWebVisuXmlGeneratorHelper() { return s_bag.Value.WebVisuXmlGeneratorHelperProvider.Create(); }
		public static PELTELOR.ElreVia.VisuGenerated.ITextlistCollector CreateTextlistCollector() { return s_bag.Value.TextlistCollectorProvider.Create(); }
		public static ITrendRecordingObject2 TryCreateTrendRecordingObject() { return s_bag.Value.TrendRecordingObjectProvider.Create(); }
		public static PELTELOR.ElreVia.VisualPaintCommands.ICommandReaderUtility CommandReaderUtility { get { return s_bag.Value.CommandReaderUtilityProvider.Value; } }
		public static IRectangularShape CreateRectangularShape() { return s_bag.Value.RectangularShapeProvider.Create(); }
		public static IVisuUsageCheckerCached CreateVisuUsageCheckerCached() { return s_bag.Value.VisuUsageCheckerCachedProvider.Create(); }
		public static PELTELOR.ElreVia.Core.LanguageModel.IExpressionFinder CreateExpressionFinder() { return s_bag.Value.ExpressionFinderProvider.Create(); }
		public static PELTELOR.ElreVia.VisualStyles.IStyleElementImageUtilities CreateStyleElemImageUtil() { return s_bag.Value.StyleElemImageUtilProvider.Create(); }
		public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementPainter3 CreateGeneratedAssemblyBasedOfflinePainter() { return s_bag.Value.GeneratedAssemblyBasedOfflinePainterProvider.Create(); }
		/// <summary>
		/// Create returns a sequence here, so callers enumerate every restriction provider it
		/// yields.
		/// </summary>
		public static IEnumerable<IVisualEditorRestrictionProvider> CreateVisualEditorRestriction() { return s_bag.Value.VisualEditorRestrictionProvider.Create(); }
		public static PELTELOR.ElreVia.VisualEditor.IHierarchicalEditorColumnTitleConverter TryCreateHierarchicalEditorColumnTitleConverter() { return s_bag.Value.HierarchicalEditorColumnTitleConverterProvider.Create(); }
		public static PELTELOR.ElreVia.VisualEditor.IVisualizationRenderer CreateOfflineRenderer() { return s_bag.Value.OfflineRendererProvider.Create(); }
		public static PELTELOR.ElreVia.VisualStyles.IStyleListHelper3 StyleListHelper { get { return s_bag.Value.StyleListHelperProvider.Value; } }
		/// <summary>
		/// These HTML5 control members use block bodies but, like the one-line members, each
		/// forwards a single call to its provider.
		/// </summary>
		public static IHtml5ControlHashService CreateHtml5ControlHashService()
		{
			return s_bag.Value.Html5ControlHashServiceProvider.Create();
		}
		public static IHtml5ControlReferencesProvider CreateHtml5ControlReferencesProvider()
		{
			return s_bag.Value.Html5ControlReferencesProviderProvider.Create();
		}
	    public static IVisualElementSigning CreateVisualElementSigning()
	    {
	        return s_bag.Value.VisualElementSigningProvider.Create();
	    }
		/// <summary>
		/// These guid properties read the provider's TypeGuid without creating anything, so callers
		/// get a type guid without an instance. ImagePoolObjectPropertyProvider also serves
		/// CreateImagePoolObjectProperty.
		/// </summary>
		public static Guid UpdateFrameParametersInAllVisualizationsCommandTypeGuid { get { return s_bag.Value.UpdateFrameParametersInAllVisualizationsCommandProvider.TypeGuid; } }
		public static Guid ImagePoolObjectPropertyTypeGuid { get { return s_bag.Value.ImagePoolObjectPropertyProvider.TypeGuid; } }
	}
}
