/*
 * Keeps the help culture as its name string under a fixed sub-key of the Frame option root, and
 * turns that name back into a CultureInfo on every read.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.OnlineHelp
{
    internal static class OptionsHelper
    {
        private static readonly string ONLINE_HELP_CULTURE = "OnlineHelpCulture";
        private static readonly string SUB_KEY
            = "{56AB6211-D1F9-4e06-80C6-32352B6BE408}";

        internal static System.Globalization.CultureInfo OnlineHelpCulture
        {
            get
            {
                // A missing entry, one not held as a string, or a name the CultureInfo constructor
                // rejects all read as null.
                if (!OptionKey.HasValue(ONLINE_HELP_CULTURE, typeof(string)))
                    return null;
                System.Globalization.CultureInfo result;
                try
                {
                    result = new System.Globalization.CultureInfo((string)OptionKey[ONLINE_HELP_CULTURE]);
                }
                catch
                {
                    return null;
                }
                return result;
            }
            set
            {
                // Null clears the stored name; every assignment also resets the cached root help
                // file name in OnlineHelpCommon.
                OptionKey[ONLINE_HELP_CULTURE]
                    = value == null ? null : value.Name;
                OnlineHelpCommon.InvalidateCachedFolders();
            }
        }

        private static IOptionKey OptionKey
        {
            get
            {
                // Each access fetches the key again through CreateSubKey; no key object is cached
                // here.
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.Frame)
                                .CreateSubKey(SUB_KEY);
            }
        }
    }
}
