/*
 * Keeps only the style identification passed in by the parser and discards the localization table
 * and general attributes. The shared base turns away content, comment and encoding callbacks.
 */
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualStyles
{
	internal class IdentOnlyStyleParseSink : NonContentParseSinkBase, IStyleParseSink
	{
		private IVisualizationStyleIdentification _ident;

		public IVisualizationStyleIdentification Ident
		{
			get { return _ident; }
		}

		public void SetIdentAndLocalization(IVisualizationStyleIdentification ident, LocalizationTable localization)
		{
			// A null identification is rejected before it is stored, so Ident is either unset or
			// non-null.
			if (ident == null)
				throw new System.ArgumentNullException("ident");

			_ident = ident;
		}

		public void AssignGeneralAttributes(bool partial, string baseDisplayName, System.Version optRequiredVisuVersion)
		{
		}
	}
}
