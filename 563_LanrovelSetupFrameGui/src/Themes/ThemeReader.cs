/*
 * Loads a color theme from an XML file in the setup's working folder and writes its colors into
 * the main window's resource dictionary. ApplyFromFile resolves and logs the path and deserializes
 * ThemeSettings. Apply then passes each setting to SetColor, which parses the hex string with
 * TryParseColor and hands the result to SetSolidColorBrush. That method updates both a Color
 * resource and the matching brush, animating brushes that can still change. A missing file or an
 * unparsable value leaves the existing resources untouched.
 */
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Contracts;
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Lanrovel.Setup.Frame.Gui.Themes
{
    /// <summary>
    /// Reads a predefined theme from a color theme xml file.
    /// </summary>
    /// <seealso cref="Lanrovel.Setup.Frame.Gui.Contracts.IThemeReader" />
    public class ThemeReader : IThemeReader
    {
        /// <summary>
        /// Color sourceDictionary
        /// </summary>
        private readonly Lazy<ResourceDictionary> resources;

        /// <summary>
        /// Reference to <see cref="ISetupController" />
        /// </summary>
        private readonly ISetupController setupConfig;

        /// <summary>
        /// Reference to <see cref="ISerializer" />
        /// </summary>
        private readonly ISerializer xmlFileAccess;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeReader"/> class.
        /// </summary>
        /// <param name="xmlFileAccess">Access to xml file system</param>
        /// <param name="setupConfig">Reference to SetupController</param>
        public ThemeReader(ISerializer xmlFileAccess, ISetupController setupConfig)
        {
            this.xmlFileAccess = xmlFileAccess;
            this.setupConfig = setupConfig;
            // The dictionary is looked up when the first color is applied and then cached, so
            // later calls keep writing to that same dictionary. If no main window exists at that
            // moment, the null reaches SetSolidColorBrush and throws.
            resources = new Lazy<ResourceDictionary>(() => Application.Current?.MainWindow?.Resources);
        }

        /// <summary>
        /// Tries to parse a supplied html color string into a Media.Color.
        /// </summary>
        /// <param name="v">The string containing the hex-color.</param>
        /// <param name="c">The resulting color</param>
        /// <returns>Result of try action</returns>
        public static bool TryParseColor(string v, out Color c)
        {
            // Null becomes empty, and surrounding whitespace plus any leading or trailing '#' are
            // removed, so "#FF8800" and " FF8800 " parse alike.
            var s = (v ?? string.Empty).Trim().Trim('#');
            var hasOpacity = s.Length == 8;
            var hasNoOpacity = s.Length == 6;

            // Only 6 or 8 hex digits are accepted. The uint parse just checks that every character
            // is a hex digit, and 8 digits always fit. On failure the output is Transparent.
            if ((!hasOpacity && !hasNoOpacity)
                || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _))
            {
                c = Colors.Transparent;
                return false;
            }

            // Eight digits are read as AARRGGBB, and six as RRGGBB with full opacity. Example:
            // "80FF0000" gives A=128, R=255, G=0, B=0; "FF8800" gives A=255, R=255, G=136, B=0.
            var offset = hasOpacity ? 2 : 0;
            var a = hasOpacity ? byte.Parse(s.Substring(0, 2), NumberStyles.HexNumber) : (byte)255;
            var r = byte.Parse(s.Substring(offset, 2), NumberStyles.HexNumber);
            var g = byte.Parse(s.Substring(offset + 2, 2), NumberStyles.HexNumber);
            var b = byte.Parse(s.Substring(offset + 4, 2), NumberStyles.HexNumber);
            c = Color.FromArgb(a, r, g, b);

            return true;
        }

        /// <summary>
        /// Reads a theme from a xml file and applies it to the MainWindow in a new ResourceDictionary.
        /// </summary>
        /// <param name="filePath">The file path</param>
        public void ApplyFromFile(string filePath)
        {
            // Path.Combine returns filePath unchanged when it is already rooted; otherwise the
            // file is taken relative to the working folder.
            var path = Path.Combine(setupConfig.WorkingFolderPath, filePath);
            var exist = File.Exists(path);
            setupConfig.Log(string.Format(TextData.LogUsingTheme, path, exist), LogLevelType.Debug);

            if (!exist)
            {
                return;
            }

            var themeSettings = xmlFileAccess.Read<ThemeSettings>(path);
            Apply(themeSettings);
        }

        private static void SetSolidColorBrush(ResourceDictionary sourceDictionary, string name, Color value)
        {
            if (sourceDictionary == null)
            {
                throw new ArgumentNullException(nameof(sourceDictionary));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The raw color is stored under the brush key plus "Color", e.g.
            // "PrimaryHueMidBrushColor", before the brush itself is touched, so it is set even
            // when the brush is left unchanged.
            sourceDictionary[name + "Color"] = value;

            if (sourceDictionary[name] is SolidColorBrush scb)
            {
                if (scb.Color == value)
                {
                    return;
                }

                // A frozen brush cannot be animated, so it falls through and is replaced. An
                // unfrozen brush fades to the new color over 300 ms and stays the same object for
                // anything bound to it.
                if (!scb.IsFrozen)
                {
                    var ca = new ColorAnimation
                    {
                        From = scb.Color,
                        To = value,
                        Duration = new Duration(TimeSpan.FromMilliseconds(300)),
                    };
                    scb.BeginAnimation(SolidColorBrush.ColorProperty, ca);
                    return;
                }
            }

            // Reached for a missing key, a value that is not a SolidColorBrush, or a frozen brush.
            // The new brush is frozen, so a later theme replaces it rather than animating it.
            var newBrush = new SolidColorBrush(value);
            newBrush.Freeze();
            sourceDictionary[name] = newBrush;
        }

        private void Apply(ThemeSettings settings)
        {
            // Each ThemeSettings property feeds one fixed resource key. Null or invalid values are
            // logged and skipped one at a time, so a theme may set only some of the colors.
            SetColor("PrimaryHueLightBrush", settings.LightColor);
            SetColor("PrimaryHueLightForegroundBrush", settings.LightForegroundColor);
            SetColor("PrimaryHueMidBrush", settings.MidColor);
            SetColor("PrimaryHueMidForegroundBrush", settings.MidForegroundColor);
            SetColor("PrimaryHueDarkBrush", settings.DarkColor);
            SetColor("PrimaryHueDarkForegroundBrush", settings.DarkForegroundColor);
            SetColor("PrimaryHueDisabledBrush", settings.DisabledColor);
            SetColor("PrimaryHueDisabledForegroundBrush", settings.DisabledForegroundColor);
            SetColor("PrimaryHueInvertedBrush", settings.InvertedColor);
            SetColor("PrimaryHueInvertedForegroundBrush", settings.InvertedForegroundColor);
            SetColor("PrimaryHueHeaderBrush", settings.HeaderColor);
            SetColor("PrimaryHueHeaderForegroundBrush", settings.HeaderForegroundColor);
            SetColor("PrimaryHueHeaderBorderBrush", settings.HeaderBorderColor);
            SetColor("SecondaryAccentBrush", settings.AccentColor);
            SetColor("SecondaryAccentForegroundBrush", settings.AccentForegroundColor);
            SetColor("MaterialDesignPaper", settings.PaperColor);
            SetColor("MaterialDesignBackground", settings.BackgroundColor);
            SetColor("PrimaryHueOkBrush", settings.OkColor);
            SetColor("PrimaryHueWarningBrush", settings.WarningColor);
            SetColor("PrimaryHueErrorBrush", settings.ErrorColor);
        }

        private void SetColor(string name, string value)
        {
            if (!TryParseColor(value, out var color))
            {
                setupConfig.Log(string.Format(TextData.LogSetColorFailed, value, name), LogLevelType.Debug);
                return;
            }

            setupConfig.Log(string.Format(TextData.LogSetColor, name, value), LogLevelType.Debug);
            SetSolidColorBrush(resources.Value, name, color);
        }
    }
}
