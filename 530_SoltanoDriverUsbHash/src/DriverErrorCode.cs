using Soltano.ErrorCodes;

namespace Soltano.Driver.UsbHash
{
    /// <summary>
    /// Driver-level error codes of the USB hash driver.
    /// </summary>
    public enum DriverErrorCode : uint
    {
        DrvNotInitialized = SoltanoErrDrv.DriverNotInitialized,
        NoDeviceFound = SoltanoErrDrv.InvalidLink,
        WinUsbSkipped = SoltanoErrDrv.NotLanrovelDevice
    }
}
