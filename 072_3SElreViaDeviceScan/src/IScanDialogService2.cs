/*
 * Adds switching identification of a scanned device on or off.
 */
namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScanDialogService2 : IScanDialogService
    {
        void IdentifyDevice(bool identifyOn, ScannerDeviceItem scanDevice);
	}
}
