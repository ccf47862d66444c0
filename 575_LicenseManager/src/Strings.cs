/*
 * Gives typed, read-only access to the licence manager's localized texts, stored as resources
 * named LicenseManager.Strings in this assembly. ResourceManager creates one manager on first use
 * and keeps it. Every text property asks that manager for the value whose key is spelled exactly
 * like the property name, passing the shared culture. Setting Culture changes the language of
 * every later lookup, while leaving it null lets the manager use the current UI culture.
 */
namespace LicenseManager
{
    /// <summary>
    /// All members are static and instances carry no state, so the class is used only through its
    /// static properties.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {

        /// <summary>
        /// Holds the cached manager; it stays null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Holds the culture for every lookup below. It is null until Culture is set, and a null
        /// culture makes GetString use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The constructor does nothing, and the attribute only silences the code-analysis rule
        /// about uncalled private code.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is built from the base name and this class's assembly, so texts are
                // found only if they are embedded there under that name. The check and the
                // assignment are not locked, so simultaneous first reads may each build a manager,
                // and either may be kept since both read the same resources.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // Building into a local first means resourceMan is assigned only once the
                    // manager is fully constructed.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LicenseManager.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// All properties share resourceCulture, so one assignment here changes every text at once,
        /// and assigning null restores the UI-culture default.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        /// <summary>
        /// GetString returns null when the key is missing from both the chosen culture and the
        /// neutral resources. A culture without its own entry falls back along its parent cultures
        /// before reaching the neutral one.
        /// </summary>
        internal static string Blink {
            get {
                return ResourceManager.GetString("Blink", resourceCulture);
            }
        }

        internal static string BorrowClient {
            get {
                return ResourceManager.GetString("BorrowClient", resourceCulture);
            }
        }

        internal static string BorrowServer {
            get {
                return ResourceManager.GetString("BorrowServer", resourceCulture);
            }
        }

        internal static string BrokenContainerToolTip {
            get {
                return ResourceManager.GetString("BrokenContainerToolTip", resourceCulture);
            }
        }

        internal static string ContainerNotFound {
            get {
                return ResourceManager.GetString("ContainerNotFound", resourceCulture);
            }
        }

        internal static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }

        internal static string Dongle {
            get {
                return ResourceManager.GetString("Dongle", resourceCulture);
            }
        }

        /// <summary>
        /// Keys with the Error_ prefix follow the same lookup. The property keeps the underscore so
        /// its name stays identical to the resource key.
        /// </summary>
        internal static string Error_AllLicensesAlreadyActivated {
            get {
                return ResourceManager.GetString("Error_AllLicensesAlreadyActivated", resourceCulture);
            }
        }

        internal static string Error_ContainerDoesNotFitToTicket {
            get {
                return ResourceManager.GetString("Error_ContainerDoesNotFitToTicket", resourceCulture);
            }
        }

        internal static string Expired {
            get {
                return ResourceManager.GetString("Expired", resourceCulture);
            }
        }

        internal static string FirmCodeInContainerNotFound {
            get {
                return ResourceManager.GetString("FirmCodeInContainerNotFound", resourceCulture);
            }
        }

        /// <summary>
        /// The expiration texts come as separate single and multiple keys, and nothing here chooses
        /// between them. Each property reads exactly one key, double underscores included.
        /// </summary>
        internal static string LicenseExpirationStatusField_Text__Multiple {
            get {
                return ResourceManager.GetString("LicenseExpirationStatusField_Text__Multiple", resourceCulture);
            }
        }

        internal static string LicenseExpirationStatusField_Text__Single {
            get {
                return ResourceManager.GetString("LicenseExpirationStatusField_Text__Single", resourceCulture);
            }
        }

        internal static string LicenseExpirationStatusField_Text_Expired__Multi {
            get {
                return ResourceManager.GetString("LicenseExpirationStatusField_Text_Expired__Multi", resourceCulture);
            }
        }

        internal static string LicenseExpirationStatusField_Text_Expired__Single {
            get {
                return ResourceManager.GetString("LicenseExpirationStatusField_Text_Expired__Single", resourceCulture);
            }
        }

        internal static string LicenseExpirationStatusField_TooltipText_Multiple {
            get {
                return ResourceManager.GetString("LicenseExpirationStatusField_TooltipText_Multiple", resourceCulture);
            }
        }

        internal static string LicenseExpirationStatusField_TooltipText_Single {
            get {
                return ResourceManager.GetString("LicenseExpirationStatusField_TooltipText_Single", resourceCulture);
            }
        }

        internal static string LicenseExpiredStatusField_TooltipText_Multiple {
            get {
                return ResourceManager.GetString("LicenseExpiredStatusField_TooltipText_Multiple", resourceCulture);
            }
        }

        internal static string LicenseExpiredStatusField_TooltipText_Single {
            get {
                return ResourceManager.GetString("LicenseExpiredStatusField_TooltipText_Single", resourceCulture);
            }
        }

        internal static string LicenseInstallationFailed {
            get {
                return ResourceManager.GetString("LicenseInstallationFailed", resourceCulture);
            }
        }

        /// <summary>
        /// This property shares its name with the enclosing namespace. Inside this class the simple
        /// name LicenseManager resolves to the property, so the namespace must be written with
        /// global:: or another qualifier here.
        /// </summary>
        internal static string LicenseManager {
            get {
                return ResourceManager.GetString("LicenseManager", resourceCulture);
            }
        }

        internal static string LicenseManagerDialogCmBorrowLicense {
            get {
                return ResourceManager.GetString("LicenseManagerDialogCmBorrowLicense", resourceCulture);
            }
        }

        internal static string LicenseManagerDialogCmRestoreLicense {
            get {
                return ResourceManager.GetString("LicenseManagerDialogCmRestoreLicense", resourceCulture);
            }
        }

        internal static string LicenseManagerDialogCmReturnLicense {
            get {
                return ResourceManager.GetString("LicenseManagerDialogCmReturnLicense", resourceCulture);
            }
        }

        internal static string LicenseManagerDialogOpenOptions {
            get {
                return ResourceManager.GetString("LicenseManagerDialogOpenOptions", resourceCulture);
            }
        }

        internal static string LicenseManagerEnterNewLicenseServerHere {
            get {
                return ResourceManager.GetString("LicenseManagerEnterNewLicenseServerHere", resourceCulture);
            }
        }

        /// <summary>
        /// The string literal, not the property name, drives the lookup. Renaming the property
        /// keeps it working, while changing the key string alone returns null unless the resource
        /// entry is renamed too.
        /// </summary>
        internal static string LicenseServer3S {
            get {
                return ResourceManager.GetString("LicenseServer3S", resourceCulture);
            }
        }

        internal static string LicenseSuccessfullyBorrowed {
            get {
                return ResourceManager.GetString("LicenseSuccessfullyBorrowed", resourceCulture);
            }
        }

        internal static string LicenseSuccessfullyReturned {
            get {
                return ResourceManager.GetString("LicenseSuccessfullyReturned", resourceCulture);
            }
        }

        /// <summary>
        /// Each read performs a fresh lookup and nothing is cached per property, so a changed
        /// Culture takes effect on the very next read.
        /// </summary>
        internal static string Localhost {
            get {
                return ResourceManager.GetString("Localhost", resourceCulture);
            }
        }
        internal static string NoBackup {
            get {
                return ResourceManager.GetString("NoBackup", resourceCulture);
            }
        }

        internal static string NoContainerSelected {
            get {
                return ResourceManager.GetString("NoContainerSelected", resourceCulture);
            }
        }

        internal static string NoLicenseSelected {
            get {
                return ResourceManager.GetString("NoLicenseSelected", resourceCulture);
            }
        }

        internal static string NoSerial {
            get {
                return ResourceManager.GetString("NoSerial", resourceCulture);
            }
        }

        internal static string RefreshContainer {
            get {
                return ResourceManager.GetString("RefreshContainer", resourceCulture);
            }
        }

        internal static string Softcontainer {
            get {
                return ResourceManager.GetString("Softcontainer", resourceCulture);
            }
        }

        internal static string StandardLicense {
            get {
                return ResourceManager.GetString("StandardLicense", resourceCulture);
            }
        }

        /// <summary>
        /// A resource key without a matching property can still be read through
        /// ResourceManager.GetString with the same culture argument.
        /// </summary>
        internal static string Workstation {
            get {
                return ResourceManager.GetString("Workstation", resourceCulture);
            }
        }
    }
}
