using System;
using System.Collections.Generic;
using System.IO;
using DrameTro;
using DrameTro.DictionaryView;
using DrameTro.Manifest;
using Lanrovel.Model.Packages;


namespace Lanrovel.Services.Packages.Strategies {
    public interface IInstallPackageStrategy {
        string Name { get; }
        string GetDisplayName(PackageManifest packageManifest);

        /// <summary>
        /// The returned file is the one installed under the root folder.
        /// </summary>
        FileInfo InstallModule(LPK package, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder);

        void RemoveModule(
           PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder
        );

        FileInfo GetModuleFile(
           PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder
        );

        InstallationState GetInstallationState(LPK package);
        /// <summary>
        /// The returned attributes serve the OnlineIdentificationAttributes compare type.
        /// </summary>
        IOnlineIdentificationAttributes GetOnlineIdentificationAttributes(LPK package);
        string ErrorMessage { get; }
        /// <summary>
        /// This Method checks if the view nodes fit to their package and then adds additional information
        /// to the dictionary view. This method is called while a view is exported.
        /// </summary>
        /// <param name="packageManifest"></param>
        /// <param name="viewNodes"></param>
        void UpdateViewNodes(PackageManifest packageManifest, Lanrovel.Engineering.IReadOnlyCollection<ViewNode> viewNodes);

        /// <summary>
        /// Takes the candidates and returns two lists as a tuple.
        /// </summary>
        Tuple<IList<IImportFileSupplement>, IList<IImportFileSupplement>> BlockAmbiguitiesBeforeInstallationChecks(
           IList<IImportFileSupplement> candidates
        );

        /// <summary>
        /// Tells whether the manifest supports blocking ambiguities before the installation check.
        /// </summary>
        bool SupportsBlockingAmbiguitiesBeforeInstallationCheck(PackageManifest packageManifest);
    }
}
