/*
 * Read-side service contract for the installed module repository. It exposes the installed package
 * dictionary and its content hash list, and it declares module-file lookups by file pattern,
 * content name, package predicate or module predicate. InstalledPackagesChanged signals that the
 * installed set has changed.
 */
using System;
using System.IO;
using DrameTro.Dictionary;
using DrameTro.DictionaryView;
using DrameTro.Manifest;
using Lanrovel.Model.Packages;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IModuleRepositoryAccess {
        /// <summary>Gets all installed packages </summary>
        PackageDictionary InstalledPackagesDictionary { get; }
        IReadOnlyCollection<PackageManifest> GetInstalledPackages(string content);


        /// <summary>Occurs after installed packages have been changed. </summary>
        event EventHandler InstalledPackagesChanged;

        ReadOnlyCollection<FileInfo> GetModules(string pattern);
        /// <summary>
        /// The pattern overloads add filters step by step: pattern alone, then with a package
        /// predicate, a content name, or both.
        /// </summary>
        ReadOnlyCollection<FileInfo> GetModules(string pattern, Predicate<PackageManifest> packageFilter);
        ReadOnlyCollection<FileInfo> GetModules(string pattern, string content);
        ReadOnlyCollection<FileInfo> GetModules(string pattern, string content, Predicate<PackageManifest> packageFilter);
        /// <summary>
        /// These overloads filter by module, either across all packages or within one package's
        /// manifest.
        /// </summary>
        ReadOnlyCollection<FileInfo> GetModules(Predicate<PackageModule> moduleFilter);
        ReadOnlyCollection<FileInfo> GetModules(PackageManifest packageManifest, Predicate<PackageModule> moduleFilter);
        IHashValueList ContentHashList { get; }
        PackageDictionaryView GetPackageDictionaryView(IReadOnlyCollection<PackageManifest> packages);
        PackageManifest GetPackageManifest(FileSystemInfo moduleInfo);
        
    }
}
