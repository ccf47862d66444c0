namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.IO;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;

    /// <summary>
    /// Read access to the installed packages of the module repository.
    /// </summary>
    [Service]
    public interface IModuleRepositoryAccess
    {
        /// <summary>
        /// Gets the dictionary of the installed packages.
        /// </summary>
        PackageDictionary InstalledPackagesDictionary { get; }

        /// <summary>
        /// Gets the manifest of the package that holds the given module.
        /// </summary>
        /// <param name="moduleInfo">The module file or folder.</param>
        /// <returns>The manifest of the package.</returns>
        PackageManifest GetPackageManifest(FileSystemInfo moduleInfo);
    }
}
