namespace Lanrovel.Engineering.Firmware.Interfaces.TransferToDevice
{
    /// <summary>
    /// Options a command line parser passes to the download in its additional integer data.
    /// </summary>
    public enum ConnectOptions
    {
        /// <summary>Read the serial numbers of the connected devices.</summary>
        ReadSerialnumbers = 1
    }
}
