/*
 * Builds one ResourceManager over the assembly's embedded StringResources table on first use, and
 * exposes each text as a property that looks up its own key in the culture held in Culture. Every
 * property reads the same two static fields at call time, so setting Culture once changes all
 * later lookups.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.DeviceIPC
{
    /// <summary>
    /// The texts of the IPC add-in (logbook columns and messages, connection state), read from
    /// StringResources.resx.
    /// </summary>
    internal static class StringResources
    {
        /// <summary>
        /// Created on the first read of ResourceManager and then reused for every lookup.
        /// </summary>
        private static ResourceManager resourceManager;

        /// <summary>
        /// Null until Culture is set; GetString with a null culture looks the key up in the current
        /// UI culture.
        /// </summary>
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    // The base name must match the manifest name of the embedded resources
                    // (namespace plus Properties.StringResources); if they differ, GetString
                    // throws MissingManifestResourceException.
                    resourceManager = new ResourceManager("Lanrovel.AddIn.DeviceIPC.Properties.StringResources", typeof(StringResources).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// Texts are read again on each property access, but LogbookForm reads its column headers
        /// once in its constructor, so changing Culture afterwards does not relabel a dialog that
        /// already exists.
        /// </summary>
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AnalyzingLogBook
        {
            // GetString returns null when the key is found neither in the requested culture nor in
            // any of its fallback cultures.
            get { return ResourceManager.GetString("AnalyzingLogBook", resourceCulture); }
        }

        internal static string Application
        {
            get { return ResourceManager.GetString("Application", resourceCulture); }
        }

        internal static string Event
        {
            get { return ResourceManager.GetString("Event", resourceCulture); }
        }

        internal static string ExportLogBook
        {
            get { return ResourceManager.GetString("ExportLogBook", resourceCulture); }
        }

        internal static string ExportLogBookFailed
        {
            get { return ResourceManager.GetString("ExportLogBookFailed", resourceCulture); }
        }

        internal static string Facility
        {
            get { return ResourceManager.GetString("Facility", resourceCulture); }
        }

        internal static string InvalidChecksum
        {
            get { return ResourceManager.GetString("InvalidChecksum", resourceCulture); }
        }

        /// <summary>
        /// Used as the title of the logbook dialog.
        /// </summary>
        internal static string Logbook
        {
            get { return ResourceManager.GetString("Logbook", resourceCulture); }
        }

        internal static string NoConnection
        {
            get { return ResourceManager.GetString("NoConnection", resourceCulture); }
        }

        /// <summary>
        /// Number, Time, Event, Application, ProcessID, Facility and Severity are the seven logbook
        /// column headers, in the order LogbookForm adds them.
        /// </summary>
        internal static string Number
        {
            get { return ResourceManager.GetString("Number", resourceCulture); }
        }

        internal static string ProcessID
        {
            get { return ResourceManager.GetString("ProcessID", resourceCulture); }
        }

        internal static string ReadLogBookFailed
        {
            get { return ResourceManager.GetString("ReadLogBookFailed", resourceCulture); }
        }

        internal static string ReadLogBookSucceeded
        {
            get { return ResourceManager.GetString("ReadLogBookSucceeded", resourceCulture); }
        }

        internal static string Severity
        {
            get { return ResourceManager.GetString("Severity", resourceCulture); }
        }

        internal static string Time
        {
            get { return ResourceManager.GetString("Time", resourceCulture); }
        }

        internal static string UploadLogBook
        {
            get { return ResourceManager.GetString("UploadLogBook", resourceCulture); }
        }

        internal static string UploadLogBookFailed
        {
            get { return ResourceManager.GetString("UploadLogBookFailed", resourceCulture); }
        }

        internal static string TabPageNameSettings
        {
            get { return ResourceManager.GetString("TabPageNameSettings", resourceCulture); }
        }
    }
}
