using Lanrovel.Engineering;

namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// Describes one export folder of a package together with its identification and file list.
    /// </summary>
    internal class LfLExportFolder
    {
        #region Public proeprties
        /// <summary>
        /// This is the source that was specified in <see cref="AppDataExportFolder"/> 
        /// in the ctor.
        /// </summary>
        public string Source
        {
            get;
            internal set;
        }
        /// <summary>
        /// This is the name that was specified in <see cref="AppDataExportFolder"/> in
        /// the ctor.
        /// </summary>
        public string Name
        {
            get;
            internal set;
        }
        /// <summary>
        /// May be <see cref="string.Empty"/> indicating the path for export files.
        /// </summary>
        public string StorePath
        {
            // An empty value is a valid result and must not be treated as a missing folder.
            get;
            internal set;
        }
        /// <summary>
        /// App data identification of the 'idents' subdirectory of the export folder.
        /// </summary>
        public LfLIdent Ident
        {
            get;
            internal set;
        }
        /// <summary>
        /// Only for visualization data: visu data identification of 'idents/visu.lfl'
        /// </summary>
        public LfLVisuIdent VisuIdent
        {
            // Null for folders that hold no visualization data.
            get;
            internal set;
        }
        /// <summary>
        /// Number of files which were found in the export folder but not including the
        /// files in 'Ident' subfolder.
        /// </summary>
        public int NumberOfFiles
        {
            // Files under the ident subfolder are not counted, so this can differ from a raw count
            // of the folder entries.
            get;
            internal set;
        }
        /// <summary>
        /// Total length of all files in the export folder.
        /// </summary>
        public long SizeOfFiles
        {
            // Kept as long because the summed length of many files can exceed the int range.
            get;
            internal set;
        }
        /// <summary>
        /// Description of the files in the export folder excluding the files in
        /// the 'Ident' subfolder.
        /// </summary>
        public ReadOnlyCollection<LfLFile> Files
        {
            // Read-only so callers cannot alter the parsed list.
            get;
            internal set;
        }
        #endregion
    }
}
