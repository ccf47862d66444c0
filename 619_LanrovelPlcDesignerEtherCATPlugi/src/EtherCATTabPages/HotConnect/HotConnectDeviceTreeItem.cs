using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATTabPages.HotConnect
{
    /// <summary>
    /// One EtherCAT connector of the hot connect page's device tree, at its depth below the master,
    /// with the hot connect slave the page builds for it.
    /// </summary>
    internal class HotConnectDeviceTreeItem
    {
        public HotConnectDeviceTreeItem(IConnector connector, int level)
        {
            Connector = connector;
            Level = level;
        }

        public IConnector Connector { get; }

        public int Level { get; }

        public HotConnectSlave Slave { get; set; }

        public Guid DeviceObjectGuid => Connector.GetDeviceObject().MetaObject.ObjectGuid;

        /// <summary>The node info line: the slave's fixed address and the connector's interface.</summary>
        public string GetInfo()
        {
            return string.Format(CultureInfo.InvariantCulture, "Address: {0}, Interface: {1}",
                Slave != null ? Slave.FixedAddress.ToString(CultureInfo.InvariantCulture) : "-", Connector.Interface);
        }
    }
}
