/*
 * Reads and writes the safety editor's display options in the platform option storage, under one
 * of two subkeys of the current root. Each property maps to one value name. A getter returns the
 * stored value only when HasValue reports one of the expected type, and otherwise a hard-coded
 * default. Colors and font styles are kept as culture-invariant strings through type converters,
 * while sizes, counts and flags are stored as they are. The text and monitoring options live under
 * the first subkey, and the four FBD display flags live under the second.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using System.ComponentModel;
using PELTELOR.ElreVia.SafetyEditor;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.NWLImplementation {
    /// <summary>
    /// helper class which stores safety related options
    /// </summary>
    internal static class OptionsHelper {

        /// <summary>
        /// The FONT field and the Font property differ only in case, so this naming rule is
        /// silenced for it.
        /// </summary>
        [SuppressMessage("AP.Naming", "MemberNamesDifferInMoreThanCase")]
        static readonly string FONT = "Font";
        /// <summary>
        /// These strings are the value names in storage; renaming one makes earlier saved settings
        /// unreachable, and the getter falls back to its default.
        /// </summary>
        static readonly string FONT_SIZE = "FontSize";
        static readonly string LINE_HIGHLIGHT = "LineHighlight";
        static readonly string LINE_HIGHLIGHT_COLOR = "LineHighlightColor";
        static readonly string MARGIN_BACKGROUND_COLOR = "MarginBackgroundColor";
        static readonly string MARGIN_FOCUS_BORDER_COLOR = "MarginFocusBorderColor";
        static readonly string MARGIN_FONT = "MarginFont";
        static readonly string MARGIN_FONT_SIZE = "MarginFontSize";
        static readonly string MARGIN_FONT_STYLE = "MarginFontStyle";
        static readonly string MARGIN_LINE_NUMBERS = "MarginLineNumbers";
        static readonly string MARGIN_HIGHLIGHT_CURRENT_LINE = "MarginHighlightCurrentLine";
        static readonly string COMMENT_FOREGROUND_COLOR = "CommentForegroundColor";
        static readonly string COMMENT_BACKGROUND_COLOR = "CommentBackgroundColor";
        static readonly string COMMENT_FONT_STYLE = "CommentFontStyle";
        static readonly string MONITORING_FOREGROUND_COLOR = "MonitoringForegroundColor";
        static readonly string MONITORING_BACKGROUND_COLOR = "MonitoringBackgroundColor";
        static readonly string MONITORING_FLOAT_PRECISION = "MonitoringFloatPrecision";
        static readonly string MONITORING_STRING_LENGTH = "MonitoringStringLength";
        static readonly string STRAIGHT_CONNECTIONS = "StraightConnections";
        static readonly string SHOW_NETWORK_TITLE = "ShowNetworkTitle";
        static readonly string SHOW_NETWORK_COMMENT = "ShowNetworkComment";
        static readonly string SHOW_SYMBOL_COMMENT = "ShowSymbolComment";
        /// <summary>
        /// Subkey names under the current option root; they are public so other code can open the
        /// same keys, and changing them also loses saved values.
        /// </summary>
        public static readonly string SUB_KEY = @"{E364D5B6-081C-495e-B183-7B798ACF5144}";
        public static readonly string SUB_KEY_SAFEFBD = @"{DDF4BAF6-E7C4-4a4f-8718-0E79815D1636}";
        /// <summary>
        /// The converters work with invariant strings, so a stored color or style reads back the
        /// same under any UI culture.
        /// </summary>
        static readonly TypeConverter FONT_STYLE_CONVERTER = TypeDescriptor.GetConverter(typeof(FontStyle));
        static readonly TypeConverter COLOR_CONVERTER = TypeDescriptor.GetConverter(typeof(Color));
        static readonly TypeConverter CLICK_ACTION_CONVERTER = TypeDescriptor.GetConverter(typeof(ClickAction));




        public static string Font {
            // Stored as a family name string, with the platform's generic monospace family as the
            // default.
            get { return OptionKey.HasValue(FONT, typeof(string)) ? (string)OptionKey[FONT] : FontFamily.GenericMonospace.Name; }
            set { OptionKey[FONT] = value; }
        }

        public static float FontSize {
            // The value must be stored as a float; otherwise 9.0 is returned.
            get { return OptionKey.HasValue(FONT_SIZE, typeof(float)) ? (float)OptionKey[FONT_SIZE] : 9.0F; }
            set { OptionKey[FONT_SIZE] = value; }
        }

        public static bool LineHighlight {
            get { return OptionKey.HasValue(LINE_HIGHLIGHT, typeof(bool)) ? (bool)OptionKey[LINE_HIGHLIGHT] : true; }
            set { OptionKey[LINE_HIGHLIGHT] = value; }
        }

        public static Color LineHighlightColor {
            // Colors are checked as strings, because the setter stores the converter's text, not a
            // Color value.
            get { return OptionKey.HasValue(LINE_HIGHLIGHT_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[LINE_HIGHLIGHT_COLOR]) : Color.LightYellow; }
            set { OptionKey[LINE_HIGHLIGHT_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color MarginBackgroundColor {
            get { return OptionKey.HasValue(MARGIN_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_BACKGROUND_COLOR]) : Color.White; }
            set { OptionKey[MARGIN_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color MarginFocusBorderColor {
            get { return OptionKey.HasValue(MARGIN_FOCUS_BORDER_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_FOCUS_BORDER_COLOR]) : Color.Teal; }
            set { OptionKey[MARGIN_FOCUS_BORDER_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static string MarginFont {
            get { return OptionKey.HasValue(MARGIN_FONT, typeof(string)) ? (string)OptionKey[MARGIN_FONT] : FontFamily.GenericMonospace.Name; }
            set { OptionKey[MARGIN_FONT] = value; }
        }

        public static float MarginFontSize {
            // The margin default is 8.25, smaller than the 9.0 text default.
            get { return OptionKey.HasValue(MARGIN_FONT_SIZE, typeof(float)) ? (float)OptionKey[MARGIN_FONT_SIZE] : 8.25F; }
            set { OptionKey[MARGIN_FONT_SIZE] = value; }
        }

        public static FontStyle MarginFontStyle {
            // FontStyle is a flags enum, so a combination such as Bold and Italic is written as
            // one comma-separated string and parsed back to both flags.
            get { return OptionKey.HasValue(MARGIN_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[MARGIN_FONT_STYLE]) : FontStyle.Regular; }
            set { OptionKey[MARGIN_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        public static bool MarginLineNumbers {
            // Line numbers and current-line highlighting in the margin default to on.
            get { return OptionKey.HasValue(MARGIN_LINE_NUMBERS, typeof(bool)) ? (bool)OptionKey[MARGIN_LINE_NUMBERS] : true; }
            set { OptionKey[MARGIN_LINE_NUMBERS] = value; }
        }

        public static bool MarginHighlightCurrentLine {
            get { return OptionKey.HasValue(MARGIN_HIGHLIGHT_CURRENT_LINE, typeof(bool)) ? (bool)OptionKey[MARGIN_HIGHLIGHT_CURRENT_LINE] : true; }
            set { OptionKey[MARGIN_HIGHLIGHT_CURRENT_LINE] = value; }
        }

        public static Color CommentForegroundColor {
            get { return OptionKey.HasValue(COMMENT_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[COMMENT_FOREGROUND_COLOR]) : Color.Teal; }
            set { OptionKey[COMMENT_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color CommentBackgroundColor {
            get { return OptionKey.HasValue(COMMENT_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[COMMENT_BACKGROUND_COLOR]) : Color.White; }
            set { OptionKey[COMMENT_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
        }

        public static FontStyle CommentFontStyle {
            // Comments default to italic, unlike the margin's regular style.
            get { return OptionKey.HasValue(COMMENT_FONT_STYLE, typeof(string)) ? (FontStyle)FONT_STYLE_CONVERTER.ConvertFromInvariantString((string)OptionKey[COMMENT_FONT_STYLE]) : FontStyle.Italic; }
            set { OptionKey[COMMENT_FONT_STYLE] = FONT_STYLE_CONVERTER.ConvertToInvariantString(value); }
        }

        public static Color MonitoringForegroundColor {
            get { return OptionKey.HasValue(MONITORING_FOREGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MONITORING_FOREGROUND_COLOR]) : Color.Black; }
            set {
                OptionKey[MONITORING_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        public static Color MonitoringBackgroundColor {
            get { return OptionKey.HasValue(MONITORING_BACKGROUND_COLOR, typeof(string)) ? (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)OptionKey[MONITORING_BACKGROUND_COLOR]) : Color.PeachPuff; }
            set {
                OptionKey[MONITORING_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        public static int MonitoringFloatPrecision {
            // This is not range-checked; any int set here is stored and returned as given.
            get { return OptionKey.HasValue(MONITORING_FLOAT_PRECISION, typeof(int)) ? (int)OptionKey[MONITORING_FLOAT_PRECISION] : 3; }
            set { OptionKey[MONITORING_FLOAT_PRECISION] = value; }
        }

        public static int MonitoringStringLength {
            // The default is 10, and any int is stored unchecked.
            get { return OptionKey.HasValue(MONITORING_STRING_LENGTH, typeof(int)) ? (int)OptionKey[MONITORING_STRING_LENGTH] : 10; }
            set { OptionKey[MONITORING_STRING_LENGTH] = value; }
        }

        public static bool DisplayStraightConnections {
            // This and the next three flags use the FBD subkey and default to false.
            get { return OptionKeySafeFBD.HasValue(STRAIGHT_CONNECTIONS, typeof(bool)) ? (bool)OptionKeySafeFBD[STRAIGHT_CONNECTIONS] : false; }
            set { OptionKeySafeFBD[STRAIGHT_CONNECTIONS] = value; }
        }       

        public static bool ShowNetworkTitle {
            get { return OptionKeySafeFBD.HasValue(SHOW_NETWORK_TITLE, typeof(bool)) ? (bool)OptionKeySafeFBD[SHOW_NETWORK_TITLE] : false; }
            set { OptionKeySafeFBD[SHOW_NETWORK_TITLE] = value; }
        }

        public static bool ShowNetworkComment {
            get { return OptionKeySafeFBD.HasValue(SHOW_NETWORK_COMMENT, typeof(bool)) ? (bool)OptionKeySafeFBD[SHOW_NETWORK_COMMENT] : false; }
            set { OptionKeySafeFBD[SHOW_NETWORK_COMMENT] = value; }
        }

        public static bool ShowSymbolComment {
            get { return OptionKeySafeFBD.HasValue(SHOW_SYMBOL_COMMENT, typeof(bool)) ? (bool)OptionKeySafeFBD[SHOW_SYMBOL_COMMENT] : false; }
            set { OptionKeySafeFBD[SHOW_SYMBOL_COMMENT] = value; }
        }

        /// <summary>
        /// The root and subkey are looked up again on every access and never cached, so each
        /// property get or set works against the current root.
        /// </summary>
        static IOptionKey OptionKey {
            get {
                return APEnvironment.OptionStorage.GetRootKey( OptionRoot.Current).CreateSubKey(SUB_KEY);
            }
        }

        /// <summary>
        /// The same lookup is made for the FBD subkey, which keeps its four display flags apart
        /// from the text options.
        /// </summary>
        static IOptionKey OptionKeySafeFBD {
            get {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Current).CreateSubKey(SUB_KEY_SAFEFBD);
            }
        }
    }
}
