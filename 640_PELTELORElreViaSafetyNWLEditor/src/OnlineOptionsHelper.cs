/*
 * Keeps the online value display mode as a per-project, per-user option under a fixed sub key, and
 * falls back to decimal when no integer value is stored.
 */
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    internal static class OnlineOptionsHelper
    {
        public const int DISPLAYMODE_BINARY = 0;
        public const int DISPLAYMODE_DECIMAL = 1;
        public const int DISPLAYMODE_HEXADECIMAL = 2;

        public static readonly string DISPLAY_MODE = "DisplayMode";
        public static readonly string SUB_KEY = "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}";

        public static int DisplayMode
        {
            // A stored value that is missing or not an int reads as DISPLAYMODE_DECIMAL.
            get { return OptionKey.HasValue(DISPLAY_MODE, typeof(int)) ? (int)OptionKey[DISPLAY_MODE] : DISPLAYMODE_DECIMAL; }
            set { OptionKey[DISPLAY_MODE] = value; }
        }

        private static IOptionKey OptionKey
        {
            // Every access opens the sub key anew through CreateSubKey on the project-user root.
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUser).CreateSubKey(SUB_KEY); }
        }
    }
}
