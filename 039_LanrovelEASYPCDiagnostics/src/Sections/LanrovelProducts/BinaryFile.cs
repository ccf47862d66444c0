namespace Lanrovel.EASYPCDiagnostics.Sections.LanrovelProducts
{
    /// <summary>
    /// This class represents a file (executable, dll or other binary file)
    /// </summary>
    public class BinaryFile
    {
        #region Private fields
        /// <summary>
        /// FileName of the executable
        /// </summary>
        private string fileNameField;

        /// <summary>
        /// Version of the executable
        /// </summary>
        private string versionField;

        /// <summary>
        /// CompanyName of the executable
        /// </summary>
        private string companyName;
        #endregion

        /// <summary>
        /// Gets or sets the FileName of the executable
        /// </summary>
        public string FileName
        {
            // FileNameWithoutFullPath is a separate auto-property and is not derived from this
            // value, so setting one leaves the other unchanged.
            get
            {
                return fileNameField;
            }

            set
            {
                // Values are stored without checks or trimming; null is kept as null.
                fileNameField = value;
            }
        }

        /// <summary>
        /// Gets or sets the Version of the executable
        /// </summary>
        public string Version
        {
            get
            {
                return versionField;
            }

            set
            {
                versionField = value;
            }
        }

        /// <summary>
        /// Gets or sets the CompanyName of the executable
        /// </summary>
        public string CompanyName
        {
            get
            {
                return this.companyName;
            }

            set
            {
                // Like the other properties, this is a plain field holder with no validation.
                this.companyName = value;
            }
        }

        /// <summary>
        /// Gets or sets the FileName with out the full path.
        /// </summary>
        public string FileNameWithoutFullPath { get; set; }
    }
}
