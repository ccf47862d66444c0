// Members of APEnvironment.cs moved here unchanged: they name types of parts whose projects reference this one (the styles 668,
// the visual editor 274/661, the element repository 664/665, the trend recording's runtime storage 657) or of this
// assembly's files that are still out (the element version updaters). Out for now (663's OutForNow.props).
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
