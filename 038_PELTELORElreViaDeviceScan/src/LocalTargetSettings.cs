/*
 * Marks a settings user type with a fixed type GUID and exposes one target setting, looked up by
 * its path in the target settings provider.
 */
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.DeviceIdentification;
using PELTELOR.ElreVia.Core.IoMapping;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
    [TypeGuid("{17BA10CC-4F4B-498C-A342-E08350018EFD}")]
    class LocalTargetSettings : ITargetSettingsUser
    {
        internal static IRegisteredTargetSetting ScanFactoryGuid
        {
            // Looked up again on every access; nothing is cached.
            get { return APEnvironment.TargetSettingsProvider.GetSetting("deviceconfiguration\\scan-factory-guid"); }
        }
    }
}
