namespace Lanrovel.Model.ProjectManager
{
    /// <summary>
    /// Enum of the possible reason why device could not be identified
    /// </summary>
    public enum UnidentificationReason
    {
        /// <summary>
        /// Device is identified
        /// </summary>
        None = 0,

        /// <summary>
        /// Device Identity/Unidentification reason is unknown
        /// </summary>
        Unknown = 1,

        /// <summary>
        /// Device is unidentified because authentication failed
        /// </summary>
        AuthenticationFailed = 2,

        /// <summary>
        /// Device is unidentified because the identification failed
        /// </summary>
        IdentificationFailed = 3,

        /// <summary>
        /// Device has not been identified yet (the status view's name for it)
        /// </summary>
        NotYetIdentified = 4,

        /// <summary>
        /// Device is unidentified because its identification was aborted
        /// </summary>
        Aborted = 5
    }
}
