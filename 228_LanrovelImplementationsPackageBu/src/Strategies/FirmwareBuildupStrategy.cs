/*
 * Packages .lfw firmware files together with their companion files. Each firmware file needs a
 * sibling .xml description with the same base name, read through FirmwareDescription. An optional
 * .bin and .tar.gz with that base name are added when present. Besides the given file, every other
 * .lfw in the same directory is packaged with its own companions, and each of those also needs its
 * .xml. CreatePackage takes the manifest data from the given file's description. UpdatePackage
 * rebuilds the module list only when the package lacks that firmware or holds an older version of
 * it.
 */
using System;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.Implementations.PackageBuilder.Properties;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal partial class FirmwareBuildupStrategy : IBuildupPackageStrategy
    {
        /// <summary>
        /// Only existence and a case-insensitive ".lfw" extension are checked here; the .xml
        /// description is needed only when a package is built.
        /// </summary>
        public bool IsSupported(FileInfo moduleFile)
        {
            if (moduleFile == null) throw new ArgumentNullException(nameof(moduleFile));

            return IsFirmwareFile(moduleFile);
        }

        public LPK CreatePackage(FileInfo moduleFile)
        {
            if (moduleFile == null) throw new ArgumentNullException(nameof(moduleFile));

            if (!moduleFile.Exists) throw new FileNotFoundException(@"Module file does not exist", moduleFile.Name);

            if (!IsFirmwareFile(moduleFile)) throw new BuildPackageException(Resources.InvalidModuleFile, moduleFile.Name);

            // Throws BuildPackageException when the .xml is missing or cannot be read.
            var firmwareDescription = OpenFirmwareDescription(moduleFile);

            var package = new LPK();
            // Guid.Empty means the description had no ProductNumber, so the new package keeps the
            // manifest's own Id.
            if (firmwareDescription.Id != Guid.Empty) package.PackageManifest.Id = firmwareDescription.Id;
            package.PackageManifest.Content = @"Firmware";
            package.PackageManifest.InstallStrategyName = @"FirmwareStrategy";
            package.PackageManifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture,
                @"{0} V{1}", firmwareDescription.ProductName,
                firmwareDescription.ProductRevision);
            // An info text of "---" is left out of the display path, as for device descriptions.
            if (firmwareDescription.ProductInfoText != "---")
                package.PackageManifest.SetDisplayNodes(new[]
                    {
                        firmwareDescription.ProductFamily, firmwareDescription.ProductInfoText
                    },
                    CultureInfo.InvariantCulture);
            else
                package.PackageManifest.SetDisplayNodes(new[]
                    {
                        firmwareDescription.ProductFamily
                    },
                    CultureInfo.InvariantCulture);

            AddFiles(package, firmwareDescription, moduleFile);

            // Each other .lfw found here must have its own .xml, or the whole build fails with
            // BuildPackageException.
            var directory = moduleFile.Directory;
            if (directory != null)
            foreach (var includedFile in directory.GetFiles(@"*.lfw"))
            {
                // The given file was already added above; names are compared case-sensitively.
                if (includedFile.Name == moduleFile.Name) continue;

                var includedDescription = OpenFirmwareDescription(includedFile);
                AddFiles(package, includedDescription, includedFile);
            }

            return package;
        }

        /// <summary>
        /// A null or missing module file returns null instead of throwing, unlike CreatePackage.
        /// </summary>
        public LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile)
        {
            if (moduleFile == null || !moduleFile.Exists) return null;

            if (!IsFirmwareFile(moduleFile)) throw new BuildPackageException(Resources.InvalidModuleFile, moduleFile.Name);

            var firmwareDescription = OpenFirmwareDescription(moduleFile);

            // The modules are rebuilt only when the package holds no such module or an older one.
            var package = LPK.Open(packageFile, FileAccess.ReadWrite);
            // Looks the firmware up by file name. Its module version is compared with the
            // description's DocumentVersion, which AddFiles used when the module was added.
            var existingModule = package.GetModule(moduleFile.Name);
            if (existingModule == null || existingModule.Version < firmwareDescription.DocumentVersion)
            {
                package.ClearModules();
                AddFiles(package, firmwareDescription, moduleFile);

                var directory = moduleFile.Directory;
                // The same sibling .lfw scan as in CreatePackage, so a rebuilt package matches a
                // freshly created one.
                if (directory != null)
                foreach (var includedFile in directory.GetFiles("*.lfw"))
                {
                    if (includedFile.Name == moduleFile.Name) continue;

                    var includedDescription = OpenFirmwareDescription(includedFile);
                    AddFiles(package, includedDescription, includedFile);
                }
            }

            // The package is returned open even when nothing changed.
            return package;
        }

        /// <summary>
        /// A missing file is never firmware, whatever its extension.
        /// </summary>
        private bool IsFirmwareFile(FileInfo moduleFile)
        {
            if (!moduleFile.Exists) return false;

            return string.Compare(Path.GetExtension(moduleFile.Name), ".lfw", StringComparison.OrdinalIgnoreCase) == 0;
        }
        
        /// <summary>
        /// Wraps every failure to read the description, such as malformed XML, a ProductNumber that
        /// is not a GUID or a malformed version, in BuildPackageException with the original as
        /// inner exception.
        /// </summary>
        [Lanrovel.Engineering.Properties.NotNullAttribute]
        private static FirmwareDescription OpenFirmwareDescription(FileInfo firmwareFile)
        {
            var firmwareDescription = GetFile(firmwareFile, "xml");
            if (!firmwareDescription.Exists)
                throw new BuildPackageException(Resources.FirmwareDescriptionMissing);

            try
            {
                var description = new FirmwareDescription();
                description.Read(firmwareDescription);
                return description;
            }
            catch (Exception exception)
            {
                throw new BuildPackageException(Resources
                    .FirmwareReadDescriptionFailed, exception);
            }
        }

        /// <summary>
        /// Names a file in the firmware file's directory with the same base name and the given
        /// extension; for "dev.lfw" and "tar.gz" the name is "dev.tar.gz".
        /// Path.GetFileNameWithoutExtension strips only the last extension.
        /// </summary>
        private static FileInfo GetFile(FileInfo firmwareFile, string extension)
        {
            return new FileInfo(string.Format(CultureInfo.InvariantCulture, @"{0}\\{1}.{2}", firmwareFile.DirectoryName,
                Path.GetFileNameWithoutExtension(firmwareFile.FullName),
                extension));
        }
        
        /// <summary>
        /// The .lfw and its .xml are always added; .bin and .tar.gz only if they exist. All four
        /// use the description's DocumentVersion as module version.
        /// </summary>
        private static void AddFiles(LPK package, FirmwareDescription firmwareDescription, FileInfo firmwareFile)
        {
            package.AddModule(firmwareFile, firmwareFile.Name, firmwareDescription.DocumentVersion);
            package.AddModule(firmwareDescription.DescriptionFile, firmwareDescription.DescriptionFile.Name,
                firmwareDescription.DocumentVersion);

            var binaryFile = GetFile(firmwareFile, @"bin");
            if (binaryFile.Exists) package.AddModule(binaryFile, binaryFile.Name, firmwareDescription.DocumentVersion);

            var gzipFile = GetFile(firmwareFile, @"tar.gz");
            if (gzipFile.Exists) package.AddModule(gzipFile, gzipFile.Name, firmwareDescription.DocumentVersion);
        }
    }
}
