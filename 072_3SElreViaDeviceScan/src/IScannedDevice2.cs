using System.Windows;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Extends <see cref="IScannedDevice"/> to enable the parent child relationship among scanned devices
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScannedDevice2 : IScannedDevice
    {
        /// <summary>
        /// Child scanned devices; AddSubDevice in IScannedDevice is the method that adds them.
        /// </summary>
        IList<IScannedDevice> SubDevices { get; }
    }
}
