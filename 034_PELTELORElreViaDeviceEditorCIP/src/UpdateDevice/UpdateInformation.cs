/*
 * Records one device that may be updated: its object stub, its current identification, the
 * destination description and the user's update choice. UpdateDeviceModel and UpdateDeviceNode
 * display these values, and UpdateDevice is the only property that can be changed after
 * construction.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCIP.UpdateDevice
{
    public class UpdateInformation
    {

        public UpdateInformation(IMetaObjectStub deviceStub, IDeviceIdentification devId, IDeviceIdentification destinationDevDesc)
        {
            this.DeviceStub = deviceStub;
            this.DevId = devId;
            this.DestinationDevDesc = destinationDevDesc;
            // Every listed device starts out selected for update.
            this.UpdateDevice = true;
        }

        #region Properties

        public IMetaObjectStub DeviceStub { get; private set; }

        public IDeviceIdentification DevId { get; private set; }

        public IDeviceIdentification DestinationDevDesc { get; private set; }

        /// <summary>
        /// Written by UpdateDeviceNode.SetValue when the checkbox is toggled.
        /// </summary>
        public bool UpdateDevice { get; set; }
        #endregion
    }
}
