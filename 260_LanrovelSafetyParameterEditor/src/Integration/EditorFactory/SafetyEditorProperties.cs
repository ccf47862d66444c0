using System.Globalization;

namespace Lanrovel.Safety.Integration.EditorFactory
{
    /// <summary>
    /// The settings a host creates an editor with.
    /// </summary>
    public class SafetyEditorProperties
    {
        public bool ReadOnly { get; set; }

        public bool UseLargeIcons { get; set; }

        public bool UseReportHeader { get; set; }

        public string DefaultDownloadPassword { get; set; }

        /// <summary>
        /// The language of the device description; the UI culture when not set.
        /// </summary>
        public CultureInfo DeviceDescriptionLanguage { get; set; }
    }
}
