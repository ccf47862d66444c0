using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.VisualObject
{
    [SystemInterface("PELTELOR.ElreVia.VisualObject.TargetSettingsProvider")]
    [TypeGuid("{FC393BAB-600B-4F48-A56E-F50A7B47ED14}")]
    internal class TargetSettingsProvider : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Identifies this add-on in every add-on information object; passed through as
        /// gdPackageId.
        /// </summary>
        private readonly Guid PackageId = new Guid("{3328F7BD-A81C-4F41-8EE9-4D5A588A4882}");
        /// <summary>
        /// Plugin id used both to list installed language model manager versions and to ask the
        /// profile which of them applies.
        /// </summary>
        private readonly Guid LanguageModelMgrId = new Guid("{F0B1693D-58CA-4ef3-A79F-D3CB923FF030}");
        /// <summary>
        /// Never assigned, so it stays null; every setting passes it as its required runtime
        /// version.
        /// </summary>
        private readonly System.Version NO_VERSION;
        /// <summary>
        /// Package name given to CreateAddOnInformation together with PackageId and the minimum
        /// package version.
        /// </summary>
        private readonly string PACKAGE_NAME = "ELREVIA Visualization";

        /// <summary>
        /// Default values registered below; each is passed as object, so the host receives a boxed
        /// bool, int or string and the setting's type follows from it.
        /// </summary>
        internal const bool DEFAULT_ONLY_OVERLAY = false;
        internal const bool GENERAL_PROPERTYSUPPORT = true;
        internal const bool DEFAULT_MULTITOUCHSUPPORT = false;
        internal const int DEFAULT_MAX_NUM_OF_CLIENTS_LIMIT = -1;
        internal const bool DEFAULT_DISABLE_OVERLAY_DEFAULT = false;
        internal const bool DEFAULT_DLG_SHOW_ELREVIA_DIALOGS = true;
        /// <summary>
        /// Dialog presets in the Namespace.DialogName form the documentation texts describe.
        /// </summary>
        internal const string DEFAULT_DLG_NUMPAD_PRESET = "VisuDialogs.NumPad2";
        internal const string DEFAULT_DLG_KEYPAD_PRESET = "VisuDialogs.Keypad2";
        internal const string DEFAULT_DLG_INPUTLIMIT_PRESET = "VisuDialogs.TextinputWithLimits";
        internal const string DEFAULT_DLG_LOGIN_PRESET = "VisuUserManagement.VUM_Login2";
        internal const string DEFAULT_DLG_CHANGEPW_PRESET = "VisuUserManagement.VUM_ChangePassword2";
        internal const string DEFAULT_DLG_USERCONFIG_PRESET = "VisuUserManagement.VUM_UserManagementWide2";

        /// <summary>
        /// Registers twelve settings one after another, each with its own version check and
        /// reflection lookup. Minimum package versions rise from 4.3 for the overlay and property
        /// settings to 4.9 for the dialog settings. An exception thrown by one registration escapes
        /// here and stops every registration after it.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Yields visualization\targetsupport\only_overlay, with single backslashes at runtime
            // because "\\" is an escape in a regular string literal.
            string path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "only_overlay");
            // The empty string is the runtime library requirement, and NO_VERSION means no
            // required runtime version is supplied.
            AddTargetSettingForAddon(PackageId, new System.Version(4, 3, 0, 0), path, DEFAULT_ONLY_OVERLAY,
                TargetSettingsDocumentation.DefaultOnlyOverlay, "", NO_VERSION);

            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "generalpropertysupport");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 3, 0, 0), path, GENERAL_PROPERTYSUPPORT,
                            TargetSettingsDocumentation.GeneralPropertySupport, "", NO_VERSION);

            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "supports_multitouch");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 5, 0, 0), path, DEFAULT_MULTITOUCHSUPPORT,
                            TargetSettingsDocumentation.MultitouchSupport, "", NO_VERSION);

            // The missing space after the comma changes nothing; the path is built the same way as
            // the others.
            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport","maximum_number_of_visualization_clients_limit");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 5, 0, 0), path, DEFAULT_MAX_NUM_OF_CLIENTS_LIMIT,
                            TargetSettingsDocumentation.MaxNumOfClientsLimit, "", NO_VERSION);

            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "targetvisualization_disableoverlay_by_default");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 8, 0, 0), path, DEFAULT_DISABLE_OVERLAY_DEFAULT,
                            TargetSettingsDocumentation.DisableOverlayByDefault, "", NO_VERSION);

            // From here on, the minimum package version is 4.9 for every remaining setting.
            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "dialogsettings_UseVisuDialogs");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 9, 0, 0), path, DEFAULT_DLG_SHOW_ELREVIA_DIALOGS,
                            TargetSettingsDocumentation.DialogSetting_UseVisuDialogs, "", NO_VERSION);

            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "dialogsettings_numpad_preset");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 9, 0, 0), path, DEFAULT_DLG_NUMPAD_PRESET,
                            TargetSettingsDocumentation.DialogSetting_NumpadPreset, "", NO_VERSION);

            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "dialogsettings_keypad_preset");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 9, 0, 0), path, DEFAULT_DLG_KEYPAD_PRESET,
                            TargetSettingsDocumentation.DialogSetting_KeypadPreset, "", NO_VERSION);

            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "dialogsettings_inputlimit_preset");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 9, 0, 0), path, DEFAULT_DLG_INPUTLIMIT_PRESET,
                            TargetSettingsDocumentation.DialogSetting_InputLimitPreset, "", NO_VERSION);

            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "dialogsettings_login_preset");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 9, 0, 0), path, DEFAULT_DLG_LOGIN_PRESET,
                            TargetSettingsDocumentation.DialogSetting_LoginPreset, "", NO_VERSION);

            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "dialogsettings_changepw_preset");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 9, 0, 0), path, DEFAULT_DLG_CHANGEPW_PRESET,
                            TargetSettingsDocumentation.DialogSetting_ChangePWPreset, "", NO_VERSION);

            path = string.Format("{0}\\{1}\\{2}", "visualization", "targetsupport", "dialogsettings_userconfig_preset");
            AddTargetSettingForAddon(PackageId, new System.Version(4, 9, 0, 0), path, DEFAULT_DLG_USERCONFIG_PRESET,
                            TargetSettingsDocumentation.DialogSetting_UserConfigPreset, "", NO_VERSION);
        }

        /// <summary>
        /// Registers one setting when the host supports it. The steps are a version gate, three
        /// reflection lookups on the runtime types of the manager and provider, and then create
        /// add-on info, create setting and add setting, in that order, because each call consumes
        /// the previous result.
        /// </summary>
        private void AddTargetSettingForAddon(Guid gdPackageId, System.Version minimumPackageVersion, string stPath, object defaultValue, string stDocumentation, string stRtlCmpRequirements, System.Version requiredRtsVersion)
        {
            // Lists the installed versions of the language model manager plugin from the plugin
            // cache.
            var lmVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(LanguageModelMgrId);
            if (APEnvironment.Profile.GetVersionConstraint(LanguageModelMgrId).FindVersionFast(lmVersions) >= new System.Version(3, 5, 18, 0))
            {
                // The provider receives the finished setting, while the manager only creates the
                // add-on info and setting objects.
                ITargetSettingsProvider gitterProvider = APEnvironment.TargetSettingsProvider;
                ITargetSettingsManager settingMgr = APEnvironment.TargetSettingsMgr;

                // Looked up on the runtime type, so a method the host lacks yields null instead of
                // a failed call; GetMethod throws AmbiguousMatchException if several public
                // instance overloads share this name.
                var createAddOnInfo = settingMgr.GetType().GetMethod("CreateAddOnInformation", BindingFlags.Public | BindingFlags.Instance);
                // Of the six-parameter CreateSetting overloads, takes the first whose return type
                // is not IRegisteredTargetSetting, or null if none qualifies.
                var createSetting = settingMgr.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m =>
                        m.Name == "CreateSetting" && m.GetParameters().Length == 6)
                    // old call with apPlugInOrConfigForDefaultValue
                    .FirstOrDefault(m => m.ReturnType != typeof(IRegisteredTargetSetting));
                // The same runtime-type lookup for AddSetting on the provider.
                var addSetting = gitterProvider.GetType().GetMethod("AddSetting", BindingFlags.Public | BindingFlags.Instance);
                // All three methods must exist; if any is missing, the setting is silently not
                // registered.
                if (createAddOnInfo != null && createSetting != null && addSetting != null)
                {
                    // Arguments must match the reflected signature in count and order (id, name,
                    // minimum version); a mismatch makes Invoke throw, and exceptions from the
                    // target arrive wrapped in TargetInvocationException.
                    var addOnInfo = createAddOnInfo.Invoke(settingMgr, new object[] { gdPackageId, PACKAGE_NAME, minimumPackageVersion });
                    // The add-on info from the previous call becomes the sixth argument. For the
                    // first setting the call receives the path
                    // visualization\targetsupport\only_overlay, a boxed false, its text, "" and
                    // null.
                    var setting = createSetting.Invoke(settingMgr, new object[] { stPath, defaultValue, stDocumentation, stRtlCmpRequirements, requiredRtsVersion, addOnInfo });
                    // The created setting is added with null as its second argument.
                    addSetting.Invoke(gitterProvider, new object[] { setting, null });
                }
            }
        }
        /// <summary>
        /// Texts passed as stDocumentation. In the verbatim strings the line breaks and the leading
        /// spaces of the dialog texts are part of the registered text.
        /// </summary>
        private static class TargetSettingsDocumentation
        {
            public const string DefaultOnlyOverlay = @"This setting can be activated if the device supports only the overlay visualization.
There will be a compile error if the overlay mode is not activated. If the overlay mode is activated with this setting then it is not possible to deactivate it in the Visualization Manager.";

            public const string GeneralPropertySupport = "This setting sets the default for property handling in new projects. Per default it is active, but it can be deactivated with false.";

            public const string MultitouchSupport = "With this setting the default initial value for 'Multitouch handling' in the 'Additional Settings' of the Visualization Manager can be set.";

            public const string MaxNumOfClientsLimit = "This setting sets a limit to the maximum number of clients. The configured number of clients cannot be higher than the limit.";

            public const string DisableOverlayByDefault = "This setting disables the overlay mode by default when the first device is added to the project.";

            public const string DialogSetting_UseVisuDialogs = @"This setting defines which dialogs are used in the Visualization Manager Dialog settings as choice for the standard dialogs like numpad / keypad
and the user management dialogs. By default all dialogs which are within ELREVIA libraries like VisuDialog are offered. Additional all dialogs from customer libraries are available.";

            public const string DialogSetting_NumpadPreset = @" This string is the preset for the numpad dialog in the dialog settings of the Visualization Manager. The string should contain Namespace.DialogName and will
only be used, if the according dialog is available in the project. Default is the newest VisuDialogs numpad.";

            public const string DialogSetting_KeypadPreset = @" This string is the preset for the keypad dialog in the dialog settings of the Visualization Manager. The string should contain Namespace.DialogName and will
only be used, if the according dialog is available in the project. Default is the newest VisuDialogs keypad.";

            public const string DialogSetting_InputLimitPreset = @" This string is the preset for the Input with limit dialog in the dialog settings of the Visualization Manager. The string should contain Namespace.DialogName and will
only be used, if the according dialog is available in the project. Default is from VisuDialogs.";

            public const string DialogSetting_LoginPreset = @" This string is the preset for the login dialog in the user management dialog settings of the Visualization Manager. The string should contain Namespace.DialogName and will
only be used, if the according dialog is available in the project. Default is the newest VisuUserMgmt dialog.";

            public const string DialogSetting_ChangePWPreset = @" This string is the preset for the change password dialog in the user management dialog settings of the Visualization Manager. The string should contain Namespace.DialogName and will
only be used, if the according dialog is available in the project. Default is the newest VisuUserMgmt dialog.";

            public const string DialogSetting_UserConfigPreset = @" This string is the preset for the change userconfig dialog in the user management dialog settings of the Visualization Manager. The string should contain Namespace.DialogName and will
only be used, if the according dialog is available in the project. Default is the newest VisuUserMgmt dialog.";

        }
    }
}
