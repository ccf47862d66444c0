namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// One file entry of a package; all setters are internal, so only the parser fills it and
    /// callers read it.
    /// </summary>
    internal class LfLFile
    {
        #region Public properties
        /// <summary>
        /// This property represents an optional sub folder if the file tag is used to store <see cref="AppDataVisuFile">
        /// visualization files</see> (e.g. /LSM for a LSM file to be located in the /LSM sub folder).
        /// </summary>
        public string SubFolder 
        {
            // Empty or null when the entry is not a visualization file.
            get;
            internal set;
        }

        /// <summary>
        /// This property represents the name (no path) of the represented file. 
        /// </summary>
        public string Name
        {
             get;
             internal set;
        }

        /// <summary>
        /// This is only optional and can be used to indicate where to store the related file.  
        /// </summary>
        public string StoreFolder
        {
            // Null or empty means no target folder was specified for the file.
            get;
            internal set;
        }

        /// <summary>
        /// This property contains a comment belonging to the <see cref="AppDataFile"/>.
        /// </summary>
        public string Comment
        {
            get;
            internal set;
        }
        #endregion
    }
}
