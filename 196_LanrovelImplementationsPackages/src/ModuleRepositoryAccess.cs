/*
 * Answers read-only queries on the installed packages, getting the dictionary and each module's
 * file path from the IModuleRepository service and changing nothing. Every lookup is a linear scan
 * over all installed manifests. Module file results keep only files that exist on disk, except
 * GetPackageManifest, which compares paths only. ContentHashList turns the installed packages into
 * one hash per content, so a caller can tell whether the packages of a content changed.
 */
namespace Lanrovel.Implementations.Packages
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Engineering;
    using Engineering.Lpk.Manifest;
    using Engineering.PackageDictionaries.Dictionary;
    using Engineering.PackageManagement.Contracts.Services;

    /// <summary>
    /// Read access to the installed packages and their module files.
    /// </summary>
    [Component]
    internal class ModuleRepositoryAccess : IModuleRepositoryAccess
    {
        /// <summary>
        /// Looked up from SystemManager on every access.
        /// </summary>
        private static IModuleRepository ModuleRepository => SystemManager.GetService<IModuleRepository>();

        public PackageDictionary InstalledPackagesDictionary => ModuleRepository.InstalledPackagesDictionary;

        public Engineering.IReadOnlyCollection<PackageManifest> GetInstalledPackages(string content)
        {
            var result = new List<PackageManifest>();
            foreach (var manifest in InstalledPackagesDictionary.PackageManifests)
            {
                // Content is compared with ==, which is ordinal and case-sensitive; a null content
                // matches only packages that have no content.
                if (manifest.Content == content)
                {
                    result.Add(manifest);
                }
            }

            return new ReadOnlyCollection<PackageManifest>(result);
        }

        /// <summary>
        /// The installed package one of whose module files is the given file; null when none is.
        /// </summary>
        public PackageManifest GetPackageManifest(FileSystemInfo moduleInfo)
        {
            foreach (var manifest in InstalledPackagesDictionary.PackageManifests)
            {
                foreach (var module in manifest.Modules)
                {
                    var file = ModuleRepository.GetModuleFile(manifest, module.Name);
                    // Both paths are normalized with GetFullPath and compared ignoring case, so
                    // relative paths or differing case still match. The first match in dictionary
                    // order wins, and whether the file exists is not checked.
                    if (file != null && string.Equals(Path.GetFullPath(file.FullName), Path.GetFullPath(moduleInfo.FullName), StringComparison.OrdinalIgnoreCase))
                    {
                        return manifest;
                    }
                }
            }

            return null;
        }

        public ReadOnlyCollection<FileInfo> GetModules(PackageManifest packageManifest, Func<PackageModule, bool> filter)
        {
            var result = new List<FileInfo>();
            foreach (var module in packageManifest.Modules)
            {
                // A null filter takes every module. Files the repository cannot locate, or that
                // are missing on disk, are left out.
                if (filter == null || filter(module))
                {
                    var file = ModuleRepository.GetModuleFile(packageManifest, module.Name);
                    if (file != null && file.Exists)
                    {
                        result.Add(file);
                    }
                }
            }

            return new ReadOnlyCollection<FileInfo>(result);
        }

        public ReadOnlyCollection<FileInfo> GetModules(string moduleName)
        {
            return GetModules(moduleName, null, null);
        }

        public ReadOnlyCollection<FileInfo> GetModules(string moduleName, string content, Func<PackageManifest, bool> packageFilter)
        {
            var result = new List<FileInfo>();
            foreach (var manifest in InstalledPackagesDictionary.PackageManifests)
            {
                if ((content == null || manifest.Content == content) && (packageFilter == null || packageFilter(manifest)))
                {
                    // Module names match by substring, ignoring case, so "motor" matches
                    // "ServoMotorData". A null content or a null packageFilter accepts every
                    // package.
                    result.AddRange(GetModules(manifest, module => module.Name.IndexOf(moduleName, StringComparison.OrdinalIgnoreCase) >= 0));
                }
            }

            return new ReadOnlyCollection<FileInfo>(result);
        }

        /// <summary>
        /// One hash per content, combined from the ids and versions of the installed packages with
        /// that content, so it changes whenever such a package is installed, updated or removed.
        /// </summary>
        public Engineering.PackageManagement.Contracts.Model.IHashValueList ContentHashList
        {
            get
            {
                var list = new Model.HashValueList();
                foreach (var manifest in InstalledPackagesDictionary.PackageManifests)
                {
                    // Packages without content add to no hash.
                    if (manifest.Content == null)
                    {
                        continue;
                    }

                    var packageHash = new HashValue();
                    packageHash.Compute(manifest.IdString + " " + manifest.Version);
                    // Each package's hash is combined with the value already stored for its
                    // content, so every package of that content affects the final hash.
                    list.Add(manifest.Content, packageHash.Add(list[manifest.Content]));
                }

                return list;
            }
        }
    }
}
