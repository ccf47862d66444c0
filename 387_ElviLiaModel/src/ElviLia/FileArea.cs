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
        /// The application a device loads lies in the 'Load' area (the oscilloscope device
        /// adapter, 262, reads its symbol file from there)
        /// </summary>
        Application = Load,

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
        IoLink,

        /// <summary>
        /// 'General' file area (also named 'Offline': the loader configuration lies here)
        /// </summary>
        General,

        /// <summary>
        /// The offline area is the general area
        /// </summary>
        Offline = General,

        /// <summary>
        /// 'Parameterset' file area
        /// </summary>
        Parameterset,

        /// <summary>
        /// 'Documents' file area
        /// </summary>
        Documents,

        /// <summary>
        /// 'Modules' file area
        /// </summary>
        Modules,

        /// <summary>
        /// No area: stands for file types that have none, and holds no files
        /// </summary>
        None,

        /// <summary>
        /// 'Copy of safety' file area: a copy of the safety application
        /// </summary>
        CopyOfSafetyFileArea,

        /// <summary>
        /// 'IO link process data' file area
        /// </summary>
        IoLinkProcessDataArea,

        /// <summary>
        /// 'History' file area
        /// </summary>
        HistoryFileArea,

        /// <summary>
        /// 'Archive comment' file area
        /// </summary>
        ArchiveCommentArea
    }
}
