/*
 * Service contract for offline package files: it recognises such files and packages, reads a
 * file's version and signature data, and answers a query over product names.
 */
using System.Collections.Generic;
using System.IO;
using DrameTro.Manifest;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IOfflinePackages {
        bool IsOfflinePackage(PackageManifest packageManifest);
        bool IsOfflinePackagesFile(FileSystemInfo file);
        System.Version GetOfflinePackagesFileVersion(FileSystemInfo file);
        string GetSignatureData(FileInfo offlinePackagesFile);
        IEnumerable<string> GetProductNamesGdcSupport(IEnumerable<string> productNames);
    }
}
