/*
 * Reads and writes the settings of the safety IEC text editor and the safety FBD editor through
 * the platform's option storage, and hands them out as one IAdapterOptions object from Singleton.
 * Each stored property looks up its sub-key under the current-user root on every access. It asks
 * HasValue whether a value of the expected type exists and returns a fixed default when none does,
 * so the class itself caches nothing. Colors and font styles are stored as invariant strings
 * through TypeDescriptor converters, while strings, floats, ints and bools are stored as they are.
 * The members in the last region return constants and discard every written value.
 */
using System.Drawing;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Controls.Controls;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    /// <summary>
    /// Holds no instance data, since every stored property reads and writes the option storage
    /// directly; the values therefore live in the storage and not in this object.
    /// </summary>
    internal class Options : IAdapterOptions
    {
        /// <summary>
        /// Filled lazily by Singleton on the first read and kept afterwards; it is typed as the
        /// interface, so callers only reach IAdapterOptions members.
        /// </summary>
        private static IAdapterOptions s_instance = null;
        /// <summary>
        /// Private, so Singleton is the only way to get an instance.
        /// </summary>
        private Options() { }

        /// <summary>
        /// Value names inside the option sub-keys; a getter and its setter must use the same name,
        /// and changing a name makes values saved earlier unreachable, so reads fall back to
        /// defaults. The attribute silences a rule about member names that differ only in case,
        /// since FONT and the Font property share the same letters.
        /// </summary>
        [SuppressMessage("AP.Naming", "MemberNamesDifferInMoreThanCase")]
        private static readonly string FONT = "Font";

        private static readonly string FONT_SIZE = "FontSize";
 
        private static readonly string LINE_HIGHLIGHT = "LineHighlight";

        private static readonly string LINE_HIGHLIGHT_COLOR = "LineHighlightColor";

        private static readonly string MARGIN_BACKGROUND_COLOR = "MarginBackgroundColor";

        private static readonly string MARGIN_FOCUS_BORDER_COLOR = "MarginFocusBorderColor";
 
        private static readonly string MARGIN_FONT = "MarginFont";
 
        private static readonly string MARGIN_FONT_SIZE = "MarginFontSize";

        /// <summary>
        /// Holds text rather than an int, because both accessors of MarginFontStyle go through
        /// FONT_STYLE_CONVERTER.
        /// </summary>
        private static readonly string MARGIN_FONT_STYLE = "MarginFontStyle";

        private static readonly string MARGIN_LINE_NUMBERS =
            "MarginLineNumbers";

        private static readonly string MARGIN_HIGHLIGHT_CURRENT_LINE =
            "MarginHighlightCurrentLine";

        private static readonly string COMMENT_FOREGROUND_COLOR =
            "CommentForegroundColor";

        private static readonly string COMMENT_BACKGROUND_COLOR =
            "CommentBackgroundColor";

        private static readonly string COMMENT_FONT_STYLE =
            "CommentFontStyle";

        private static readonly string MONITORING_FOREGROUND_COLOR =
            "MonitoringForegroundColor";

        private static readonly string MONITORING_BACKGROUND_COLOR =
            "MonitoringBackgroundColor";

        /// <summary>
        /// This value and MONITORING_STRING_LENGTH are stored as int, and HasValue checks for that
        /// type.
        /// </summary>
        private static readonly string MONITORING_FLOAT_PRECISION =
            "MonitoringFloatPrecision";

        private static readonly string MONITORING_STRING_LENGTH =
            "MonitoringStringLength";

        /// <summary>
        /// This value and the three SHOW_ names below are kept under the SafeFBD sub-key, not under
        /// the text-edit sub-key.
        /// </summary>
        private static readonly string STRAIGHT_CONNECTIONS =
            "StraightConnections";

        private static readonly string SHOW_NETWORK_TITLE =
            "ShowNetworkTitle";

        private static readonly string SHOW_NETWORK_COMMENT =
            "ShowNetworkComment";

        private static readonly string SHOW_SYMBOL_COMMENT =
            "ShowSymbolComment";

        /// <summary>
        /// Sub-key names below the current-user root: IEC_TEXTEDIT_SUB_KEY holds this class's
        /// text-editor values and SAFEFBD_SUB_KEY its FBD values. Unlike the value names, they are
        /// public.
        /// </summary>
        public static readonly string IEC_TEXTEDIT_SUB_KEY =
            "{E364D5B6-081C-495e-B183-7B798ACF5144}";

        public static readonly string NWL_SUB_KEY =
            "{290A2CC1-D3C0-4932-AA7B-E33E0DEC7058}";

        public static readonly string SAFEFBD_SUB_KEY =
            "{DDF4BAF6-E7C4-4a4f-8718-0E79815D1636}";

        /// <summary>
        /// Converters are fetched once when the type is initialised; their invariant-string methods
        /// turn a FontStyle such as Bold|Italic into "Bold, Italic" and back, whatever the user's
        /// culture.
        /// </summary>
        private static readonly TypeConverter FONT_STYLE_CONVERTER =
            TypeDescriptor.GetConverter(
                typeof(FontStyle));

        /// <summary>
        /// Turns a Color into culture-independent text and back; a named color such as Color.Teal
        /// round-trips as its name.
        /// </summary>
        private static readonly TypeConverter COLOR_CONVERTER =
            TypeDescriptor.GetConverter(
                typeof(Color));

        private static readonly TypeConverter CLICK_ACTION_CONVERTER =
            TypeDescriptor.GetConverter(
                typeof(ClickAction));

        /// <summary>
        /// Not cached: each access calls GetRootKey and CreateSubKey again, so a getter that calls
        /// HasValue and then the indexer resolves the key twice.
        /// </summary>
        private static IOptionKey IECTextEditOptionKey
        {
            get
            {
                IOptionKey optionKey =
                    APEnvironment.OptionStorage.GetRootKey(
                        OptionRoot.CurrentUser).CreateSubKey(
                        Options.IEC_TEXTEDIT_SUB_KEY);

                return optionKey;
            }
        }

        /// <summary>
        /// The same lookup as IECTextEditOptionKey but for the FBD sub-key; only the four members
        /// of the Safety FBD region use it.
        /// </summary>
        private static IOptionKey SafeFBDOptionKey
        {
            get
            {
                IOptionKey optionKey =
                    APEnvironment.OptionStorage.GetRootKey(
                        OptionRoot.CurrentUser).CreateSubKey(
                        Options.SAFEFBD_SUB_KEY);

                return optionKey;
            }
        }
        
        /// <summary>
        /// Creates the shared instance on the first read; later reads return that same object.
        /// </summary>
        public static IAdapterOptions Singleton
        {
            get 
            {
                if (s_instance == null)
                {
                    s_instance = new Options();
                }
                return s_instance;
            }
        }

        #region IAdapterOptions(Safety IEC-Textedit) Members

        /// <summary>
        /// The font family name is kept as a plain string, and nothing checks that such a family
        /// exists.
        /// </summary>
        public string Font
        {
            get
            {
                // HasValue also checks the stored type, so a value under this name with another
                // type counts as absent and yields the default instead of a failed cast.
                if (IECTextEditOptionKey.HasValue(Options.FONT, typeof(string)))
                {
                    return (string)IECTextEditOptionKey[Options.FONT];
                }
                else
                {
                    // The default is the name of the system's generic monospace family, so it can
                    // differ between machines.
                    return FontFamily.GenericMonospace.Name;
                }
            }
            // Stores the string as given; the next read returns it unchanged.
            set
            {
                IECTextEditOptionKey[Options.FONT] = value;
            }
        }

        /// <summary>
        /// Point size of the editor text. With nothing stored it reads 9; after storing 11f it
        /// reads 11. A size stored as a double or an int fails the float check and reads as 9.
        /// </summary>
        public float FontSize
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(Options.FONT_SIZE,
                        typeof(float)))
                {
                    return (float)IECTextEditOptionKey[Options.FONT_SIZE];
                }
                else
                {
                    return 9f;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.FONT_SIZE] = value;
            }
        }

        /// <summary>
        /// Defaults to true, so line highlighting is on until a false is stored.
        /// </summary>
        public bool LineHighlight
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(Options.LINE_HIGHLIGHT,
                        typeof(bool)))
                {
                    return
                        (bool)IECTextEditOptionKey[Options.LINE_HIGHLIGHT];
                }
                else
                {
                    return true;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.LINE_HIGHLIGHT] = value;
            }
        }

        /// <summary>
        /// Stored as text. Setting Color.Gold writes "Gold" through the converter, and the getter
        /// parses that back; with no string stored it returns Color.LightYellow.
        /// </summary>
        public Color LineHighlightColor
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.LINE_HIGHLIGHT_COLOR,
                        typeof(string)))
                {
                    // Only presence and type were checked, so if the stored text cannot be parsed,
                    // the converter's exception reaches the caller instead of the default.
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString(
                        (string)IECTextEditOptionKey[
                            Options.LINE_HIGHLIGHT_COLOR]);
                }
                else
                {
                    return Color.LightYellow;
                }
            }
            set
            {
                // Writing converts first, so the storage only ever receives a string from this
                // setter, which matches the typeof(string) check in the getter.
                IECTextEditOptionKey[Options.LINE_HIGHLIGHT_COLOR] =
                    COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        /// <summary>
        /// Uses the same string round trip as LineHighlightColor and defaults to white.
        /// </summary>
        public Color MarginBackgroundColor
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MARGIN_BACKGROUND_COLOR, typeof(string)))
                {
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString(
                        (string)IECTextEditOptionKey[
                            Options.MARGIN_BACKGROUND_COLOR]);
                }
                else
                {
                    return Color.White;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MARGIN_BACKGROUND_COLOR] =
                        COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        /// <summary>
        /// Defaults to teal, the same default as CommentForegroundColor.
        /// </summary>
        public Color MarginFocusBorderColor
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MARGIN_FOCUS_BORDER_COLOR, typeof(string)))
                {
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString(
                        (string)IECTextEditOptionKey[
                            Options.MARGIN_FOCUS_BORDER_COLOR]);
                }
                else
                {
                    return Color.Teal;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MARGIN_FOCUS_BORDER_COLOR] =
                    COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        /// <summary>
        /// Independent of Font: changing Font leaves this value alone, and both default to the
        /// generic monospace family name.
        /// </summary>
        public string MarginFont
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(Options.MARGIN_FONT,
                        typeof(string)))
                {
                    return
                        (string)IECTextEditOptionKey[Options.MARGIN_FONT];
                }
                else
                {
                    return FontFamily.GenericMonospace.Name;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MARGIN_FONT] = value;
            }
        }

        public float MarginFontSize
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MARGIN_FONT_SIZE, typeof(float)))
                {
                    return
                        (float)IECTextEditOptionKey[Options.MARGIN_FONT_SIZE];
                }
                else
                {
                    // The margin defaults to 8.25 points, smaller than the 9 used by FontSize.
                    return 8.25f;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MARGIN_FONT_SIZE] = value;
            }
        }

        /// <summary>
        /// Stored as converter text; Bold|Underline is written as "Bold, Underline" and parsed back
        /// into the same flag combination.
        /// </summary>
        public FontStyle MarginFontStyle
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MARGIN_FONT_STYLE, typeof(string)))
                {
                    // The cast is needed because ConvertFromInvariantString returns object.
                    return (FontStyle)
                        FONT_STYLE_CONVERTER.ConvertFromInvariantString(
                            (string)IECTextEditOptionKey[
                                Options.MARGIN_FONT_STYLE]);
                }
                else
                {
                    return FontStyle.Regular;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MARGIN_FONT_STYLE] =
                    FONT_STYLE_CONVERTER.ConvertToInvariantString(value);
            }
        }

        /// <summary>
        /// Line numbers are shown by default; only a stored false hides them.
        /// </summary>
        public bool MarginLineNumbers
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MARGIN_LINE_NUMBERS, typeof(bool)))
                {
                    return (bool)IECTextEditOptionKey[
                                Options.MARGIN_LINE_NUMBERS];
                }
                else
                {
                    return true;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MARGIN_LINE_NUMBERS] = value;
            }
        }

        /// <summary>
        /// Defaults to true, like LineHighlight, but it is kept under its own value name, so the
        /// two can differ.
        /// </summary>
        public bool MarginHighlightCurrentLine
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MARGIN_HIGHLIGHT_CURRENT_LINE, typeof(bool)))
                {
                    return (bool)IECTextEditOptionKey[
                                Options.MARGIN_HIGHLIGHT_CURRENT_LINE];
                }
                else
                {
                    return true;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MARGIN_HIGHLIGHT_CURRENT_LINE] =
                    value;
            }
        }

        /// <summary>
        /// Comment text defaults to teal. It shares the string round trip with the other colors
        /// here.
        /// </summary>
        public Color CommentForegroundColor
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.COMMENT_FOREGROUND_COLOR,
                        typeof(string)))
                {
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString(
                        (string)IECTextEditOptionKey[
                            Options.COMMENT_FOREGROUND_COLOR]);
                }
                else
                {
                    return Color.Teal;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.COMMENT_FOREGROUND_COLOR] =
                    COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        /// <summary>
        /// Always yields a color, white when unset; CommentHasBackgroundColor tells callers whether
        /// that color was actually stored.
        /// </summary>
        public Color CommentBackgroundColor
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.COMMENT_BACKGROUND_COLOR,
                        typeof(string)))
                {
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString(
                        (string)IECTextEditOptionKey[
                            Options.COMMENT_BACKGROUND_COLOR]);
                }
                else
                {
                    return Color.White;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.COMMENT_BACKGROUND_COLOR] =
                    COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        /// <summary>
        /// Read-only and based on the same value name as CommentBackgroundColor. It becomes true
        /// the first time that setter runs and stays true, because no member here removes the
        /// value. A non-string value under the name counts as absent.
        /// </summary>
        public bool CommentHasBackgroundColor
        {
            get
            {
                return IECTextEditOptionKey.HasValue(
                        Options.COMMENT_BACKGROUND_COLOR, typeof(string));
            }
        }

        /// <summary>
        /// Comments are italic unless a style string has been stored.
        /// </summary>
        public FontStyle CommentFontStyle
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.COMMENT_FONT_STYLE,
                        typeof(string)))
                {
                    return (FontStyle)
                        FONT_STYLE_CONVERTER.ConvertFromInvariantString(
                            (string)IECTextEditOptionKey[
                                Options.COMMENT_FONT_STYLE]);
                }
                else
                {
                    return FontStyle.Italic;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.COMMENT_FONT_STYLE] =
                    FONT_STYLE_CONVERTER.ConvertToInvariantString(value);
            }
        }
        /// <summary>
        /// Monitoring values default to black text on a peach-puff background, each stored as color
        /// text like the comment colors.
        /// </summary>
        public Color MonitoringForegroundColor
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MONITORING_FOREGROUND_COLOR,
                        typeof(string)))
                {
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString(
                        (string)IECTextEditOptionKey[
                            Options.MONITORING_FOREGROUND_COLOR]);
                }
                else
                {
                    return Color.Black;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MONITORING_FOREGROUND_COLOR] =
                    COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        public Color MonitoringBackgroundColor
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MONITORING_BACKGROUND_COLOR,
                        typeof(string)))
                {
                    return (Color)COLOR_CONVERTER.ConvertFromInvariantString(
                        (string)IECTextEditOptionKey[
                            Options.MONITORING_BACKGROUND_COLOR]);
                }
                else
                {
                    return Color.PeachPuff;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MONITORING_BACKGROUND_COLOR] =
                    COLOR_CONVERTER.ConvertToInvariantString(value);
            }
        }

        /// <summary>
        /// A plain int with default 3; the setter checks no range, so a negative or very large
        /// precision is stored and returned as given.
        /// </summary>
        public int MonitoringFloatPrecision
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MONITORING_FLOAT_PRECISION,
                        typeof(int)))
                {
                    return (int)IECTextEditOptionKey[
                                Options.MONITORING_FLOAT_PRECISION];
                }
                else
                {
                    // Used only when no int is stored under the name, including when a value of
                    // another type sits there.
                    return 3;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MONITORING_FLOAT_PRECISION] =
                    value;
            }
        }

        /// <summary>
        /// Defaults to 10 and, like MonitoringFloatPrecision, is stored without any range check.
        /// </summary>
        public int MonitoringStringLength
        {
            get
            {
                if (IECTextEditOptionKey.HasValue(
                        Options.MONITORING_STRING_LENGTH,
                        typeof(int)))
                {
                    return (int)IECTextEditOptionKey[
                                Options.MONITORING_STRING_LENGTH];
                }
                else
                {
                    return 10;
                }
            }
            set
            {
                IECTextEditOptionKey[Options.MONITORING_STRING_LENGTH] = value;
            }
        }

        #endregion

        #region IAdapterOptions(Safety FBD) Members
        /// <summary>
        /// The first FBD value; all four members in this region read SafeFBDOptionKey and return
        /// false when nothing of type bool is stored.
        /// </summary>
        public bool DisplayStraightConnections
        {
            get
            {
                if (SafeFBDOptionKey.HasValue(
                        Options.STRAIGHT_CONNECTIONS, typeof(bool)))
                {
                    return (bool)SafeFBDOptionKey[Options.STRAIGHT_CONNECTIONS];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // Writes go to the FBD sub-key, so this flag never mixes with the text-edit values
                // even if a name matched.
                SafeFBDOptionKey[Options.STRAIGHT_CONNECTIONS] = value;
            }
        }

        /// <summary>
        /// toggles the visibility of the network title
        /// </summary>
        public bool ShowNetworkTitle
        {
            // False when absent, so the title stays hidden until true is stored.
            get
            {
                if (SafeFBDOptionKey.HasValue(
                        Options.SHOW_NETWORK_TITLE, typeof(bool)))
                {
                    return (bool)SafeFBDOptionKey[Options.SHOW_NETWORK_TITLE];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                SafeFBDOptionKey[Options.SHOW_NETWORK_TITLE] = value;
            }
        }

        /// <summary>
        /// toogle the visibility of the network comment
        /// </summary>
        public bool ShowNetworkComment
        {
            // Follows the same pattern as ShowNetworkTitle under its own value name; defaults to
            // hidden.
            get
            {
                if (SafeFBDOptionKey.HasValue(
                        Options.SHOW_NETWORK_COMMENT, typeof(bool)))
                {
                    return (bool)SafeFBDOptionKey[Options.SHOW_NETWORK_COMMENT];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                SafeFBDOptionKey[Options.SHOW_NETWORK_COMMENT] = value;
            }
        }

        /// <summary>
        /// toogle the visibility of the SymbolComment
        /// </summary>
        public bool ShowSymbolComment
        {
            // Also kept under the FBD sub-key and hidden by default.
            get
            {
                if (SafeFBDOptionKey.HasValue(
                        Options.SHOW_SYMBOL_COMMENT, typeof(bool)))
                {
                    return (bool)SafeFBDOptionKey[Options.SHOW_SYMBOL_COMMENT];
                }
                else
                {
                    return false;
                }
            }
            set
            {
                SafeFBDOptionKey[Options.SHOW_SYMBOL_COMMENT] = value;
            }
        }
        #endregion

        #region IAdapterOptions not used in SafetyEditor

        #region IAdapterOptions(IEC-Textedit) Members

        /// <summary>
        /// Fixed values for options this editor does not store: each getter returns a constant and
        /// each empty setter discards its value, so a set followed by a get still returns the
        /// constant.
        /// </summary>
        public Color MarginForegroundColor
        {
            get { return Color.SteelBlue; }
            set { }
        }

        public Color MarginHighlightColor
        {
            get { return Color.Firebrick; }
            set { }
        }

        public Color MarginNoFocusBorderColor
        {
            get { return Color.LightGray; }
            set { }
        }

        /// <summary>
        /// The margin click actions are fixed: a plain click gives ToggleBp, shift-click
        /// SelectLine, control-click ToggleFirstBp, and alt-click None.
        /// </summary>
        public ClickAction MarginClickAction
        {
            get { return ClickAction.ToggleBp; }
            set { }
        }

        public ClickAction MarginShiftClickAction
        {
            get { return ClickAction.SelectLine; }
            set { }
        }

        public ClickAction MarginControlClickAction
        {
            get { return ClickAction.ToggleFirstBp; }
            set { }
        }

        public ClickAction MarginAltClickAction
        {
            get { return ClickAction.None; }
            set { }
        }

        /// <summary>
        /// Errors always show as red on white, and ErrorFontStyle below always reads as underlined.
        /// </summary>
        public Color ErrorForegroundColor
        {
            get { return Color.Red; }
            set { }
        }

        public Color ErrorBackgroundColor
        {
            get { return Color.White; }
            set { }
        }

        public FontStyle ErrorFontStyle
        {
            get { return FontStyle.Underline; }
            set { }
        }

        /// <summary>
        /// Always reports true; the empty setter means inline monitoring cannot be switched off
        /// through this object.
        /// </summary>
        public bool EnableInlineMonitoring
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// The color of syntactical elements detected as flow control.
        /// </summary>
        public Color FlowControlForegroundColor
        {
            // The flow-control and boolean colors are constants, unlike the comment and monitoring
            // colors stored above.
            get { return Color.Black; }
            set { }
        }

        /// <summary>
        /// The color of syntactical elements detected as flow control.
        /// </summary>
        public Color FlowControlBackgroundColor
        {
            get { return Color.PaleGreen; }
            set { }
        }

        /// <summary>
        /// The color of syntactical elements detected as boolean.
        /// </summary>
        public Color BooleanForegroundColor
        {
            get { return Color.Olive; }
            set { }
        }

        /// <summary>
        /// The color of syntactical elements detected as boolean.
        /// </summary>
        public Color BooleanBackgroundColor
        {
            get { return Color.White; }
            set { }
        }

        /// <summary>
        /// The font style of syntactical elements detected as boolean.
        /// </summary>
        public FontStyle BooleanFontStyle
        {
            get { return FontStyle.Regular; }
            set { }
        }
        #endregion

        #region IAdapterOptions(FBD-Editor) Members

        /// <summary>
        /// The FBD-Editor options are constants as well; neither line-break flag can be turned on.
        /// </summary>
        public bool NetworkLinebreaksLD
        {
            get { return false; }
            set { }
        }

        public bool NetworkLinebreaksFBD
        {
            get { return false; }
            set { }
        }

        public bool ShowOperandComment
        {
            get { return false; }
            set { }
        }

        public bool ShowSymbolAddress
        {
            get { return false; }
            set { }
        }

        public bool FixedSizeOperand
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// The layout sizes are constant: an operand width of 23 and heights of 1 for operands,
        /// operand comments and symbol comments.
        /// </summary>
        public int OperandWidth
        {
            get { return 23; }
            set { }
        }

        public int OperandHeight
        {
            get { return 1; }
            set { }
        }

        public int OperandCommentHeight
        {
            get { return 1; }
            set { }
        }

        public int SymbolCommentHeight
        {
            get { return 1; }
            set { }
        }

        /// <summary>
        /// Box icons always show, while empty pins and placeholder operands are always off.
        /// </summary>
        public bool ShowBoxIcon
        {
            get { return true; }
            set { }
        }

        public bool EmptyFBPins
        {
            get { return false; }
            set { }
        }

        public bool PlaceholderOperand
        {
            get { return false; }
            set { }
        }
        #endregion

        #region IAdapterOptions(Nwlist/Nwmwlist) Members

        /// <summary>
        /// The default network content for all three languages reports 0 and ignores writes.
        /// </summary>
        public int DefaultFBDNetworkContent
        {
            get { return 0; }
            set { }
        }

        public int DefaultLDNetworkContent
        {
            get { return 0; }
            set { }
        }

        public int DefaultILNetworkContent
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Which operand should be selected after insertion in the default language of the editor
        /// </summary>
        public int AfterInsertionSelectFBD
        {
            // The after-insertion selections for FBD, LD and IL all report 0 and discard writes.
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Which operand should be selected after insertion in the default language of the editor
        /// </summary>
        public int AfterInsertionSelectLD
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Which operand should be selected after insertion in the default language of the editor
        /// </summary>
        public int AfterInsertionSelectIL
        {
            get { return 0; }
            set { }
        }

        #endregion

        /// <summary>
        /// Print Fit Method of Print Preview
        /// </summary>
        public int PrintFitMethod
        {
            // The print options are fixed: the fit method is 0, avoiding element cuts and marking
            // connections are on, and none of them is stored.
            get { return 0; }
            set { }
        }

        /// <summary>
        /// Avoid cut of elements (FBD only)
        /// </summary>
        public bool PrintAvoidElementsCut
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Mark cross page connections (FBD only)
        /// </summary>
        public bool PrintMarkConnections
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Shows separator lines between networks
        /// </summary>
        public bool ShowNetworkSeparators
        {
            // Network separators always read as hidden, whatever is written.
            get { return false; }
            set { }
        }

        #endregion
    }
}
