/*
 * Reads and writes the localization settings through the platform option storage, falling back to
 * defaults when a value is missing or has the wrong type. Content and PositionInformation live
 * under the current-user, this-machine root. The localized flag, the localization culture and the
 * default file live under the project root. Each property fetches its key afresh on every access
 * through OptionKey or UserProjectOptionKey, so nothing is cached here.
 */
using System;
using PELTELOR.ElreVia.Core.Options;
using System.ComponentModel;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    internal abstract class OptionsHelper
    {
        /// <summary>
        /// These are the value names inside the option keys; changing one makes previously stored
        /// values fall back to their defaults.
        /// </summary>
        private static readonly string INCLUDES = "Includes";
        private static readonly string POSITION_INFORMATION = "PositionInformation";
        private static readonly string IS_PROJECT_LOCALIZED = "IsProjectLocalized";
        private static readonly string LOCALIZATION_CULTURE = "LocalizationCulture";
        private static readonly string DEFAULT_LOCALIZATION_FILE = "DefaultLocalizationCulture";
        private static readonly string SUB_KEY = "{DD0D7561-8CD2-411E-A98B-616D60ACDB2B}";
        private static readonly string USER_PROJECT_SUB_KEY = "{79968A73-AAAA-46E3-B71D-DD238D1A198A}";
        /// <summary>
        /// Turns PositionInformation into an invariant string and back, so the stored text does not
        /// depend on the current culture.
        /// </summary>
        private static readonly TypeConverter POSITION_INFORMATION_CONVERTER = TypeDescriptor.GetConverter(typeof(PositionInformation));
        private static readonly TypeConverter CONTENT_CONVERTER = TypeDescriptor.GetConverter(typeof(LocalizationContent));

        public static string DefaultLocalizationFile
        {
            get
            {
                // An empty string means no default file has been set.
                if (UserProjectOptionKey.HasValue(DEFAULT_LOCALIZATION_FILE, typeof(string)))
                    return (string)UserProjectOptionKey[DEFAULT_LOCALIZATION_FILE];
                return string.Empty;
            }
            set
            {
                UserProjectOptionKey[DEFAULT_LOCALIZATION_FILE] = value;
            }
        }

        public static LocalizationContent Content
        {
            get
            {
                // The value is stored as an int and read back through its decimal text with
                // Enum.TryParse. A missing, mistyped or unparsable value yields all four flags:
                // Names, Strings, Comments and Identifiers.
                LocalizationContent result = LocalizationContent.Names | LocalizationContent.Strings | LocalizationContent.Comments | LocalizationContent.Identifiers;
                if (OptionKey.HasValue(INCLUDES, typeof(int)) &&
                    Enum.TryParse(OptionKey[INCLUDES].ToString(), out result))
                    return result;
                return (LocalizationContent)(LocalizationContent.Names | LocalizationContent.Strings | LocalizationContent.Comments | LocalizationContent.Identifiers);
            }
            set
            {
                OptionKey[INCLUDES] = (int)value;
            }
        }

        public static PositionInformation PositionInformation
        {
            get
            {
                if (OptionKey.HasValue(POSITION_INFORMATION, typeof(string)))
                    return (PositionInformation)POSITION_INFORMATION_CONVERTER.ConvertFromInvariantString((string)OptionKey[POSITION_INFORMATION]);
                // Without a stored string, every kind of position information is the default.
                return PositionInformation.All;
            }
            set
            {
                OptionKey[POSITION_INFORMATION] = POSITION_INFORMATION_CONVERTER.ConvertToInvariantString(value);
            }
        }

        public static bool IsProjectLocalized
        {
            get
            {
                // A project that never stored the flag counts as not localized.
                if (UserProjectOptionKey.HasValue(IS_PROJECT_LOCALIZED, typeof(bool)))
                    return (bool)UserProjectOptionKey[IS_PROJECT_LOCALIZED];
                return false;
            }
            set
            {
                UserProjectOptionKey[IS_PROJECT_LOCALIZED] = value;
            }
        }

        public static System.Globalization.CultureInfo LocalizationCulture
        {
            get
            {
                // Only the culture name is stored. An empty name, or one that CultureInfo rejects,
                // yields null, the same as having no value.
                if (UserProjectOptionKey.HasValue(LOCALIZATION_CULTURE, typeof(string)))
                {
                    string stCulture = (string)UserProjectOptionKey[LOCALIZATION_CULTURE];
                    if (!string.IsNullOrEmpty(stCulture))
                    {
                        System.Globalization.CultureInfo result = null;
                        try
                        {
                            result = new System.Globalization.CultureInfo(stCulture);
                        }
                        catch
                        {
                        }
                        return result;
                    }
                }
                return null;
            }
            set
            {
                // Null is stored as an empty string, which the getter reads back as null.
                UserProjectOptionKey[LOCALIZATION_CULTURE] = value != null ? value.Name : string.Empty;
            }
        }

        /// <summary>
        /// CreateSubKey runs on every access, and each returned key serves a single read or write.
        /// </summary>
        private static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUserThisMachine).CreateSubKey(SUB_KEY);

        private static IOptionKey UserProjectOptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(USER_PROJECT_SUB_KEY);
    }
}
