using System;
using System.IO;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.SystemManagement.Utilities;

namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    /// <summary>Default implementation for IInstallPackageStrategy that may install into a GUID subfolder</summary>
    public abstract class DefaultGuidInstallStrategy : DefaultInstallStrategy
    {
        /// <summary>Installs a package module</summary>
        /// <param name="package">Package to install</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is null</exception>
        public override FileInfo InstallModule(Lanrovel.Engineering.Lpk.LPK package, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (package == null) throw new ArgumentNullException("package");
            if (packageModule == null) throw new ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");

            // in case the package is configured for GUID installation the target file has to be placed in a subfolder
            var installDirectory = GetInstallDirectory(package.PackageManifest, moduleRepositoryRootFolder);
            return PackageManager.ExtractModule(package, packageModule, installDirectory);
        }

        /// <summary>Removes a package module</summary>
        /// <param name="packageManifest">manifest of package to remove</param>
        /// <exception cref="ArgumentNullException"><paramref name="packageManifest"/> is null</exception>
        public override void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            // Null arguments throw inside GetModuleFile; the null return check here never triggers
            // for a non-null result.
            var file = GetModuleFile(packageManifest, packageModule, moduleRepositoryRootFolder);
            if (file == null)
            {
                return;
            }

            if (file.Exists)
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }

            // in case the package is configured for GUID installation there is an additional folder
            var installDirectory = GetInstallDirectory(packageManifest, moduleRepositoryRootFolder);
            RemoveEmptyDirectory(installDirectory);
        }

        /// <summary>Returns the file of a package module</summary>
        /// <param name="packageManifest">package manifest to get the file from</param>
        /// <exception cref="ArgumentNullException"><paramref name="packageManifest"/> is null</exception>
        public override FileInfo GetModuleFile(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (packageManifest == null) throw new ArgumentNullException("packageManifest");
            if (packageModule == null) throw new ArgumentNullException("packageModule");
            if (moduleRepositoryRootFolder == null) throw new System.ArgumentNullException("moduleRepositoryRootFolder");

            // GetInstallDirectory creates the GUID folder even for a lookup, so an empty folder
            // may be left when the file turns out to be in the old location.
            var installFilePath = GetInstallDirectory(packageManifest, moduleRepositoryRootFolder).AddFileName(packageModule.Name);

            // check if the file exists at the new location, otherwise use old location
            if (!installFilePath.Exists)
            {
                // Modules installed before InstallGuid was set lie directly in Content, so a
                // missing file in the new location falls back there. The result may still not
                // exist.
                installFilePath = moduleRepositoryRootFolder.Combine(packageManifest.Content).AddFileName(packageModule.Name);
            }

            return installFilePath;
        }

        /// <summary>
        /// Return the install directory for the current installation. In case the package is configured
        /// to install into a GUID subfolder the path is different.
        /// </summary>
        /// <param name="packageManifest">The manifest for the relationship.</param>
        /// <param name="moduleRepositoryRootFolder">The module repository root folder.</param>
        /// <returns>The install directory for the given setup.</returns>
        private static DirectoryInfo GetInstallDirectory(PackageManifest packageManifest, DirectoryInfo moduleRepositoryRootFolder)
        {
            var installationDirectory = moduleRepositoryRootFolder.Combine(packageManifest.Content);

            // The value "true" is matched regardless of case; any other value, or a missing
            // property, means the flat Content layout.
            if (packageManifest.Properties.Contains("InstallGuid") &&  packageManifest.Properties["InstallGuid"].Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                var installDirectory = installationDirectory.Combine(packageManifest.IdString);

                if (!installDirectory.Exists)
                {
                    installDirectory.Create();
                }

                return installDirectory;
            }
            return installationDirectory;
        }
    }
}
