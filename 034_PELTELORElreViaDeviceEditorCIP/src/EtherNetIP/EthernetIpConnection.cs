using System;
using System.Collections;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    /// <summary>
    /// An EtherNet/IP connection of a device: its EDS [Connection Manager] entry or the user's generic
    /// connection (written from its callers).
    /// </summary>
    public class EthernetIpConnection
    {
        public EthernetIpConnection(CIPEDSFile edsFile) { }
    }

    /// <summary>An EtherNet/IP target device: its connections kept in the connector's host parameters.</summary>
    public class EthernetIPDevice : CIPDeviceBase
    {
        public EthernetIPDevice(IConnector con) : base(con)
        {
            _deviceType = CipEditorType.ETHERNETIP;
        }
    }
}
