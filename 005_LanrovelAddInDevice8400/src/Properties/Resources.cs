/*
 * Gives typed access to the export texts in Resources.resx: each property looks its key up through
 * one ResourceManager, created on first use, in the culture set on Culture.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.Device8400.Properties
{
    /// <summary>
    /// The texts of the 8400 add-in's export (password names, save dialog), read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built on first use and then reused; the base name must match the
                // embedded resource's name, or each lookup throws
                // MissingManifestResourceException.
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("Lanrovel.AddIn.Device8400.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// Left null, lookups use the current thread's UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        internal static string DownloaPassword => ResourceManager.GetString("DownloaPassword", Culture);

        internal static string Error => ResourceManager.GetString("Error", Culture);

        internal static string ExportCapture => ResourceManager.GetString("ExportCapture", Culture);

        internal static string ExportFilter => ResourceManager.GetString("ExportFilter", Culture);

        internal static string LoaderPassword => ResourceManager.GetString("LoaderPassword", Culture);
    }
}
