namespace Lanrovel.Safety.DeviceFunctions
{
    using System;

    /// <summary>
    /// Enum to specify the type of the exception
    /// </summary>
    public enum OnlineExceptionType
    {
        /// <summary>
        /// Unspecified exception
        /// </summary>
        Unspecified,

        /// <summary>
        /// Procedure/connection canceled by user
        /// </summary>
        CanceledByUser,

        /// <summary>
        /// Timeout of communication
        /// </summary>
        Timeout,

        /// <summary>
        /// Error during reading from device
        /// </summary>
        ReadFailed,

        /// <summary>
        /// Error during writing to device
        /// </summary>
        WriteFailed,

        /// <summary>
        /// Device is not in STO state
        /// </summary>
        DeviceStateNotSTO,

        /// <summary>
        /// Error during uploading password from device
        /// </summary>
        PasswordUploadFailed,

        /// <summary>
        /// Error during downloadig password to device
        /// </summary>
        PasswordDownloadFailed,

        /// <summary>
        /// Password is incorrect of locked
        /// </summary>
        PasswordInvalid,

        /// <summary>
        /// Error during downloading parameter file to device
        /// </summary>
        ParameterFileDownloadFailed,

        /// <summary>
        /// Error during uploading parameter file from device
        /// </summary>
        ParameterFileUploadFailed,

        /// <summary>
        /// Parameter file to write to device has length zero
        /// </summary>
        ParameterFileLengthNull,

        /// <summary>
        /// Error during command execution on device
        /// </summary>
        CommandFailed,

        /// <summary>
        /// Parameterset error
        /// </summary>
        ParametersetError,

        /// <summary>
        /// CRC error, file is corrupted
        /// </summary>
        CrcError,

        /// <summary>
        /// Error during deleting a file on memory card
        /// </summary>
        DeleteFileFailed,

        /// <summary>
        /// Error during writing a file with 0 length to the memory card
        /// </summary>
        WriteEmptyFileFailed,

        /// <summary>
        /// When the plausibility of safety parameters is not valid
        /// </summary>
        PlausibilityCheckFailed,

        /// <summary>
        /// The data in the memory card does not contain valid data to be bootstrapped
        /// </summary>
        BootstrapFailed
    }
}
