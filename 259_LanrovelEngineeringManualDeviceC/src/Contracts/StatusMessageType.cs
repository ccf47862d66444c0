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

        FatalError
    }
}
