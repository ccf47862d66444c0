using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Gateways
{
	// Implemented by the plugin of the gatway device (ZENNETRA EtherNet/IP to IO-Link gateway).
    // This interface is used by the ElreVia-IDE to update the configuration of the gatway after changes in the ethernet-network.
    interface ICIPGatewayDeviceFactory
    {
        /// <summary>
        /// Rewrites the gateway's connection configuration to match its current modules.
        /// </summary>
        void CIPConfiguration(IDeviceObject device);
    }
}
