/*
 * Reads the add-in's localized strings through one ResourceManager created on first use. While
 * Culture is null, the manager uses the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.I700ControllerSettings.Properties
{
    /// <summary>
    /// The add-in's texts, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager => resourceManager ?? (resourceManager = new ResourceManager("Lanrovel.AddIn.I700ControllerSettings.Properties.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Looks the key up under Culture and returns null if the key is missing.
        /// </summary>
        internal static string TabPageNameControllerSettings => ResourceManager.GetString("TabPageNameControllerSettings", Culture);
    }
}
