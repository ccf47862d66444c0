/*
 * Reads the project-level bool option UnicodeStrings, stored under a fixed sub key of the project
 * option root. Each access obtains that sub key again through CreateSubKey.
 */
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    static class OptionsHelper
    {
        private const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";
        private const string UNICODE_STRINGS = "UnicodeStrings";

        private static IOptionKey OptionKeyProject { get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY); } }

        internal static bool UseUnicodeStrings
        {
            get
            {
                bool result = false;
                // Only a value stored as bool is read; a missing or differently typed value yields
                // false.
                if (OptionKeyProject.HasValue(UNICODE_STRINGS, typeof(bool)))
                {
                    result = (bool)OptionKeyProject[UNICODE_STRINGS];
                }

                return result;
            }
        }
    }
}
