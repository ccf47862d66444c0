/*
 * Tells whether a package manifest or file system entry is an offline package or an offline
 * packages file, and reads such a file's version and signature data.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Engineering.Lpk.Manifest;

    [Service]
    public interface IOfflinePackages
    {
        bool IsOfflinePackage(PackageManifest packageManifest);

        bool IsOfflinePackagesFile(FileSystemInfo file);

        System.Version GetOfflinePackagesFileVersion(FileSystemInfo file);

        string GetSignatureData(FileInfo offlinePackagesFile);

        IEnumerable<string> GetProductNamesGdcSupport(IEnumerable<string> productNames);
    }
}
