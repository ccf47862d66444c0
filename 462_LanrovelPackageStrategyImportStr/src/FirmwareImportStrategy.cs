using System;
using System.Globalization;
using System.IO;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    /// <summary>
    /// Import strategy for Lanrovel firmware documents.
    /// </summary>
    public class FirmwareImportStrategy : DefaultImportStrategy   
    {
        /// <summary>
        /// Check if this import strategy is supported for the selected import file type
        /// </summary>
        /// <param name="import">File info of the selected import file</param>
        /// <returns>True if this import strategy is suited to import the selected file, False if not</returns>
        public override bool IsSupported(FileInfo import)
        {
            if (import == null)
            {
                throw new ArgumentNullException("import");
            }

            if (!import.Exists)
            {
                return false;
            }

            // Support is decided by the ".lfw" extension alone, compared case-insensitively; the
            // matching description XML is checked only during Import.
            return (String.Compare(Path.GetExtension(import.Name), @".lfw", StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Returns the user readable display name of this import strategy
        /// </summary>
        public override string DisplayName
        {
            get 
            {
                return Resources.FirmwareImportText;
            }    
        }

        /// <summary>
        /// Text which is displayed in the file select dialog
        /// </summary>
        public override string ImportFileSelectText
        {
            get { return Resources.FirmwareSelectText; }
        }

        /// <summary>
        /// Import the selected firmware file.
        /// </summary>
        /// <param name="package">The target package to import the selected firmware file</param>
        /// <param name="importInfo">The target file to import</param>
        /// <returns>
        /// The import result object describing the outcome of the operation, including the error description on failure.
        /// </returns>
        public override IImportResult Import(Engineering.Lpk.LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            if (importInfo == null)
            {
                throw new ArgumentNullException("importInfo");
            }

            if (!importInfo.Exists)
            {
                throw new ArgumentException("Description file does not exists.");
            }

            // First of all we need the description 
            var firmwareDescription = OpenFirmwareDescription(importInfo);
            if (firmwareDescription == null)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Fail, ErrorMessage);
            }

            // Check if the firmware has already been imported
            var module = package.GetModule(importInfo.Name);
            // An equal or newer stored version skips the import unless forceImport is set; a null
            // DocumentVersion never compares as greater or equal, so the import always proceeds.
            if (module != null && module.Version >= firmwareDescription.DocumentVersion && !forceImport)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Successful);
            }

            // The selected file is the default: it sets the manifest identity and clears all
            // existing modules before adding its own files.
            if (!ReadFirmwareFile(firmwareDescription, importInfo, package, true))
            {
                return new ImportResultObject(importInfo, package, ImportResult.Fail, ErrorMessage);
            }

            // If there are other firmware versions for other devices use them as reference
            var baseDire = importInfo.Directory;
            if (baseDire != null)
            {
                var files = baseDire.GetFiles(@"*.lfw");
                // Every other .lfw file in the same folder is added as a reference module; files
                // without a readable description are skipped, and their ErrorMessage is ignored.
                foreach (var firmwareFile in files)
                {
                    if (firmwareFile.Name == importInfo.Name)
                    {
                        continue;
                    }

                    // Open firmware description in order to determine if there is already such
                    // a module in the package
                    firmwareDescription = OpenFirmwareDescription(firmwareFile);
                    if (firmwareDescription == null)
                    {
                        continue;
                    }

                    // The result is ignored because this method always returns true.
                    ReadFirmwareFile(firmwareDescription, firmwareFile, package, false);
                }
            }

            return new ImportResultObject(importInfo, package, ImportResult.Forced);
        }

        private FirmwareDescription OpenFirmwareDescription(FileInfo firmwareFile)
        {
            var descriptionFile = GetFile(firmwareFile, @"xml");
            if (!descriptionFile.Exists)
            {
                ErrorMessage = Resources.FirmwareDescriptionMissing;
                return null;
            }

            var firmware = new FirmwareDescription();
            if (!firmware.Read(descriptionFile))
            {
                ErrorMessage = Resources.FirmwareReadDescriptionFailed;
                return null;
            }

            return firmware;
        }

        private static bool ReadFirmwareFile(FirmwareDescription firmwareDescription, FileInfo firmwareFile, Engineering.Lpk.LPK package, bool isDefault)
        {
            // Only the default firmware may rewrite the manifest and clear modules; reference
            // files only add their own modules.
            if (isDefault)
            {
                if (firmwareDescription.Id != Guid.Empty)
                {
                    package.PackageManifest.Id = firmwareDescription.Id;
                }

                package.PackageManifest.Content = @"Firmware";
                package.PackageManifest.InstallStrategyName = @"FirmwareStrategy";
                package.PackageManifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture, @"{0} V{1}", firmwareDescription.ProductName, firmwareDescription.ProductRevision);

                // The text "---" means there is no product info text, so the display path has only
                // the family level.
                if (firmwareDescription.ProductInfoText != @"---")
                {
                    package.PackageManifest.SetDisplayNodes(new[] { firmwareDescription.ProductFamily, firmwareDescription.ProductInfoText }, CultureInfo.InvariantCulture);
                }
                else
                {
                    package.PackageManifest.SetDisplayNodes(new[] { firmwareDescription.ProductFamily }, CultureInfo.InvariantCulture);
                }
                package.ClearModules();
            }

            var  packageManager = SystemManager.GetService<IPackageManager>();
            packageManager.AddModule(package, firmwareFile, firmwareDescription.DocumentVersion);
            packageManager.AddModule(package, firmwareDescription.DescriptionFile, firmwareDescription.DocumentVersion);

            // If there exist a *.bin or a *.tar.gz file with the same name, that can be deployed as well
            var binFile = GetFile(firmwareFile, @"bin");
            if (binFile.Exists)
            {
                packageManager.AddModule(package, binFile, firmwareDescription.DocumentVersion);
            }

            var tarGzFile = GetFile(firmwareFile, @"tar.gz");
            if (tarGzFile.Exists)
            {
                packageManager.AddModule(package, tarGzFile, firmwareDescription.DocumentVersion);
            }

            // Every added firmware may set Company, so the last file processed with a company name
            // decides the value.
            if (!string.IsNullOrEmpty(firmwareDescription.CompanyNameForPackageManifest))
            {
                package.PackageManifest.Company = firmwareDescription.CompanyNameForPackageManifest;
            }

            return true;
        }

        private static FileInfo GetFile(FileInfo firmwareFile, string extension)
        {
            // The name is the firmware name without its last extension plus the given one, e.g.
            // "fw.lfw" with "tar.gz" becomes "fw.tar.gz" in the same folder.
            return new FileInfo(string.Format(CultureInfo.InvariantCulture, @"{0}\\{1}.{2}", firmwareFile.DirectoryName, Path.GetFileNameWithoutExtension(firmwareFile.FullName), extension));
        }

        /// <summary>
        /// Holds the message of the last failed description open; it is read only right after a
        /// failed call.
        /// </summary>
        private string ErrorMessage { get; set; }
    }
}
