using System.IO;

namespace Lanrovel.Commands.PackageManagement
{
    public class GetPackageFileCommandResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GetPackageFileCommandResult" /> class.
        /// </summary>
        /// <param name="packageFile">The package file or null if not found.</param>
        /// <param name="packageFileNameProposal">The package file name proposal.</param>
        public GetPackageFileCommandResult (FileInfo packageFile, string packageFileNameProposal)
        {
            PackageFile = packageFile;
            PackageFileNameProposal = packageFileNameProposal;
        }

        /// <summary>
        /// Gets the package file or null if not found for the specified module file.
        /// </summary>
        /// <returns>The found package file or null. </returns>
        public FileInfo PackageFile { get; }

        /// <summary>
        /// Gets the package file name proposal if not found, an empty string if command executed properly.
        /// </summary>
        /// <returns>A package name proposal or an empty string.</returns>
        public string PackageFileNameProposal { get; }
    }
}
