using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    /// <summary>
    /// A device found below a master or device connector, with the devices found below it.
    /// </summary>
    internal class DeviceListEntry : Contracts.IDeviceListEntry
    {
        public DeviceListEntry(bool isChild, IDeviceObject deviceObject)
        {
            IsChild = isChild;
            DeviceObject = deviceObject;
        }

        public bool IsChild { get; }

        public IDeviceObject DeviceObject { get; }

        public List<Contracts.IDeviceListEntry> Childs { get; } = new List<Contracts.IDeviceListEntry>();
    }
}
