/*
 * Gathers a style's metadata into a VisualizationStyleMetaInfo: the identification, base style
 * display name and partial flag.
 */
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualStyles
{
	internal class MetaInfoParseSink : NonContentParseSinkBase, IStyleParseSink
	{
		public void SetIdentAndLocalization(IVisualizationStyleIdentification ident, LocalizationTable localization)
		{
			if (ident == null)
				throw new System.ArgumentNullException("ident");

			// Each call replaces any earlier result. AssignGeneralAttributes writes into this
			// object, so this method must run first.
			_result = new VisualizationStyleMetaInfo(ident);
		}

		/// <summary>
		/// The required library version is ignored; only the display name and partial flag are
		/// kept.
		/// </summary>
		public void AssignGeneralAttributes(bool partial, string baseDisplayName, System.Version optRequiredVisuVersion)
		{
			_result.BaseStyleDisplayName = baseDisplayName;
			_result.IsPartialStyle = partial;
		}

		private VisualizationStyleMetaInfo _result;

		internal VisualizationStyleMetaInfo Result
		{
			get { return _result; }
		}
	}
}
