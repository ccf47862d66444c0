namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.SnippetContext
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.RuntimeStorage;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// The type GUID identifies this context type, so it must stay stable as long as anything
    /// refers to this context by that GUID.
    /// </summary>
    [TypeGuidAttribute("{7AD96629-A94C-4C8C-936F-F6A94EB3605B}")]
    internal sealed class FileLimitDiffGenericSnippetContext : IFileLimitDiffGenericSnippetContext, IDiffGenericSnippetContext
    {
        /// <summary>
        /// The file limit of the currently scrolled form.
        /// </summary>
        private IFileLimit _fileLimit;

        /// <summary>
        /// The tree table control which displays the actual alarm configuration
        /// contents.
        /// </summary>
        private IDiffGenericViewer _parentViewer;


        #region IFileLimitDiffGenericSnippetContext Members

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.RuntimeStorage.IFileLimitDiffGenericSnippetContext"/>
        /// </summary>
        public IFileLimit FileLimit
        {
            // Plain storage with no checks. The value may be null until a caller sets it.
            get { return _fileLimit; }
            set { _fileLimit = value; }
        }

        /// <summary>
        /// see <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericSnippetContext"/>
        /// </summary>
        public IDiffGenericViewer ParentViewer 
        { 
            // Holds the viewer reference as given and does nothing else on set.
            get { return _parentViewer;} 
            set { _parentViewer = value;}
        }

        #endregion
    }
}
