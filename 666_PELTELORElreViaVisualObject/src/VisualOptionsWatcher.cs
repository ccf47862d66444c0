using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// The visualization options as the visual object reads and writes them: the visual editor's
    /// options (its option page stores them under the editor's key) and the style chosen for new
    /// visualizations (the styles' option page stores it under the same key). Each value is read
    /// from the host's option storage when asked, so a change made on an option page is seen at once.
    /// </summary>
    internal partial class VisualOptionsWatcher
    {
        /// <summary>The visual editor's option key.</summary>
        internal const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";

        private const string UNICODE_STRINGS = "UnicodeStrings";
        private const string USE_OVERLAY = "UseOverlay";
        private const string GENERAL_PROPERTY_SUPPORT = "GeneralPropertySupport";
        private const string IMPLICIT_CHECKS_FOR_VISUALIZATION_POUS = "ImplicitChecksForVisualizationPOUs";
        private const string TEXT_LIST_FILES_WITHOUT_PATH = "TextListFilesWithoutPath";
        private const string GLOBAL_TEXT_LIST_FILE_PATH = "GlobalTextListFilePath";
        private const string SYMBOL_LIBRARY_CONFIGURATION = "SymbolLibraryConfiguration";
        private const string SHOW_DEVICE_IMAGE_OFFLINE = "ShowDeviceImageOffline";
        private const string GENERAL_USE_DEVICESETTINGS = "UseDeviceSettings";
        private const string GENERAL_DEVICEINFO = "DeviceInfo";
        private const string GENERAL_DERIVEDEVICEAUTOMATICALLY = "DeriveDeviceAutomatically";
        private const string USER_DATA_DOWNLOAD = "UserDataDownload";
        private const string FONT_DOWNLOAD_ACTIVATION_INFO = "FontDownloadActivationInfo";
        private const string LAST_USED_VISUALIZATIONSTYLE = "LastUsedStyle";
        private const string NEW_STYLESELECTION_MODE = "NewStyleSelectionMode";
        private const string NEW_STYLESELECTION_EXPLICIT_STYLE = "NewStyleSelectionExplicitStyle";

        /// <summary>The styles' choice for new visualizations (the values their option page stores).</summary>
        private const int NEW_STYLE_USE_LAST_STYLE = 0;
        private const int NEW_STYLE_USE_EXPLICIT_STYLE = 2;

        private static readonly VisualOptionsWatcher s_singleton = new VisualOptionsWatcher();

        private VisualOptionsWatcher()
        {
        }

        internal static VisualOptionsWatcher Singleton
        {
            get { return s_singleton; }
        }

        /// <summary>Strings of new visualizations are WSTRINGs (machine-wide option).</summary>
        internal bool UseUnicodeStrings
        {
            get { return GetBool(OptionKey, UNICODE_STRINGS, false); }
            set { OptionKey[UNICODE_STRINGS] = value; }
        }

        /// <summary>The visualizations use the target's overlay capabilities (machine-wide option).</summary>
        internal bool UseOverlay
        {
            get { return GetBool(OptionKey, USE_OVERLAY, false); }
            set { OptionKey[USE_OVERLAY] = value; }
        }

        /// <summary>Element properties may be assigned from function block properties; without a stored value the
        /// OEM customization decides (section Visualization), else it is off.</summary>
        internal bool GeneralPropertySupport
        {
            get { return GetBoolOrCustomization(GENERAL_PROPERTY_SUPPORT); }
            set { OptionKey[GENERAL_PROPERTY_SUPPORT] = value; }
        }

        /// <summary>The implicit checks are generated for the visualization POUs too; without a stored value the OEM
        /// customization decides, else they are not.</summary>
        internal bool ImplicitChecksForVisualizationPOUs
        {
            get { return GetBoolOrCustomization(IMPLICIT_CHECKS_FOR_VISUALIZATION_POUS); }
            set { OptionKey[IMPLICIT_CHECKS_FOR_VISUALIZATION_POUS] = value; }
        }

        internal bool TextListFilesWithoutPath
        {
            get { return GetBool(OptionKey, TEXT_LIST_FILES_WITHOUT_PATH, false); }
        }

        /// <summary>The folder of the global text list files (machine-wide), ending in a backslash when set.</summary>
        internal string GlobalTextListFilePath
        {
            get { return GetString(OptionKey, GLOBAL_TEXT_LIST_FILE_PATH) ?? string.Empty; }
        }

        /// <summary>The project's folder of the global text list files where the project sets one, else the machine-wide one.</summary>
        internal string GlobalTextListFilePathWithProjectOption
        {
            get
            {
                string stProjectPath = GetString(OptionKeyUserProject, GLOBAL_TEXT_LIST_FILE_PATH);
                return !string.IsNullOrEmpty(stProjectPath) ? stProjectPath : GlobalTextListFilePath;
            }
        }

        /// <summary>
        /// The symbol libraries chosen on the option page, one line each: "Title (Company);True".
        /// </summary>
        internal string SymbolLibraryConfiguration
        {
            get { return GetString(OptionKey, SYMBOL_LIBRARY_CONFIGURATION) ?? string.Empty; }
            set { OptionKey[SYMBOL_LIBRARY_CONFIGURATION] = value; }
        }

        /// <summary>
        /// The symbol library configuration as a table: "Title (Company)" to whether it is selected;
        /// lines without a selection flag are left out. Null when nothing is stored.
        /// </summary>
        internal Hashtable GetSymbolLibraryConfiguration()
        {
            string stConfiguration = GetString(OptionKey, SYMBOL_LIBRARY_CONFIGURATION);
            if (string.IsNullOrEmpty(stConfiguration))
                return null;

            Hashtable config = new Hashtable();
            foreach (string stLine in stConfiguration.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int iSeparator = stLine.LastIndexOf(';');
                bool bSelected;
                if (iSeparator > 0 && bool.TryParse(stLine.Substring(iSeparator + 1).Trim(), out bSelected))
                {
                    config[stLine.Substring(0, iSeparator)] = bSelected;
                }
            }
            return config;
        }

        /// <summary>The device's image is shown offline (user option, on unless switched off).</summary>
        internal bool ShowDeviceImageOffline
        {
            get { return GetBool(OptionKeyUser, SHOW_DEVICE_IMAGE_OFFLINE, true); }
        }

        /// <summary>The editor takes the target settings of a chosen device (user option).</summary>
        internal bool UseDeviceSetting
        {
            get { return GetBool(OptionKeyUser, GENERAL_USE_DEVICESETTINGS, false); }
        }

        /// <summary>The chosen device: "type;id;version", or empty.</summary>
        internal string DeviceInfo
        {
            get { return GetString(OptionKeyUser, GENERAL_DEVICEINFO) ?? string.Empty; }
        }

        /// <summary>The device is derived from the project (user option, on unless switched off).</summary>
        internal bool DeriveDeviceAutomatically
        {
            get { return GetBool(OptionKeyUser, GENERAL_DERIVEDEVICEAUTOMATICALLY, true); }
        }

        /// <summary>Whether the visualization's user data is downloaded with it (user option; the user is asked unless chosen).</summary>
        internal VisuUserDataDownload UserDataDownload
        {
            get
            {
                return OptionKeyUser.HasValue(USER_DATA_DOWNLOAD, typeof(int))
                    ? (VisuUserDataDownload)(int)OptionKeyUser[USER_DATA_DOWNLOAD]
                    : VisuUserDataDownload.Ask;
            }
            set { OptionKeyUser[USER_DATA_DOWNLOAD] = (int)value; }
        }

        /// <summary>The user's font download permissions; a new, empty set is stored on first use.</summary>
        internal IFontDownloadInfoSet FontDownloadActivationInfo
        {
            get
            {
                IFontDownloadInfoSet infoSet = OptionKeyUser.HasValue(FONT_DOWNLOAD_ACTIVATION_INFO, typeof(IFontDownloadInfoSet))
                    ? (IFontDownloadInfoSet)OptionKeyUser[FONT_DOWNLOAD_ACTIVATION_INFO]
                    : null;
                if (infoSet == null)
                {
                    infoSet = APEnvironment.CreateFontDownloadInfoSet();
                    OptionKeyUser[FONT_DOWNLOAD_ACTIVATION_INFO] = infoSet;
                }
                return infoSet;
            }
            set { OptionKeyUser[FONT_DOWNLOAD_ACTIVATION_INFO] = value; }
        }

        internal static bool GetBool(IOptionKey key, string stName, bool bDefault)
        {
            return key.HasValue(stName, typeof(bool)) ? (bool)key[stName] : bDefault;
        }

        internal static string GetString(IOptionKey key, string stName)
        {
            return key.HasValue(stName, typeof(string)) ? (string)key[stName] : null;
        }

        private static bool GetBoolOrCustomization(string stName)
        {
            if (OptionKey.HasValue(stName, typeof(bool)))
                return (bool)OptionKey[stName];
            var customization = APEnvironment.Engine.OEMCustomization;
            if (customization != null && customization.HasValue("Visualization", stName))
                return Convert.ToBoolean(customization.GetValue("Visualization", stName));
            return false;
        }

        /// <summary>Machine-wide options.</summary>
        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKLM).CreateSubKey(SUB_KEY); }
        }

        /// <summary>The user's options (the styles' option page writes its choice for new visualizations here).</summary>
        internal static IOptionKey OptionKeyUser
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentUser).CreateSubKey(SUB_KEY); }
        }

        /// <summary>The user's options for the open project.</summary>
        private static IOptionKey OptionKeyUserProject
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.ProjectUserSpecific).CreateSubKey(SUB_KEY); }
        }
    }
}
