using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Library;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Programming;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;

namespace PELTELOR.ElreVia.StandardProjectWizard
{
    [TypeGuid("{3CDA9A6A-747A-49A2-BAF6-31BD1545E0E0}")]
    public class DeviceAppProjectWizard : IProjectWizard
    {
        private const string DeviceAppObjectBaseName = "DeviceApplication";

        /// <summary>
        /// Picks the name for the device's application, falling back to "Application".
        /// </summary>
        private string GetApplicationNameFromTargetSettings(IDeviceIdentification deviceId)
        {
            // With no device identification no target settings can be looked up, so the default
            // name applies.
            if (deviceId != null)
            {
                ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);

                // The fixed name is honoured only when the target allows exactly one application;
                // with a limit of 2, or any value other than 1, the name is ignored.
                if (LocalTargetSettings.MaxNumberOfApps.GetIntValue(ts) == 1)
                {
                    string fixedAppName = LocalTargetSettings.FixedAppName.GetStringValue(ts);
                    // An empty fixed name counts as unset, so the default below is used instead of
                    // an unnamed application.
                    if (fixedAppName != String.Empty)
                        return fixedAppName;
                }
            }
            return "Application";
        }

        #region Guids

        private static readonly Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
        private static readonly Guid GUID_TASKOBJECTFACTORY = new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}");
        private static readonly Guid TaskCallObjectGuid = new Guid("{413E2A7D-ADB1-4D2C-BE29-6AE6E4FAB820}");
        #endregion
    }
}
