using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.TouchProbeMapping
{
    // The other half of ChangeTpMapping: the insert handler that the plug-in calls for each node
    // added to the project structure.
    public abstract partial class ChangeTpMapping
    {
        /// <summary>
        /// An inserted EtherCAT slave whose touch-probe request flag is set gets its position-based
        /// touch-probe entries switched to time-stamp entries.
        /// </summary>
        public static void OnAdded(int nProjectHandle, Guid objectGuid)
        {
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
            var deviceObject = metaObject?.Object as IDeviceObject;
            if (deviceObject == null ||
                deviceObject.DeviceIdentification.Type != APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave)
            {
                return;
            }
            SwitchToTpTimeBased(deviceObject);
        }
    }
}
