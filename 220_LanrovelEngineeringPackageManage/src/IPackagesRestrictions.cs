namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;
    using System.IO;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;

    /// <summary>
    /// Service interface for the packages restrictions.
    /// </summary>
    [Service]
    public interface IPackagesRestrictions
    {
        /// <summary>
        /// Gets a filtered view of a provided dictionary based on <see cref="PackagesRestrictions"/>.
        /// </summary>
        /// <param name="dictionary">The dictionary.</param>
        PackageDictionary GetFilteredDictionary(PackageDictionary dictionary);

        /// <summary>
        /// Gets the restriction for a package.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        PackageRestriction GetPackageRestriction(PackageManifest packageManifest);

        /// <summary>
        /// Check, if the requested <paramref name="file" /> is the packages restrictions file
        /// </summary>
        /// <param name="file">The file.</param>
        bool IsPackagesRestrictionsFile(FileSystemInfo file);

        /// <summary>
        /// Get the <paramref name="file" /> version of the packages restrictions file
        /// </summary>
        /// <param name="file">The file.</param>
        Version GetPackagesRestrictionsFileVersion(FileSystemInfo file);

        /// <summary>
        /// Occurs, when <see cref="PackagesRestrictions"/> changed.
        /// </summary>
        event EventHandler PackagesRestrictionsChanged;
    }
}
