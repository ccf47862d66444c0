/*
 * Service contract for building and changing package files. It creates or opens packages, adds,
 * removes, imports or extracts modules through import strategies, saves packages into a folder,
 * and computes content hashes and string forms of manifests. Members marked Obsolete with error
 * set to true cause any call to them to fail at compile time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrameTro;
using DrameTro.Manifest;
using Lanrovel.Engineering;
using Lanrovel.Model.Packages;
using Lanrovel.Services.Packages.Strategies;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IPackageManager {
        LPK CreatePackage();
        
        /// <summary>
        /// A call to this overload is a compile error; use CreatePackage() or CreatePackage(Guid)
        /// instead.
        /// </summary>
        [Obsolete("Do not create a package with a file info", error: true)]
        LPK CreatePackage(FileInfo packageFile);
        LPK CreatePackage(Guid id);
        LPK OpenPackage(FileInfo packageFile);
        LPK OpenPackage(System.IO.Stream stream);
        event EventHandler<PackageErrorEventArgs> OpenPackageFailed;
        /// <summary>
        /// A call to this overload is a compile error; the overloads below take the target folder
        /// explicitly.
        /// </summary>
        [Obsolete("Package can only be saved with specifying a file", true)]
        FileInfo SavePackage(LPK package, Version version = null);
        /// <summary>
        /// In every save overload, the optional version defaults to null.
        /// </summary>
        FileInfo SavePackage(LPK package, DirectoryInfo packageFolder, Version version = null);
        FileInfo SavePackage(LPK package, DirectoryInfo packageFolder, string fileName, Version version = null);
        FileInfo SavePackage(LPK package, DirectoryInfo packageFolder, string fileName, bool useSubdirectory, Version version = null);
        /// <summary>
        /// Its argument derives from CancelEventArgs, so handlers can set Cancel.
        /// </summary>
        event EventHandler<SavePackageEventArgs> PackageFileExists;
        PackageModule AddModule(LPK package, FileInfo fileInfo, Version version);
        void RemoveModule(LPK package, PackageModule packageModule);
        /// <summary>
        /// The Import overloads add, in this order, a strategy, a forceImport flag and
        /// ModuleImportArgs; the shorter forms leave these out.
        /// </summary>
        IImportResult Import(LPK package, FileInfo importInfo);
        IImportResult Import(LPK package, FileInfo importInfo, IImportModuleStrategy strategy);
        IImportResult Import(LPK package, FileInfo importInfo, bool forceImport);
        IImportResult Import(LPK package, FileInfo importInfo, bool forceImport, IImportModuleStrategy strategy);
        IImportResult Import(LPK package, FileInfo importInfo, bool forceImport, IImportModuleStrategy strategy, ModuleImportArgs args);
        bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo);
        bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo, IImportModuleStrategy importModuleStrategy);
        FileInfo ExtractModule(LPK package, PackageModule packageModule, DirectoryInfo destinationFolder);
        IEnumerable<IImportModuleStrategy> GetImportStrategies(bool publicOnly);
        IImportModuleStrategy GetImportStrategy(FileInfo importInfo);
        string GetPackageFileNameProposal(FileInfo moduleFile);
        string PackageFileExtension { get; }
        string CalculateContentHash(FileInfo packageFile);
        bool IsInternalPackage(PackageManifest packageManifest);
        
        /// <summary>
        /// Both release-code members are compile errors when used; the remaining ReleasePackage
        /// takes a release configuration file and a package file.
        /// </summary>
        [Obsolete("Release code is no longer supported", error: true)]
        void ReleasePackage(LPK package);
        
        [Obsolete("Release code is no longer supported", error: true)]
        bool IsReleased(PackageManifest packageManifest);
        /// <summary>
        /// Each of these strategies also implements IImportModuleStrategy, so it can be passed
        /// wherever an import strategy is expected.
        /// </summary>
        ReadOnlyCollection<IDevelopmentImportStrategy> DevelopmentImportStrategies { get; }
        IEnumerable<string> ImportableFileExtensions { get; }
        string ConvertToString(PackageManifest packageManifest);
        PackageManifest ConvertFromString(string value);
        ReleaseResult ReleasePackage(FileInfo releaseConfigurationFile, FileInfo packageFile);
    }
}
