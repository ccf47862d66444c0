/*
 * Stores proxy settings under a fixed option subkey, keeping the username and password encrypted
 * with a key built from the current domain and user name. Every property access reopens the subkey
 * through OptionKey. UseProxySettings falls back to whether a proxy URI or username exists when no
 * explicit flag is stored.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace ELREVIA.WebBrowserIntegration
{
    static class OptionsHelper
    {
        const string SUB_KEY = "{43A005DA-6767-4f31-A2AA-9F3ED00E9D8C}";

        const string PROXY_URI = "ProxyUri";
        const string PROXY_USERGUID = "{F30128CE-B9B4-49F4-B1E0-B97DBC6684F8}";
        const string PROXY_PASSGUID = "{703C4CEE-8211-49BB-A1E6-3AFD7FB6E772}";

        const string USE_PROXY_SETTINGS = "UseProxySettings";

        public static bool UseProxySettings
        {
            // A stored username that cannot be decrypted yields an empty string or other non-null
            // text, never null, so it still counts as set here.
            get { return OptionKey.HasValue(USE_PROXY_SETTINGS, typeof(bool)) ? (bool)OptionKey[USE_PROXY_SETTINGS] : (ProxyUri != null || ProxyUsername != null); }
            set { OptionKey[USE_PROXY_SETTINGS] = value; }
        }

        public static string ProxyUri
        {
            get { return OptionKey.HasValue(PROXY_URI, typeof(string)) ? (string)OptionKey[PROXY_URI] : null; }
            set { OptionKey[PROXY_URI] = value; }
        }

        public static string ProxyUsername
        {
            get { return OptionKey.HasValue(PROXY_USERGUID, typeof(string)) ? Encryption.DecryptString((string)OptionKey[PROXY_USERGUID], GetKey()) : null; }
            set { OptionKey[PROXY_USERGUID] = Encryption.EncryptString(value, GetKey()); }
        }

        public static string ProxyPassword
        {
            get { return OptionKey.HasValue(PROXY_PASSGUID, typeof(string)) ? Encryption.DecryptString((string)OptionKey[PROXY_PASSGUID], GetKey()) : null; }
            set { OptionKey[PROXY_PASSGUID] = Encryption.EncryptString(value, GetKey()); }
        }

        /// <summary>
        /// Builds the password from a fixed prefix, the domain, a slash and the user name; for
        /// example, domain DOM and user user1 give the prefix followed by "DOM/user1". Another
        /// account derives another key, so values stored under one account do not decrypt to the
        /// original text under another. A failing lookup leaves its part empty.
        /// </summary>
        private static string GetKey()
        {
            StringBuilder sb = new StringBuilder("{A32F84D7-2A1E-40ED-A9CC-65065DD6BE20}");
            string stDomain = string.Empty;
            try
            {
                stDomain = Environment.UserDomainName;
            }
            catch (Exception)
            { }
            sb.Append(stDomain);

            sb.Append("/");

            string stUser = string.Empty;
            try
            {
                stUser = Environment.UserName;
            }
            catch (Exception)
            { }
            sb.Append(stUser);

            return sb.ToString();
        }

        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.AbstractInstance).CreateSubKey(SUB_KEY); }
        }
    }
}
