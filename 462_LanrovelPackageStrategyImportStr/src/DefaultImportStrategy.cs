/*
 * Abstract base shared by the import strategies. Subclasses supply detection, display texts and
 * Import. The base gives defaults: not public, no file pattern, a name-based module check, the
 * module file's name as the package file name, and no forced new package.
 */
using System.IO;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    public abstract class DefaultImportStrategy : IImportModuleStrategy
    {
        public abstract bool IsSupported(FileInfo import);

        public abstract string DisplayName { get; }
        public abstract string ImportFileSelectText { get; }

        public abstract IImportResult Import(Engineering.Lpk.LPK package, FileInfo importInfo, bool forceImport);

        public virtual bool IsPublic
        {
            get { return false; }
        }

        public virtual string ImportFilePattern
        {
            get { return null; }
        }

        public ModuleImportArgs Arguments { get; set; }

        /// <summary>
        /// Matches on the bare file name, with case counted, against each manifest module's Name,
        /// so "Pump.ldp" in two folders counts as the same module. A null manifest or file gives
        /// false.
        /// </summary>
        public virtual bool ContainsModule(Engineering.Lpk.Manifest.PackageManifest packageManifest, FileInfo moduleInfo)
        {
            if (packageManifest == null || moduleInfo == null)
                return false;

            // get module from module name of the manifest
            foreach (var module in packageManifest.Modules)
            {
                if (module.Name == moduleInfo.Name)
                {
                    return true;
                }
            }

            return false;
        }

        public virtual bool ContainsImportFile
        {
            get { return true; }
        }

        /// <summary>
        /// Example: "C:\in\Pump.ldp" proposes "Pump.ldp", extension unchanged.
        /// </summary>
        public virtual string GetPackageFileNameProposal(FileInfo moduleFile)
        {
            return moduleFile.Name;
        }

        public virtual bool AlwaysCreateNew
        {
            get { return false; }
        }
    }
}
