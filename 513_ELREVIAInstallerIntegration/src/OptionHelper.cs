/*
 * Reads and writes the installer-integration user options, kept under one sub-key of the user
 * option root, with one named value per property. Each getter first checks HasValue with the
 * expected type, so a missing or differently typed value returns the default instead of failing on
 * the cast.
 */
using ELREVIA.InstallerIntegration.Shared;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.InstallerIntegration
{
    public static class OptionHelper
    {
        private const string SUB_KEY_INSTALLER_INTEGRATION = "{4F397DD5-A3AE-4C83-9DE3-B622AD6A5403}";
        private const string REQUIRED_ADDONS_COLUMNWIDTHS = "RequireAddOnColumnWidths";
        private const string INSPECTION_ENABLED = "InspectionEnabled";
        private const string CONTINUE_WITH_THIS_VERSION = "ContinueWithThisVersionChecked";
        private const string USE_OTHER_INSTALLATION = "UseOtherInstallationChecked";
        private const string CONTINUE_ANYWAY = "ContinueAnywayChecked";

        /// <summary>
        /// Returns the stored string only when it is of type string; otherwise it returns a default
        /// list of three widths separated by semicolons.
        /// </summary>
        public static string RequiredAddOnsColumnWidths
        {
            get
            {
                if (OptionKeyInstallerIntegration.HasValue(REQUIRED_ADDONS_COLUMNWIDTHS, typeof(string)))
                {
                    return (string)OptionKeyInstallerIntegration[REQUIRED_ADDONS_COLUMNWIDTHS];
                }

                return "31;246;105";
            }
            set
            {
                OptionKeyInstallerIntegration[REQUIRED_ADDONS_COLUMNWIDTHS] = value;
            }
        }

        /// <summary>
        /// True when no boolean is stored; there is no setter here, so only a stored false disables
        /// it.
        /// </summary>
        public static bool InspectionEnabled
        {
            get
            {
                return !OptionKeyInstallerIntegration.HasValue(INSPECTION_ENABLED, typeof(bool)) ||
                       (bool) OptionKeyInstallerIntegration[INSPECTION_ENABLED];
            }
        }

        /// <summary>
        /// Defaults to true when unset, unlike UseOtherInstallationChecked.
        /// </summary>
        public static bool ContinueWithThisVersionChecked
        {
            get
            {
                return !OptionKeyInstallerIntegration.HasValue(CONTINUE_WITH_THIS_VERSION, typeof(bool)) ||
                       (bool) OptionKeyInstallerIntegration[CONTINUE_WITH_THIS_VERSION];
            }
            set
            {
                OptionKeyInstallerIntegration[CONTINUE_WITH_THIS_VERSION] = value;
            }
        }

        /// <summary>
        /// Defaults to false: the &amp;&amp; means an unset value reads as unchecked.
        /// </summary>
        public static bool UseOtherInstallationChecked
        {
            get
            {
                return OptionKeyInstallerIntegration.HasValue(USE_OTHER_INSTALLATION, typeof(bool)) &&
                       (bool) OptionKeyInstallerIntegration[USE_OTHER_INSTALLATION];
            }
            set
            {
                OptionKeyInstallerIntegration[USE_OTHER_INSTALLATION] = value;
            }
        }

        /// <summary>
        /// Defaults to true when unset, like ContinueWithThisVersionChecked.
        /// </summary>
        public static bool ContinueAnywayChecked
        {
            get
            {
                return !OptionKeyInstallerIntegration.HasValue(CONTINUE_ANYWAY, typeof(bool)) ||
                       (bool) OptionKeyInstallerIntegration[CONTINUE_ANYWAY];
            }
            set
            {
                OptionKeyInstallerIntegration[CONTINUE_ANYWAY] = value;
            }
        }

        /// <summary>
        /// Evaluated on every access, so each getter fetches the sub-key once for HasValue and once
        /// more for the value.
        /// </summary>
        public static IOptionKey OptionKeyInstallerIntegration =>
            APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY_INSTALLER_INTEGRATION);
    }
}
