namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook {
    /// <summary>
    /// ErrorSource enum.
    /// </summary>
    public enum ErrorSource {
        /// <summary>
        /// Device is 0 and the axes take 1 and 2 by number; Unknown is 3 rather than the default 0.
        /// </summary>
        Device  = 0,
        Axis1   = 1,
        Axis2   = 2,
        Unknown = 3,
    }

    /// <summary>
    /// MessageType enum.
    /// </summary>
    public enum MessageType {
        /// <summary>
        /// Info is the default 0; Unknown is 3 and not the default.
        /// </summary>
        Info    = 0,
        Warning = 1,
        Error   = 2,
        Unknown = 3,
    }
}
