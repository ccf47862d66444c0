/*
 * Reports what preparing an import found: success, cancellation, a message, the files processed,
 * the installable packages and a dictionary view file, plus per-key counts of processed and
 * skipped files.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Result of preparing an import: the files found and which of them can be installed.
    /// </summary>
    public interface IPrepareImportResult
    {
        bool Success { get; }

        bool AccessDeniedForSomeFoldersorFiles { get; }

        string Message { get; }

        bool Canceled { get; }

        Lanrovel.Engineering.ReadOnlyCollection<IImportFileSupplement> InstallablePackages { get; }

        Lanrovel.Engineering.ReadOnlyCollection<IImportFileSupplement> ProcessedFiles { get; }

        /// <summary>
        /// The counts come as key and count pairs, one per key, rather than as one total.
        /// </summary>
        Lanrovel.Engineering.ReadOnlyCollection<KeyValuePair<string, int>> NumberOfProcessedFiles { get; }

        int NumberOfInstallablePackages { get; }

        Lanrovel.Engineering.ReadOnlyCollection<KeyValuePair<string, int>> NumberOfSkippedFiles { get; }

        FileInfo PackageDictionaryViewFile { get; }
    }
}
