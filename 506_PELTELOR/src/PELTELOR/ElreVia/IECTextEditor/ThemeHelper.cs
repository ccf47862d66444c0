/*
 * Resolves the code editor's colors and font styles from a theme object whose entries are strings,
 * and falls back to built-in values when a theme leaves an entry out. Each color property reads
 * CurrentTheme on every access. It passes one entry and the theme's name table to AsColor, then
 * uses ?? to substitute a fixed color or another property when AsColor returns null. CurrentTheme
 * comes from ThemeSelectionHelper when ThemesEnabled is set and that helper returns a non-null
 * theme; otherwise it is the static DefaultTheme. DefaultTheme is built once from the
 * Default*Color fields and the lazily filled DefaultColorNames table. Font style strings are
 * parsed into FontStyle flags by AsFontStyle.
 */
using System.Collections.Generic;

using System.Drawing;
using System.Linq;


namespace PELTELOR.ElreVia.IECTextEditor
{
   /// <summary>
   /// Beyond the currentTheme reference it keeps no theme data, so every property is recomputed
   /// from CurrentTheme when it is read. Callers therefore see a different selected theme the next
   /// time they read a property.
   /// </summary>
   public class ThemeHelper
   {
      /// <summary>
      /// Base of most fallback chains: the result is Black when the theme has no colors, no general
      /// section, no foreground entry, or an entry AsColor cannot resolve. Many properties fall
      /// back to this one. For example, a theme with only general.foreground = "#202020" gives that
      /// gray for keywords, comments, the caret and margin text alike.
      /// </summary>
      internal Color ForegroundColor => AsColor( CurrentTheme.colors?.general?.foreground, CurrentTheme.colorNames ) ?? Color.Black;
      /// <summary>
      /// Second base of the fallback chains: a missing or unresolvable background becomes White,
      /// and the background-type properties below inherit whatever this returns.
      /// </summary>
      internal Color BackgroundColor => AsColor( CurrentTheme.colors?.general?.background, CurrentTheme.colorNames ) ?? Color.White;
      /// <summary>
      /// Fallbacks chain through other properties: a missing lineHighlight resolves to
      /// BackgroundColor, which itself falls back to White. The worst case is therefore two theme
      /// lookups and then a constant.
      /// </summary>
      internal Color LineHighlightColor => AsColor( CurrentTheme.colors?.general?.lineHighlight, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal Color BracketHighlightColor => AsColor( CurrentTheme.colors?.general?.bracketHighlight, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color EolMarkerColor => AsColor( CurrentTheme.colors?.general?.eolMarker, CurrentTheme.colorNames ) ?? Color.Gray;
      internal Color WrapGuideColor => AsColor( CurrentTheme.colors?.general?.wrapGuide, CurrentTheme.colorNames ) ?? Color.Gray;
      internal Color CaretColor => AsColor( CurrentTheme.colors?.general?.caret, CurrentTheme.colorNames ) ?? ForegroundColor;
      /// <summary>
      /// The LightBlue constant only takes effect for a selected theme that lacks this entry,
      /// because DefaultTheme supplies LightSteelBlue here.
      /// </summary>
      internal Color SelectionColor => AsColor( CurrentTheme.colors?.general?.selection, CurrentTheme.colorNames ) ?? Color.LightBlue;
      internal Color InactiveSelectionColor => AsColor( CurrentTheme.colors?.general?.inactiveSelection, CurrentTheme.colorNames ) ?? Color.Gray;
      internal Color SymbolHighlightColor => AsColor( CurrentTheme.colors?.general?.symbolHighlight, CurrentTheme.colorNames ) ?? Color.Gray;

      /// <summary>
      /// Margin colors fall back to the general text properties, not to DefaultTheme's margin
      /// entries. A partial theme that sets only foreground and background therefore gets margins
      /// in those same colors.
      /// </summary>
      internal Color MarginBackgroundColor => AsColor( CurrentTheme.colors?.general?.marginBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal Color MarginForegroundColor => AsColor( CurrentTheme.colors?.general?.marginForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color MarginHighlightColor => AsColor( CurrentTheme.colors?.general?.marginHighlight, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal Color MarginBracketHighlightColor => AsColor( CurrentTheme.colors?.general?.marginBracketHighlight, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color MarginFocusBorderColor => AsColor( CurrentTheme.colors?.general?.marginFocusBorder, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color MarginNoFocusBorderColor => AsColor( CurrentTheme.colors?.general?.marginNoFocusBorder, CurrentTheme.colorNames ) ?? Color.Gray;

      internal Color FoldLineForegroundColor => AsColor( CurrentTheme.colors?.general?.foldLineForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color FoldLineBackgroundColor => AsColor( CurrentTheme.colors?.general?.foldLineBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      /// <summary>
      /// Font style properties have no ?? fallback; AsFontStyle turns a null or unrecognized entry
      /// into Regular. A theme that omits foldLine therefore draws fold lines regular, not italic
      /// as DefaultTheme specifies.
      /// </summary>
      internal FontStyle FoldLineFontStyle => AsFontStyle( CurrentTheme.fontStyles?.general?.foldLine );


      /// <summary>
      /// The Default…Color fields here and below are read by DefaultTheme's initializer, which
      /// converts them to strings. The instance properties do not read them: they fall back to
      /// ForegroundColor or BackgroundColor. Changing one of these colors therefore only changes
      /// the built-in theme.
      /// </summary>
      internal static readonly Color DefaultBooleanForegroundColor = Color.Olive;
      internal static readonly Color DefaultBooleanBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultBooleanFontStyle = FontStyle.Regular;

      /// <summary>
      /// IEC 61131 token colors fall back to the general text colors. A theme with a general
      /// section but no iec61131 section renders every token kind in the plain foreground on the
      /// plain background.
      /// </summary>
      internal Color BooleanForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.booleanForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color BooleanBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.booleanBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle BooleanFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.boolean );

      internal static readonly Color DefaultDateForegroundColor = Color.Olive;
      internal static readonly Color DefaultDateBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultDateFontStyle = FontStyle.Regular;

      internal Color DateForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.dateForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color DateBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.dateBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle DateFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.date );

      internal static readonly Color DefaultDateAndTimeForegroundColor = Color.Olive;
      internal static readonly Color DefaultDateAndTimeBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultDateAndTimeFontStyle = FontStyle.Regular;

      internal Color DateAndTimeForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.dateAndTimeForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color DateAndTimeBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.dateAndTimeBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle DateAndTimeFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.dateAndTime );

      internal static readonly Color DefaultDurationForegroundColor = Color.Olive;
      internal static readonly Color DefaultDurationBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultDurationFontStyle = FontStyle.Regular;

      internal Color DurationForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.durationForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color DurationBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.durationBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle DurationFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.duration );

      internal static readonly Color DefaultTimeOfDayForegroundColor = Color.Olive;
      internal static readonly Color DefaultTimeOfDayBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultTimeOfDayFontStyle = FontStyle.Regular;

      internal Color TimeOfDayForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.timeOfDayForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color TimeOfDayBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.timeOfDayBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle TimeOfDayFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.timeOfDay );

      internal static readonly Color DefaultDoubleByteStringForegroundColor = Color.Olive;
      internal static readonly Color DefaultDoubleByteStringBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultDoubleByteStringFontStyle = FontStyle.Regular;

      internal Color DoubleByteStringForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.doubleByteStringForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color DoubleByteStringBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.doubleByteStringBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle DoubleByteStringFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.doubleByteString );

      internal static readonly Color DefaultSingleByteStringForegroundColor = Color.Olive;
      internal static readonly Color DefaultSingleByteStringBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultSingleByteStringFontStyle = FontStyle.Regular;

      internal Color SingleByteStringForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.singleByteStringForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color SingleByteStringBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.singleByteStringBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle SingleByteStringFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.singleByteString );

      internal static readonly Color DefaultIntegerForegroundColor = Color.Olive;
      internal static readonly Color DefaultIntegerBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultIntegerFontStyle = FontStyle.Regular;

      internal Color IntegerForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.integerForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color IntegerBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.integerBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle IntegerFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.integer );

      internal static readonly Color DefaultRealForegroundColor = Color.Olive;
      internal static readonly Color DefaultRealBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultRealFontStyle = FontStyle.Regular;

      internal Color RealForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.realForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color RealBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.realBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle RealFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.real );

      internal static readonly Color DefaultCommentForegroundColor = Color.Teal;
      internal static readonly Color DefaultCommentBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultCommentFontStyle = FontStyle.Italic;

      internal Color CommentForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.commentForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color CommentBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.commentBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle CommentFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.comment );

      internal static readonly Color DefaultDocCommentForegroundColor = Color.Teal;
      internal static readonly Color DefaultDocCommentBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultDocCommentFontStyle = FontStyle.Italic;

      internal Color DocCommentForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.docCommentForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color DocCommentBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.docCommentBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle DocCommentFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.docComment );

      internal static readonly Color DefaultPragmaForegroundColor = Color.DarkGray;
      internal static readonly Color DefaultPragmaBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultPragmaFontStyle = FontStyle.Bold;

      internal Color PragmaForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.pragmaForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color PragmaBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.pragmaBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle PragmaFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.pragma );

      internal static readonly Color DefaultRegionPragmaForegroundColor = Color.DarkGray;
      internal static readonly Color DefaultRegionPragmaBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultRegionPragmaFontStyle = FontStyle.Regular;

      internal Color RegionPragmaForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.regionPragmaForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color RegionPragmaBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.regionPragmaBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle RegionPragmaFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.regionPragma );

      internal static readonly Color DefaultDirectVariableForegroundColor = Color.DarkMagenta;
      internal static readonly Color DefaultDirectVariableBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultDirectVariableFontStyle = FontStyle.Regular;

      internal Color DirectVariableForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.directVariableForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color DirectVariableBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.directVariableBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle DirectVariableFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.directVariable );

      internal static readonly Color DefaultIdentifierForegroundColor = Color.Black;
      internal static readonly Color DefaultIdentifierBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultIdentifierFontStyle = FontStyle.Regular;

      internal Color IdentifierForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.identifierForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color IdentifierBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.identifierBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle IdentifierFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.identifier );

      internal static readonly Color DefaultOperatorForegroundColor = Color.MediumBlue;
      internal static readonly Color DefaultOperatorBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultOperatorFontStyle = FontStyle.Regular;

      internal Color OperatorForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.operatorForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color OperatorBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.operatorBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle OperatorFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.@operator );

      internal static readonly Color DefaultKeywordForegroundColor = Color.MediumBlue;
      internal static readonly Color DefaultKeywordBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultKeywordFontStyle = FontStyle.Bold;

      internal Color KeywordForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.keywordForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color KeywordBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.keywordBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle KeywordFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.keyword );

      internal static readonly Color DefaultErrorForegroundColor = Color.Red;
      internal static readonly Color DefaultErrorBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultErrorFontStyle = FontStyle.Underline;

      internal Color ErrorForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.errorForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color ErrorBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.errorBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle ErrorFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.error );

      internal static readonly Color DefaultUnusedForegroundColor = Color.LightGray;
      internal static readonly Color DefaultUnusedBackgroundColor = Color.White;
      internal static readonly FontStyle DefaultUnusedFontStyle = FontStyle.Italic;

      internal Color UnusedForegroundColor => AsColor( CurrentTheme.colors?.iec61131?.unusedForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color UnusedBackgroundColor => AsColor( CurrentTheme.colors?.iec61131?.unusedBackground, CurrentTheme.colorNames ) ?? BackgroundColor;
      internal FontStyle UnusedFontStyle => AsFontStyle( CurrentTheme.fontStyles?.iec61131?.unused );

      /// <summary>
      /// The online colors have no Default* fields; their built-in values exist only as literals in
      /// DefaultTheme.online.
      /// </summary>
      internal Color MonitoringForegroundColor => AsColor( CurrentTheme.colors?.online?.monitoringForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color MonitoringBackgroundColor => AsColor( CurrentTheme.colors?.online?.monitoringBackground, CurrentTheme.colorNames ) ?? BackgroundColor;

      internal Color FlowControlForegroundColor => AsColor( CurrentTheme.colors?.online?.flowControlForeground, CurrentTheme.colorNames ) ?? ForegroundColor;
      internal Color FlowControlBackgroundColor => AsColor( CurrentTheme.colors?.online?.flowControlBackground, CurrentTheme.colorNames ) ?? BackgroundColor;

      internal static readonly Color DefaultHighlightSubSearchResultColor = Color.Yellow;

      /// <summary>
      /// Unlike most properties, this one falls back to the same constant DefaultTheme uses,
      /// Yellow, rather than to another property.
      /// </summary>
      internal Color HighlightSubSearchResultColor => AsColor( CurrentTheme.colors?.general?.highlightSubSearchResult, CurrentTheme.colorNames ) ?? Color.Yellow;

      /// <summary>
      /// Selects where CurrentTheme comes from. An auto-property bool starts false, so a new
      /// instance resolves everything from DefaultTheme until this is set to true.
      /// </summary>
      internal bool ThemesEnabled { get; set; }

      /// <summary>
      /// Backing field for CurrentTheme. Both getter branches assign it, so after any read it holds
      /// the theme that read returned.
      /// </summary>
      Theme currentTheme;
      /// <summary>
      /// The getter never returns null, which every property relies on for its first member access.
      /// Only the theme object itself is guaranteed, though: its colors, fontStyles and colorNames
      /// may still be null, and the ?. chains handle that.
      /// </summary>
      internal Theme CurrentTheme
      {
         get
         {
            // When themes are enabled, the selection is fetched again on each read. Each color
            // property reads CurrentTheme twice, once for colors and once for colorNames, so both
            // reads pass through here.
            if ( ThemesEnabled )
            {
               // Don't store the current theme locally because it may change dynamically over time
               currentTheme = ThemeSelectionHelper.CurrentTheme;
               // A null selection falls back to DefaultTheme, so callers get built-in colors
               // rather than a null theme.
               if ( currentTheme == null )
               {
                  currentTheme = DefaultTheme;
               }
            }
            else
            {
               // With themes disabled, the built-in theme is returned regardless of what the
               // selection helper holds.
               currentTheme = DefaultTheme;
            }

            return currentTheme;
         }
         set { currentTheme = value ?? DefaultTheme; }
      }

      /// <summary>
      /// Cache behind DefaultColorNames. Static field initializers run in textual order, so this
      /// null assignment runs before DefaultTheme's initializer fills the cache and does not wipe
      /// it afterwards.
      /// </summary>
      static Dictionary<string, string> defaultColorNames = null;

      /// <summary>
      /// Maps color names to hex strings for AsColor. ColorTranslator.ToHtml returns a name rather
      /// than a hex string for a named color such as Color.White. The entries DefaultTheme builds
      /// with ToHtml therefore reach AsColor as names like "White" and resolve only through this
      /// lookup. This same dictionary instance becomes DefaultTheme.colorNames.
      /// </summary>
      static Dictionary<string, string> DefaultColorNames
      {
         get
         {
            // First filled during DefaultTheme's static initialization; later reads return the
            // same instance.
            if (defaultColorNames == null)
            {
               defaultColorNames = new Dictionary<string, string>();
               // Keys use the exact spelling ToHtml produces. The dictionary uses the default
               // case-sensitive string comparer, so a theme entry spelled "white" would not match
               // this key.
               defaultColorNames.Add(nameof(Color.White), "#FFFFFF");
               defaultColorNames.Add(nameof(Color.Black), "#000000");
               defaultColorNames.Add(nameof(Color.LightYellow), "#FFFFE0");
               defaultColorNames.Add(nameof(Color.Teal), "#008080");
               defaultColorNames.Add(nameof(Color.SteelBlue), "#4682B4");
               defaultColorNames.Add(nameof(Color.LightSteelBlue), "#B0C4DE");
               defaultColorNames.Add(nameof(Color.Firebrick), "#B22222");
               defaultColorNames.Add(nameof(Color.LightGray), "#D3D3D3");
               // ToHtml spells Color.LightGray as "LightGrey", and that is the form DefaultTheme's
               // foldLineBackground, marginNoFocusBorder and unusedForeground entries carry. Both
               // spellings are mapped to the same hex value.
               defaultColorNames.Add("LightGrey", "#D3D3D3");
               defaultColorNames.Add(nameof(Color.Olive), "#808000");
               defaultColorNames.Add(nameof(Color.DarkGray), "#A9A9A9");
               defaultColorNames.Add(nameof(Color.DarkMagenta), "#8B008B");
               defaultColorNames.Add(nameof(Color.MediumBlue), "#0000CD");
               defaultColorNames.Add(nameof(Color.Red), "#FF0000");
               defaultColorNames.Add(nameof(Color.PeachPuff), "#FFDAB9");
               defaultColorNames.Add(nameof(Color.PaleGreen), "#98FB98");
               defaultColorNames.Add(nameof(Color.Yellow), "#FFFF00");
               defaultColorNames.Add(nameof(Color.Blue), "#0000FF");
               // Keys need not be System.Drawing color names; any name a theme entry uses can be
               // given a hex value here.
               defaultColorNames.Add("RedBrown", "#653306");
            }
            return defaultColorNames;
         }
      }

      /// <summary>
      /// Built once during static initialization, after the Default*Color fields and
      /// defaultColorNames because initializers run in textual order. Placed higher, it would read
      /// those fields while they still hold default(Color). Each color entry is either a hex
      /// literal or a name present in DefaultColorNames, so with this theme the properties' ??
      /// fallbacks are not reached.
      /// </summary>
      internal static readonly Theme DefaultTheme = new Theme
      {
         colorNames = DefaultColorNames,
         colors = new Colors
         {
            general = new GeneralColors
            {
               background = ColorTranslator.ToHtml( Color.White ),
               bracketHighlight = ColorTranslator.ToHtml( Color.Black ),
               caret = ColorTranslator.ToHtml( Color.Black ),
               eolMarker = ColorTranslator.ToHtml( Color.Teal ),
               foldLineBackground = ColorTranslator.ToHtml( Color.LightGray ),
               foldLineForeground = ColorTranslator.ToHtml( Color.Teal ),
               foreground = ColorTranslator.ToHtml( Color.Black ),
               inactiveSelection = "#F0F0F0",
               symbolHighlight = "#F0F0F0",
               lineHighlight = ColorTranslator.ToHtml( Color.LightYellow ),
               marginBackground = ColorTranslator.ToHtml( Color.White ),
               marginBracketHighlight = ColorTranslator.ToHtml( Color.SteelBlue ),
               marginFocusBorder = ColorTranslator.ToHtml( Color.Teal ),
               marginForeground = ColorTranslator.ToHtml( Color.SteelBlue ),
               marginHighlight = ColorTranslator.ToHtml( Color.Firebrick ),
               marginNoFocusBorder = ColorTranslator.ToHtml( Color.LightGray ),
               selection = ColorTranslator.ToHtml( Color.LightSteelBlue ),
               wrapGuide = ColorTranslator.ToHtml( Color.SteelBlue ),
               highlightSubSearchResult = ColorTranslator.ToHtml(DefaultHighlightSubSearchResultColor)
            },
            iec61131 = new Iec61131Colors
            {
               booleanBackground = ColorTranslator.ToHtml( DefaultBooleanBackgroundColor ),
               booleanForeground = ColorTranslator.ToHtml( DefaultBooleanForegroundColor ),
               commentBackground = ColorTranslator.ToHtml( DefaultCommentBackgroundColor ),
               commentForeground = ColorTranslator.ToHtml( DefaultCommentForegroundColor ),
               dateAndTimeBackground = ColorTranslator.ToHtml( DefaultDateAndTimeBackgroundColor ),
               dateAndTimeForeground = ColorTranslator.ToHtml( DefaultDateAndTimeForegroundColor ),
               dateBackground = ColorTranslator.ToHtml( DefaultDateBackgroundColor ),
               dateForeground = ColorTranslator.ToHtml( DefaultDateForegroundColor ),
               directVariableBackground = ColorTranslator.ToHtml( DefaultDirectVariableBackgroundColor ),
               directVariableForeground = ColorTranslator.ToHtml( DefaultDirectVariableForegroundColor ),
               docCommentBackground = ColorTranslator.ToHtml( DefaultDocCommentBackgroundColor ),
               docCommentForeground = ColorTranslator.ToHtml( DefaultDocCommentForegroundColor ),
               doubleByteStringBackground = ColorTranslator.ToHtml( DefaultDoubleByteStringBackgroundColor ),
               doubleByteStringForeground = ColorTranslator.ToHtml( DefaultDoubleByteStringForegroundColor ),
               durationBackground = ColorTranslator.ToHtml( DefaultDurationBackgroundColor ),
               durationForeground = ColorTranslator.ToHtml( DefaultDurationForegroundColor ),
               errorBackground = ColorTranslator.ToHtml( DefaultErrorBackgroundColor ),
               errorForeground = ColorTranslator.ToHtml( DefaultErrorForegroundColor ),
               unusedBackground = ColorTranslator.ToHtml(DefaultUnusedBackgroundColor),
               unusedForeground = ColorTranslator.ToHtml(DefaultUnusedForegroundColor),
               identifierBackground = ColorTranslator.ToHtml( DefaultIdentifierBackgroundColor ),
               identifierForeground = ColorTranslator.ToHtml( DefaultIdentifierForegroundColor ),
               integerBackground = ColorTranslator.ToHtml( DefaultIntegerBackgroundColor ),
               integerForeground = ColorTranslator.ToHtml( DefaultIntegerForegroundColor ),
               keywordBackground = ColorTranslator.ToHtml( DefaultKeywordBackgroundColor ),
               keywordForeground = ColorTranslator.ToHtml( DefaultKeywordForegroundColor ),
               operatorBackground = ColorTranslator.ToHtml( DefaultOperatorBackgroundColor ),
               operatorForeground = ColorTranslator.ToHtml( DefaultOperatorForegroundColor ),
               pragmaBackground = ColorTranslator.ToHtml( DefaultPragmaBackgroundColor ),
               pragmaForeground = ColorTranslator.ToHtml( DefaultPragmaForegroundColor ),
               realBackground = ColorTranslator.ToHtml( DefaultRealBackgroundColor ),
               realForeground = ColorTranslator.ToHtml( DefaultRealForegroundColor ),
               regionPragmaBackground = ColorTranslator.ToHtml( DefaultRegionPragmaBackgroundColor ),
               regionPragmaForeground = ColorTranslator.ToHtml( DefaultRegionPragmaForegroundColor ),
               singleByteStringBackground = ColorTranslator.ToHtml( DefaultSingleByteStringBackgroundColor ),
               singleByteStringForeground = ColorTranslator.ToHtml( DefaultSingleByteStringForegroundColor ),
               timeOfDayBackground = ColorTranslator.ToHtml( DefaultTimeOfDayBackgroundColor ),
               timeOfDayForeground = ColorTranslator.ToHtml( DefaultTimeOfDayForegroundColor ),
            },
            online = new OnlineColors
            {
               flowControlBackground = ColorTranslator.ToHtml( Color.PaleGreen ),
               flowControlForeground = ColorTranslator.ToHtml( Color.Black ),
               monitoringForeground = ColorTranslator.ToHtml( Color.Black ),
               monitoringBackground = ColorTranslator.ToHtml( Color.PeachPuff )
            },
         },

         fontStyles = new FontStyles
         {
            general = new GeneralFontStyles
            {
               foldLine = "italic"
            },

            iec61131 = new Iec61131FontStyles
            {
               boolean = "regular",
               comment = "italic",
               date = "regular",
               dateAndTime = "regular",
               directVariable = "regular",
               docComment = "italic",
               doubleByteString = "regular",
               duration = "regular",
               error = "underline",
               identifier = "regular",
               integer = "regular",
               keyword = "bold",
               @operator = "regular",
               pragma = "bold",
               real = "regular",
               regionPragma = "regular",
               singleByteString = "regular",
               timeOfDay = "regular",
               unused = "italic"
            }
         }
      };



      /// <summary>
      /// Returns null rather than throwing for every unusable spec, so callers can chain ?? to a
      /// fallback. A spec starting with # is parsed as HTML hex. Any other spec is used only as a
      /// key into colorNames, so a .NET color name missing from the table, such as "Purple", yields
      /// null even though FromHtml could parse it.
      /// </summary>
      internal static Color? AsColor(string spec, Dictionary<string, string> colorNames)
      {
         Color? result;

         try
         {
            // A missing theme entry arrives here as null whenever the caller's ?. chain hit null
            // at any level.
            if (spec == null)
            {
               result = null;
            }
            else if (spec.StartsWith("#"))
            {
               // Example: "#F0F0F0" gives RGB 240,240,240 with full alpha. Anything FromHtml
               // rejects by throwing ends in the catch below and yields null.
               Color color = ColorTranslator.FromHtml(spec);
               // Color.Empty is treated as missing, so the caller's fallback applies instead of an
               // empty color.
               result = color != Color.Empty ? color : (Color?)null;
            }
            else
            {
               // A theme without a colorNames table can only express colors as # hex; every named
               // entry then resolves to null.
               if (colorNames != null)
               {
                  // When the key is absent, TryGetValue leaves htmlColor null, and the next check
                  // relies on that. A key whose stored value is null is handled the same way.
                  // Example: "LightGrey" gives "#D3D3D3", which becomes RGB 211,211,211.
                  colorNames.TryGetValue(spec, out string htmlColor);

                  if (htmlColor != null)
                  {
                     // The looked-up value is also passed through FromHtml, so a table entry may
                     // hold hex or any other form FromHtml accepts.
                     Color color = ColorTranslator.FromHtml(htmlColor);
                     result = color != Color.Empty ? color : (Color?)null;
                  }
                  else
                  {
                     result = null;
                  }
               }
               else
               {
                  result = null;
               }
            }
         }
         catch
         {
            // Any exception, whether from FromHtml or from the dictionary lookup, becomes null. A
            // bad theme entry therefore falls back instead of propagating to the property reader.
            result = null;
         }

         return result;
      }


      /// <summary>
      /// Parses a comma-separated list of style words into combined FontStyle flags. Example: "
      /// Bold , ITALIC" splits into "bold" and "italic" after Trim and ToLowerInvariant, giving
      /// Bold | Italic. Unknown words match no case and are ignored; so are "regular" and the empty
      /// piece in "bold,,". Null or unrecognized input therefore gives Regular.
      /// </summary>
      FontStyle AsFontStyle( string fs )
      {
         // Regular is the zero flag, so OR-ing styles into it yields exactly the listed ones.
         FontStyle fontStyle = FontStyle.Regular;

         // Null yields an empty sequence instead of throwing. The Select is lazy, so each piece is
         // trimmed and lowercased as the loop reaches it.
         IEnumerable<string> split = fs == null ? new string[] { } : fs.Split( ',' ).Select( p => p.Trim().ToLowerInvariant() );

         foreach ( string fontStyleCode in split )
         {
            // A repeated word such as "bold,bold" changes nothing, because OR-ing the same flag
            // twice gives the same value.
            switch ( fontStyleCode )
            {
               case "bold":
                  fontStyle |= FontStyle.Bold;
                  break;

               case "italic":
                  fontStyle |= FontStyle.Italic;
                  break;

               case "underline":
                  fontStyle |= FontStyle.Underline;
                  break;

               case "strikeout":
                  fontStyle |= FontStyle.Strikeout;
                  break;
            }
         }

         // At most the four handled flags are combined here; the result is Regular when no word
         // matched.
         return fontStyle;
      }
   }
}
