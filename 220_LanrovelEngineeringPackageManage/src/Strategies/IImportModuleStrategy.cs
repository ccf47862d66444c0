namespace Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies
{
    using System.IO;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Contract for import strategies used by <see cref="IPackageManager"/>
    /// </summary>
    public interface IImportModuleStrategy
    {
        /// <summary>
        /// Determines whether this strategie supports the specified module.
        /// </summary>
        /// <param name="import">The module.</param>
        bool IsSupported(FileInfo import);

        /// <summary>
        /// Gets a value indicating whether this instance is public.
        /// </summary>
        bool IsPublic { get; }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Gets the import file select text.
        /// </summary>
        string ImportFileSelectText { get; }

        /// <summary>
        /// Gets the import file pattern.
        /// </summary>
        string ImportFilePattern { get; }

        /// <summary>
        /// Imports the arguments.
        /// </summary>
        ModuleImportArgs Arguments { get; set; }

        /// <summary>
        /// Imports the specified package.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="importInfo">The module.</param>
        /// <param name="forceImport">if set to <c>true</c> [force import].</param>
        IImportResult Import(LPK package, FileInfo importInfo, bool forceImport);

        /// <summary>
        /// Determines whether the specified package manifest contains the specified module.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="moduleInfo">The module information.</param>
        bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo);

        /// <summary>
        /// Gets a value indicating whether [contains import file].
        /// </summary>
        bool ContainsImportFile { get; }

        /// <summary>
        /// Gets the package file name proposal.
        /// </summary>
        /// <param name="moduleFile">The package import file.</param>
        string GetPackageFileNameProposal(FileInfo moduleFile);
    }
}
