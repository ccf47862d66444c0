/*
 * Gives typed access to the texts in Strings.resx: every property looks up the key spelled as its
 * own name through one shared ResourceManager, created on first use, in the culture held by
 * Culture. Nothing is cached per text, so a change of Culture shows in the next read of any
 * property. A key absent from the resources gives null rather than an exception.
 */
using System.Globalization;
using System.Resources;

namespace Lanrovel.AddIn.Device8400
{
    /// <summary>
    /// The texts of the 8400 add-in's transfers, data dialogs, diagnosis dialogs and BaseLine logbook page, read from Strings.resx.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Null until ResourceManager is first read; it then holds the one manager for the whole
        /// class.
        /// </summary>
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name joins this namespace and the class name; if it does not match the
                // embedded resource's name, the first lookup throws
                // MissingManifestResourceException.
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager("Lanrovel.AddIn.Device8400.Strings", typeof(Strings).Assembly);
                }

                // Every later read returns this same instance, so all properties share its
                // per-culture resource cache.
                return resourceManager;
            }
        }

        /// <summary>
        /// Null by default, which makes GetString fall back to the current thread's UI culture; set
        /// it to read every text in one fixed culture instead.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property below reads its resource again on every access; renaming a property
        /// without renaming its key in Strings.resx makes it return null.
        /// </summary>
        internal static string DeleteLogbook => ResourceManager.GetString("DeleteLogbook", Culture);

        internal static string LoadLanrovelDefaultSetting => ResourceManager.GetString("LoadLanrovelDefaultSetting", Culture);

        internal static string LoadUserSettings => ResourceManager.GetString("LoadUserSettings", Culture);

        internal static string NoSafetyDataPresent => ResourceManager.GetString("NoSafetyDataPresent", Culture);

        internal static string NoUploadStrategy => ResourceManager.GetString("NoUploadStrategy", Culture);

        internal static string NotSupported => ResourceManager.GetString("NotSupported", Culture);

        internal static string ParameterNotFoundAtTarget => ResourceManager.GetString("ParameterNotFoundAtTarget", Culture);

        internal static string ParameterSetUploadFailed => ResourceManager.GetString("ParameterSetUploadFailed", Culture);

        internal static string ParameterValueNotValidAtTarget => ResourceManager.GetString("ParameterValueNotValidAtTarget", Culture);

        internal static string ResetCanNode => ResourceManager.GetString("ResetCanNode", Culture);

        internal static string ResetPassword => ResourceManager.GetString("ResetPassword", Culture);

        internal static string SafetyDataNotPresent => ResourceManager.GetString("SafetyDataNotPresent", Culture);

        internal static string SaveUserSetting => ResourceManager.GetString("SaveUserSetting", Culture);

        internal static string SetInhibit => ResourceManager.GetString("SetInhibit", Culture);

        internal static string UploadErrorDeviceProtected => ResourceManager.GetString("UploadErrorDeviceProtected", Culture);

        internal static string UploadErrorNoStrategy => ResourceManager.GetString("UploadErrorNoStrategy", Culture);

        internal static string Apply => ResourceManager.GetString("Apply", Culture);

        internal static string ApplyUploadError => ResourceManager.GetString("ApplyUploadError", Culture);

        internal static string ReadDataFromDevice => ResourceManager.GetString("ReadDataFromDevice", Culture);

        internal static string SafetyParameterMessageText => ResourceManager.GetString("SafetyParameterMessageText", Culture);

        internal static string Save => ResourceManager.GetString("Save", Culture);

        internal static string SelectAnotherDevice => ResourceManager.GetString("SelectAnotherDevice", Culture);

        internal static string TransferSafetyParameters => ResourceManager.GetString("TransferSafetyParameters", Culture);

        internal static string WriteParametersetToDevice => ResourceManager.GetString("WriteParametersetToDevice", Culture);

        internal static string FieldbusDiagnosisTitle => ResourceManager.GetString("FieldbusDiagnosisTitle", Culture);

        internal static string IODiagnosisTitle => ResourceManager.GetString("IODiagnosisTitle", Culture);

        internal static string SafetyDiagnosis => ResourceManager.GetString("SafetyDiagnosis", Culture);

        internal static string ComboEntryMatchingAll => ResourceManager.GetString("ComboEntryMatchingAll", Culture);

        /// <summary>
        /// Four of these key names match the named values of ErrorType; the values Unknown3 to
        /// Unknown15 have no text of their own here, only the shared ErrorTypeUnknown.
        /// </summary>
        internal static string ErrorTypeArretWarning => ResourceManager.GetString("ErrorTypeArretWarning", Culture);

        internal static string ErrorTypeNoReaction => ResourceManager.GetString("ErrorTypeNoReaction", Culture);

        internal static string ErrorTypePulseLock => ResourceManager.GetString("ErrorTypePulseLock", Culture);

        internal static string ErrorTypeTrouble => ResourceManager.GetString("ErrorTypeTrouble", Culture);

        internal static string ErrorTypeUnknown => ResourceManager.GetString("ErrorTypeUnknown", Culture);

        internal static string ExportLogbookFailed => ResourceManager.GetString("ExportLogbookFailed", Culture);

        internal static string LogbookIsEmpty => ResourceManager.GetString("LogbookIsEmpty", Culture);

        internal static string LogbookStateReadEntries => ResourceManager.GetString("LogbookStateReadEntries", Culture);

        internal static string LogbookStateReadEntriesStart => ResourceManager.GetString("LogbookStateReadEntriesStart", Culture);

        internal static string LogbookStateUpdateEntries => ResourceManager.GetString("LogbookStateUpdateEntries", Culture);

        internal static string QueryResetLogBook => ResourceManager.GetString("QueryResetLogBook", Culture);

        internal static string TitleLogBook => ResourceManager.GetString("TitleLogBook", Culture);

        internal static string TitleResetLogBook => ResourceManager.GetString("TitleResetLogBook", Culture);

        /// <summary>
        /// Unknown is a key apart from ErrorTypeUnknown; the two are read separately and may hold
        /// different texts.
        /// </summary>
        internal static string Unknown => ResourceManager.GetString("Unknown", Culture);
    }
}
