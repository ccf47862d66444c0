/*
 * Declares an internal contract for a gateway factory that applies a CIP configuration to the
 * device object it is given.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Gateways
{
    #region ICIPGatewayDeviceFactory

    /// <summary>
    /// Interface CIPGatewayDeviceFactory
    /// </summary>
    internal interface ICIPGatewayDeviceFactory
    {
        void CIPConfiguration(IDeviceObject device);
    }
    #endregion
}
