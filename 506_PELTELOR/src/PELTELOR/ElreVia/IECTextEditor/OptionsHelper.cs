/*
 * Exposes the text editor settings as static properties that read and write named values under one
 * sub key of the COMMON option root. Each getter checks HasValue with the expected type and
 * returns a built-in default when the value is missing or stored as another type, so no value has
 * to be written before the first read. Enum-like settings are kept as invariant strings through
 * shared type converters, and the same sub key is the export path used by
 * SyntaxHighlightingAndTextEditorExportableOption.
 */
using System.ComponentModel;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.IECTextEditor
{
	abstract class OptionsHelper
	{

		/// <summary>
		/// These names are the storage keys, so renaming one leaves values saved under the old name
		/// unread and the property falls back to its default.
		/// </summary>
		const string THEME_NAME						= "Theme";
		const string TAB_SIZE							= "TabSize";
		const string INDENT_SIZE						= "IndentSize";
		const string NO_TABS							= "NoTabs";
		const string UNDO_COUNT							= "UndoCount";
		const string WRAP								= "Wrap";
		const string MAX_LINE_LENGTH					= "MaxLineLength"; 
		const string FOLDING							= "Folding";
		const string AUTO_INDENT						= "AutoIndent";
		const string FONT								= "Font";
		const string FONT_SIZE							= "FontSize";
		const string LINE_HIGHLIGHT						= "LineHighlight";
		const string BRACKET_HIGHLIGHT					= "BracketHighlight";
		const string EOL_MARKERS						= "EolMarkers";
		const string WRAP_GUIDE							= "WrapGuide";
		const string MARGIN_BRACKET_HIGHLIGHT			= "MarginBracketHighlight";
		const string MARGIN_FONT						= "MarginFont";
		const string MARGIN_FONT_SIZE					= "MarginFontSize";
		const string MARGIN_FONT_STYLE					= "MarginFontStyle";
		const string MARGIN_LINE_NUMBERS				= "MarginLineNumbers";
		const string MARGIN_HIGHLIGHT_CURRENT_LINE		= "MarginHighlightCurrentLine";
		const string MARGIN_CLICK_ACTION				= "MarginClickAction";
		const string MARGIN_SHIFT_CLICK_ACTION			= "MarginShiftClickAction";
		const string MARGIN_CONTROL_CLICK_ACTION		= "MarginControlClickAction";
		const string MARGIN_ALT_CLICK_ACTION			= "MarginAltClickAction";
		const string FOLD_LINE_FONT_STYLE				= "FoldLineFontStyle";
		const string ENABLE_INLINE_MONITORING			= "EnableInlineMonitoring";
		const string MONITORING_FLOAT_PRECISION			= "MonitoringFloatPrecision";
		const string MONITORING_STRING_LENGTH			= "MonitoringStringLength";
		const string VIEW_WHITESPACE					= "ViewWhitespace";
		const string VIEW_INDENTATION_GUIDES			= "ViewIndentationGuides";

		/// <summary>
		/// Name of the sub key in the option storage where the text editor option values are stored
		/// </summary>
		public const string SUB_KEY = @"{E364D5B6-081C-495e-B183-7B798ACF5144}";

		/// <summary>
		/// Each converter is fetched once per type and shared by all properties of that type;
		/// values go to storage as the invariant strings these converters produce and are parsed
		/// back by the same converter.
		/// </summary>
		static TypeConverter WRAP_CONVERTER = TypeDescriptor.GetConverter(typeof(Wrap));
		static TypeConverter FOLDING_CONVERTER = TypeDescriptor.GetConverter(typeof(Folding));
		static TypeConverter AUTO_INDENT_CONVERTER = TypeDescriptor.GetConverter(typeof(AutoIndent));
		/// <summary>
		/// FontStyle is a flags enum, so a combined style such as Bold plus Italic is stored as the
		/// string "Bold, Italic" and parsed back to the same combination.
		/// </summary>
		static TypeConverter FONT_STYLE_CONVERTER = TypeDescriptor.GetConverter(typeof(FontStyle));
		static TypeConverter CLICK_ACTION_CONVERTER = TypeDescriptor.GetConverter(typeof(ClickAction));

		public static string ThemeName
		{
			get
			{
				// Returns "Default" when no string is stored; the name is not checked here against
				// any list of themes.
				if (OptionKey.HasValue(THEME_NAME, typeof(string)))
					return (string)OptionKey[THEME_NAME];
				return "Default";
			}
			set
			{
				OptionKey[THEME_NAME] = value;
			}
		}

		public static int TabSize
		{
			get
			{
				if (OptionKey.HasValue(TAB_SIZE, typeof(int)))
					return (int)OptionKey[TAB_SIZE];
				// The default width is 4; the setter stores any int, so zero or negative values
				// reach callers unchanged.
				return 4;
			}
			set
			{
				OptionKey[TAB_SIZE] = value;
			}
		}

		public static int IndentSize
		{
			get
			{
				if (OptionKey.HasValue(INDENT_SIZE, typeof(int)))
					return (int)OptionKey[INDENT_SIZE];
				return 4;
			}
			set
			{
				OptionKey[INDENT_SIZE] = value;
			}
		}

		public static bool NoTabs
		{
			get
			{
				// Defaults to false: the && short-circuits, so the indexer is read only when a
				// bool is stored.
				return OptionKey.HasValue(NO_TABS, typeof(bool)) && (bool)OptionKey[NO_TABS];
			}
			set
			{
				OptionKey[NO_TABS] = value;
			}
		}

		/// <summary>
		/// Returns 100 until a value is stored; the setter writes without bounds.
		/// </summary>
		public static int UndoCount
		{
			get
			{
				if (OptionKey.HasValue(UNDO_COUNT, typeof(int)))
					return (int)OptionKey[UNDO_COUNT];
				return 100;
			}
			set
			{
				OptionKey[UNDO_COUNT] = value;
			}
		}

		public static Wrap Wrap
		{
			get
			{
				// The value is parsed only when a string is stored, so a non-string value under
				// this name yields OFF; any exception from the converter on an unparseable string
				// propagates, since nothing here catches it.
				if (OptionKey.HasValue(WRAP, typeof(string)))
					return (Wrap)WRAP_CONVERTER.ConvertFromInvariantString((string)OptionKey[WRAP]);
				return Wrap.OFF;
			}
			set
			{
				OptionKey[WRAP] = WRAP_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static int MaxLineLength
		{
			get
			{
				if (OptionKey.HasValue(MAX_LINE_LENGTH, typeof(int)))
					return (int)OptionKey[MAX_LINE_LENGTH];
				return 0;
			}
			set
			{
				OptionKey[MAX_LINE_LENGTH] = value;
			}
		}

		public static Folding Folding
		{
			get
			{
				if (OptionKey.HasValue(FOLDING, typeof(string)))
					return (Folding)FOLDING_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLDING]);
				return Folding.SELECT;
			}
			set
			{
				OptionKey[FOLDING] = FOLDING_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static AutoIndent AutoIndent
		{
			get
			{
				if (OptionKey.HasValue(AUTO_INDENT, typeof(string)))
					return (AutoIndent)AUTO_INDENT_CONVERTER.ConvertFromInvariantString((string)OptionKey[AUTO_INDENT]);
				return AutoIndent.SmartWithCodeCompletion;
			}
			set
			{
				OptionKey[AUTO_INDENT] = AUTO_INDENT_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static string Font
		{
			get
			{
				if (OptionKey.HasValue(FONT, typeof(string)))
					return (string)OptionKey[FONT];
				// The default is the generic monospace family of the running system, so the
				// default name can differ between machines while a stored font name stays fixed.
				return FontFamily.GenericMonospace.Name;
			}
			set
			{
				OptionKey[FONT] = value;
			}
		}

		public static float FontSize
		{
			get
			{
				// Defaults to 9 points; the setter does not check for zero or negative sizes.
				if (OptionKey.HasValue(FONT_SIZE, typeof(float)))
					return (float)OptionKey[FONT_SIZE];
				return 9f;
			}
			set
			{
				OptionKey[FONT_SIZE] = value;
			}
		}

		public static bool LineHighlight
		{
			get
			{
				// Defaults to true: the || short-circuits when no bool is stored, so a missing
				// value turns highlighting on and only a stored false turns it off.
				return !OptionKey.HasValue(LINE_HIGHLIGHT, typeof(bool)) || (bool)OptionKey[LINE_HIGHLIGHT];
			}
			set
			{
				OptionKey[LINE_HIGHLIGHT] = value;
			}
		}

		public static bool BracketHighlight
		{
			get
			{
				return !OptionKey.HasValue(BRACKET_HIGHLIGHT, typeof(bool)) || (bool)OptionKey[BRACKET_HIGHLIGHT];
			}
			set
			{
				OptionKey[BRACKET_HIGHLIGHT] = value;
			}
		}

		public static bool EolMarkers
		{
			get
			{
				return OptionKey.HasValue(EOL_MARKERS, typeof(bool)) && (bool)OptionKey[EOL_MARKERS];
			}
			set
			{
				OptionKey[EOL_MARKERS] = value;
			}
		}

		public static bool WrapGuide
		{
			get
			{
				return OptionKey.HasValue(WRAP_GUIDE, typeof(bool)) && (bool)OptionKey[WRAP_GUIDE];
			}
			set
			{
				OptionKey[WRAP_GUIDE] = value;
			}
		}

		public static bool MarginBracketHighlight
		{
			get
			{
				return !OptionKey.HasValue(MARGIN_BRACKET_HIGHLIGHT, typeof(bool)) || (bool)OptionKey[MARGIN_BRACKET_HIGHLIGHT];
			}
			set
			{
				OptionKey[MARGIN_BRACKET_HIGHLIGHT] = value;
			}
		}

		public static string MarginFont
		{
			get
			{
				if (OptionKey.HasValue(MARGIN_FONT, typeof(string)))
					return (string)OptionKey[MARGIN_FONT];
				return FontFamily.GenericMonospace.Name;
			}
			set
			{
				OptionKey[MARGIN_FONT] = value;
			}
		}

		public static float MarginFontSize
		{
			get
			{
				if (OptionKey.HasValue(MARGIN_FONT_SIZE, typeof(float)))
					return (float)OptionKey[MARGIN_FONT_SIZE];
				// Margin text defaults to 8.25 points and is set apart from FontSize, so changing
				// the editor font size leaves the margin unchanged.
				return 8.25f;
			}
			set
			{
				OptionKey[MARGIN_FONT_SIZE] = value;
			}
		}

		public static FontStyle MarginFontStyle
		{
			get
			{
				if (OptionKey.HasValue(MARGIN_FONT_STYLE, typeof(string)))
					return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_FONT_STYLE]);
				return FontStyle.Regular;
			}
			set
			{
				OptionKey[MARGIN_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value);
			}
		}
		
		public static bool MarginLineNumbers
		{
			get
			{
				return !OptionKey.HasValue(MARGIN_LINE_NUMBERS, typeof(bool)) || (bool)OptionKey[MARGIN_LINE_NUMBERS];
			}
			set
			{
				OptionKey[MARGIN_LINE_NUMBERS] = value;
			}
		}

		public static bool MarginHighlightCurrentLine
		{
			get
			{
				return !OptionKey.HasValue(MARGIN_HIGHLIGHT_CURRENT_LINE, typeof(bool)) || (bool)OptionKey[MARGIN_HIGHLIGHT_CURRENT_LINE];
			}
			set
			{
				OptionKey[MARGIN_HIGHLIGHT_CURRENT_LINE] = value;
			}
		}

		/// <summary>
		/// The four margin click properties share one converter and storage format, but each
		/// modifier has its own key and default: plain click TOGGLE_BOOKMARK, Shift
		/// TOGGLE_BREAKPOINT, Control FOLD_ALL_EXCEPT, Alt NONE.
		/// </summary>
		public static ClickAction MarginClickAction
		{
			get
			{
				if (OptionKey.HasValue(MARGIN_CLICK_ACTION, typeof(string)))
					return (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_CLICK_ACTION]);
				return ClickAction.TOGGLE_BOOKMARK;
			}
			set
			{
				OptionKey[MARGIN_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static ClickAction MarginShiftClickAction
		{
			get
			{
				if (OptionKey.HasValue(MARGIN_SHIFT_CLICK_ACTION, typeof(string)))
					return (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_SHIFT_CLICK_ACTION]);
				return ClickAction.TOGGLE_BREAKPOINT;
			}
			set
			{
				OptionKey[MARGIN_SHIFT_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static ClickAction MarginControlClickAction
		{
			get
			{
				if (OptionKey.HasValue(MARGIN_CONTROL_CLICK_ACTION, typeof(string)))
					return (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_CONTROL_CLICK_ACTION]);
				return ClickAction.FOLD_ALL_EXCEPT;
			}
			set
			{
				OptionKey[MARGIN_CONTROL_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static ClickAction MarginAltClickAction
		{
			get
			{
				if (OptionKey.HasValue(MARGIN_ALT_CLICK_ACTION, typeof(string)))
					return (ClickAction)CLICK_ACTION_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_ALT_CLICK_ACTION]);
				return ClickAction.NONE;
			}
			set
			{
				OptionKey[MARGIN_ALT_CLICK_ACTION] = CLICK_ACTION_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static FontStyle FoldLineFontStyle
		{
			get
			{
				if (OptionKey.HasValue(FOLD_LINE_FONT_STYLE, typeof(string)))
					return (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[FOLD_LINE_FONT_STYLE]);
				// Defaults to Italic when nothing is stored, unlike MarginFontStyle, which
				// defaults to Regular.
				return FontStyle.Italic;
			}
			set
			{
				OptionKey[FOLD_LINE_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value);
			}
		}

		public static bool EnableInlineMonitoring
		{
			get
			{
				// Inline monitoring defaults to on; only a stored false turns it off.
				return !OptionKey.HasValue(ENABLE_INLINE_MONITORING, typeof(bool)) || (bool)OptionKey[ENABLE_INLINE_MONITORING];
			}
			set
			{
				OptionKey[ENABLE_INLINE_MONITORING] = value;
			}
		}

		public static int MonitoringFloatPrecision
		{
			get
			{
				// Defaults to 3; the setter stores any int without a range check.
				if (OptionKey.HasValue(MONITORING_FLOAT_PRECISION, typeof(int)))
					return (int)OptionKey[MONITORING_FLOAT_PRECISION];
				return 3;
			}
			set
			{
				OptionKey[MONITORING_FLOAT_PRECISION] = value;
			}
		}

		public static int MonitoringStringLength
		{
			get
			{
				if (OptionKey.HasValue(MONITORING_STRING_LENGTH, typeof(int)))
					return (int)OptionKey[MONITORING_STRING_LENGTH];
				// Defaults to 10; like the precision, any int is accepted.
				return 10;
			}
			set
			{
				OptionKey[MONITORING_STRING_LENGTH] = value;
			}
		}

		public static bool ViewWhitespace
		{
			get
			{
				// Both view toggles default to off and read the indexer only when a bool is
				// stored.
				return OptionKey.HasValue(VIEW_WHITESPACE, typeof(bool)) && (bool)OptionKey[VIEW_WHITESPACE];
			}
			set
			{
				OptionKey[VIEW_WHITESPACE] = value;
			}
		}

		public static bool ViewIndentationGuides
		{
			get
			{
				return OptionKey.HasValue(VIEW_INDENTATION_GUIDES, typeof(bool)) && (bool)OptionKey[VIEW_INDENTATION_GUIDES];
			}
			set
			{
				OptionKey[VIEW_INDENTATION_GUIDES] = value;
			}
		}

		/// <summary>
		/// Resolved afresh on every access, so each getter touches the storage twice, once for
		/// HasValue and once for the indexer; the COMMON root here differs from the
		/// SUPPORT_FEATURES root used for the zoom and display mode keys.
		/// </summary>
		static IOptionKey OptionKey
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.COMMON).CreateSubKey(SUB_KEY);
			}
		}
	}
}
