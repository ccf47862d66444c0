/*
 * Exposes the tool page view's localized texts as properties read through one resource manager.
 */
namespace Lanrovel.Gui.ToolPageView
{
    /// <summary>
    /// The tool page view's texts, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Built once for the Resources base name in this assembly; each property looks its key up
        /// on every read, in the current UI culture.
        /// </summary>
        private static readonly global::System.Resources.ResourceManager ResourceManager =
            new global::System.Resources.ResourceManager("Lanrovel.Gui.ToolPageView.Resources", typeof(Resources).Assembly);

        internal static string CtrlKeyName => ResourceManager.GetString("CtrlKeyName");

        internal static string MissingUserRightsDevice => ResourceManager.GetString("MissingUserRightsDevice");

        internal static string MissingUserRightsDevices => ResourceManager.GetString("MissingUserRightsDevices");

        internal static string NoToolPagesForMultipleSelection => ResourceManager.GetString("NoToolPagesForMultipleSelection");
    }
}
