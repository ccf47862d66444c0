using System;
using System.Linq;
using System.Text;
using Lanrovel.Engineering.Lpk.Manifest;
using System.Globalization;

namespace Lanrovel.Commands.PackageManagement
{
    /// <summary>
    /// Contains the compare information of one package.
    /// </summary>
    public class CompareInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompareInformation"/> class.
        /// </summary>
        /// <param name="compareResult">The compare result.</param>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="packageFileName">Name of the package file.</param>
        public CompareInformation(CompareResult compareResult, PackageManifest packageManifest, string packageFileName)
        {
            this.Change = compareResult;
            this.PackageId = packageManifest.Id;
            this.PackageVersion = string.Format( CultureInfo.InvariantCulture, "V{0}", packageManifest.Version);
            this.PackageName = packageManifest.PackageName.Text;
            var sb = new StringBuilder(packageManifest.Content);
            sb.Append("/");
            sb.Append(string.Join("/", PackageManifest.SplitDisplayNodes( packageManifest.DisplayNodesText.Text )));
            this.DisplayPath = sb.ToString();
            this.PackageFileName = packageFileName;
        }

        /// <summary>
        /// Gets the changed result
        /// </summary>
        public CompareResult Change { get; private set; }

        /// <summary>
        /// Gets the Id of the Package.
        /// </summary>
        public Guid PackageId { get; private set; }
        /// <summary>
        /// Gets the version of the package
        /// </summary>
        public string PackageVersion { get; private set; }
        /// <summary>
        /// Gets the Name of the Package.
        /// </summary>
        public string PackageName { get; private set; }
        /// <summary>
        /// Gets the display path.
        /// </summary>
        public string DisplayPath { get; private set; }
        /// <summary>
        /// Gets the name of the package file.
        /// </summary>
        public string PackageFileName { get; private set; }
    }
}
