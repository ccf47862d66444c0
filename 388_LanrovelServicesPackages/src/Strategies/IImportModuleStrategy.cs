/*
 * Contract for one kind of module import. It checks whether a file is supported, imports the file
 * into a package, tests whether a manifest already holds a module, and supplies display text, a
 * file pattern and a package file name proposal.
 */
using System.IO;
using DrameTro;
using DrameTro.Manifest;
using Lanrovel.Model.Packages;

namespace Lanrovel.Services.Packages.Strategies {
    public interface IImportModuleStrategy {
        bool IsSupported(FileInfo import);
        bool IsPublic { get; }
        
        string DisplayName { get; }
        string ImportFileSelectText { get; }
        string ImportFilePattern { get; }

        ModuleImportArgs Arguments { get; set; }

        IImportResult Import(LPK package, FileInfo importInfo, bool forceImport);

        bool ContainsModule(PackageManifest packageManifest, FileInfo moduleInfo);

        bool ContainsImportFile { get; }

        string GetPackageFileNameProposal(FileInfo moduleFile);
    }
}
