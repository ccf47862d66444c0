namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services
{
    /// <summary>
    /// Device command identifiers used to execute the command on the specified device.
    /// </summary>
    public enum DeviceCommand : ushort
    {
        /// <summary>
        /// ClearLogEntriesCommand
        /// </summary>
        ClearLogEntriesCommand = 0x000F,

        /// <summary>
        /// ExportLogFileCommand
        /// </summary>
        ExportLogFileCommand = 0x0024,

        /// <summary>
        /// DeleteLogFileCommand
        /// </summary>
        DeleteLogFileCommand = 0x0025,

        /// <summary>
        /// StartApplicationCommand
        /// </summary>
        StartApplicationCommand = 0x002C,

        /// <summary>
        /// StopApplicationCommand
        /// </summary>
        StopApplicationCommand = 0x002D,

        /// <summary>
        /// ExportLmhFileCommand
        /// </summary>
        ExportLmhFileCommand = 0x0032
    }
}
