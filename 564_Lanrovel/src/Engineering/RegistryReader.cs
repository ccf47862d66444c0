using System;
using Microsoft.Win32;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Opens keys through the 32-bit registry view, so 64-bit processes see the same WOW6432Node
    /// entries as 32-bit ones.
    /// </summary>
    public static class RegistryReader
    {
        /// <summary>
        /// Open the requested registry key of HKEY_CURRENT_USER in the 32 bit mode
        /// </summary>
        /// <param name="keyPath"></param>
        /// <param name="suppressExceptions"></param>
        /// <returns></returns>
        public static RegistryKey GetKeyFromCurrentUser(string keyPath, bool suppressExceptions = true)
        {
            return ReadRegistryKeyfor32(keyPath, RegistryHive.CurrentUser, false, suppressExceptions);
        }

        /// <summary>
        /// Open the requested registry key of HKEY_LOCAL_MACHINE in the 32 bit mode
        /// </summary>
        /// <param name="keyPath"></param>
        /// <param name="writeable"></param>
        /// <param name="suppressExceptions"></param>
        /// <returns></returns>
        public static RegistryKey GetKeyFromLocalMachine(string keyPath, bool writeable = false, bool suppressExceptions = true)
        {
            // A path such as "Classes\\X" is mapped to "Software\\Classes\\X" under HKLM.
            if (keyPath.StartsWith("CLASSES", StringComparison.OrdinalIgnoreCase))
            {
                keyPath = "Software\\" + keyPath;
            }

            var registryKey = ReadRegistryKeyfor32(keyPath, RegistryHive.LocalMachine, writeable, suppressExceptions);
            return registryKey;
        }

        public static object GetValueFromLocalMachine(string keyPath, string item, bool suppressExceptions = true)
        {
            // The key returned here is never disposed.
            var key = GetKeyFromLocalMachine(keyPath, false, suppressExceptions);
            return key?.GetValue(item);
        }

        /// <summary>
        /// Opens the key in the 64-bit view of HKLM (for a 32-bit node, name WOW6432Node in the path).
        /// </summary>
        public static RegistryKey GetKeyFromLocalMachineFor64Bit(string keyPath, bool suppressExceptions = true)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    return baseKey.OpenSubKey(PrepareKeyString(keyPath), false);
                }
            }
            catch (Exception ex)
            {
                SystemManager.GetTracing(typeof(RegistryReader)).Exception("RegistryReader: " + ex.Message, ex);
                if (suppressExceptions)
                {
                    return null;
                }

                throw;
            }
        }

        #region Methods

        /// <summary>
        /// Prepares the string of the registry key..
        /// </summary>
        /// <param name="keyPath">Returns a valid path for the registry key.</param>
        /// <returns></returns>
        private static string PrepareKeyString(string keyPath)
        {
            // Forward slashes become backslashes and outer backslashes are trimmed, for example
            // "/Software/A/" becomes "Software\\A". Null becomes an empty string.
            return keyPath?.Replace("/", "\\").Trim('\\') ?? string.Empty;
        }

        /// <summary>
        /// This function read the given rgkey in the 32bit registry area and return it.
        /// </summary>
        /// <param name="keyPath"></param>
        /// <param name="registryHive"></param>
        /// <param name="writeable"></param>
        ///  <param name="suppressExceptions"></param>
        /// <returns></returns>
        private static RegistryKey ReadRegistryKeyfor32(string keyPath, RegistryHive registryHive, bool writeable, bool suppressExceptions)
        {
            try
            {
                // Disposing the base key does not close the returned subkey. The caller owns the
                // subkey and a null result means the key was not found.
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry32))
                {
                    return baseKey.OpenSubKey(PrepareKeyString(keyPath), writeable);
                }
            }
            catch (Exception ex)
            {
                SystemManager.GetTracing(typeof(RegistryReader)).Exception("RegistryReader: " + ex.Message, ex);

                // Errors are always traced. They are rethrown only when suppressExceptions is
                // false.
                if (suppressExceptions)
                {
                    return null;
                }

                throw;
            }
        }

        #endregion


    }
}
