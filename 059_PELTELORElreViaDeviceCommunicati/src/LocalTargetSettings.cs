/*
 * Gives the editor static, named access to a fixed set of registered target settings. Each setting
 * is fetched from the environment's target settings provider by a section and key path. No
 * property caches its result, so every read does a fresh lookup, and a caller that needs a value
 * several times can keep the returned setting. The class implements ITargetSettingsUser and holds
 * no instance state.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ModuleUtilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [TypeGuid("{45C2217B-BCBE-4E58-9134-F01AAC710908}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        internal static IRegisteredTargetSetting RuntimeVersion
        {
            // The doubled backslash is a C# escape, so the key that is looked up is the section
            // and setting name joined by a single backslash: runtime_identification\version.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
        }
        
        /// <summary>
        /// This setting, EnableAdditionalSettings and RemoveAlwaysUpdateInBusTask share the
        /// deviceconfiguration section. The others sit under runtime_identification,
        /// runtime_features or device-user-management.
        /// </summary>
        internal static IRegisteredTargetSetting EnablePlcOptionsStopProgram
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("deviceconfiguration\\enablePlcOptionsStopProgram"); }
        }

        internal static IRegisteredTargetSetting EnableAdditionalSettings
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("deviceconfiguration\\enableAdditionalSettings"); }
        }

        internal static IRegisteredTargetSetting InteractiveLoginWink
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\interactive_login_wink"); }
        }

        internal static IRegisteredTargetSetting DisableSecureOnlineMode
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\disable_secure_online_mode"); }
        }

        internal static IRegisteredTargetSetting SetActivePathForChild
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\set_active_path_for_child"); }
        }

        internal static IRegisteredTargetSetting CommunicationAliasId
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\communication_alias_id"); }
        }

        internal static IRegisteredTargetSetting ShowAccessRightsPage
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("device-user-management\\show-access-rights-page"); }
        }

        internal static IRegisteredTargetSetting RemoveAlwaysUpdateInBusTask
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("deviceconfiguration\\RemoveAlwaysUpdateInBusTask"); }
        }
    }
}
