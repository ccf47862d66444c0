namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    using System;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;

    /// <summary>
    /// DataLoggerFileInfo class.
    /// </summary>
    public class DataLoggerFileInfo
    {
        /// <summary>
        /// FileName.
        /// </summary>
        private string fileName = string.Empty;

        /// <summary>
        /// Date of the file.
        /// </summary>
        private DateTime fileDate = DateTime.Now;

        /// <summary>
        /// Initializes a new instance of the DataLoggerFileInfo class.
        /// </summary>
        /// <param name="fileName">File Name.</param>
        /// <param name="fileDate">Date of the File.</param>
        public DataLoggerFileInfo(string fileName, DateTime fileDate)
        {
            // A null or empty name is rejected with DataLoggerException. A name made only of
            // spaces is still accepted. The FileName setter skips this check.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new DataLoggerException("Invalid file name.");
            }

            this.fileName = fileName;
            this.fileDate = fileDate;
        }

        /// <summary>
        /// Gets or sets FileDate.
        /// </summary>
        public DateTime FileDate { get { return this.fileDate; } set { this.fileDate = value; } }

        /// <summary>
        /// Gets or sets FileName.
        /// </summary>
        public string FileName { get { return this.fileName; } set { this.fileName = value; } }
    }
}
