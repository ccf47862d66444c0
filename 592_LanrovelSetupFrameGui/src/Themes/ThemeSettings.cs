/*
 * Holds the theme colours that the XmlSerializer reads from a document whose root element is
 * "Theme", with one child element per property. Every value is kept as a raw string, which
 * ThemeReader.TryParseColor later accepts as RRGGBB or AARRGGBB hex with an optional '#'. An
 * element absent from the file leaves its property null, and ThemeReader then skips that resource
 * instead of clearing it.
 */
namespace Lanrovel.Setup.Frame.Gui.Themes
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    [XmlRoot("Theme")]
    public class ThemeSettings
    {
        /// <summary>
        /// ThemeReader.Apply writes this to the SecondaryAccentBrush resource.
        /// </summary>
        [XmlElement("AccentColor")]
        public string AccentColor { get; set; }

        [XmlElement("AccentForegroundColor")]
        public string AccentForegroundColor { get; set; }

        [XmlElement("BackgroundColor")]
        public string BackgroundColor { get; set; }

        [XmlElement("DarkColor")]
        public string DarkColor { get; set; }

        [XmlElement("DarkForegroundColor")]
        public string DarkForegroundColor { get; set; }

        [XmlElement("DisabledColor")]
        public string DisabledColor { get; set; }

        [XmlElement("DisabledForegroundColor")]
        public string DisabledForegroundColor { get; set; }

        [XmlElement("ErrorColor")]
        public string ErrorColor { get; set; }

        [XmlElement("HeaderBorderColor")]
        public string HeaderBorderColor { get; set; }

        [XmlElement("HeaderColor")]
        public string HeaderColor { get; set; }

        [XmlElement("HeaderForegroundColor")]
        public string HeaderForegroundColor { get; set; }

        [XmlElement("InvertedColor")]
        public string InvertedColor { get; set; }

        [XmlElement("InvertedForegroundColor")]
        public string InvertedForegroundColor { get; set; }

        [XmlElement("LightColor")]
        public string LightColor { get; set; }

        [XmlElement("LightForegroundColor")]
        public string LightForegroundColor { get; set; }

        [XmlElement("MidColor")]
        public string MidColor { get; set; }

        [XmlElement("MidForegroundColor")]
        public string MidForegroundColor { get; set; }

        [XmlElement("OkColor")]
        public string OkColor { get; set; }

        /// <summary>
        /// ThemeReader.Apply maps PaperColor to MaterialDesign.Brush.Background, while
        /// BackgroundColor goes to MaterialDesignBackground.
        /// </summary>
        [XmlElement("PaperColor")]
        public string PaperColor { get; set; }

        [XmlElement("WarningColor")]
        public string WarningColor { get; set; }
    }
}
