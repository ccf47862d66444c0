namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    /// <summary>
    /// Names the reasons, why a device identification could have failed.
    /// </summary>
    public enum IdentificationFailReason
    {
        /// <summary>
        /// No reason, because the identification was successful.
        /// </summary>
        None,

        /// <summary>
        /// The occurred error was not crucial for the communication object, but operating with the device could be not possible.
        /// </summary>
        UncriticalError,

        /// <summary>
        /// The occurred error was crucial for the communication object to identify the device.
        /// </summary>
        Error,
    }
}
