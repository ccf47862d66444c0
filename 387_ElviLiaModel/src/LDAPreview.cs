namespace ElviLia.Model
{
    /// <summary>
    /// Preview of an LDA file: its archive and XML documents and the files of its areas.
    /// </summary>
    public partial class LDAPreview
    {
        /// <summary>
        /// Folder of a file area inside the LDA file; the archive area is the root folder.
        /// </summary>
        public static string GetFolderName(FileArea fileArea)
        {
            switch (fileArea)
            {
                case FileArea.Load:
                    return "Load";
                case FileArea.Safety:
                    return "Safety";
                case FileArea.Description:
                    return "Description";
                case FileArea.IoLink:
                    return "IoLink";
                case FileArea.General:
                    return "General";
                case FileArea.Parameterset:
                    return "Parameterset";
                case FileArea.Documents:
                    return "Documents";
                case FileArea.Modules:
                    return "Modules";
                case FileArea.None:
                    return "None";
                case FileArea.CopyOfSafetyFileArea:
                    return "CopyOfSafety";
                case FileArea.IoLinkProcessDataArea:
                    return "IoLinkProcessData";
                case FileArea.HistoryFileArea:
                    return "History";
                case FileArea.ArchiveCommentArea:
                    return "ArchiveComment";
                default:
                    return string.Empty;
            }
        }
    }
}
