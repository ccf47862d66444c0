/*
 * Lazily creates one ResourceManager for the "Lanrovel.AddIn.Devicei500.Strings" resources
 * embedded in this assembly. Each text is exposed as a read-only property that looks up its key
 * again on every read. Each key is a literal equal to its property name. Culture is shared by
 * every property: set it once and all later reads use it; leave it null and ResourceManager falls
 * back to the current UI culture.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.Devicei500
{
    /// <summary>
    /// The texts of the i500 add-in's device application upload, read from Strings.resx (declared by no part;
    /// its names are those the upload transfers and 008's i400 upload read, and the safety diagnosis page's terminal and LED texts; the texts derived from them).
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Backing field for ResourceManager; it stays null until the first text is read.
        /// </summary>
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first access, and later reads reuse the same instance,
                // which caches its resource sets per culture.
                if (resourceManager == null)
                {
                    // The base name must match the embedded resource name. A mismatch does not
                    // fail here; it fails when the first GetString call cannot find the resources.
                    resourceManager = new ResourceManager("Lanrovel.AddIn.Devicei500.Strings", typeof(Strings).Assembly);
                }

                return resourceManager;
            }
        }

        /// <summary>
        /// Not thread-static: a value set from any thread changes the language of every later read
        /// of every property in this class.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// The text is looked up on each read, so a change of Culture takes effect at the next
        /// access. A string a caller already holds keeps its old language.
        /// </summary>
        public static string ApplicationDataElementsInconsistent => ResourceManager.GetString("ApplicationDataElementsInconsistent", Culture);

        public static string ExtendedUploadNotPossibleBecauseNotExactMatchingDeviceDescription => ResourceManager.GetString("ExtendedUploadNotPossibleBecauseNotExactMatchingDeviceDescription", Culture);

        public static string IoLinkDataCouldNotBeLoaded => ResourceManager.GetString("IoLinkDataCouldNotBeLoaded", Culture);

        public static string NoValueHasBeenSavedYetForThisParameter => ResourceManager.GetString("NoValueHasBeenSavedYetForThisParameter", Culture);

        public static string ParameterSetUploadFailed => ResourceManager.GetString("ParameterSetUploadFailed", Culture);

        public static string ReadingIoLinkParameterValues => ResourceManager.GetString("ReadingIoLinkParameterValues", Culture);

        public static string ReadingParameterValues => ResourceManager.GetString("ReadingParameterValues", Culture);

        public static string SavedParameterSetContainsEntryForParameterWhichCouldNotBeRead => ResourceManager.GetString("SavedParameterSetContainsEntryForParameterWhichCouldNotBeRead", Culture);

        public static string SavedParameterSetContainsEntryForUnknownParameter => ResourceManager.GetString("SavedParameterSetContainsEntryForUnknownParameter", Culture);

        public static string SavedRawValueDiffersFromCurrentOne => ResourceManager.GetString("SavedRawValueDiffersFromCurrentOne", Culture);

        public static string SomeParameterValuesCouldNotBeReadFromIoLinkDevice => ResourceManager.GetString("SomeParameterValuesCouldNotBeReadFromIoLinkDevice", Culture);

        public static string UploadErrorNoStrategy => ResourceManager.GetString("UploadErrorNoStrategy", Culture);

        public static string UploadFailed => ResourceManager.GetString("UploadFailed", Culture);

        public static string UploadingFile => ResourceManager.GetString("UploadingFile", Culture);

        public static string UploadingParameterValuesFromIoLinkDeviceFailed => ResourceManager.GetString("UploadingParameterValuesFromIoLinkDeviceFailed", Culture);

        public static string UserDataCouldNotBeLoaded => ResourceManager.GetString("UserDataCouldNotBeLoaded", Culture);

        public static string X30ConnectedIoLinkDeviceDoesNotMatchConfiguredOne => ResourceManager.GetString("X30ConnectedIoLinkDeviceDoesNotMatchConfiguredOne", Culture);

        public static string X30IoLinkActivatedButNoIoLinkDeviceConnected => ResourceManager.GetString("X30IoLinkActivatedButNoIoLinkDeviceConnected", Culture);

        public static string X30NoIoddForConnectedDevice => ResourceManager.GetString("X30NoIoddForConnectedDevice", Culture);

        /// <summary>
        /// The terminal texts follow the same pattern, and their keys keep the exact casing and
        /// underscores of the property names; for example, text_CLA1_CLB1_24V_N_C starts lower-case
        /// in both.
        /// </summary>
        public static string Text_n_c => ResourceManager.GetString("Text_n_c", Culture);

        public static string TextGND => ResourceManager.GetString("TextGND", Culture);

        public static string Text_24V => ResourceManager.GetString("Text_24V", Culture);

        public static string Text_CLA1 => ResourceManager.GetString("Text_CLA1", Culture);

        public static string Text_CLB1 => ResourceManager.GetString("Text_CLB1", Culture);

        public static string text_CLA1_CLB1_24V_N_C => ResourceManager.GetString("text_CLA1_CLB1_24V_N_C", Culture);

        public static string Text_GND_N_C => ResourceManager.GetString("Text_GND_N_C", Culture);

        public static string ToolTipDataExchange => ResourceManager.GetString("ToolTipDataExchange", Culture);

        public static string ToolTipNoDataExchange => ResourceManager.GetString("ToolTipNoDataExchange", Culture);

        public static string ToolTipStatusUnknown => ResourceManager.GetString("ToolTipStatusUnknown", Culture);
    }
}
