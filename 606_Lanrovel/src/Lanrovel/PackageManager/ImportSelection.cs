using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;

namespace Lanrovel.PackageManager
{
    /// <summary>
    /// The packages chosen in the import dialog, each with the file it was read from, and the
    /// package dictionary view that came with them (in no part; written from its callers).
    /// </summary>
    internal class ImportSelection
    {
        private readonly List<LPK> packages = new List<LPK>();

        private readonly Dictionary<PackageManifest, string> fileNames = new Dictionary<PackageManifest, string>();

        public IEnumerable<LPK> Packages => this.packages;

        public FileInfo PackageDictionaryViewFile { get; set; }

        public void Add(LPK package, string packageFileName)
        {
            this.packages.Add(package);
            this.fileNames[package.PackageManifest] = packageFileName;
        }

        /// <summary>The file a package was read from, or null where it is not known.</summary>
        public string GetPackageFileName(PackageManifest packageManifest)
        {
            string fileName;
            return this.fileNames.TryGetValue(packageManifest, out fileName) ? fileName : null;
        }
    }
}
