namespace Lanrovel.Safety.DeviceFunctions
{
    /// <summary>
    /// Online failure kinds. Unspecified is the first member and so the default value, which means
    /// a failure left unset reads as Unspecified.
    /// </summary>
    public enum OnlineExceptionType
    {
        Unspecified,
        /// <summary>
        /// The user ended the operation on purpose, so this differs from a device or communication
        /// failure.
        /// </summary>
        CanceledByUser,
        /// <summary>
        /// Operation timed out.
        /// </summary>
        Timeout,
        /// <summary>
        /// Read from device not successful.
        /// </summary>
        ReadFailed,
        /// <summary>
        /// Write to device not successful.
        /// </summary>
        WriteFailed,
        /// <summary>
        /// Device is not in STOP state.
        /// </summary>
        DeviceStateNotSTO,
        PasswordUploadFailed,
        PasswordDownloadFailed,
        /// <summary>
        /// Wrong password for SLM.
        /// </summary>
        PasswordInvalid,
        ParameterFileDownloadFailed,
        ParameterFileUploadFailed,
        /// <summary>
        /// The parameter file length was reported as zero or missing.
        /// </summary>
        ParameterFileLengthNull,
        /// <summary>
        /// A command (via MCTL) was not executed successfully.
        /// </summary>
        CommandFailed,
        /// <summary>
        /// Parameterset (saved in the device) is not error-free.
        /// </summary>
        ParametersetError,
        /// <summary>
        /// A checksum did not match the expected value.
        /// </summary>
        CrcError,
        DeleteFileFailed,
        WriteEmptyFileFailed,
        /// <summary>
        /// Plausibility check for MPL/PEM configuration failed.
        /// </summary>
        PlausibilityCheckFailed,
        /// <summary>
        /// The bootstrap step did not complete.
        /// </summary>
        BootstrapFailed
    }
}
