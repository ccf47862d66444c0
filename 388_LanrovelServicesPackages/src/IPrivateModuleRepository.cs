/*
 * Service contract for a separate set of package manifests. Packages are added from files and can
 * be checked for membership. Their module files can be listed, optionally through a module
 * predicate, and packages can be removed one at a time or cleared.
 */
using System.Collections.Generic;
using System.IO;
using DrameTro.Manifest;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    [SystemFacade]
    public interface IPrivateModuleRepository {

        IEnumerable<PackageManifest> PackageManifests { get; }
        PackageManifest AddPackage(FileInfo packageFile);
        void Clear();
        bool Contains(PackageManifest packageManifest);
        IEnumerable<FileInfo> GetPackageModuleFiles(PackageManifest packageManifest);
        IEnumerable<FileInfo> GetPackageModuleFiles(PackageManifest packageManifest, System.Predicate<PackageModule> predicate);
        void RemovePackage(PackageManifest packageManifest);
    }
}
