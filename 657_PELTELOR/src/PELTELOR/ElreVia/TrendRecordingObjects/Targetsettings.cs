/*
 * Reads the trend recording target settings of a device, found either directly from a device
 * identification or through the parent device of a meta object. RemoveHandle looks up
 * remove_notvisible_handle in the trendrecording section and falls back to 0 whenever the value
 * can't be read or parsed.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using System;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    public class Targetsettings
    {
        internal const string PATH_BASE = "trendrecording";

        internal const string KEY_REMOVEHANDLE = "remove_notvisible_handle";
        internal const int DEFAULT_REMOVEHANDLE = 0;

        private readonly ITargetSettings _ts;

        //constructor
        public Targetsettings(IDeviceIdentification deviceId)
        {
            if(deviceId == null)
            {
                throw new ArgumentNullException("deviceId");
            }

            _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }

        public Targetsettings(IMetaObject mo)
        {
            if(mo == null)
            {
                throw new ArgumentNullException("mo");
            }


            // The identification comes from the device above the object; _ts is checked for null
            // later in RemoveHandle.
            IDeviceIdentification deviceId= Utilities.GetParentDeviceIdentification(mo.ProjectHandle, mo.ObjectGuid);
            _ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }

        public int RemoveHandle
        {
            get
            {
                int retVal = DEFAULT_REMOVEHANDLE;
                try
                {
                    int tmp;
                    // This reads the setting's DefaultValue. E.g. "1" yields 1, while "abc" keeps
                    // 0; a missing key or any exception also leaves 0, because the empty catch
                    // swallows it.
                    if(_ts != null && _ts.Sections[PATH_BASE] != null && int.TryParse(_ts.Sections[PATH_BASE].Settings[KEY_REMOVEHANDLE].DefaultValue.ToString(), out tmp))
                    {
                        retVal = tmp;
                    }
                } catch
                {
                }

                return retVal;
            }
        }
    }
}
