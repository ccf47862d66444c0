/*
 * Stores two user-level view switches, for whitespace and indentation guides, under a fixed subkey
 * of the user option root. A value that is missing or not a bool reads as false.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.TextEditorBase
{
	static class OptionsHelper
	{
		public static bool ViewWhitespace
		{
			get { return OptionKey.HasValue(VIEW_WHITESPACE, typeof(bool)) && (bool)OptionKey[VIEW_WHITESPACE]; }
			set { OptionKey[VIEW_WHITESPACE] = value; }
		}

		public static bool ViewIndentationGuides
		{
			get { return OptionKey.HasValue(VIEW_INDENTATION_GUIDES, typeof(bool)) && (bool)OptionKey[VIEW_INDENTATION_GUIDES]; }
			set { OptionKey[VIEW_INDENTATION_GUIDES] = value; }
		}

		private static IOptionKey OptionKey
		{
			// CreateSubKey runs on every access, so each read or write gets the key fresh instead
			// of caching it.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); }
		}
		
		private static readonly string VIEW_WHITESPACE = "ViewWhitespace";
		private static readonly string VIEW_INDENTATION_GUIDES = "ViewIndentationGuides";

		private static readonly string SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";
	}
}
