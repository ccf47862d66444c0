namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// The local repository of installed packages.
    /// </summary>
    [Service]
    public interface IModuleRepository
    {
        /// <summary>Gets all installed packages.</summary>
        PackageDictionary InstalledPackagesDictionary { get; }

        /// <summary>
        /// When allPackages is false the result may exclude packages that the property returns.
        /// </summary>
        PackageDictionary GetInstalledPackagesDictionary(bool allPackages);

        /// <summary>
        /// Returns the installable packages of a package dictionary; they can be older versions of installed packages.
        /// </summary>
        Lanrovel.Engineering.IReadOnlyCollection<PackageManifest> GetInstallablePackages(PackageDictionary dictionary);

        /// <summary>Occurs after installed packages have been changed.</summary>
        event EventHandler InstalledPackagesChanged;

        event EventHandler<PackageInstallEventArgs> InstallingPackage;

        /// <summary>
        /// Installs the package; returns an error text, null when it was installed.
        /// installationSource records where the package came from.
        /// </summary>
        string InstallPackage(FileInfo packageFile, string installationSource);

        string InstallPackage(LPK package, string installationSource);

        void RemovePackages(IEnumerable<PackageManifest> packages);

        DirectoryInfo GlobalInstallationFolder { get; }

        FileInfo GetModuleFile(PackageManifest package, string moduleName);

        InstallationState GetInstallationState(LPK package);

        string GetDisplayName(PackageManifest packageManifest);

        // The members below are the ones the package manager's commands and import dialog call
        // (the older contract of 388 holds them under the same names).

        /// <summary>Installs; updatePackageDictionaryFile false leaves the dictionary file to UpdatePackageDictionaryFile.</summary>
        string InstallPackage(FileInfo packageFile, bool updatePackageDictionaryFile, string installationSource);

        string InstallPackage(LPK package, bool updatePackageDictionaryFile, string installationSource);

        System.Threading.Tasks.Task RemovePackagesAsync(IEnumerable<PackageManifest> packages, IProgress<ProgressBase> progress);

        IPackageExportList PreparePackageExport(PackageDictionary dictionary, IEnumerable<PackageManifest> packages, DirectoryInfo destination, ExportFormat exportFormat);

        void ExportPackage(PackageManifest packageManifest, FileInfo packageFile, Lanrovel.Engineering.PackageDictionaries.DictionaryView.PackageDictionaryView dictionaryView);

        void ExportMotorDataExchangeFile(PackageManifest packageManifest, FileInfo packageFile, Lanrovel.Engineering.PackageDictionaries.DictionaryView.PackageDictionaryView dictionaryView);

        bool InstallPackageDictionaryView(FileInfo viewFile);

        void UpdatePackageDictionaryFile();

        void StartPrepareImport(DirectoryInfo importDirectory, bool includeSubFolders, Action<IPrepareImportResult> onCompleteAction);

        void StartPrepareImport(FileInfo packagesZipFileInfo, DirectoryInfo temporaryDirectory, Action<IPrepareImportResult> onCompleteAction);

        void CancelPrepareImport();
    }
}
