namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services
{
    /// <summary>
    /// Represents all possible load logbook states.
    /// </summary>
    public enum LoadState
    {
        /// <summary>
        /// No specification.
        /// </summary>
        None,

        /// <summary>
        /// Setting up the environment in preparation for logbook loading.
        /// </summary>
        Initializing,

        /// <summary>
        /// Retrieve the logbook from the device.
        /// </summary>
        Reading,

        /// <summary>
        /// The logbook has been retrieved successfully.
        /// </summary>
        Finished,

        /// <summary>
        /// Retrieving the logbook failed.
        /// </summary>
        Failed,

        /// <summary>
        /// The logbook retrieving has been cancelled by the user.
        /// </summary>
        Aborted,

        // The names the device strategies library (044) reports the same states under.
        ChecksumChanged,
        Reload,
        Init = Initializing,
        Load = Reading,
        Abort = Aborted
    }
}
