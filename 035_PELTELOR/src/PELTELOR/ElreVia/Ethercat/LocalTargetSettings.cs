/*
 * Exposes two target settings as static properties. Each property asks the environment's settings
 * provider for its setting by path on every read and keeps no cached copy.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{1C86E92F-3D39-459F-A6F3-687655F1CC27}")]
    internal class LocalTargetSettings : PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsUser
    {
        internal static PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting CustomizedOnlineMgr
        {
            get
            {
                // The doubled backslash in the C# literal yields a single backslash, separating
                // the section from the key.
                return APEnvironment.TargetSettingsProvider.GetSetting("online\\customizedonlinemgr");
            }
        }

        internal static PELTELOR.ElreVia.Core.TargetSettings.IRegisteredTargetSetting SupportMicroseconds
        {
            get
            {                
                return APEnvironment.TargetSettingsProvider.GetSetting("taskconfiguration\\supportmicroseconds");
            }
        }
    }
}
