/*
 * Holds the CSS generic font family keywords as string constants, spelled as CSS expects them,
 * such as sans-serif and ui-monospace.
 */
namespace VisuUtilities
{
    internal static class CSS_FontFamily
    {
        public const string SERIF = "serif";
        public const string SANS_SERIF = "sans-serif";
        public const string MONOSPACE = "monospace";
        public const string SYSTEM_UI = "system-ui";
        public const string UI_SERIF = "ui-serif";
        public const string UI_SANS_SERIF = "ui-sans-serif";
        public const string UI_MONOSPACE = "ui-monospace";
    }
}
