namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;

    [Service]
    public interface IPackageManager
    {
        #region Create, Open, Save, Add, Remove

        /// <summary>
        /// Creates the package.
        /// </summary>
        /// <returns>LPK containing the package</returns>
        LPK CreatePackage();

        /// <summary>
        /// Creates a package from the given information.
        /// </summary>
        /// <param name="packageFile">The package file.</param>
        /// <returns>LPK containing the package</returns>
        [Obsolete("Do not create a package with a file info", true)]
        LPK CreatePackage(FileInfo packageFile);

        /// <summary>
        /// Creates a package from the given information.
        /// </summary>
        /// <param name="id">The package id</param>
        /// <returns>LPK containing the package</returns>
        LPK CreatePackage(Guid id);

        /// <summary>
        /// Opens the package.
        /// </summary>
        /// <param name="packageFile">The package file to open.</param>
        /// <returns>LPK containing the package</returns>
        LPK OpenPackage(FileInfo packageFile);

        /// <summary>
        /// Opens the package from a stream.
        /// </summary>
        /// <param name="stream">The first module stream</param>
        /// <returns>LPK containing the package</returns>
        LPK OpenPackage(Stream stream);

        /// <summary>
        /// Occurs, when package could not be opened.
        /// </summary>
        event EventHandler<PackageErrorEventArgs> OpenPackageFailed;

        /// <summary>
        /// Saves the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="version">The version.</param>
        /// <returns>Saved LPK location</returns>
        [Obsolete("Package can only be saved with specifying a file", true)]
        FileInfo SavePackage(LPK package, Version version = null);

        /// <summary>
        /// Saves the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageFolder">The package folder.</param>
        /// <param name="version">The version.</param>
        /// <returns>Saved LPK location</returns>
        FileInfo SavePackage(LPK package, DirectoryInfo packageFolder, Version version = null);

        /// <summary>
        /// Saves the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageFolder">The package folder.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="version">The version.</param>
        /// <returns>Saved LPK location</returns>
        FileInfo SavePackage(LPK package, DirectoryInfo packageFolder, string fileName, Version version = null);

        /// <summary>
        /// Saves the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageFolder">The package folder.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="useSubdirectory">if set to <c>true</c> [use subdirectory].</param>
        /// <param name="version">The version.</param>
        /// <returns>Saved LPK location</returns>
        FileInfo SavePackage(LPK package, DirectoryInfo packageFolder, string fileName, bool useSubdirectory, Version version = null);

        /// <summary>
        /// Occurs when save to existing package file should be avoided.
        /// </summary>
        event EventHandler<SavePackageEventArgs> PackageFileExists;

        /// <param name="package">The package.</param>
        /// <param name="fileInfo">The file info.</param>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        PackageModule AddModule(LPK package, FileInfo fileInfo, Version version);

        /// <summary>
        /// Removes the module.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageModule">The package module.</param>
        void RemoveModule(LPK package, PackageModule packageModule);

        /// <summary>
        /// Imports the specified module.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The import class.</param>
        IImportResult Import(LPK package, FileInfo importInfo);

        /// <summary>
        /// Imports the specified module.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The import module.</param>
        /// <param name="strategy">The import strategy.</param>
        IImportResult Import(LPK package, FileInfo importInfo, IImportModuleStrategy strategy);

        /// <summary>
        /// Imports the specified import file into the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The import module.</param>
        /// <param name="forceImport">if set to <c>true</c> [force import].</param>
        IImportResult Import(LPK package, FileInfo importInfo, bool forceImport);

        /// <summary>
        /// Imports the import file into the package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The import file.</param>
        /// <param name="forceImport">if set to <c>true</c> [force import].</param>
        /// <param name="strategy">The import strategy.</param>
        IImportResult Import(LPK package, FileInfo importInfo, bool forceImport, IImportModuleStrategy strategy);

        /// <summary>
        /// Imports the import file into the package.
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The import file.</param>
        /// <param name="forceImport">if set to <c>true</c> [force import].</param>
        /// <param name="strategy">The import strategy.</param>
        /// <param name="args">Import arguments</param>
        /// </summary>
        IImportResult Import(LPK package, FileInfo importInfo, bool forceImport, IImportModuleStrategy strategy, ModuleImportArgs args);

        /// <summary>
        /// Determines whether the specified package manifest contains the given file.
        /// </summary>
        /// <param name="packageManifest">Package manifest containing the information to check</param>
        /// <param name="moduleInfo">The module information.</param>
        /// <returns> <c>true</c> if the specified package manifest contains module; otherwise, <c>false</c>
        /// </returns>
        bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo);

        /// <summary>
        /// Determines whether the specified package manifest contains the given file.
        /// </summary>
        /// <param name="packageManifest">Package manifest containing the information to check</param>
        /// <param name="moduleInfo">The module information.</param>
        /// <param name="importModuleStrategy">Import strategy</param>
        /// <returns> <c>true</c> if the specified package manifest contains module; otherwise, <c>false</c>
        /// </returns>
        bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo, IImportModuleStrategy importModuleStrategy);

        /// <summary>
        /// Extracts the module.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageModule">Id of the module.</param>
        /// <param name="destinationFolder">The destination file.</param>
        FileInfo ExtractModule(LPK package, PackageModule packageModule, DirectoryInfo destinationFolder);

        #endregion Create, Open, Save, Add, Remove

        #region Import

        /// <summary>
        /// Gets the import strategies.
        /// </summary>
        /// <param name="publicOnly">The public only.</param>
        IEnumerable<IImportModuleStrategy> GetImportStrategies(bool publicOnly);

        /// <summary>
        /// Gets the import strategy which supports the specified file.
        /// </summary>
        /// <param name="importInfo">The import file.</param>
        IImportModuleStrategy GetImportStrategy(FileInfo importInfo);

        /// <summary>
        /// Gets the package file name proposal.
        /// </summary>
        /// <param name="moduleFile">The package file.</param>
        string GetPackageFileNameProposal(FileInfo moduleFile);

        /// <summary>
        /// Gets the package file extension.
        /// </summary>
        string PackageFileExtension { get; }

        #endregion Import

        #region ContentHash

        /// <summary>
        /// Calculates the ContentHast of a package file.
        /// </summary>
        /// <param name="packageFile">The package file.</param>
        /// <returns></returns>
        string CalculateContentHash(FileInfo packageFile);

        #endregion ContentHash

        #region Internal

        /// <summary>
        /// Determines whether the specified package manifest is internal.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        bool IsInternalPackage(PackageManifest packageManifest);

        #endregion Internal

        #region ReleaseLevel

        /// <summary>
        /// Release a package.
        /// </summary>
        /// <param name="package">The package.</param>
        [Obsolete("Release code is no longer supported", true)]
        void ReleasePackage(LPK package);

        /// <summary>
        /// Determines whether the specified package manifest is released.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        [Obsolete("Release code is no longer supported", true)]
        bool IsReleased(PackageManifest packageManifest);

        #endregion ReleaseLevel

        /// <summary>
        /// Gets all development import strategies.
        /// </summary>
        /// <value>
        /// The development import strategies.
        /// </value>
        Lanrovel.Engineering.ReadOnlyCollection<IDevelopmentImportStrategy> DevelopmentImportStrategies { get; }

        /// <summary>
        /// Gets all file extensions which are importable by the <see cref="IPackageManager"/>.
        /// </summary>
        IEnumerable<string> ImportableFileExtensions { get; }

        #region Convert

        /// <summary>
        /// Converts the package manifest instance to an equivalent String representation.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        string ConvertToString(PackageManifest packageManifest);

        /// <summary>
        /// Converts the specified value to the corresponding PackageManifest.
        /// </summary>
        /// <param name="value">The value.</param>
        PackageManifest ConvertFromString(string value);

        #endregion Convert

        /// <summary>
        /// Releases the package.
        /// </summary>
        /// <param name="releaseConfigurationFile">The release configuration file.</param>
        /// <param name="packageFile">The package file.</param>
        ReleaseResult ReleasePackage(FileInfo releaseConfigurationFile, FileInfo packageFile);
    }
}
