namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.SystemManagement.Utilities;

    /// <summary>
    /// Represents the installation strategy for firmware lpks.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Reviewed. Suppression is OK here.")]
    [CLSCompliant(false)]
    public class FirmwareInstallStrategy : DefaultInstallStrategy
    {
        private ITracing tracing;

        /// <summary>
        /// Gets the name of the strategy.
        /// </summary>
        /// <value>The name of the strategy.</value>
        public override string Name
        {
            get { return "FirmwareStrategy"; }
        }

        /// <summary>
        /// Gets the display name for a manifest.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <returns>The display name for the manifest.</returns>
        public override string GetDisplayName(PackageManifest packageManifest)
        {
            if (packageManifest == null)
            {
                return string.Empty;
            }
            
            return packageManifest.PackageName.Text;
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
        /// package
        /// - or -
        /// packageModule
        /// - or -
        /// moduleRepositoryRootFolder
        /// </exception>
        /// <exception cref="System.ArgumentException">If the package is not a firmware package.</exception>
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

            if (package.PackageManifest.Content != "Firmware")
            {
                throw new ArgumentException("Package is not a firmware package.");
            }

            DirectoryInfo firmwareLoaderDirectory = moduleRepositoryRootFolder.Combine("FirmwareLoader");

            if (firmwareLoaderDirectory == null)
            {
                return null; // no root folder found
            }

            DirectoryInfo installDirectory = firmwareLoaderDirectory.Combine(CreateValidFileName(package.PackageManifest.PackageName.Text));
            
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
            if (moduleRepositoryRootFolder.Combine("FirmwareLoader") == null)
            {
                return; // no root folder found
            }

            var moduleFile = GetModuleFile(packageManifest, packageModule, moduleRepositoryRootFolder);

            if (moduleFile == null)
            {
                return;
            }

            var moduleDirectory = moduleFile.Directory;

            if (moduleFile.Exists)
            {
                moduleFile.Delete(); 
            }

            // if the module was the last file in the firmware folder remove the folder
            if (moduleDirectory != null && moduleDirectory.Exists && moduleDirectory.GetFiles().Length == 0)
            {
                try
                {
                    moduleDirectory.Delete(true);
                }
                catch (Exception ex)
                {
                    Tracing.Exception("Can not delete firmware modules folder", ex);    
                }
            }
        }

        /// <summary>
        /// Gets the firmware file located for the module.
        /// </summary>
        /// <param name="packageManifest">The manifest of the package containing the module.</param>
        /// <param name="packageModule">The package module.</param>
        /// <param name="moduleRepositoryRootFolder">The root folder of the module repository.</param>
        /// <returns>
        /// Returns the file for the module. Otherwise <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// packageManifest
        /// - or -
        /// packageModule
        /// - or -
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

            var firmwareLoader = moduleRepositoryRootFolder.Combine("FirmwareLoader");
            var installDirectory = firmwareLoader == null ? null : firmwareLoader.Combine(CreateValidFileName(packageManifest.PackageName.Text));

            return installDirectory == null ? null : installDirectory.AddFileName(packageModule.Name);
        }

        private ITracing Tracing
        {
            get { return tracing ?? (tracing = SystemManager.GetTracing(this)); }
        }
    }

}
