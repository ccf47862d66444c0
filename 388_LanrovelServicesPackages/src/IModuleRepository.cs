using System;
using System.Collections.Generic;
using System.IO;
using DrameTro;
using DrameTro.Dictionary;
using DrameTro.DictionaryView;
using DrameTro.Manifest;
using Lanrovel.Model.Packages;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IModuleRepository {
        /// <summary>Gets all installed packages </summary>
        PackageDictionary InstalledPackagesDictionary { get; }
        /// <summary>
        /// When allPackages is false the result may exclude packages that the property returns.
        /// </summary>
        PackageDictionary GetInstalledPackagesDictionary(bool allPackages);

        /// <summary>
        /// Returns all installable packages from a package dictionary, depending on the active packages filter.
        /// The returned packages could be older versions of already installed packages.
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        Lanrovel.Engineering.IReadOnlyCollection<PackageManifest> GetInstallablePackages(PackageDictionary dictionary);

        /// <summary>
        /// Returns all installable packages from a package dictionary, depending on the active packages filter.
        /// The returned packages could be older versions of already installed packages.
        /// </summary>
        /// <param name="packages"></param>
        /// <returns></returns>
        Lanrovel.Engineering.IReadOnlyCollection<LPK> GetInstallablePackages(IEnumerable<LPK> packages);


        /// <summary>Occurs after installed packages have been changed. </summary>
        event EventHandler InstalledPackagesChanged;
        event EventHandler<PackageInstallEventArgs> InstallingPackage;
        /// <summary>
        /// Lets a caller test a manifest before InstallPackage is called.
        /// </summary>
        bool CanInstall(PackageManifest packageManifest);
        /// <summary>
        /// Each overload returns a string; installationSource records where the package came from.
        /// </summary>
        string InstallPackage(FileInfo packageFile, string installationSource);
        /// <summary>
        /// When updatePackageDictionaryFile is false the dictionary file can lag behind until
        /// UpdatePackageDictionaryFile is called.
        /// </summary>
        string InstallPackage(FileInfo packageFile, bool updatePackageDictionaryFile, string installationSource);
        string InstallPackage(LPK package, string installationSource);
        string InstallPackage(LPK package, bool updatePackageDictionaryFile, string installationSource);
        void RemovePackages(IEnumerable<PackageManifest> packages);
        /// <summary>
        /// Reports progress through IProgress, so progress callbacks run on the context that
        /// created the reporter.
        /// </summary>
        System.Threading.Tasks.Task RemovePackagesAsync(IEnumerable<PackageManifest> packages, IProgress<ProgressBase> progress);
        void RemovePackage(PackageManifest package);
        void RemovePackage(Guid packageId);
        DirectoryInfo GlobalInstallationFolder { get; }
        DirectoryInfo GetInstallationFolder(string contentType);
        FileInfo GetModuleFile(PackageManifest package, string moduleName);
        /// <summary>
        /// Prepares a list first; FinishZipExport then completes or cancels the zip export with
        /// that same list.
        /// </summary>
        IPackageExportList PreparePackageExport(PackageDictionary dictionary, IEnumerable<PackageManifest> packages, DirectoryInfo destination, ExportFormat exportFormat);
        void ExportPackage(PackageManifest packageManifest, FileInfo packageFile, PackageDictionaryView dictionaryView);
        void ExportMotorDataExchangeFile(PackageManifest packageManifest, FileInfo packageFile, PackageDictionaryView dictionaryView);
        void ExportZipPackage(PackageManifest packageManifest, FileInfo packageFile, PackageDictionaryView dictionaryView);
        InstallationState GetInstallationState(LPK package);
        string GetDisplayName(PackageManifest packageManifest);
        bool InstallPackageDictionaryView(FileInfo viewFile);
        FileInfo PackageDictionaryViewFile { get; }
        void UpdatePackageDictionaryFile();
        /// <summary>
        /// Runs in the background and reports through onCompleteAction; CancelPrepareImport stops
        /// it.
        /// </summary>
        void StartPrepareImport(DirectoryInfo importDirectory, bool includeSubFolders, Action<IPrepareImportResult> onCompleteAction);
        /// <summary>
        /// A zip source needs a temporary directory to unpack into before preparation.
        /// </summary>
        void StartPrepareImport(FileInfo packagesZipFileInfo, DirectoryInfo temporaryDirectory, Action<IPrepareImportResult> onCompleteAction);
        void CancelPrepareImport();
        IPackageExportList PrepareZipPackageExport(PackageDictionary dictionary, IEnumerable<PackageManifest> packages);
        /// <summary>
        /// isCancelled lets the same call clean up after an export that was stopped.
        /// </summary>
        void FinishZipExport(FileInfo destinationFile, bool isCancelled, IPackageExportList exportList);
    }
}
