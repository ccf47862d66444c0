using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;

namespace Lanrovel.Implementations.Packages.Model
{
    /// <summary>
    /// The class contains result of function to read all packages at the specified destinations.
    /// </summary>
    class PrepareImportResult : IPrepareImportResult
    {
        private IEnumerable<FileSupplementBase> fileSupplements;
        /// <summary>
        /// Counts keyed by file extension or skip reason. Keys compare case-sensitively, so ".lpk"
        /// and ".LPK" are counted separately.
        /// </summary>
        private readonly Dictionary<string, int> processedFiles = new Dictionary<string, int>();
        private readonly Dictionary<string, int> skippedFiles = new Dictionary<string, int>();
        /// <summary>
        /// Changed only by IncrementInstallablePackages and not derived from the file supplements.
        /// </summary>
        private int numberOfInstallablePackages = 0;

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        public PrepareImportResult()
        {
            // Only this constructor sets Success to true. The supplements constructor leaves it
            // false.
            Success = true;
            AccessDeniedForSomeFoldersorFiles = false;
        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="success">Success of operation.</param>
        /// <param name="message">Message.</param>
        public PrepareImportResult(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="fileSupplements">Collection of file supplements</param>
        /// <param name="cancelled">Task canceled.</param>
        public PrepareImportResult(IEnumerable<FileSupplement> fileSupplements, bool cancelled)
        {
            // InstallablePackages and ProcessedFiles read this collection, so it has to be
            // supplied here or through SetFiles before they are used.
            this.fileSupplements = fileSupplements;
            Canceled = cancelled;
        }

        /// <inheritdoc />
        public bool Success { get; set; }

        /// <inheritdoc />
        public bool AccessDeniedForSomeFoldersorFiles { get; set; }

        /// <inheritdoc />
        public string Message { get; set; }

        /// <inheritdoc />
        public bool Canceled { get; internal set; }

        /// <inheritdoc />
        public ReadOnlyCollection<IImportFileSupplement> InstallablePackages
        {
            get
            {
                // Rebuilt on every access, so it reflects the current supplements. Each
                // installable item must implement IImportFileSupplement, or the cast throws
                // InvalidCastException.
                List<IImportFileSupplement> result = new List<IImportFileSupplement>();
                foreach (var fileSupplement in fileSupplements)
                {
                    if (fileSupplement.IsInstallable)
                    {
                        result.Add((IImportFileSupplement)fileSupplement);
                    }
                }

                return new ReadOnlyCollection<IImportFileSupplement>(result);
            }
        }

        /// <inheritdoc />
        public ReadOnlyCollection<IImportFileSupplement> ProcessedFiles
        {
            get
            {
                return new ReadOnlyCollection<IImportFileSupplement>((IEnumerable<IImportFileSupplement>)fileSupplements);
            }
        }

        /// <inheritdoc />
        public ReadOnlyCollection<KeyValuePair<string, int>> NumberOfProcessedFiles =>
            new ReadOnlyCollection<KeyValuePair<string,int>>(processedFiles.ToList());

        /// <inheritdoc />
        public int NumberOfInstallablePackages => numberOfInstallablePackages;

        /// <inheritdoc />
        public ReadOnlyCollection<KeyValuePair<string, int>> NumberOfSkippedFiles =>
            new ReadOnlyCollection<KeyValuePair<string, int>>(skippedFiles.ToList());

        /// <inheritdoc />
        public FileInfo PackageDictionaryViewFile { get; set; }

        /// <summary>
        /// Increment the number of installable packages.
        /// </summary>
        internal void IncrementInstallablePackages()
        {
            numberOfInstallablePackages++;
        }

        /// <summary>
        /// Increment the the number of processed files with given extension.
        /// </summary>
        /// <param name="extension">file extension of processed file.</param>
        internal void IncrementProcessedFiles(string extension)
        {
            // The first time an extension is seen it is added at zero, and the increment below
            // brings it to 1. For example, three ".lpk" files give (".lpk", 3).
            if (!processedFiles.ContainsKey(extension))
            {
                processedFiles.Add(extension, 0);
            }

            processedFiles[extension]++;
        }

        /// <summary>
        /// Increment the the number of skipped files with given reason.
        /// </summary>
        /// <param name="reason">Skip reason of skipped file.</param>
        internal void IncrementSkippedFiles(string reason)
        {
            // Same counting scheme as for processed files, grouped by the reason text.
            if (!skippedFiles.ContainsKey(reason))
            {
                skippedFiles.Add(reason, 0);
            }

            skippedFiles[reason]++;
        }

        /// <summary>
        /// Set files.
        /// </summary>
        /// <param name="files">Readed files.</param>
        internal void SetFiles(IEnumerable<FileSupplementBase> files)
        {
            fileSupplements = files;
        }
    }
}
