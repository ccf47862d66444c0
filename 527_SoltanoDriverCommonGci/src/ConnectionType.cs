namespace Soltano.Driver.Common.Gci
{
    /// <summary>
    /// How a GCI link reaches the device; decides device-specific GCI settings.
    /// </summary>
    public enum ConnectionType
    {
        CmUsingNrt,
        OnBoardUsb,
        Usb
    }
}
