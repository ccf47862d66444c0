/*
 * Plain settable classes, shaped for JSON deserialization with the imported Newtonsoft.Json, hold
 * a theme's colors and font styles as raw strings grouped by section. The Colors class also keeps
 * two internal dictionaries of resolved System.Drawing colors for the graphical editor and CFC
 * sections. ThemeSevice exposes the theme through IThemeService and reads
 * ThemeSelectionHelper.CurrentTheme afresh on every call, so its answers follow whichever theme is
 * current at call time. AsColor turns a spec string into a color using the current theme's
 * colorNames table. GetSectionColors returns one of the two resolved dictionaries, chosen by
 * section name.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Text;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using Newtonsoft.Json;

namespace PELTELOR.ElreVia.IECTextEditor
{
    #region Theme JSON Representation

    /// <summary>
    /// Root of a theme: colorNames is the string-to-string table passed to ThemeHelper.AsColor with
    /// every spec, colors holds per-section color specs and fontStyles holds per-category style
    /// strings.
    /// </summary>
    class Theme
    {
        public Dictionary<string, string> colorNames {get; set;}
        
        public Colors colors {get; set;}

        public FontStyles fontStyles {get; set;}
    }

    /// <summary>
    /// general, iec61131 and online are typed groups of spec strings, while graphical_editor_colors
    /// and cfc_colors are open string maps keyed by whatever names the theme supplies.
    /// </summary>
    class Colors
    {
        public GeneralColors general { get; set; }
        
        public Iec61131Colors iec61131 { get; set; }

        public OnlineColors online { get; set; }

        public Dictionary<string, string> graphical_editor_colors { get; set; }

        public Dictionary<string, string> cfc_colors { get; set; }

        /// <summary>
        /// Resolved counterpart of the graphical editor section, returned as the live instance:
        /// GetSectionColors hands out this same dictionary, so an entry a caller adds or changes is
        /// seen by every later caller for as long as this theme stays current.
        /// </summary>
        internal Dictionary<string, System.Drawing.Color?> GraphicalEditor
        {
            get { return _dictGraphicalEditor; }
        }

        /// <summary>
        /// Same as GraphicalEditor, for the CFC section.
        /// </summary>
        internal Dictionary<string, System.Drawing.Color?> CFCColor
        {
            get { return _dictCFCColor; }
        }



        /// <summary>
        /// Readonly and created empty with the object, so the reference never changes and only its
        /// contents can; values are nullable, so a key can be present with no color.
        /// </summary>
        private readonly Dictionary<string, System.Drawing.Color?> _dictGraphicalEditor = new Dictionary<string, System.Drawing.Color?>();

        private readonly Dictionary<string, System.Drawing.Color?> _dictCFCColor = new Dictionary<string, System.Drawing.Color?>();
    }

    /// <summary>
    /// Two groups that match the general and iec61131 color groups; the online colors have no style
    /// counterpart.
    /// </summary>
    class FontStyles
    {
        public GeneralFontStyles general { get; set; }
        public Iec61131FontStyles iec61131 { get; set; }
    }

    /// <summary>
    /// Each property is an unparsed color spec that is resolved later through AsColor; nothing in
    /// these classes checks its format.
    /// </summary>
    class GeneralColors
    {
        public string foreground { get; set; }
        public string background { get; set; }
        public string lineHighlight { get; set; }
        public string bracketHighlight { get; set; }
        public string eolMarker { get; set; }
        public string wrapGuide { get; set; }
        public string caret { get; set; }
        public string selection { get; set; }
        public string inactiveSelection { get; set; }
        public string symbolHighlight { get; set; }
        public string marginBackground { get; set; }
        public string marginForeground { get; set; }
        public string marginHighlight { get; set; }
        public string marginBracketHighlight { get; set; }
        public string marginFocusBorder { get; set; }
        public string marginNoFocusBorder { get; set; }
        public string foldLineForeground { get; set; }
        public string foldLineBackground { get; set; }
        public string highlightSubSearchResult { get; set; }
    }

    /// <summary>
    /// Holds 19 foreground/background pairs, one for each token category, and each pair matches the
    /// same-named entry in Iec61131FontStyles.
    /// </summary>
    class Iec61131Colors
    {
        public string booleanForeground { get; set; }
        public string booleanBackground { get; set; }
        public string dateForeground { get; set; }
        public string dateBackground { get; set; }
        public string dateAndTimeForeground { get; set; }
        public string dateAndTimeBackground { get; set; }
        public string durationForeground { get; set; }
        public string durationBackground { get; set; }
        public string timeOfDayForeground { get; set; }
        public string timeOfDayBackground { get; set; }
        public string doubleByteStringForeground { get; set; }
        public string doubleByteStringBackground { get; set; }
        public string singleByteStringForeground { get; set; }
        public string singleByteStringBackground { get; set; }
        public string integerForeground { get; set; }
        public string integerBackground { get; set; }
        public string realForeground { get; set; }
        public string realBackground { get; set; }
        public string commentForeground { get; set; }
        public string commentBackground { get; set; }
        public string docCommentForeground { get; set; }
        public string docCommentBackground { get; set; }
        public string pragmaForeground { get; set; }
        public string pragmaBackground { get; set; }
        public string regionPragmaForeground { get; set; }
        public string regionPragmaBackground { get; set; }
        public string directVariableForeground { get; set; }
        public string directVariableBackground { get; set; }
        public string identifierForeground { get; set; }
        public string identifierBackground { get; set; }
        public string operatorForeground { get; set; }
        public string operatorBackground { get; set; }
        public string keywordForeground { get; set; }
        public string keywordBackground { get; set; }
        public string errorForeground { get; set; }
        public string errorBackground { get; set; }
        public string unusedForeground { get; set; }
        public string unusedBackground { get; set; }

    }

    /// <summary>
    /// Colors for online views, in foreground/background pairs.
    /// </summary>
    class OnlineColors
    {
        public string monitoringForeground { get; set; }
        public string monitoringBackground { get; set; }
        public string flowControlForeground { get; set; }
        public string flowControlBackground { get; set; }
    }

    class GeneralFontStyles
    {
        public string foldLine { get; set; }
    }

    class Iec61131FontStyles
    {
        public string boolean { get; set; }
        public string date { get; set; }
        public string dateAndTime { get; set; }
        public string duration { get; set; }
        public string timeOfDay { get; set; }
        public string doubleByteString { get; set; }
        public string singleByteString { get; set; }
        public string integer { get; set; }
        public string real { get; set; }
        public string comment { get; set; }
        public string docComment { get; set; }
        public string pragma { get; set; }
        public string regionPragma { get; set; }
        public string directVariable { get; set; }
        public string identifier { get; set; }
        public string @operator { get; set; }
        public string keyword { get; set; }
        public string error { get; set; }
        public string unused { get; set; }
    }
    #endregion

    /// <summary>
    /// Holds no fields, so every instance gives the same answers for the same current theme.
    /// </summary>
    [TypeGuid("{1300F26D-29B1-4DCB-8E60-D724CF78860B}")]
    public class ThemeSevice : IThemeService
    {
        /// <summary>
        /// Needs a current theme: a null CurrentTheme throws NullReferenceException here, and a
        /// null colorNames is passed to ThemeHelper as it is.
        /// </summary>
        public Nullable<System.Drawing.Color> AsColor(string spec)
        {
            return ThemeHelper.AsColor(spec, ThemeSelectionHelper.CurrentTheme.colorNames);
        }

        /// <summary>
        /// Matches the section by exact, case-sensitive equality with the two JSON section names;
        /// for example "cfc_colors" yields the live CFCColor dictionary, while "CFC_colors",
        /// "general" or null gets a new empty dictionary that is detached from the theme, so writes
        /// to it are lost.
        /// </summary>
        public IDictionary<string, System.Drawing.Color?> GetSectionColors(string section)
        {
            if (section == "cfc_colors")
                return ThemeSelectionHelper.CurrentTheme.colors.CFCColor;
            if (section == "graphical_editor_colors")
                return ThemeSelectionHelper.CurrentTheme.colors.GraphicalEditor;
            return new Dictionary<string, System.Drawing.Color?>();
        }


    }
}
