/*
 * Gives the i400 add-in's localized texts through one lazily created ResourceManager over this
 * assembly's embedded resources, each property calling GetString with its own name and the shared
 * Culture on every read.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.Devicei400
{
    /// <summary>
    /// The texts of the i400 add-in's reset and device application upload transfers, read from Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // Created on the first read and reused by every property afterwards; the base
                    // name must match the embedded resource set.
                    resourceManager = new ResourceManager("Lanrovel.AddIn.Devicei400.Strings", typeof(Strings).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// While null, each lookup uses the current thread's UI culture.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Property names and resource keys are kept identical throughout the class.
        /// </summary>
        internal static string DeleteLogbook => ResourceManager.GetString("DeleteLogbook", Culture);

        internal static string DeletePLCApplication => ResourceManager.GetString("DeletePLCApplication", Culture);

        internal static string Enable => ResourceManager.GetString("Enable", Culture);

        internal static string LoadFactorySetting => ResourceManager.GetString("LoadFactorySetting", Culture);

        internal static string LoadOemParameterSet => ResourceManager.GetString("LoadOemParameterSet", Culture);

        internal static string LoadSavedParameterSet => ResourceManager.GetString("LoadSavedParameterSet", Culture);

        internal static string SaveParameterSet => ResourceManager.GetString("SaveParameterSet", Culture);

        internal static string SetInhibit => ResourceManager.GetString("SetInhibit", Culture);

        // Read by the device application upload transfer, whose Strings alias this class shadows.
        internal static string ParameterSetUploadFailed => ResourceManager.GetString("ParameterSetUploadFailed", Culture);

        /// <summary>
        /// Like the others, returns null when the resources hold no entry under this exact name.
        /// </summary>
        internal static string UploadErrorNoStrategy => ResourceManager.GetString("UploadErrorNoStrategy", Culture);
    }
}
