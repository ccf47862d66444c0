

namespace PELTELOR.ElreVia.VisualElem
{
	internal static partial class APEnvironment
	{

		public static PELTELOR.ElreVia.VisualObject.IVisualInterfaceService2 CreateVisualInterfaceService()
		{
			return s_bag.Value.VisualInterfaceServiceProvider.Create();
		}

		/// <summary>
		/// Named Try, but it calls a plain Create. Any handling of an absent service belongs to
		/// TargetVisuLightProvider.
		/// </summary>
		public static PELTELOR.ElreVia.VisualObject.ITargetVisuLight TryCreateTargetVisuLight()
		{
			return s_bag.Value.TargetVisuLightProvider.Create();
		}

		public static PELTELOR.ElreVia.ImagePool.IGlobalImagePoolSearcher CreateGlobalImagePoolSearcher()
		{
			return s_bag.Value.GlobalImagePoolSearcherProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.IVisuUserMgmtUtilities CreateUtilitiesVisuUserMgmt()
		{
			return s_bag.Value.UtilitiesVisuUserMgmtProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualStyles.IStyleEntriesVisualElementAttributesEvaluator CreateStyleEntriesVisualElementAttributesEvaluator()
		{
			return s_bag.Value.StyleEntriesVisualElementAttributesEvaluatorProvider.Create();
		}

		public static PELTELOR.ElreVia.ImagePool.IImagePoolSearcher2 CreateImagePoolSearcher()
		{
			return s_bag.Value.ImagePoolSearcherProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualStyles.IStyleUtilities StyleUtilities
		{
			get { return s_bag.Value.StyleUtilitiesProvider.Value; }
		}

		public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository VisualElementRepository
		{
			get { return s_bag.Value.VisualElementRepositoryProvider.Value; }
		}

		public static PELTELOR.ElreVia.VisualObject.IFlatVisualElementList CreateFlatVisualElementWrapper()
		{
			return s_bag.Value.FlatVisualElementWrapperProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualElemRepository.IVisualizationTextsLocalization CreateActiveProfileLocalizationHelper()
		{
			return s_bag.Value.ActiveProfileLocalizationHelperProvider.Create();
		}

		public static PELTELOR.ElreVia.ImagePool.IImagePoolUtilities CreateImagePoolUtilitiesExternAccess()
		{
			return s_bag.Value.ImagePoolUtilitiesExternAccessProvider.Create();
		}

		/// <summary>
		/// Same return type as CreateVisualInformationService further down, but backed by
		/// VisualizationInformationServiceProvider. Switching a caller between the two changes
		/// which provider serves it.
		/// </summary>
		public static PELTELOR.ElreVia.VisualObject.IVisualInformationService2 CreateVisualizationInformationService()
		{
			return s_bag.Value.VisualizationInformationServiceProvider.Create();
		}

		public static PELTELOR.ElreVia.VisuGenerated.IRequiredExternalMethods8 CreateRequiredExternalMethods()
		{
			return s_bag.Value.RequiredExternalMethodsProvider.Create();
		}

		public static PELTELOR.ElreVia.LanguageModelUtilities.ITokenBasedReplacer TokenBasedReplacer
		{
			get { return s_bag.Value.TokenBasedReplacerProvider.Value; }
		}

		public static PELTELOR.ElreVia.DeviceObject.IParamHelper ParamHelper
		{
			get { return s_bag.Value.ParamHelperProvider.Value; }
		}

		public static PELTELOR.ElreVia.TraceObject.ITraceConfigurationUtilities2 TraceConfigurationUtilities
		{
			get { return s_bag.Value.TraceConfigurationUtilitiesProvider.Value; }
		}

		public static PELTELOR.ElreVia.InputAssistant.IUnitConversionInputAssistantCategory CreateAvailableUnitConversionsInputAssistantCategory()
		{
			return s_bag.Value.AvailableUnitConversionsInputAssistantCategoryProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualStyles.IStyleElementImageUtilities CreateStyleElemImageUtil()
		{
			return s_bag.Value.StyleElemImageUtilProvider.Create();
		}

		/// <summary>
		/// Backed by VisualInformationServiceProvider, not the provider used by
		/// CreateVisualizationInformationService.
		/// </summary>
		public static PELTELOR.ElreVia.VisualObject.IVisualInformationService2 CreateVisualInformationService()
		{
			return s_bag.Value.VisualInformationServiceProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.ISingleFontAndRangeInfo CreateSingleFontAndRangeInfo()
		{
			return s_bag.Value.SingleFontAndRangeInfoProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualObject.IVisualManagerObject11 VisualManagerObject
		{
			get { return s_bag.Value.VisualManagerObjectProvider.Value; }
		}

		/// <summary>
		/// The three limit factories return different interfaces. A caller chooses the limit kind
		/// by which method it calls, not by a parameter.
		/// </summary>
		public static PELTELOR.ElreVia.RuntimeStorage.IFileLimit CreateNoLimit()
		{
			return s_bag.Value.NoLimitProvider.Create();
		}

		public static PELTELOR.ElreVia.RuntimeStorage.ICountRecordsLimit CreateCountRecordsLimit()
		{
			return s_bag.Value.CountRecordsLimitProvider.Create();
		}

		public static PELTELOR.ElreVia.RuntimeStorage.IStorageSizeLimit CreateStorageSizeLimit()
		{
			return s_bag.Value.StorageSizeLimitProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualEditor.ICallbackHelper CreateCallbackHelper()
		{
			return s_bag.Value.CallbackHelperProvider.Create();
		}
	}
}
