namespace ElviLia
{
    /// <summary>
    /// Represents a file area in Elvilia (*.lda) file
    /// </summary>
    public enum FileArea
    {
        /// <summary>
        /// The root directory in LDA file
        /// </summary>
        Archive,

        /// <summary>
        /// 'Load' file area
        /// </summary>
        Load,

        /// <summary>
        /// 'Safety' file area
        /// </summary>
        Safety,

        /// <summary>
        /// 'Description' file area
        /// </summary>
        Description,

        /// <summary>
        /// 'IO link' file area
        /// </summary>
        IoLink
    }
}
