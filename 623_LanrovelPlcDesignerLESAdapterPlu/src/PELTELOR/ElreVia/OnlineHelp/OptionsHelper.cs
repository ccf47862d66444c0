/*
 * Persists the online help culture as a culture name string under a fixed subkey of the user
 * option root, and reads it back as a CultureInfo. Writing stores the culture's Name, or null for
 * a null culture. It then invalidates the cached help folders in OnlineHelpCommon so later lookups
 * use the new culture.
 */
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.OnlineHelp;

namespace PELTELOR.ElreVia.OnlineHelp
{
    /// <summary>
    /// Helper class for access to Online Help Options.
    /// </summary>
    internal static class OptionsHelper
    {
        private static readonly string ONLINE_HELP_CULTURE = "OnlineHelpCulture";
        private static readonly string SUB_KEY = "{56AB6211-D1F9-4e06-80C6-32352B6BE408}";

        private static IOptionKey OptionKey { get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY); } }

        /// <summary>
        /// Gets/Sets the OnlineHelpCulture.
        /// </summary>
        internal static CultureInfo OnlineHelpCulture
        {
            get
            {
                // A missing or non-string value, or a name the CultureInfo constructor rejects,
                // yields null instead of an exception.
                if (OptionKey.HasValue(ONLINE_HELP_CULTURE, typeof(string)))
                {
                    try
                    {
                        return new CultureInfo((string)OptionKey[ONLINE_HELP_CULTURE]);
                    }
                    catch
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }                
            }
            set
            {
                OptionKey[ONLINE_HELP_CULTURE] = value?.Name;
                OnlineHelpCommon.InvalidateCachedFolders();
            }
        }
    }
}
