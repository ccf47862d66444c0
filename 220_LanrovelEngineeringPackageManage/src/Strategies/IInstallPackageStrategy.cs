namespace Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Contract for all install package strategies.
    /// </summary>
    public interface IInstallPackageStrategy
    {
        /// <summary>
        /// Gets the name of the strategy.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the specific display name of the specified package.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        string GetDisplayName(PackageManifest packageManifest);

        /// <summary>
        /// Installs the module.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageModule">The package module.</param>
        /// <param name="moduleRepositoryRootFolder">The module repository root folder.</param>
        FileInfo InstallModule(LPK package, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder);

        /// <summary>
        /// Removes the specified module.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="packageModule">The package module.</param>
        /// <param name="moduleRepositoryRootFolder">The module repository root folder.</param>
        void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder);

        /// <summary>
        /// Gets the module file.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="packageModule">The package module.</param>
        /// <param name="moduleRepositoryRootFolder">The module repository root folder.</param>
        FileInfo GetModuleFile(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder);

        /// <summary>
        /// Gets the package install state.
        /// </summary>
        /// <param name="package">The package.</param>
        InstallationState GetInstallationState(LPK package);

        /// <summary>
        /// Gets the online identification attributes.
        /// </summary>
        /// <param name="package">The package.</param>
        IOnlineIdentificationAttributes GetOnlineIdentificationAttributes(LPK package);

        /// <summary>
        /// User error message if the installation failed. Can manually be set on exceptions. Must be reset manually after every install.
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// Updates the view node based on the package manifest, which is then sent to the server
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="viewNodes">View nodes of the package's dictionary view</param>
        void UpdateViewNodes(PackageManifest packageManifest, Lanrovel.Engineering.IReadOnlyCollection<ViewNode> viewNodes);

        /// <summary>
        /// Tests if there are any ambiguities to be blocked before (user-visible) installation handling. 
        /// Ambiguities, where candidate amount == 1 must be placed in <code>Tuple.Item1</code> because
        /// they can be blocked silently. Other ambiguities (amount > 1) must be placed in <code>Tuple.Item2</code>
        /// to request user selection.
        /// </summary>
        /// <param name="candidates">Ambiguity candidates to examine.</param>
        /// <returns>Item1: Ambiguities, that can be blocked silently, Item2: Ambiguities, that are yet to be resolved via user input; if none, ambiguityToBlock is <code>null</code></returns>
        Tuple<IList<IImportFileSupplement>, IList<IImportFileSupplement>> BlockAmbiguitiesBeforeInstallationChecks(IList<IImportFileSupplement> candidates);

        /// <summary>
        /// Tests if the strategy supports the blocking of ambiguities for the received package, before (user-visible) installation handling.
        /// </summary>
        /// <param name="packageManifest">The package.</param>
        /// <returns>true, if the blocking is supported</returns>
        bool SupportsBlockingAmbiguitiesBeforeInstallationCheck(PackageManifest packageManifest);
    }
}
