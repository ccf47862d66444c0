using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;

namespace Lanrovel.Engineering
{
    /// <summary>
    /// Helper class to support multi language localization.
    /// </summary>
    internal static class LanguageSettings
    {
        #region Static Fields

        /// <summary>
        /// Registry access and culture setup for UI language and regional formats. All state is
        /// static and shared by the whole process.
        /// </summary>
        private static readonly ITracing Tracing = SystemManager.GetTracing(typeof(LanguageSettings));
        #endregion

        #region Fields

        private static CultureInfo language;
        private static CultureInfo regionalSettings;

        private const string RegistryKeySoftware = "Software";
        private const string RegistryKeyLanrovelEngineering = "Lanrovel Engineering";
        private const string RegistryKeyEasyStarter = "EASYStarter";
        private const string RegistryValueCurrentGlobalLanguage = @"CurrentGlobalLanguage";

        #endregion

        /// <summary>
        /// Initializes the cultures of the application.
        /// </summary>
        internal static void Initialize()
        {
            InitializeCultures();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the current language.
        /// </summary>
        public static CultureInfo Language
        {
            get
            {
                CultureInfo result = language;
                return result;
            }
            // Setting the language updates the current thread and the default for new threads, and
            // then raises LanguageChanged. It does not persist the value; StoreLanguage does that.
            set
            {
                language = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                OnLanguageChanged();
            }
        }

        /// <summary>
        /// Stores the language.
        /// </summary>
        public static void StoreLanguage()
        {
            // Throws if language is still null, which is the case before Initialize or
            // GetActualCulture has run.
            WriteGlobalLanguage(language.Name);
        }

        /// <summary>
        /// Occurs when [language changed].
        /// </summary>
        public static event EventHandler LanguageChanged;

        /// <summary>
        /// Gets or sets the regional settings.
        /// </summary>
        public static CultureInfo RegionalSettings
        {
            get
            {
                CultureInfo result = regionalSettings;
                return result;
            }
            // Sets the culture for the current thread and the default for new threads. The value
            // is not written to the registry.
            set
            {
                regionalSettings = value;
                Thread.CurrentThread.CurrentCulture = value;
                CultureInfo.DefaultThreadCurrentCulture = value;
            }
        }

        /// <summary>
        /// Gets the invariant settings.
        /// </summary>
        public static CultureInfo InvariantSettings
        {
            get
            {
                CultureInfo result = CultureInfo.InvariantCulture;
                return result;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the actual culture (current language) of the application from the registry (if one is specified).
        /// </summary>
        /// <returns>The culture of the application.</returns>
        public static CultureInfo GetActualCulture()
        {
            try
            {
                //Read the current global language from registry. If the registry is empty, copy the language from the current UI culture first
                string cultureName = ReadGlobalLanguage();
                // On first run the OS UI culture is saved to the registry, so later starts read
                // the same value back.
                if (cultureName == null)
                {
                    CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
                    cultureName = currentUICulture.Name;
                    WriteGlobalLanguage(cultureName);
                }

                // Always use sufficient fallback in case no supportedLanguages can be read from registry
                language = new CultureInfo("en-US");

                string[] registeredLanguages = GetSupportedLanguagesFromRegistry();

                // Check whether language in registry is supported by tool
                if (registeredLanguages != null)
                {
                    List<string> supportedLanguages = registeredLanguages.ToList();

                    // A supported-languages key that exists but is empty, or that does not list
                    // the culture, keeps the en-US fallback.
                    if (supportedLanguages.Count != 0 && supportedLanguages.Contains(cultureName))
                    {
                        language = new CultureInfo(cultureName);
                    }
                }
                else
                {
                    // If supported languages cannot be read, then use the culture read from registry 
                    language = new CultureInfo(cultureName);
                }
            }
            catch (Exception ex)
            {
                Tracing.Exception("Can not read current global language", ex);

                // Always use sufficient fallback
                language = new CultureInfo("en-US");
            }

            return language;
        }

        /// <summary>
        /// Initializes the cultures.
        /// </summary>
        private static void InitializeCultures()
        {
            try
            {
                //Read the current global language from registry. If the registry is empty, copy the language from the current UI culture first
                string cultureName = ReadGlobalLanguage();
                // Same selection logic as GetActualCulture, but here the threads are also updated.
                if (cultureName == null)
                {
                    CultureInfo currentUICulture = Thread.CurrentThread.CurrentUICulture;
                    cultureName = currentUICulture.Name;
                    WriteGlobalLanguage(cultureName);
                }

                // Always use sufficient fallback in case no supportedLanguages can be read from registry
                language = new CultureInfo("en-US");

                string[] registeredLanguages = GetSupportedLanguagesFromRegistry();

                // Check whether language in registry is supported by tool
                if (registeredLanguages != null)
                {
                    List<string> supportedLanguages = registeredLanguages.ToList();

                    if (supportedLanguages.Count != 0 && supportedLanguages.Contains(cultureName))
                    {
                        language = new CultureInfo(cultureName);
                    }
                }
                else
                {
                    // If supported languages cannot be read, then use the culture read from registry 
                    language = new CultureInfo(cultureName);
                }

                // Set Language for UI
                Thread.CurrentThread.CurrentUICulture = language;

                // Read globalization for regional settings from registry
                regionalSettings = ReadRegionalSettings();
                // Regional settings come from a fresh thread after the caches are cleared, so the
                // current OS format settings are used rather than the cached ones.
                Thread.CurrentThread.CurrentCulture = regionalSettings;

                CultureInfo.DefaultThreadCurrentCulture = regionalSettings;
                CultureInfo.DefaultThreadCurrentUICulture = language;
            }
            catch (Exception ex)
            {
                Tracing.Exception("Can not read current global language", ex);

                // Always use sufficient fallback
                language = new CultureInfo("en-US");
                // The fallback also sets CurrentCulture to en-US. The default cultures for new
                // threads stay unchanged.
                Thread.CurrentThread.CurrentUICulture = language;
                Thread.CurrentThread.CurrentCulture = language;
            }
        }

        /// <summary>
        /// Reads supported languages for tool from registry. 
        /// This is done by searching for tool executable in the registry entries for tools.
        /// </summary>
        /// <returns>List of supported languages if ExecutablePath is found in registry else null.</returns>
        private static string[] GetSupportedLanguagesFromRegistry()
        {
            // Get EasyStarters executable path
            string executablePath = Assembly.GetEntryAssembly()?.Location;

            // Get the registry entry that holds all registered tools
            RegistryKey toolKey = OEMManagement.BrandConfiguration.GetRegistryKeyFromToolRegistration();
            // Returning null means "no restriction", and the caller then accepts the stored
            // culture.
            if (toolKey == null)
            {
                return null;
            }

            // Find registry entry that holds the correct executable path add the return supported languages
            RegistryKey configuration = SearchRegisteredVersion(toolKey, executablePath);
            if (configuration != null)
            {
                // The value names of the supportedLanguages key are the culture names themselves.
                return configuration.GetValueNames();
            }

            return null;
        }

        /// <summary>
        /// Searches the registered versions.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="executablePath">The executable path.</param>
        /// <returns></returns>
        private static RegistryKey SearchRegisteredVersion(RegistryKey key, string executablePath)
        {
            // Searches depth-first through all subkeys. The first version whose ExePath* value
            // matches the entry assembly path exactly, by ordinal comparison, and that has a
            // supportedLanguages subkey, wins.
            foreach (string subKeyName in key.GetSubKeyNames())
            {
                var versionKey = key.OpenSubKey(subKeyName, false);
                if (versionKey != null)
                {
                    // searching for the exepath resp. the installation, which is configurated in the registry
                    foreach (string valueName in versionKey.GetValueNames())
                    {
                        if (valueName.StartsWith("ExePath"))
                        {
                            object value = versionKey.GetValue(valueName);
                            if (value != null)
                            {
                                //check if the path, which is saving in registry, is the same path, which is used to start the app
                                if (string.CompareOrdinal(value.ToString(), executablePath) == 0)
                                {
                                    RegistryKey languageOverrideKey = versionKey.OpenSubKey("supportedLanguages", false);
                                    if (languageOverrideKey != null)
                                    {
                                        return languageOverrideKey;
                                    }
                                }
                            }
                        }
                    }

                    // The versionKey handles opened here are never disposed.
                    RegistryKey result = SearchRegisteredVersion(versionKey, executablePath);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the global language.
        /// </summary>
        /// <returns></returns>
        private static string ReadGlobalLanguage()
        {
            // Read culture identifier from registry
            RegistryKey currentUser = null;
            RegistryKey software = null;
            RegistryKey lanrovelKey = null;
            RegistryKey easyStarterKey = null;
            try
            {
                currentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
                software = OpenSubKey(currentUser, RegistryKeySoftware, false);
                if (software == null)
                {
                    return null;
                }

                // The company key name can be overridden by the OEM configuration.
                lanrovelKey = OpenSubKey(software, RegistryKeyCompany, false);
                if (lanrovelKey == null)
                {
                    return null;
                }

                // The constant for the "Lanrovel Engineering" name is used at this level.
                easyStarterKey = OpenSubKey(lanrovelKey, RegistryKeyLanrovelEngineering, false);
                if (easyStarterKey == null)
                {
                    return null;
                }

                object value = easyStarterKey.GetValue(RegistryValueCurrentGlobalLanguage);
                if (value != null)
                {
                    return value.ToString();
                }

                return null;
            }
            catch
            {
                // Ignored
                return null;
            }
            finally
            {
                currentUser?.Dispose();
                software?.Dispose();
                lanrovelKey?.Dispose();
                easyStarterKey?.Dispose();
            }
        }

        /// <summary>
        /// Writes the global language.
        /// </summary>
        /// <param name="cultureName">Name of the culture.</param>
        private static void WriteGlobalLanguage(string cultureName)
        {
            // Write culture identifier to registry
            RegistryKey currentUser = null;
            RegistryKey software = null;
            RegistryKey lanrovelKey = null;
            try
            {
                currentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
                // Opening for writing creates any missing key along the path, through OpenSubKey.
                software = OpenSubKey(currentUser, RegistryKeySoftware, true);
                if (software == null)
                {
                    return;
                }

                lanrovelKey = OpenSubKey(software, RegistryKeyCompany, true);
                if (lanrovelKey == null)
                {
                    return;
                }

                using (var easyStarterKey = OpenSubKey(lanrovelKey, RegistryKeyLanrovelEngineering, true))
                {
                    // If the key can't be opened/created, return now (don't break the app)
                    if (easyStarterKey == null)
                    {
                        return;
                    }

                    // Set the culture identifier within this key
                    easyStarterKey.SetValue(RegistryValueCurrentGlobalLanguage, cultureName);
                    easyStarterKey.Close();
                }
            }
            catch (Exception ex)
            {
                Tracing.Exception("Can not write global language into registry. {0}", ex);
            }
            finally
            {
                currentUser?.Dispose();
                software?.Dispose();
                lanrovelKey?.Dispose();
            }
        }

        /// <summary>
        /// Reads the regional settings.
        /// </summary>
        /// <returns>returns the regional setting</returns>
        private static CultureInfo ReadRegionalSettings()
        {
            CultureInfo returnValue;
            try
            {
                CultureCapture threadStart = new CultureCapture { CapturedCulture = null };

                //Clear all cached datas of cultureinfo
                Thread.CurrentThread.CurrentCulture.ClearCachedData();

                // A new thread starts with the default culture, which is the OS setting refreshed
                // after ClearCachedData unless a process default has been set.
                Thread t = new Thread(threadStart.CaptureCulture);
                t.Start();
                t.Join();

                returnValue = threadStart.CapturedCulture;
            }
            catch (Exception ex)
            {
                Tracing.Exception(ex);
                // On failure the current thread culture is used unchanged.
                returnValue = CultureInfo.CurrentCulture;
            }

            return returnValue;
        }

        /// <summary>
        /// Opens the sub key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="name">The name.</param>
        /// <param name="writeable">if set to <c>true</c> [writeable].</param>
        /// <returns></returns>
        private static RegistryKey OpenSubKey(RegistryKey key, string name, bool writeable)
        {
            RegistryKey result = key.OpenSubKey(name, writeable);
            // Keys are created only when write access is requested. Reads never create keys.
            if (result == null && writeable)
            {
                result = key.CreateSubKey(name);
            }

            return result;
        }

        /// <summary>
        /// Gets the key of the registry for the CompanyName.
        /// </summary>
        private static string RegistryKeyCompany
        {
            get
            {
                string registryKeyFoCompany = "Lanrovel";
                // The OEM name is used only when OEM settings exist and the name is non-empty.
                // Otherwise the default "Lanrovel" applies.
                if (OEMManagement.BrandConfiguration.HasOEMSettings && !string.IsNullOrEmpty(OEMManagement.BrandConfiguration.CompanyNameKey))
                {
                    registryKeyFoCompany = OEMManagement.BrandConfiguration.CompanyNameKey;
                }

                return registryKeyFoCompany;
            }
        }

        /// <summary>
        /// This function is called when the language has been changed.
        /// </summary>
        private static void OnLanguageChanged()
        {
            // Copying the handler to a local avoids a race with unsubscribing between the null
            // check and the call.
            var handler = LanguageChanged;
            if (handler != null)
            {
                handler(null, EventArgs.Empty);
            }
        }

        #endregion

        private sealed class CultureCapture
        {
            public CultureInfo CapturedCulture;

            internal void CaptureCulture()
            {
                this.CapturedCulture = Thread.CurrentThread.CurrentCulture;
            }
        }

    }
}
