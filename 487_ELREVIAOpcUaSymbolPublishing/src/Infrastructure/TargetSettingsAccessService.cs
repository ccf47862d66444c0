/*
 * Answers per-device feature questions for the plugin through a single shared instance. Each query
 * walks from the given object up to its owning device object, reads that device's identification
 * and fetches the matching target settings. It then reads one flag from those settings through
 * LocalTargetSettings.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace ELREVIA.OpcUaSymbolPublishing.Infrastructure
{
    /// <summary>
    /// Encapsulates access to those "target settings" we need in this plugin.
    /// </summary>
    internal class TargetSettingsAccessService
    {
        /// <summary>
        /// The private constructor means this is the only instance.
        /// </summary>
        internal static TargetSettingsAccessService Instance { get; } = new TargetSettingsAccessService();

        private TargetSettingsAccessService()
        {
        }

        internal bool IsOpcUaSeverSupportedByDevice(int projectHandle, System.Guid deviceChild)
        {
            ITargetSettings targetSettings = TargetSettingsFor(projectHandle, deviceChild);
            return LocalTargetSettings.OpcUaServerSupported.GetBoolValue(targetSettings);
        }
        
        internal bool AreBuiltInTypesSupportedByDevice(int projectHandle, System.Guid deviceChild)
        {
            return LocalTargetSettings.BuiltInTypesSupported(TargetSettingsFor(projectHandle, deviceChild));
        }
    
        internal bool IsArrayWithPropertiesSupportedByDevice(int projectHandle, System.Guid deviceChild)
        {
            return LocalTargetSettings.ArrayWithPropertiesSupported(TargetSettingsFor(projectHandle, deviceChild));
        }


        /// <summary>
        /// deviceChild may be any object below a device; FindOwningObject looks for the owner of
        /// type IDeviceObject.
        /// </summary>
        private ITargetSettings TargetSettingsFor(int projectHandle, System.Guid deviceChild)
        {
            IMetaObjectStub owningDevice = APEnvironment.ObjectMgrUtilities.FindOwningObject(
                projectHandle, deviceChild, typeof(IDeviceObject));
            return GetTargetSettings(owningDevice);
        }
        
        private ITargetSettings GetTargetSettings(IMetaObjectStub deviceMos)
        {
            // If the device object cannot be read, the ?. chain passes a null identification to
            // GetTargetSettingsById.
            IDeviceObject deviceObject = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(
                deviceMos.ProjectHandle, deviceMos.ObjectGuid)?.Object;
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(
                deviceObject?.DeviceIdentification);
        }
    }
}
