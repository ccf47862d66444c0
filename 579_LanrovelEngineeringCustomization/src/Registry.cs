/*
 * Opens registry keys below HKEY_LOCAL_MACHINE\Software\ followed by the company key, in the
 * 32-bit registry view, for tool registration lookups.
 */
namespace Lanrovel.Engineering.Customization
{
    using System;
    using Contracts.Services;
    using Microsoft.Win32;

    internal class Registry : IRegistry
    {
        #region fields

        private readonly string companyNameKey;
        #endregion

        #region construction

        public Registry(string companyNameKey)
        {
            this.companyNameKey = companyNameKey;
        }
        #endregion

        #region IRegistry members

        public RegistryKey GetRegistryKeyFromToolRegistration()
        {
            var path = @"Software\" + this.companyNameKey;
            return GetKeyFromLocalMachine(path);
        }

        public RegistryKey GetRegistryKeyFromToolRegistration(string path)
        {
            // Company key "A_B" and path "Tools/X" give "Software\A_B\Tools/X", which
            // PrepareKeyString turns into "Software\A_B\Tools\X".
            path = $@"Software\{this.companyNameKey}\{path}";
            return GetKeyFromLocalMachine(path);
        }
        #endregion

        #region private

        private static RegistryKey GetKeyFromLocalMachine(string keyPath)
        {
            if (keyPath.StartsWith("CLASSES", StringComparison.OrdinalIgnoreCase))
            {
                keyPath = @"Software\" + keyPath;
            }

            try
            {
                // The 32-bit view is used whatever the process bitness. Disposing the base key
                // does not close the returned subkey, which then belongs to the caller.
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    // Returns null when the key does not exist; only exceptions thrown while
                    // opening, such as access errors, are wrapped in CustomizationException.
                    return key.OpenSubKey(PrepareKeyString(keyPath));
                }
            }
            catch (Exception e)
            {
                throw new CustomizationException("Cannot access specified registry key", e);
            }
        }

        private static string PrepareKeyString(string keyPath)
        {
            // Forward slashes become backslashes and outer backslashes are trimmed, so
            // "/Software/X/" becomes "Software\X".
            return (keyPath?.Replace("/", @"\").Trim('\\')) ?? string.Empty;
        }
        #endregion
    }
}
