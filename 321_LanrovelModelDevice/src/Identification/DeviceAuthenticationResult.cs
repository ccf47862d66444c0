namespace Lanrovel.Model.Device.Identification
{
    /// <summary>
    /// Outcome of a device authentication attempt; Success is the default value.
    /// </summary>
    public enum DeviceAuthenticationResult
    {
        /// <summary>
        /// authentication successful
        /// </summary>
        Success,

        /// <summary>
        /// invalid credentials (password or challenge invalid)
        /// </summary>
        CredentialsInvalid,

        /// <summary>
        /// authentication blocked by device manager settings, e.g. blocked after too many failed login attempts
        /// </summary>
        AuthenticationBlockedByDevice,

        /// <summary>
        /// error occured
        /// </summary>
        Error,

        /// <summary>
        /// (skipped on request)
        /// </summary>
        SkippedOnRequest,

        /// <summary>
        /// Has no summary like the other members.
        /// </summary>
        UnsupportedUserRightsSetting,

        /// <summary>
        /// no authentication was made on the device
        /// </summary>
        NotAuthenticated,

        NoUserRightsSet = UnsupportedUserRightsSetting,
        NegativeFeedback = CredentialsInvalid,
    }
}
