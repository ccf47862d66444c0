/*
 * Stores one string option per project, in a fixed sub key of the project option root, naming the
 * profile for which the check on load was switched off. The dialog writes it from its check box,
 * and the manager re-stamps it whenever the primary project is saved.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace _3S.ElreVia.VersionCompatibilityManager
{
    internal static class OptionsHelper
    {
        private static readonly string LAST_CHECKED_PROFILE_NAME = "LastCheckedProfileName";
        private static readonly string SUB_KEY = "{9EC2F79B-CAC6-4173-ABE3-6837F53B54DD}";

        /// <summary>
        /// True when nothing is stored, the stored name is empty, or it differs from the current
        /// profile; for example, stored "A" with current "B" gives true, so changing the profile
        /// turns the check back on.
        /// </summary>
        public static bool CheckForAllUpdatesOnLoad {
            get {
                if (!ProjectUserOptionKey.HasValue(LAST_CHECKED_PROFILE_NAME, typeof(string)))
                    return true;
                return (string)ProjectUserOptionKey[LAST_CHECKED_PROFILE_NAME] == string.Empty ||
                       (string)ProjectUserOptionKey[LAST_CHECKED_PROFILE_NAME] != GetCurrentProfileName();
            }

            set {
                if (value)
                    ProjectUserOptionKey[LAST_CHECKED_PROFILE_NAME] = string.Empty;
                else
                    ProjectUserOptionKey[LAST_CHECKED_PROFILE_NAME] = GetCurrentProfileName();
            }
        }

        /// <summary>
        /// Replaces a non-empty stored name with the current profile, so a project saved under a
        /// new profile keeps the check off; a missing or empty value is left as it is.
        /// </summary>
        public static void UpdateCurrentProfile()
        {
            if (ProjectUserOptionKey.HasValue(LAST_CHECKED_PROFILE_NAME, typeof(string)) &&
                (string)ProjectUserOptionKey[LAST_CHECKED_PROFILE_NAME] != string.Empty)
                CheckForAllUpdatesOnLoad = false;
        }

        private static string GetCurrentProfileName()
        {
            var strArg = string.Empty;
            var profile = (Profile)null;
            var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject != null && !primaryProject.GetProfile(out profile, out strArg))
                strArg = APEnvironment.ProfileName;
            return strArg;
        }

        private static IOptionKey ProjectUserOptionKey =>
            APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
    }
}
