namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    using System;
    using System.IO;

    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.SystemManagement.Utilities;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Represents the installation strategy for motor description lpks.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Reviewed. Suppression is OK here.")]
    [CLSCompliant(false)]
    public class MotorDescriptionInstallStrategy : DefaultInstallStrategy
    {
        /// <summary>
        /// Gets the name of the strategy.
        /// </summary>
        /// <value>The name of the strategy.</value>
        public override string Name
        {
            get { return "MotorDescriptionInstallStrategy"; }
        }
        
        /// <summary>
        /// Installs the module within the Lpk to the given directory.
        /// </summary>
        /// <param name="package">The package.</param>
        /// <param name="packageModule">The package module.</param>
        /// <param name="moduleRepositoryRootFolder">The root folder of the module repository.</param>
        /// <returns>
        /// Returns the installed file. Otherwise null if there was no matching file in the Lpk.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// package or
        /// packageModule or
        /// moduleRepositoryRootFolder
        /// </exception>
        public override FileInfo InstallModule(LPK package, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            if (packageModule == null)
            {
                throw new ArgumentNullException("packageModule");
            }

            if (moduleRepositoryRootFolder == null)
            {
                throw new ArgumentNullException("moduleRepositoryRootFolder");
            }

            var installDirectory = GetInstallDirectory(package.PackageManifest, moduleRepositoryRootFolder);
            
            return PackageManager.ExtractModule(package, packageModule, installDirectory);
        }


        /// <summary>
        /// Removes the module with the supplied path relative to the Component Path.
        /// </summary>
        /// <param name="packageManifest">The manifest of the package containing the module.</param>
        /// <param name="packageModule">The package module.</param>
        /// <param name="moduleRepositoryRootFolder">The root folder of the module repository.</param>
        public override void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            var moduleFile = GetModuleFile(packageManifest, packageModule, moduleRepositoryRootFolder);

            if (moduleFile == null)
            {
                return;
            }

            if (moduleFile.Exists)
            {
                moduleFile.Delete();  
            }

            RemoveEmptyDirectory(GetInstallDirectory(packageManifest, moduleRepositoryRootFolder));
        }

        /// <summary>
        /// Gets the descriptor file located for the module.
        /// </summary>
        /// <param name="packageManifest">The manifest of the package containing the module.</param>
        /// <param name="packageModule">The package module.</param>
        /// <param name="moduleRepositoryRootFolder">The root folder of the module repository.</param>
        /// <returns>
        /// Returns the file for the module. Otherwise <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// packageManifest or
        /// packageModule or
        /// moduleRepositoryRootFolder
        /// </exception>
        public override FileInfo GetModuleFile(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (packageManifest == null)
            {
                throw new ArgumentNullException("packageManifest");
            }

            if (packageModule == null)
            {
                throw new ArgumentNullException("packageModule");
            }

            if (moduleRepositoryRootFolder == null)
            {
                throw new ArgumentNullException("moduleRepositoryRootFolder");
            }

            var installDirectory = GetInstallDirectory(packageManifest, moduleRepositoryRootFolder);

            FileInfo descriptorFile = installDirectory.AddFileName(packageModule.Name);

            if (descriptorFile.Exists == false)
            {
                // try standard install directory
                descriptorFile = moduleRepositoryRootFolder.Combine(packageManifest.Content).AddFileName(packageModule.Name);
            }
            
            return descriptorFile;
        }

        private static DirectoryInfo GetInstallDirectory(PackageManifest packageManifest, DirectoryInfo moduleRepositoryRootFolder)
        {
            DirectoryInfo baseInstallDirectory = moduleRepositoryRootFolder.Combine(packageManifest.Content);

            if (packageManifest.Properties.Contains("InstallGuid")
                && packageManifest.Properties["InstallGuid"].Equals("true", StringComparison.OrdinalIgnoreCase))
            {
                // create a sub folder for the installation

                DirectoryInfo installDirectory = baseInstallDirectory.Combine(packageManifest.IdString);

                if (!installDirectory.Exists)
                {
                    installDirectory.Create();
                }

                return installDirectory;
            }

            return baseInstallDirectory;
        }
    }
}
