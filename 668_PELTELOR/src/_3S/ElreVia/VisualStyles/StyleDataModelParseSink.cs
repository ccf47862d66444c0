/*
 * Builds an editable StyleDataModel and asks the parser for everything: style content, comments,
 * encoding, and integral values as strings. Encoding may arrive before or after the
 * identification. It is remembered and applied when the model is created, or at once if the model
 * already exists. Comment text builds up across SetComment calls and is attached to the next
 * entry, then cleared.
 */
using PELTELOR.ElreVia.VisualStyles.Editor;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.VisualStyles
{
	internal class StyleDataModelParseSink : IStyleParseSink
	{
		private string _stCurrentComment;
		private StyleDataModel _result;
		private Encoding _encoding;

		public StyleDataModel Result
		{
			get { return _result; }
		}

		public bool IncludeStyleContent
		{
			get { return true; }
		}

		public bool IncludeComments
		{
			get { return true; }
		}

		public bool IntegralValuesAsStrings
		{
			get { return true; }
		}

		public bool IncludeEncoding
		{
			get { return true; }
		}


		public void SetIdentAndLocalization(IVisualizationStyleIdentification ident, LocalizationTable localization)
		{
			if (ident == null)
				throw new System.ArgumentNullException("ident");
			if (localization == null)
				throw new System.ArgumentNullException("localization");

			// Creates a new model on each call. An encoding that arrived earlier is applied here
			// so it is not lost.
			_result = new StyleDataModel(ident.Name, ident.Company, ident.Version, localization);
			if (_encoding != null)
				_result.SetEncoding(_encoding);
		}

		/// <summary>
		/// Needs the model from SetIdentAndLocalization; the required version is not stored.
		/// </summary>
		public void AssignGeneralAttributes(bool partial, string baseDisplayName, System.Version optRequiredVisuVersion)
		{
			_result.BaseDisplayName = baseDisplayName;
			_result.Partial = partial;
		}

		public void SetEncoding(System.Text.Encoding encoding)
		{
			_encoding = encoding;
			if (_result != null)
				_result.SetEncoding(encoding);
		}

		public void AddEntry(string stName, VisualizationStyleEntryType type, object value, IEnumerable<string> attributes)
		{
			// The pending comment belongs to this entry only and is reset so it cannot carry over
			// to the next one.
			_result.AddEntry(stName, type, value, NormalizeLineFeeds(_stCurrentComment), attributes);
			_stCurrentComment = null;
		}

		public void SetComment(string stComment)
		{
			// Consecutive comment fragments are joined. A null fragment discards whatever is
			// pending.
			if (_stCurrentComment != null && stComment != null)
			{
				_stCurrentComment += stComment;
			}
			else
			{
				_stCurrentComment = stComment;
			}
		}

		/// <summary>
		/// Order matters: the pairs "\r\n" are collapsed before lone "\r" is handled, so a pair
		/// never turns into two line breaks. For example "a\r\nb\rc" becomes "a\nb\nc" and then
		/// uses Environment.NewLine between a, b and c.
		/// </summary>
		private static string NormalizeLineFeeds(string st)
		{
			if (st == null)
				return null;

			return st.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", Environment.NewLine);
		}
	}
}
