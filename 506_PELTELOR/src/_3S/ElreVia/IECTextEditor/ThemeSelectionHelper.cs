using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using Newtonsoft.Json;
using System.IO;
using System.Linq;

namespace _3S.ElreVia.IECTextEditor
{
    /// <summary>
    /// Centralized helper class for managing editor theme selection
    /// </summary>
    internal static class ThemeSelectionHelper
    {
        #region Fields
        /// <summary>
        /// Cached theme; stays null until the first read of CurrentTheme, and the setter never
        /// leaves it null.
        /// </summary>
        private static Theme s_currentTheme;
        #endregion

        #region Static Methods

        /// <summary>
        /// Gets the path to the themes folder
        /// </summary>
        public static string GetThemesFolder()
        {
            return Path.Combine(ComponentManager.Singleton.RootFolder, "Themes");
        }

        /// <summary>
        /// Gets the names of all installed themes
        /// </summary>
        public static string[] GetInstalledThemeNames()
        {
            // Any failure, such as a missing root folder or denied access, yields an empty array
            // instead of an exception.
            try
            {
                string sThemesFolder = GetThemesFolder();
                if (Directory.Exists(sThemesFolder))
                {
                    // Names are file names without the ".editortheme" extension, for example
                    // "Dark.editortheme" gives "Dark", which LoadTheme turns back into the same
                    // path.
                    return Directory.GetFiles(sThemesFolder, "*.editortheme")
                        .Select(path => Path.GetFileNameWithoutExtension(path))
                        .ToArray();
                }
            }
            catch { }
            return new string[0];
        }

        /// <summary>
        /// Gets the currently selected theme name from options
        /// </summary>
        public static string CurrentThemeName
        {
            get { return OptionsHelper.ThemeName; }
            set
            {
                try
                {
                    // On a missing or broken file LoadTheme returns null and the setter stores the
                    // default theme, yet the requested name is still saved in the options.
                    CurrentTheme = LoadTheme(value);
                    OptionsHelper.ThemeName = value;
                    // Runs after CurrentTheme is set, because the color lookup inside
                    // RefreshColorDictionaries reads CurrentTheme.colorNames.
                    RefreshColorDictionaries(CurrentTheme);
                }
                catch { }
            }
        }

        private static Theme LoadTheme(string themeName)
        {
            try
            {
                // Any read or parse failure is swallowed and turned into null, so callers must
                // handle null instead of an exception.
                return JsonConvert.DeserializeObject<Theme>(
                                    AuthFile.ReadAllText(Path.Combine(GetThemesFolder(),
                                    themeName + ".editortheme")));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the currently loaded Theme instance, loading it from disk if necessary.
        /// If no theme is selected or the file cannot be loaded, returns the default theme.
        /// </summary>
        internal static Theme CurrentTheme
        {
            get
            {
                if (s_currentTheme == null)
                {
                    string sThemeName = OptionsHelper.ThemeName;
                    // A blank name skips loading, so the default theme is used without touching
                    // disk.
                    if (!string.IsNullOrWhiteSpace(sThemeName))
                    {
                        s_currentTheme = LoadTheme(sThemeName);
                        // Color names are resolved through CurrentTheme while s_currentTheme is
                        // already set here, which avoids loading the theme a second time.
                        RefreshColorDictionaries(s_currentTheme);
                    }
                }
                // Fallback to default if still null
                if (s_currentTheme == null)
                    s_currentTheme = ThemeHelper.DefaultTheme;
                return s_currentTheme;
            }
            set { s_currentTheme = value ?? ThemeHelper.DefaultTheme; }
        }

        internal static void RefreshColorDictionaries(Theme themeToRefresh)
        {
            // Clearing first means duplicate keys cannot make Add throw when a theme is refreshed
            // more than once.
            themeToRefresh?.colors?.GraphicalEditor?.Clear();
            themeToRefresh?.colors?.CFCColor?.Clear();
            if (themeToRefresh?.colors?.graphical_editor_colors != null)
            {
                // Rebuild from current colors
                foreach (var kvp in themeToRefresh.colors.graphical_editor_colors)
                {
                    // Names are resolved against CurrentTheme, not themeToRefresh, so refreshing a
                    // theme other than the current one uses the current theme's color names.
                    themeToRefresh.colors.GraphicalEditor.Add(kvp.Key, ThemeHelper.AsColor(kvp.Value, CurrentTheme.colorNames));
                }
            }
            if (themeToRefresh?.colors?.cfc_colors != null)
            {
                // Rebuild from current colors
                foreach (var kvp in themeToRefresh.colors.cfc_colors)
                {
                    themeToRefresh.colors.CFCColor.Add(kvp.Key, ThemeHelper.AsColor(kvp.Value, CurrentTheme.colorNames));
                }
            }
        }
        #endregion
    }
}
