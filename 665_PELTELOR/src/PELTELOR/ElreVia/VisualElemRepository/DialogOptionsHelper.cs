using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Commen helper class for access to the options of the dialogs.
    /// </summary>
    internal static class DialogOptionsHelper
    {
        /// <summary>
        /// Option key to store if the dialogs should only show recent libraries
        /// </summary>
        private const string ONLY_RECENT_LIBRARIES_KEY = "OnlyRecentLibraries";

        /// <summary>
        /// Option key to store if the dialogs should overwrite existing profile elements without a prompt
        /// </summary>
        private const string OVERWRITEPROFILE_WITHOUT_PROMPT = "OverwriteProfileWithoutPrompt";

        /// <summary>
        /// Option key to store the thumbprint of the signing certificate.
        /// </summary>
        private const string SIGNING_CERTIFICATE_THUMBPRINT = "SigningCertificateThumbprint";

        /// <summary>
        /// Option key to soter the signing server.
        /// </summary>
        private const string SIGNING_SERVER = "SigningServer";

        /// <summary>
        /// The subkey for the options
        /// </summary>
        private const string SUB_KEY = "{AAB3D6D6-EC65-4daf-80A8-375C59DDB43C}";

        /// <summary>
        /// Gets or sets the value for the option to show only recent libraries
        /// </summary>
        public static bool OnlyRecentLibraries
        {
            get
            {
                IOptionKey key = GetUserOptionKey();
                // Defaults to true: with no key or no stored bool value, only recent libraries are
                // shown.
                return key == null ? true : (!key.HasValue(ONLY_RECENT_LIBRARIES_KEY, typeof(bool))
                    || (bool)key[ONLY_RECENT_LIBRARIES_KEY]);
            }
            set
            {
                GetUserOptionKey()[ONLY_RECENT_LIBRARIES_KEY] = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the value for the option to overwrite existing profile elements without a prompt
        /// </summary>
        public static bool OverwriteProfileWithoutPrompt
        {
            get
            {
                IOptionKey key = GetUserOptionKey();
                // Defaults to false, so the user is prompted unless a stored true value exists.
                return key != null && key.HasValue(OVERWRITEPROFILE_WITHOUT_PROMPT, typeof(bool)) && (bool)key[OVERWRITEPROFILE_WITHOUT_PROMPT];
            }
            set
            {
                GetUserOptionKey()[OVERWRITEPROFILE_WITHOUT_PROMPT] = value;
            }
        }

        /// <summary>
        /// Gets or sets the thumbprint of the signing certificate.
        /// </summary>
        public static string SigningCertificateThumbprint
        {
            get
            {
                // Empty string, not null, is returned when no string value is stored.
                string value = string.Empty;
                IOptionKey key = GetUserOptionKey();
                // Checking the value type first keeps the cast below from failing on a value
                // stored with another type.
                if (key != null && key.HasValue(SIGNING_CERTIFICATE_THUMBPRINT, typeof(string)))
                {
                    value = (string)key[SIGNING_CERTIFICATE_THUMBPRINT];
                }

                return value;
            }
            set
            {
                // Setters assume the option key is non-null, unlike the getters, which tolerate a
                // null key.
                GetUserOptionKey()[SIGNING_CERTIFICATE_THUMBPRINT] = value;
            }
        }

        /// <summary>
        /// Gets or sets the signing server
        /// </summary>
        public static string SigningServer
        {
            get
            {
                // Falls back to an empty string when no signing server is stored.
                string value = string.Empty;
                IOptionKey key = GetUserOptionKey();
                if (key != null && key.HasValue(SIGNING_SERVER, typeof(string)))
                {
                    value = (string)key[SIGNING_SERVER];
                }
                return value;
            }
            set
            {
                GetUserOptionKey()[SIGNING_SERVER] = value;
            }
        }

        /// <summary>
        /// Gets the option key with the subkey specified by SUB_KEY. 
        /// </summary>
        /// <returns>
        /// Subkey
        /// </returns>
        private static IOptionKey GetUserOptionKey()
        {
            // CreateSubKey is called on every access, so each read or write goes through the user
            // root key under this fixed subkey.
            return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); 
        }
    }
}
