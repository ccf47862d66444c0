using System.IO;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;

namespace Lanrovel.Implementations.Packages.Model
{
    /// <summary>
    /// This class provides the result of the import operation of a package file.
    /// </summary>
    public class ImportResultObject : IImportResult
    {
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="importSource">Import source.</param>
        /// <param name="package">LPK package.</param>
        /// <param name="result">Import result.</param>
        public ImportResultObject(FileInfo importSource, LPK package, ImportResult result)
        {
            // Every constructor chains here, so ImportSource, Package and Result are always
            // assigned. ErrorMessage and PackageFileName stay null unless a longer overload
            // supplies them.
            ImportSource = importSource;
            Package = package;
            Result = result;
        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="importSource">Import source.</param>
        /// <param name="package">LPK package.</param>
        /// <param name="result">Import result.</param>
        /// <param name="packageFileName">LPK package file name.</param>
        /// <param name="errorMessage">Error message.</param>
        public ImportResultObject(FileInfo importSource, LPK package, ImportResult result, string packageFileName, string errorMessage)
            :this(importSource, package, result)
        {
            // Only this overload sets PackageFileName.
            PackageFileName = packageFileName;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="importSource">Import source.</param>
        /// <param name="package">LPK package.</param>
        /// <param name="result">Import result.</param>
        /// <param name="errorMessage">Error message.</param>
        public ImportResultObject(FileInfo importSource, LPK package, ImportResult result, string errorMessage)
            : this(importSource, package, result)
        {
            // This overload sets ErrorMessage but leaves PackageFileName null.
            ErrorMessage = errorMessage;
            Result = result;
        }

        /// <inheritdoc/>
        public FileInfo ImportSource { get; }

        /// <inheritdoc />
        public LPK Package { get; }

        /// <inheritdoc />
        public string ErrorMessage { get; }

        /// <inheritdoc />
        public ImportResult Result { get; }

        /// <inheritdoc />
        public string PackageFileName { get; }
    }
}
