using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>
    /// Each property looks up its setting by path on every access, so the value follows the current
    /// target.
    /// </summary>
    [TypeGuidAttribute("{85CE6114-92D8-4FA5-B560-A80DA651E39E}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        /// <summary>This property would be used to know if User-Used features are available in current target</summary>
        internal static IRegisteredTargetSetting SupportUserCheckFunctions
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_features\\support_user_check_functions"); }
        }

        internal static IRegisteredTargetSetting PackMode
        {
            get { return APEnvironment.TargetSettingsProvider.GetSetting("memory-layout\\pack-mode"); }
        }
    }
}
