/*
 * Runs a scan, nominates a scanned device and exposes results through the view model.
 */
namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScanDialogService
    {
        IScanViewModel ViewModel { get; }
        void Scan();
        void NominateDevice(ScannerDeviceItem scanDevice);

    }
}
