using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.StandardProjectWizard
{
    /// <summary>The target settings the wizard reads to name the device's application.</summary>
    [TypeGuid("{5E0B7C14-2A9D-4F6B-8C31-7D2E9A4B6F02}")]
    internal class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>Only where it is 1 is the fixed application name used.</summary>
        internal static IRegisteredTargetSetting MaxNumberOfApps => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\max_number_of_apps");

        internal static IRegisteredTargetSetting FixedAppName => APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\fixed_app_name");
    }
}
