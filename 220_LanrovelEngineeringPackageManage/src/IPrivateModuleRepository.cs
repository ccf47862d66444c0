namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Engineering.Lpk.Manifest;

    /// <summary>
    /// Service interface for the <see cref="PrivateModuleRepository"/>.
    /// </summary>
    [Service]
    public interface IPrivateModuleRepository
    {
        /// <summary>
        /// Gets all package manifests of the private modules.
        /// </summary>
        IEnumerable<PackageManifest> PackageManifests { get; }

        /// <summary>
        /// Add the given package incl. its modules to the repository.
        /// </summary>
        /// <param name="packageFile">Package to add</param>
        /// <returns>Package manifest of the added package</returns>
        PackageManifest AddPackage(FileInfo packageFile);

        /// <summary>
        /// Clears the repository of all modules
        /// </summary>
        void Clear();

        /// <summary>
        /// Check, if the requested <paramref name="packageManifest" /> is part of the repository
        /// </summary>
        /// <param name="packageManifest">Package manifest the check</param>
        bool Contains(PackageManifest packageManifest);

        /// <summary>
        /// Gets all package modules for a package manifest.
        /// </summary>
        /// <param name="packageManifest">Package manifest of the requested package.</param>
        IEnumerable<FileInfo> GetPackageModuleFiles(PackageManifest packageManifest);

        /// <summary>
        /// Gets all package modules for a package manifest.
        /// </summary>
        /// <param name="packageManifest">Package manifest of the requested package.</param>
        /// <param name="predicate">The predicate for filtering modules of the package.</param>
        IEnumerable<FileInfo> GetPackageModuleFiles(PackageManifest packageManifest, Predicate<PackageModule> predicate);

        /// <summary>
        /// Remove the requested <paramref name="packageManifest" /> with all its modules
        /// </summary>
        /// <param name="packageManifest">Package manifest of the requested package.</param>
        void RemovePackage(PackageManifest packageManifest);
    }
}
