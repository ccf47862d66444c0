/*
 * Holds the theme colors read from a "Theme" root element, one string child element per property,
 * each expected as a 6- or 8-digit hex color. ThemeReader maps every property to one resource key.
 * An element missing from the file leaves its property null, which the color parser rejects, so
 * that resource keeps its existing value.
 */
using System;
using System.Xml.Serialization;

namespace Lanrovel.Setup.Frame.Gui.Themes
{
    /// <summary>
    /// Color values of a theme as stored in the color theme xml file.
    /// </summary>
    [Serializable]
    [XmlRoot("Theme")]
    public class ThemeSettings
    {
        /// <summary>
        /// Element names match the property names, and the attributes fix them, so renaming a
        /// property alone does not change the XML format. Values stay raw strings here and are
        /// parsed only when applied.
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

        [XmlElement("PaperColor")]
        public string PaperColor { get; set; }

        [XmlElement("WarningColor")]
        public string WarningColor { get; set; }
    }
}
