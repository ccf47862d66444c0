/*
 * Supplies the ladder editor's theme colors as nullable properties, each looked up by a fixed
 * lowercase key in one dictionary that other code fills through CurrentThemeColors. A key that is
 * absent, or present with a null value, gives null, which per the summary below means the editor's
 * own color is used. The lookup runs on every property read, so dictionary changes take effect on
 * the next read without rebuilding the object.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ELREVIA.LadderEditor;

namespace PELTELOR.ELREVIA.LadderEditor
{
    public class LadderTheme : IThemeLadderGeneralColors
    {
        #region internal THEME interfaces

        internal bool ThemesEnabled { get; set; }

        /// <summary>
        /// Values are nullable, so an entry stored as null reads the same as no entry at all.
        /// </summary>
        private readonly Dictionary<string, Color?> _currentThemeColors = new Dictionary<string, Color?>();

        /// <summary>
        /// Returns the live instance, not a copy; ThemeHelper.ReinitThemeDict adds and overwrites
        /// entries through it.
        /// </summary>
        internal Dictionary<string, Color?> CurrentThemeColors => _currentThemeColors;

        #endregion

        #region Colors

        /// <summary>
        /// if null editor color used
        /// gets color from dictionary and returns it, or null if dict does not contain color for given key
        /// </summary>
        /// <param name="key">color key</param>
        /// <returns>color or null</returns>
        private Color? GetColorOrNullFromDict(string key)
        {
            // The default comparer is case-sensitive, so stored keys must match the lowercase
            // literals exactly.
            if (_currentThemeColors.ContainsKey(key))
            {
                return _currentThemeColors[key];
            }

            return null;
        }

        /// <summary>
        /// Each key is the lowercased property name, e.g. PageBackground reads "pagebackground".
        /// </summary>
        public Color? PageBackground => GetColorOrNullFromDict("pagebackground");

        public Color? PageForeground => GetColorOrNullFromDict("pageforeground");

        public Color? ConnectionsAndPins => GetColorOrNullFromDict("connectionsandpins");

        public Color? StandardItemForeground => GetColorOrNullFromDict("standarditemforeground");

        public Color? StandardItemBackground => GetColorOrNullFromDict("standarditembackground");

        public Color? RubberBand => GetColorOrNullFromDict("rubberband");

        public Color? StandardItemAlternativebackground => GetColorOrNullFromDict("standarditemalternativebackground");

        public Color? CommentForeground => GetColorOrNullFromDict("commentforeground");

        public Color? CommentBackground => GetColorOrNullFromDict("commentbackground");

        public Color? Selectedforeground => GetColorOrNullFromDict("selectedforeground");

        public Color? Selectedbackground => GetColorOrNullFromDict("selectedbackground");

        public Color? SelectedAlternativebackground => GetColorOrNullFromDict("selectedalternativebackground");

        public Color? MonitoringBackground => GetColorOrNullFromDict("monitoringbackground");

        public Color? MonitoringForeground => GetColorOrNullFromDict("monitoringforeground");

        public Color? MonitoringBoolTrue => GetColorOrNullFromDict("monitoringbooltrue");

        public Color? MonitoringBoolFalse => GetColorOrNullFromDict("monitoringboolfalse");

        public Color? FlowControlBackground => GetColorOrNullFromDict("flowcontrolbackground");

        public Color? FlowControlForeground => GetColorOrNullFromDict("flowcontrolforeground");

        #endregion
    }
}
