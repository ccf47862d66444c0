/*
 * Looks up the target settings for a device's identification and reads a boolean from them to
 * decide whether the device has customized online functionality. A null device yields false.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.Ethercat
{
    static class CustomizedOnlineHelper
    {
        public static bool HasCustomizedOnlineFunctionality(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
                return false;

            ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
            return LocalTargetSettings.CustomizedOnlineMgr.GetBoolValue(ts);
        }
    }
}
