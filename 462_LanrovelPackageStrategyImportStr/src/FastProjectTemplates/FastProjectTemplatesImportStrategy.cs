using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary.FastProjectTemplates
{
    /// <summary>
    /// Import strategy for FAST project templates: a zip archive whose top-level folders are the
    /// templates. The package installs with the FastProjectTemplatesInstallStrategy, which copies
    /// the folders into its TargetFolder below the common application data folder.
    /// </summary>
    public class FastProjectTemplatesImportStrategy : DefaultImportStrategy
    {
        /// <summary>
        /// The folder, below the common application data folder, the templates are installed to.
        /// </summary>
        public const string TemplatesFolder = @"Lanrovel\FAST\engineering\EN\Templates";

        public override string DisplayName
        {
            get { return "FAST project templates"; }
        }

        public override string ImportFileSelectText
        {
            get { return "Select FAST project templates (*.zip)"; }
        }

        public override string ImportFilePattern
        {
            get { return "*.zip"; }
        }

        /// <summary>
        /// A zip archive counts when it holds entries and all of them lie in folders.
        /// </summary>
        public override bool IsSupported(FileInfo import)
        {
            if (import == null || !import.Exists || !string.Equals(import.Extension, ".zip", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            using (ZipArchive archive = ZipFile.OpenRead(import.FullName))
            {
                return archive.Entries.Count > 0 && archive.Entries.All(entry => entry.FullName.IndexOfAny(new[] { '/', '\\' }) > 0);
            }
        }

        public override IImportResult Import(LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            if (importInfo == null || !importInfo.Exists)
            {
                throw new ArgumentException("FAST project templates file does not exist.");
            }

            if (!IsSupported(importInfo))
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failed, Properties.Resources.FileIsNotSupported);
            }

            // The archive's date is the module version, so a newer archive replaces the one in the package.
            DateTime date = importInfo.LastWriteTimeUtc;
            Version version = new Version(date.Year, date.Month, date.Day, date.Hour * 100 + date.Minute);
            PackageModule module = package.Modules.FirstOrDefault();
            if (module != null && module.Version >= version && !forceImport)
            {
                return new ImportResultObject(importInfo, package, ImportResult.HasAlreadyNewerOrSameVersion);
            }

            package.PackageManifest.Content = "FastProjectTemplates";
            package.PackageManifest.InstallStrategyName = "FastProjectTemplatesInstallStrategy";
            package.PackageManifest.PackageName.Text = Path.GetFileNameWithoutExtension(importInfo.Name);
            package.PackageManifest.Properties["TargetFolder"] = TemplatesFolder;
            package.PackageManifest.SetDisplayNodes(new[] { "FAST" }, CultureInfo.InvariantCulture);

            package.ClearModules();
            SystemManager.GetService<IPackageManager>().AddModule(package, importInfo, version);

            return new ImportResultObject(importInfo, package, ImportResult.Succeeded);
        }
    }
}
