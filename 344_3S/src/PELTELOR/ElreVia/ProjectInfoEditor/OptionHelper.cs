/*
 * Stores two nullable boolean user settings under a fixed sub key of the user option root. Each
 * getter returns null unless a value of type bool? is stored under its key.
 */
using PELTELOR.ElreVia.Core.Options;

using _3S.ElreVia.ProjectInfoEditor;

namespace PELTELOR.ElreVia.ProjectInfoEditor
{
    public static class OptionHelper
    {
        private const string ENFORCED_PROJECT_SHOW_MESSAGE_AGAIN = "{85953F01-0A61-420E-98E3-9654FCEA9C89}";
        private const string ENFORCED_PROJECT_UPGRADE = "{3D04D3C4-FDB7-4DAF-8091-161156ABE376}";
        private const string USER_PROJECT_SUB_KEY = "{8ADE0C64-86DD-4444-AD7C-82D2C7E2212B}";

        public static bool? EnforcedProjectDoNotShowAgainMessage
        {
            get { return UserProjectKey.HasValue(ENFORCED_PROJECT_SHOW_MESSAGE_AGAIN, typeof(bool?)) ? UserProjectKey[ENFORCED_PROJECT_SHOW_MESSAGE_AGAIN] as bool? : null; }
            set { UserProjectKey[ENFORCED_PROJECT_SHOW_MESSAGE_AGAIN] = value; }
        }

        public static bool? EnforcedProjectUpgrade
        {
            get { return UserProjectKey.HasValue(ENFORCED_PROJECT_UPGRADE, typeof(bool?)) ? UserProjectKey[ENFORCED_PROJECT_UPGRADE] as bool? : null; }
            set { UserProjectKey[ENFORCED_PROJECT_UPGRADE] = value; }
        }

        private static IOptionKey UserProjectKey
        {
            // The sub key is fetched again through CreateSubKey on every access, and no instance
            // is cached in this class.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(USER_PROJECT_SUB_KEY); }
        }

    }
}
