/*
 * Builds a complete VisualizationStyle with its entries while a style file is parsed.
 * SetIdentAndLocalization must come first, because it creates the style that
 * AssignGeneralAttributes and AddEntry write into. Before that, both of those methods throw
 * InvalidOperationException. Each entry is stored with its raw name and with display text looked
 * up in the localization table for the current culture. Comments and encoding are not requested,
 * and delivering them throws.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualStyles
{
	internal class RepositoryStyleParseSink : IStyleParseSink
	{
		private VisualizationStyle _style;
		/// <summary>
		/// Kept after setup so that AddEntry can localize each entry name.
		/// </summary>
		private LocalizationTable _localization;

		public VisualizationStyle StyleResult
		{ 
			get { return _style; } 
		}

		public bool IncludeComments
		{
			get { return false; }
		}

		public bool IncludeStyleContent
		{
			get { return true; }
		}

		public bool IntegralValuesAsStrings
		{
			get { return false; }
		}

		public bool IncludeEncoding
		{
			get { return false; }
		}

		public void SetIdentAndLocalization(IVisualizationStyleIdentification ident, LocalizationTable localization)
		{
			if (ident == null)
				throw new System.ArgumentNullException("ident");
			if (localization == null)
				throw new System.ArgumentNullException("localization");

			_localization = localization;
			// The style receives only the current culture's slice of the table, while the full
			// table stays here for entry lookups.
			_style = new VisualizationStyle(ident, localization.GetLocalizationTableForCurrentCulture());
		}

		public void AssignGeneralAttributes(bool partial, string baseDisplayName, System.Version optRequiredVisuVersion)
		{
			// Guards the required call order: an identification must have been set first.
			if (_style == null)
				throw new System.InvalidOperationException("Style not yet available");

			_style.IsPartialStyle = partial;
			_style.BaseStyleDisplayName = baseDisplayName;
			_style.OptionalRequiredVisuLibraryVersion = optRequiredVisuVersion;
		}

		public void AddEntry(string stName, VisualizationStyleEntryType type, object value, IEnumerable<string> attributes)
		{
			if (_style == null)
				throw new System.InvalidOperationException("Style not yet available");

			// Each entry pairs the stored name with its localized display text for the current
			// culture.
			_style.AddEntry(new VisualizationStyleEntry(
				stName,
				_localization.GetLocalizedTextForCurrentCulture(stName),
				type,
				value,
				attributes
				));
		}

		public void SetComment(string stComment)
		{
			throw new System.InvalidOperationException("Unexpected call to RepositoryStyleParseSink.SetComment");
		}

		public void SetEncoding(System.Text.Encoding encoding)
		{
			throw new System.InvalidOperationException("Unexpected call to RepositoryStyleParseSink.SetEncoding");
		}
	}
}
