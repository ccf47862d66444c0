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
    }
}
