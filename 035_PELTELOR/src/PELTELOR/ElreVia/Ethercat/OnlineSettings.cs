/*
 * Reads settings from the "online" section of a device's target settings and can turn a
 * GUID-valued setting into an instance of the type it names. GetOnlineSetting finds the setting
 * and returns null when the settings list, the device's settings or the section is absent.
 * GetOnlineSettingGuid checks that the setting is a string holding a GUID.
 * CreateCustomClassInstance then creates the type that GUID names. A missing setting leads to
 * null, while a present but malformed or unresolvable setting throws OnlineSettingsException.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    static class OnlineSettings
    {
        internal const string SECTION = "online";
        internal const string ETC_SERVICE = "customized-etcservices";

        /// <summary>
        /// creates the customized ETC_SERVICES (if available) and returns it
        /// </summary>
        internal static object CreateCustomClassInstance(string stSettingToGet, IDeviceObject dev)
        {
            Guid guidCustClass = GetOnlineSettingGuid(stSettingToGet, dev);

            // Guid.Empty marks an absent setting, so nothing is created and null is returned.
            if (guidCustClass == Guid.Empty)
                return null;

            try
            {
                return APEnvironment.Create(guidCustClass);
            }
            catch (Core.Components.TypeNotFoundException)
            {
                // Both type-resolution failures are rewrapped with the device and the setting
                // name, so the message identifies which target setting named the type.
                throw new OnlineSettingsException(dev, stSettingToGet, "Could not instantiate specified type (Guid " + guidCustClass + ") - Is your profile missing the plugin implementing it?");
            }
            catch (Core.Components.MissingVersionConstraintException)
            {
                throw new OnlineSettingsException(dev, stSettingToGet, "Could not instantiate specified type (Guid " + guidCustClass + ") - Is your profile missing the plugin implementing it?");
            }
        }

        /// <summary>
        /// returns the typeguid of the Target Setting 
        /// if setting not present in XMLFile -> returns Guid.Empty
        /// </summary>
        internal static Guid GetOnlineSettingGuid(string stSettingToGet, IDeviceObject dev)
        {
            ITargetSetting ts = GetOnlineSetting(stSettingToGet, dev);
            if (ts == null)
                return Guid.Empty;
            
            // The GUID is taken from the setting's DefaultValue, so a setting of any other type is
            // rejected before parsing.
            if (ts.Type != SettingType.String)
                throw new OnlineSettingsException(dev, stSettingToGet, "expected type 'string' but found '" + ts.TypeName + "'");

            try
            {
                return new Guid(ts.DefaultValue as string);
            }
            catch (FormatException)
            {
                // Text that is not a valid Guid(string) format is reported with the offending
                // value in the message.
                throw new OnlineSettingsException(dev, stSettingToGet, "expected a GUID string but found '" + ts.DefaultValue + "'");
            }
        }

        /// <summary>
        /// returns the TargetSetting of the current device 
        /// </summary>
        internal static ITargetSetting GetOnlineSetting(string stSettingToGet, IDeviceObject dev)
        {
            ITargetSettingsList settingsList = APEnvironment.TargetSettingsMgr.Settings;
            if (settingsList == null)
            {
                return null;
            }
            // Precondition: dev must be non-null, because it is dereferenced directly.
            IDeviceIdentification devId = dev.DeviceIdentification;
            ITargetSettings ts = settingsList.GetTargetSettingsById(devId);
            if (ts == null)
            {
                return null;
            }

            ITargetSection section = ts.Sections[SECTION];
            if (section == null)
            {
                return null;
            }

            // GetOnlineSettingGuid treats a null result here as an absent setting.
            return section.Settings[stSettingToGet];
        }        
    }
}
