// Members of APEnvironment.cs moved here unchanged: they name the contracts of the styles (668), the visual editor (274)
// and the element repository (664), which compile in this project, and the element version updaters.
namespace PELTELOR.ElreVia.VisualElem
{
	internal static partial class APEnvironment
	{
		public static PELTELOR.ElreVia.VisualStyles.IStyleEntriesVisualElementAttributesEvaluator CreateStyleEntriesVisualElementAttributesEvaluator()
		{
			return s_bag.Value.StyleEntriesVisualElementAttributesEvaluatorProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualStyles.IStyleUtilities StyleUtilities
		{
			get { return s_bag.Value.StyleUtilitiesProvider.Value; }
		}

		public static PELTELOR.ElreVia.VisualElemRepository.IVisualElementRepository VisualElementRepository
		{
			get { return s_bag.Value.VisualElementRepositoryProvider.Value; }
		}

		public static PELTELOR.ElreVia.VisualElemRepository.IVisualizationTextsLocalization CreateActiveProfileLocalizationHelper()
		{
			return s_bag.Value.ActiveProfileLocalizationHelperProvider.Create();
		}

		public static PELTELOR.ElreVia.VisualStyles.IStyleElementImageUtilities CreateStyleElemImageUtil()
		{
			return s_bag.Value.StyleElemImageUtilProvider.Create();
		}

		public static System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.ElementVersion.IElementVersionUpdater> ElementVersionUpdaters
		{
			// Passed through unchanged from the provider's Value. The order of updaters is the one
			// the provider gives.
			get { return s_bag.Value.ElementVersionUpdatersProvider.Value; }
		}

		public static PELTELOR.ElreVia.VisualEditor.ICallbackHelper CreateCallbackHelper()
		{
			return s_bag.Value.CallbackHelperProvider.Create();
		}
	}
}
