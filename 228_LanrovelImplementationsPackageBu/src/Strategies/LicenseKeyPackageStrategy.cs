/*
 * Builds and updates hidden packages that carry a license blocking list archive: a zip named
 * LicenseNumbers.zip that holds WarningList.xml and BlockingList.xml. IsSupported and
 * CreatePackage share one file check, and CreatePackage wraps the archive as a single module at
 * version 1.0 with fixed manifest values. UpdatePackage exports the installed archive and extracts
 * it into one temporary folder, and extracts the candidate archive into another. It then reads the
 * root Version attribute of each archive's two XML files. The module is swapped only when each
 * archive's two versions agree and the candidate is newer on both.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Implementations.PackageBuilder.Properties;
using Lanrovel.SystemManagement.Utilities;
using Engineering = Lanrovel.Engineering;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal class LicenseKeyPackageStrategy : IBuildupPackageStrategy
    {
        #region IBuildupPackageStrategy Members

        #region IsSupported

        /// <inheritdoc />
        public bool IsSupported(FileInfo moduleFile)
        {
            return IsLicenseModuleFile(moduleFile);
        }

        #endregion

        #region CreatePackage

        /// <inheritdoc />
        public LPK CreatePackage(FileInfo moduleFile)
        {
            // The file check runs first and throws ArgumentNullException for a null file, so
            // BuildPackageException is raised only for a file that fails the existence, name,
            // extension or entry checks.
            if (!IsLicenseModuleFile(moduleFile) || moduleFile == null)
            {
                throw new BuildPackageException(Resources.LicenseModuleFileNotValid);
            }

            var package = new LPK();
            var manifest = package.PackageManifest;
            // These manifest values and the three properties form the package's identity, and
            // UpdatePackage later reads PackageContent and InstallGuid back by these same keys.
            manifest.Content = "EngineeringToolsEnvironment";
            manifest.InstallStrategyName = "EngToolEnvInstallStrategy";
            manifest.PackageName.Text = @"Licenses blocking list";
            var properties = manifest.Properties;
            // InstallGuid starts as false; UpdatePackage also forces it back to false if an opened
            // package has it set to true.
            properties.Add("InstallGuid", "false");
            properties.Add("PackageContent", "LicenseBlockingList");
            properties.Add("Hidden", "true");

            package.AddModule(moduleFile, moduleFile.Name, new Version(1, 0));

            return package;
        }

        #endregion

        #region UpdatePackage

        /// <inheritdoc />
        public LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile)
        {
            // Opened for read and write because the properties and the module list may be changed
            // below.
            var package = LPK.Open(packageFile, FileAccess.ReadWrite);
            var properties = package.PackageManifest.Properties;
            if (properties == null)
            {
                // A package without a property collection yields null rather than an exception.
                return null;
            }
            properties.TryGetValue("PackageContent", out var packageContent);
            // A package with no PackageContent entry is accepted; only a different value is
            // rejected, such as PublicKeys from the public key strategy.
            if (packageContent != null && packageContent != "LicenseBlockingList")
            {
                throw new BuildPackageException(Resources.IncorrectPackageContent);
            }

            // The installed archive is exported to a temporary folder named after the package Id,
            // so its XML files can be extracted next to it and read.
            var tempDirectory = Engineering.SystemManager.TemporaryDirectory.Combine(package.PackageManifest.Id.ToString());
            tempDirectory.Create();
            var packageModule = package.GetModule(moduleFile);
            var exportFile = package.ExportModuleFile(packageModule, tempDirectory);
            if (packageModule == null)
            {
                throw new FileNotFoundException();
            }
            var (installedVersionChecksum, installedVersionLicenses) =
                ExtractVersionsFromLicenseZipFile(exportFile, tempDirectory);

            var guid = new Guid();
            // A separate folder keeps the candidate's extracted files from overwriting the
            // installed ones, because both archives contain the same two XML file names.
            var tempDirectory2 = Engineering.SystemManager.TemporaryDirectory.Combine(guid.ToString());
            tempDirectory2.Create();
            var (updateVersionChecksum, updateVersionLicenses) =
                ExtractVersionsFromLicenseZipFile(moduleFile, tempDirectory2);

            //Installed versions are larger than update package
            if (installedVersionChecksum != installedVersionLicenses ||
                updateVersionChecksum != updateVersionLicenses ||
                installedVersionChecksum >= updateVersionChecksum ||
                installedVersionLicenses >= updateVersionLicenses)
            {
                // For example, installed 1.2/1.2 against candidate 1.3/1.3 goes on to the
                // replacement below. Installed 1.3/1.3 against 1.3/1.3, or any archive whose two
                // XML versions differ (such as 1.2/1.4), returns the package unchanged.
                return package;
            }

            var hasGuid = properties.TryGetValue("InstallGuid", out var guidValue);
            if (hasGuid && guidValue == "true")
            {
                // A replaced module is never installed with a GUID, matching the value
                // CreatePackage writes.
                properties["InstallGuid"] = "false";
            }
            package.ClearModules();
            package.AddModule(moduleFile, moduleFile.Name, updateVersionChecksum);
            // After ClearModules the candidate is the only module, tagged with its shared XML
            // version, for example 1.3.
            return package;
        }

        /// <summary>
        /// Returns both the checksum and license version.
        /// </summary>
        /// <param name="moduleFile">The zip archive.</param>
        /// <param name="tempDirectory">The temporary directory.</param>
        private static Tuple<Version, Version> ExtractVersionsFromLicenseZipFile(FileInfo moduleFile, DirectoryInfo tempDirectory)
        {
            // Both values stay null unless both XML files were extracted into the folder.
            Version versionChecksum = null;
            Version versionLicenses = null;
            ExtractLicenseFiles(moduleFile, tempDirectory);
            // The paths are built with a backslash separator, so they assume Windows-style paths.
            var warningList = new FileInfo($"{tempDirectory}\\WarningList.xml");
            var blockingList = new FileInfo($"{tempDirectory}\\BlockingList.xml");
            try
            {
                if (warningList.Exists && blockingList.Exists)
                {
                    versionChecksum = ExtractVersionFromLicenseFile(warningList);
                    versionLicenses = ExtractVersionFromLicenseFile(blockingList);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            
            return Tuple.Create(versionChecksum, versionLicenses);
        }

        /// <summary>
        /// Extracts the version from the provided License file.
        /// </summary>
        /// <param name="licenseFile">The license file.</param>
        private static Version ExtractVersionFromLicenseFile(FileInfo licenseFile)
        {
            Version version = null;
            using (var inputWarningListFile = licenseFile.OpenRead())
            {
                // Reads only the root element's Version attribute. For example, Version="2.1"
                // gives 2.1, a missing root or attribute gives null, and a malformed value makes
                // the Version constructor throw.
                var versionValue = XDocument.Load(inputWarningListFile).Root?.Attribute("Version")?.Value;
                if (versionValue != null)
                {
                    version = new Version(versionValue);
                }

                return version;
            }
        }

        /// <summary>
        /// Extracts the license files from the provided file to the provided directory.
        /// </summary>
        /// <param name="expFile">The zip file.</param>
        /// <param name="tempSourceDirectory">The directory to extract to.</param>
        private static void ExtractLicenseFiles(FileInfo expFile, DirectoryInfo tempSourceDirectory)
        {
            // The type is fully qualified because System.IO.Compression, also imported here,
            // declares its own ZipArchive.
            var zipArchive = new Lanrovel.Engineering.Compression.Zip.ZipArchive(new DiskFile(expFile.FullName));

            // Both default passwords are taken from resources so that protected entries can be
            // read during extraction.
            zipArchive.DefaultEncryptionPassword = Resources.DefDecryptPwd;
            zipArchive.DefaultDecryptionPassword = Resources.DefDecryptPwd;

            var destinationFolder = new DiskFolder(tempSourceDirectory.FullName);
            zipArchive.CopyFilesTo(destinationFolder, true, true);
        }

        #endregion

        /// <summary>
        /// Not supported for this content; callers must go through UpdatePackage.
        /// </summary>
        public PackageModule UpdatePackageModule(LPK package, FileInfo moduleFile)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns, if the supplied file is a license module file.
        /// </summary>
        /// <param name="moduleFile">The module file which should be checked</param>
        /// <returns>true, if the file is a license module file</returns>
        private bool IsLicenseModuleFile(FileInfo moduleFile)
        {
            // Throws for a null file, so IsSupported(null) throws instead of returning false.
            if (moduleFile == null)
                throw new ArgumentNullException(nameof(moduleFile));

            if (!moduleFile.Exists)
                return false;

            if (string.Compare(moduleFile.Extension, ".zip", StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            // Only this exact file name, ignoring case, is accepted, whatever the archive
            // contains.
            if (string.Compare(moduleFile.Name, "LicenseNumbers.zip", StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            // System.IO.Compression is used here only to list entry names, and the archive is
            // disposed before the method returns.
            using (var zipArchive = ZipFile.Open(moduleFile.FullName, ZipArchiveMode.Read))
            {
                var warningListEntry = zipArchive.GetEntry("WarningList.xml");
                var blockingListEntry = zipArchive.GetEntry("BlockingList.xml");

                // Both entries must sit at the archive root under these exact names.
                if (warningListEntry == null || blockingListEntry == null)
                    return false;
            }

            return true;
        }

        #endregion
    }
}
