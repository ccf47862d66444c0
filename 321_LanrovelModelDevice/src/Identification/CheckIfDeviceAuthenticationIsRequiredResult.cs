namespace Lanrovel.Model.Device.Identification
{
    /// <summary>
    /// Result of checking whether a device needs authentication before access.
    /// </summary>
    public enum CheckIfDeviceAuthenticationIsRequiredResult
    {
        /// <summary>
        /// no device authentication required
        /// </summary>
        NoDeviceAuthenticationRequired,

        /// <summary>
        /// device authentication required
        /// </summary>
        DeviceAuthenticationRequired,

        /// <summary>
        /// security version could not be read
        /// </summary>
        SecurityVersionCouldNotBeRead,

        /// <summary>
        /// device security version is not supported
        /// </summary>
        SecurityVersionNotSupported,

        /// <summary>
        /// access control status could not be read
        /// </summary>
        AccessControlStatusCouldNotBeRead,

        /// <summary>
        /// unknown error
        /// </summary>
        UnknownError,

        /// <summary>
        /// the device offers no known security function, so nothing could be checked
        /// </summary>
        UnknownDeviceSecurityFunction,

        NotRequired = NoDeviceAuthenticationRequired,
        Required = DeviceAuthenticationRequired,
        DeviceAuthenticationIsRequired = DeviceAuthenticationRequired,
        Error = UnknownError,
    }
}
