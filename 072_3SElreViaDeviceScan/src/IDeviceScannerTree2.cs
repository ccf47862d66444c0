using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;
namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Adds a method to the <see cref="IDeviceScannerTree"/> interface that allows instead of "ScanDevicesToTree" to called after multiple devices have been selected in the UI
    /// </summary>
    [_3S.ElreVia.Core.Components.ReleasedInterfaceAttribute]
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
