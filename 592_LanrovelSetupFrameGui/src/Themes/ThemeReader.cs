/*
 * Loads a colour theme from an XML file and writes its colours into the main window's resource
 * dictionary, so the brushes used by the Material Design styles change at run time. ApplyFromFile
 * resolves the path against the setup controller's working folder and reads a ThemeSettings object
 * through the serializer. Apply then passes each property, with a fixed resource key, to SetColor.
 * SetColor parses the hex string with TryParseColor, logs the outcome and hands each valid colour
 * to SetSolidColorBrush, which writes a "Color" entry and a brush entry and animates brushes that
 * can still change. The dictionary is fetched lazily, so the main window only has to exist by the
 * first valid colour.
 */
namespace Lanrovel.Setup.Frame.Gui.Themes
{
    using Lanrovel.Setup.Frame.Contracts;
    using Lanrovel.Setup.Frame.Gui.Contracts;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    public class ThemeReader : IThemeReader
    {
        /// <summary>
        /// Evaluated once, at the first valid colour, and reused for every later call. If the
        /// result is null, SetSolidColorBrush throws.
        /// </summary>
        private readonly Lazy<ResourceDictionary> resources;
        private readonly ISetupController setupConfig;
        private readonly ISerializer xmlFileAccess;

        public ThemeReader(ISerializer xmlFileAccess, ISetupController setupConfig)
        {
            this.xmlFileAccess = xmlFileAccess;
            this.setupConfig = setupConfig;
            resources = new(() => Application.Current?.MainWindow?.Resources);
        }

        /// <summary>
        /// Tries to parse the specified string into a color. Valid strings have a format of RRGGBB or AARRGGBB in hexadecimal.
        /// </summary>
        /// <param name="v">The string to be parsed.</param>
        /// <param name="c">Output parameter that represents the parsed color.</param>
        /// <returns>true if the string was valid, false otherwise</returns>
        public static bool TryParseColor(string v, out Color c)
        {
            // Removes surrounding whitespace and '#' from either end. Null becomes an empty
            // string, which fails the length check below.
            string s = v?.Trim()?.Trim('#') ?? "";
            bool alphaDefined = s.Length == 8;
            bool noAlpha = s.Length == 6;

            // uint.TryParse rejects any non-hex character. Eight hex digits always fit in a uint,
            // so this fails only on bad characters or a length other than 6 or 8.
            if ((!alphaDefined && !noAlpha)
                || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out _))
            {
                c = Colors.Transparent;
                return false;
            }

            // The offset skips the alpha pair. Example: "80FF0000" gives a = 0x80 = 128 and o = 2,
            // and the remaining pairs are FF, 00 and 00.
            int o = alphaDefined ? 2 : 0;
            byte a = alphaDefined ? byte.Parse(s.Substring(0, 2), NumberStyles.HexNumber) : (byte)255;
            byte b = byte.Parse(s.Substring(o + 0, 2), NumberStyles.HexNumber);
            byte g = byte.Parse(s.Substring(o + 2, 2), NumberStyles.HexNumber);
            byte r = byte.Parse(s.Substring(o + 4, 2), NumberStyles.HexNumber);
            // The first pair after the alpha, held in b, goes into FromArgb's red position and the
            // last pair, held in r, into blue. So "FF0000" yields opaque red, as the RRGGBB format
            // describes.
            c = Color.FromArgb(a, b, g, r);

            return true;
        }

        public void ApplyFromFile(string filePath)
        {
            // Path.Combine returns filePath unchanged when it is rooted, so an absolute path
            // ignores the working folder.
            string path = Path.Combine(setupConfig.WorkingFolderPath, filePath);
            bool exists = File.Exists(path);
            setupConfig.Log(
                string.Format(TextData.LogUsingTheme, path, exists),
                LogLevelType.DebugDeep);
            // A missing theme file is not an error. The existence result is logged and the current
            // colours stay as they are.
            if (!exists)
            {
                return;
            }

            ThemeSettings data = xmlFileAccess.Read<ThemeSettings>(path);
            Apply(data);
        }

        private static void SetSolidColorBrush(ResourceDictionary sourceDictionary, string name, Color value)
        {
            if (sourceDictionary is null)
            {
                throw new ArgumentNullException(nameof(sourceDictionary));
            }

            if (name is null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // set named color
            sourceDictionary[name + "Color"] = value;

            // if a brush is already set, animate it
            if (sourceDictionary[name] is SolidColorBrush colorBrush)
            {
                // An unchanged colour needs neither an animation nor a new brush.
                if (colorBrush.Color == value)
                {
                    return;
                }

                // Frozen brushes cannot be animated, so they fall through to replacement below. An
                // unfrozen brush keeps its identity and fades from its current colour to the new
                // one over 300 ms.
                if (!colorBrush.IsFrozen)
                {
                    ColorAnimation animation = new() {
                        From = colorBrush.Color,
                        To = value,
                        Duration = new Duration(TimeSpan.FromMilliseconds(300)),
                    };

                    colorBrush.BeginAnimation(SolidColorBrush.ColorProperty, animation);
                    return;
                }
            }

            // Reached for a missing key, a value that is not a SolidColorBrush, or a frozen brush.
            // The new brush is frozen, so a later change to this key replaces it again instead of
            // animating it.
            SolidColorBrush brush = new(value);
            brush.Freeze();
            sourceDictionary[name] = brush;
        }

        /// <summary>
        /// SetColor skips null or malformed properties and leaves the matching resource unchanged,
        /// so a theme file may define only some of the colours.
        /// </summary>
        private void Apply(ThemeSettings settings)
        {
            SetColor("MaterialDesign.Brush.Primary.Light", settings.LightColor);
            SetColor("MaterialDesign.Brush.Primary.Light.Foreground", settings.LightForegroundColor);
            SetColor("MaterialDesign.Brush.Primary", settings.MidColor);
            SetColor("MaterialDesign.Brush.Primary.Foreground", settings.MidForegroundColor);
            SetColor("MaterialDesign.Brush.Primary.Dark", settings.DarkColor);
            SetColor("MaterialDesign.Brush.Primary.Dark.Foreground", settings.DarkForegroundColor);

            SetColor("PrimaryHueDisabledBrush", settings.DisabledColor);
            SetColor("PrimaryHueDisabledForegroundBrush", settings.DisabledForegroundColor);
            SetColor("PrimaryHueInvertedBrush", settings.InvertedColor);
            SetColor("PrimaryHueInvertedForegroundBrush", settings.InvertedForegroundColor);
            SetColor("PrimaryHueHeaderBrush", settings.HeaderColor);
            SetColor("PrimaryHueHeaderForegroundBrush", settings.HeaderForegroundColor);
            SetColor("PrimaryHueHeaderBorderBrush", settings.HeaderBorderColor);

            // SecondaryAccentBrush
            SetColor("SecondaryAccentBrush", settings.AccentColor);
            SetColor("SecondaryAccentForegroundBrush", settings.AccentForegroundColor);

            // MaterialDesignPaper
            SetColor("MaterialDesign.Brush.Background", settings.PaperColor);

            // MaterialDesignBackground
            SetColor("MaterialDesignBackground", settings.BackgroundColor);

            SetColor("PrimaryHueOkBrush", settings.OkColor);
            SetColor("PrimaryHueWarningBrush", settings.WarningColor);
            SetColor("PrimaryHueErrorBrush", settings.ErrorColor);
        }

        private void SetColor(string name, string value)
        {
            // A failure is only logged, at DebugDeep level. Nothing is thrown and the resource
            // keeps its previous value.
            if (!TryParseColor(value, out var color)) {
                setupConfig.Log(
                    string.Format(TextData.LogSetColorFailed, value, name),
                    LogLevelType.DebugDeep);
                return;
            }

            setupConfig.Log(
                string.Format(TextData.LogSetColor, name, value),
                LogLevelType.DebugDeep);
            SetSolidColorBrush(resources.Value, name, color);
        }
    }
}
