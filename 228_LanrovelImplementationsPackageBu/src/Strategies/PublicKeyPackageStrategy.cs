/*
 * Builds and updates hidden packages that carry a non-empty public keys text file. CreatePackage
 * checks the file and wraps it as a single module at version 1.0 with fixed manifest values.
 * UpdatePackage reopens a package, rejects one whose PackageContent names other content, and
 * resets InstallGuid to false. It then adds the file as a module at the manifest version with its
 * minor part raised by one.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.Implementations.PackageBuilder.Properties;
using Lanrovel.SystemManagement.Utilities;
using Engineering = Lanrovel.Engineering;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    public class PublicKeyPackageStrategy : IBuildupPackageStrategy
    {
        #region IBuildupPackageStrategy Members

        #region IsSupported

        /// <inheritdoc />
        public bool IsSupported(FileInfo moduleFile)
        {
            return IsPublicKeysModuleFile(moduleFile);
        }

        #endregion

        #region CreatePackage

        /// <inheritdoc />
        public LPK CreatePackage(FileInfo moduleFile)
        {
            // The file check runs first and throws ArgumentNullException for a null file, so
            // BuildPackageException covers only files that exist but fail the extension or content
            // check.
            if (!IsPublicKeysModuleFile(moduleFile) || moduleFile == null)
            {
                throw new BuildPackageException(Resources.PublicKeysModuleFileNotValid);
            }

            var package = new LPK();
            var manifest = package.PackageManifest;
            // These values and properties identify the package; UpdatePackage reads PackageContent
            // and InstallGuid back by the same keys.
            manifest.Content = "EngineeringToolsEnvironment";
            manifest.InstallStrategyName = "EngToolEnvInstallStrategy";
            manifest.PackageName.Text = @"Public keys";
            var properties = manifest.Properties;
            properties.Add("InstallGuid", "false");
            properties.Add("PackageContent", "PublicKeys");
            properties.Add("Hidden", "true");

            package.AddModule(moduleFile, moduleFile.Name, new Version(1, 0));

            return package;
        }

        #endregion

        #region UpdatePackage

        /// <inheritdoc />
        public LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile)
        {
            // Opened for read and write because properties are reset and a module is added below.
            var package = LPK.Open(packageFile, FileAccess.ReadWrite);
            var manifest = package.PackageManifest;
            var properties = manifest.Properties;
            if (properties == null)
            {
                return null;
            }
            properties.TryGetValue("PackageContent", out var packageContent);
            // A missing PackageContent entry is accepted; only a different value, such as
            // LicenseBlockingList, is rejected.
            if (packageContent != null && packageContent != "PublicKeys")
            {
                throw new BuildPackageException(Resources.IncorrectPackageContent);
            }

            // A package installed with a GUID is switched back to the false value that
            // CreatePackage writes.
            var hasGuid = properties.TryGetValue("InstallGuid", out var guidValue);
            if (hasGuid && guidValue == "true")
            {
                properties["InstallGuid"] = "false";
            }

            var packageVersion = manifest.Version;
            // Only major and minor are kept, so a manifest at 1.0 gives 1.1, and one at 2.3.4
            // gives 2.4.
            var updatedPackageVersion = new Version(packageVersion.Major, packageVersion.Minor + 1);
            package.AddModule(moduleFile, moduleFile.Name, updatedPackageVersion);
            return package;
        }

        #endregion

        public PackageModule UpdatePackageModule(LPK package, FileInfo moduleFile)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns, if the supplied file is a public keys file.
        /// </summary>
        /// <param name="moduleFile">The module file which should be checked</param>
        /// <returns>true, if the file is a non-empty public keys text file</returns>
        private bool IsPublicKeysModuleFile(FileInfo moduleFile)
        {
            // Throws for a null file, so IsSupported(null) throws instead of returning false.
            if (moduleFile == null)
                throw new ArgumentNullException(nameof(moduleFile));

            if (!moduleFile.Exists)
                return false;

            if (string.Compare(moduleFile.Extension, ".txt", StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            // The whole file is read, and content made only of whitespace counts as empty and is
            // rejected.
            return !string.IsNullOrWhiteSpace(File.ReadAllText(moduleFile.FullName));
        }

        #endregion
    }
}
