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

        /// <summary>The installed packages with the given content, e.g. "DeviceDescription".</summary>
        Lanrovel.Engineering.IReadOnlyCollection<PackageManifest> GetInstalledPackages(string content);

        /// <summary>
        /// Gets the manifest of the package that holds the given module.
        /// </summary>
        /// <param name="moduleInfo">The module file or folder.</param>
        /// <returns>The manifest of the package.</returns>
        PackageManifest GetPackageManifest(FileSystemInfo moduleInfo);

        /// <summary>One hash per content of the installed packages (e.g. "MotorDescription"); it changes when they change.</summary>
        Lanrovel.Engineering.PackageManagement.Contracts.Model.IHashValueList ContentHashList { get; }

        /// <summary>The installed files of the package's modules that match the filter.</summary>
        Lanrovel.Engineering.ReadOnlyCollection<FileInfo> GetModules(PackageManifest packageManifest, System.Func<PackageModule, bool> filter);

        /// <summary>The installed module files whose name contains the text.</summary>
        Lanrovel.Engineering.ReadOnlyCollection<FileInfo> GetModules(string moduleName);

        /// <summary>
        /// The installed module files whose name contains the text, of the packages with the content
        /// (any, when null) that pass the filter (all, when null).
        /// </summary>
        Lanrovel.Engineering.ReadOnlyCollection<FileInfo> GetModules(string moduleName, string content, System.Func<PackageManifest, bool> packageFilter);
    }
}
