using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Adds an import name for scanners that can match devices regardless of bus position.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IDeviceScannerFactory2: IDeviceScannerFactory
    {
        /// <summary>
        /// If the scanner returns <b>true</b> in <see cref="IScannerBusPositionIndependent.BusPositionIndependent"/>: Returns the name of a device that should be imported to the project
        /// </summary>
        /// <param name="scannerDeviceItem">The scanned device with its DeviceType, VendorID, ProductID, Revision and additional parameters</param>
        /// <returns>The name of the device (eg for import from a library).</returns>
        string GetImportName(ScannerDeviceItem scannerDeviceItem);
    }
}
