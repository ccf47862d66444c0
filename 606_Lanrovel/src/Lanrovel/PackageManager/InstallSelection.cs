using System.Collections.Generic;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;

namespace Lanrovel.PackageManager
{
    /// <summary>
    /// The packages chosen from a server repository for download or installation, with that
    /// repository's dictionary (in no part; written from its callers).
    /// </summary>
    internal class InstallSelection
    {
        public InstallSelection(PackageDictionary serverRepositoryDictionary, IEnumerable<PackageManifest> packages)
        {
            this.ServerRepositoryDictionary = serverRepositoryDictionary;
            this.Packages = packages;
        }

        public PackageDictionary ServerRepositoryDictionary { get; }

        public IEnumerable<PackageManifest> Packages { get; }
    }
}
