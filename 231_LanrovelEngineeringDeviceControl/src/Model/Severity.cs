namespace Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model
{
    /// <summary>
    /// Represents all possible event status'.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// FatalError
        /// </summary>
        FatalError = 0,

        /// <summary>
        /// Error
        /// </summary>
        Error = 1,

        /// <summary>
        /// Warning
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Information
        /// </summary>
        Information = 3
    }
}
