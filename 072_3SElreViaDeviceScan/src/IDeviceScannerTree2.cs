using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Adds a method to the <see cref="IDeviceScannerTree"/> interface that allows instead of "ScanDevicesToTree" to called after multiple devices have been selected in the UI
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IDeviceScannerTree2 : IDeviceScannerTree
    {
        /// <summary>
        /// Like "ScanDevicesToTree" but is called after multiple devices have been selected in the UI.
        /// </summary>
        /// <param name="scannedDevices"></param>
        /// <returns></returns>
        IList<IScannedDevice> ScanDevicesToTreeAfterMultiSelect(IList<IScannedDevice> scannedDevices);
    }
}
