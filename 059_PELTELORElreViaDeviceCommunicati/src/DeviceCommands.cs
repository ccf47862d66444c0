namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Ids here belong to CommandGroup.DEVICE.
    /// </summary>
    abstract class DeviceCommands
    {
        /// <summary>
        /// Service Identifier 
        /// Set the node name of the device
        /// </summary>
        public const ushort SRV_DEV_SET_NODE_NAME = 0x0009;
    }
}
