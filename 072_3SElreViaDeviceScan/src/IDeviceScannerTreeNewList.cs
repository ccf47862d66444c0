using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Constructs a new devicne list for subsequential operations in place of the setto as eg after IdentfyDevices
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IDeviceScannerTreeNewList
    {
        /// <summary>
        /// Returns new ScannerDeviceItem entries that replace the previous list for later steps.
        /// </summary>
        IList<ScannerDeviceItem> ScanDevicesToTreeAfterMultiNewList(IList<IScannedDevice> scannedDevices);
    }
}
