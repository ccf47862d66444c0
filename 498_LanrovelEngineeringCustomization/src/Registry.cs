using System;
using Microsoft.Win32;
using Lanrovel.Engineering.Customization.Contracts.Services;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    /// <summary>
    /// Reads keys under Software\Lanrovel in HKEY_LOCAL_MACHINE.
    /// </summary>
    internal class Registry : IRegistry
    {
        /// <summary>
        /// Gets the registry key when manufacturer codes a Easy starter 
        /// </summary>
        public RegistryKey GetRegistryKeyFromToolRegistration()
        { 
            return GetKeyFromLocalMachine("Software\\Lanrovel");
        }

        /// <summary>
        /// Gets the registry key when manufacturer codes a Easy starter 
        /// </summary>
        public RegistryKey GetRegistryKeyFromToolRegistration(string path)
        { 
            // Forward slashes in path become backslashes later, so "A/B" opens
            // Software\Lanrovel\A\B.
            return GetKeyFromLocalMachine("Software\\Lanrovel\\" + path);
        }
        
        /// <summary>
        /// Gets the key from HKEY_LOCAL_MACHINE.
        /// </summary>
        private static RegistryKey GetKeyFromLocalMachine(string keyPath)
        {
            // Paths starting with CLASSES are moved under Software, giving Software\CLASSES\...;
            // Lanrovel paths never match.
            if (keyPath.StartsWith("CLASSES", StringComparison.OrdinalIgnoreCase))
                keyPath = "Software\\" + keyPath;

            try
            {
                // Forces the 32-bit registry view, so a 64-bit process reads the redirected
                // WOW6432Node keys; the key opens read-only and returns null when absent.
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    return baseKey.OpenSubKey(PrepareKeyString(keyPath), false);
            }
            catch (Exception error)
            {
                // Access errors are wrapped so callers handle one exception type, keeping the
                // original as inner exception.
                throw new CustomizationException("Cannot access specified registry key", error);
            }
        }
        
        /// <summary>
        /// Prepares the key string correctly for registry access 
        /// </summary>
        private static string PrepareKeyString(string keyPath)
        {
            // Trimming separators keeps an empty path or a trailing slash from producing an
            // invalid subkey name.
            return keyPath?.Replace("/", "\\").Trim('\\') ?? string.Empty;
        }

    }
}
