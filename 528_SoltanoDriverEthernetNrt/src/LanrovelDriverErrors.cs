using Soltano.ErrorCodes;

namespace Soltano.Driver.EthernetNrt
{
    /// <summary>
    /// Driver-level error codes of the Ethernet NRT driver.
    /// </summary>
    public enum LanrovelDriverErrors : uint
    {
        DrvErrNotInitialized = SoltanoErrDrv.DriverNotInitialized,
        DrvErrNoNetwork = SoltanoErrDrv.IpNoValidInterface
    }
}
