/*
 * Serves the project info editor's localized messages from a ResourceManager that is built once
 * from this type's embedded resources. Each static property looks its message up in the current UI
 * culture on every read, so a change of UI culture shows in later reads.
 */
using System.Globalization;
using System.Resources;

using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectInfoEditor
{
    /// <summary>
    /// The language dependent strings of the project info editor (Strings.resx beside this file). The
    /// engine's resource manager reads them by this type; the members below read them directly.
    /// </summary>
    [TypeGuid("{6E0F3C1D-5B7A-4C2E-9A35-1F4D8B2C7E60}")]
    internal class Strings
    {
        /// <summary>
        /// Null until the first read of ResourceManager creates it.
        /// </summary>
        private static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (s_resourceManager == null)
                    s_resourceManager = new ResourceManager(typeof(Strings));
                return s_resourceManager;
            }
        }

        private static string Get(string stName)
        {
            // Reads the thread's current UI culture on each call; a name missing from the
            // resources yields null.
            return ResourceManager.GetString(stName, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Each property's key equals its own name, so renaming a property means renaming the resx
        /// entry too.
        /// </summary>
        internal static string IllegalTitleCharacters { get { return Get("IllegalTitleCharacters"); } }
        internal static string IllegalBeginningOrTrailingTitleCharacters { get { return Get("IllegalBeginningOrTrailingTitleCharacters"); } }
        internal static string IllegalCompanyCharacters { get { return Get("IllegalCompanyCharacters"); } }
        internal static string IllegalBeginningOrTrailingCompanyCharacters { get { return Get("IllegalBeginningOrTrailingCompanyCharacters"); } }
        internal static string PrivateKeyFileCue { get { return Get("PrivateKeyFileCue"); } }
        internal static string ERROR_ChangeSettingGeneratePropertyAccessPOUs { get { return Get("ERROR_ChangeSettingGeneratePropertyAccessPOUs"); } }
        internal static string PleaseEnterFirmCode { get { return Get("PleaseEnterFirmCode"); } }
        internal static string NoPrivateKeyFileSpecified { get { return Get("NoPrivateKeyFileSpecified"); } }
        internal static string PrivateKeyFileNotFound { get { return Get("PrivateKeyFileNotFound"); } }
        internal static string InvalidPrivateKeyFile { get { return Get("InvalidPrivateKeyFile"); } }
    }
}
