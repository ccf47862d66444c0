namespace Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts
{
    /// <summary>
    /// Severity rises from Info up to FatalError.
    /// </summary>
    public enum StatusMessageType
    {
        Info,

        Warning,

        UnknownError,

        DeviceError,

        FatalError,

        /// <summary>
        /// The names the remote control's status tracing uses: Error is a device error, Fatal a
        /// fatal one, Reason an error of unknown cause.
        /// </summary>
        Error = DeviceError,
        Fatal = FatalError,
        Reason = UnknownError
    }
}
