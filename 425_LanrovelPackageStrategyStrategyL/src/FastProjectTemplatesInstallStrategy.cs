namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Compression.FileSystem.File;
    using Lanrovel.Engineering.Compression.FileSystem.Folder;
    using Lanrovel.Engineering.Compression.Zip;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.SystemManagement.Utilities;

    /// <summary>
    /// Represents the installation strategy for Fast project templates packages.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "Reviewed. Suppression is OK here.")]
    public class FastProjectTemplatesInstallStrategy : StandardInstallStrategy
    {
        private readonly ITracing tracing;

        /// <summary>
        /// Initializes a new instance of the <see cref="FastProjectTemplatesInstallStrategy" /> class.
        /// </summary>
        public FastProjectTemplatesInstallStrategy()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets or sets the location of the fast templates root directory.
        /// </summary>
        /// <value>
        /// The application templates root directory.
        /// </value>
        public DirectoryInfo ApplicationTemplatesRootDirectory { get; set; } = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

        /// <summary>
        /// Gets the name of the strategy.
        /// </summary>
        /// <value>The name of the strategy.</value>
        public override string Name
        {
            get { return "FastProjectTemplatesInstallStrategy"; }
        }

        /// <summary>
        /// Gets the display name for a manifest.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <returns>
        /// The display name for the manifest.
        /// </returns>
        public override string GetDisplayName(PackageManifest packageManifest)
        {
            if (packageManifest == null)
            {
                return string.Empty;
            }

            // determine the name of the package
            string packageName =
                packageManifest.PackageName.GetLocalizedText(CultureSettings.Language);

            // fallback to default text if no locale defined
            if (string.IsNullOrEmpty(packageName))
            {
                packageName = packageManifest.PackageName.Text;
            }

            var packageModule = packageManifest.Modules.FirstOrDefault();

            if (packageModule == null)
            {
                return packageName;
            }

            // version is always mapped to a module
            return string.Format(CultureInfo.InvariantCulture, "{0} V{1}", packageName, packageModule.Version.ToString(2));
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
        public override FileInfo InstallModule(LPK package, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            FileInfo installedModule = base.InstallModule(package, packageModule, moduleRepositoryRootFolder);
            
            // manually extract to AppData folder "C:\ProgramData\Lanrovel\FAST\engineering\EN\Templates\".
            if (package.PackageManifest.Properties.Contains("TargetFolder"))
            {
                var targetFolder = package.PackageManifest.Properties["TargetFolder"];
                var targetDirectory = new DirectoryInfo(Path.Combine(this.ApplicationTemplatesRootDirectory.FullName, targetFolder));

                if (!IsWithin(this.ApplicationTemplatesRootDirectory, targetDirectory, true))
                {
                    throw new InvalidOperationException("The target folder of the package lies outside the templates root directory.");
                }

                var archive = new ZipArchive(new DiskFile(installedModule.FullName));

                this.DeleteProjectTemplatesDirectories(archive, targetDirectory);

                // loop through the archive and copy templates into "C:\ProgramData\Lanrovel\FAST\engineering\EN\Templates\
                foreach (var directory in archive.GetFolders(false))
                {
                    DirectoryInfo dirInfo = targetDirectory.Combine(directory.Name);

                    if (!IsWithin(targetDirectory, dirInfo, false))
                    {
                        throw new InvalidOperationException("A folder of the package lies outside the target directory.");
                    }

                    dirInfo.Create();
                    directory.CopyFilesTo(new DiskFolder(dirInfo.FullName), true, true);
                }
            }

            return installedModule;
        }

        /// <summary>
        /// Removes the module with the supplied path relative to the Component Path.
        /// </summary>
        /// <param name="packageManifest">The manifest of the package containing the module.</param>
        /// <param name="packageModule">The package module.</param>
        /// <param name="moduleRepositoryRootFolder">The root folder of the module repository.</param>
        public override void RemoveModule(PackageManifest packageManifest, PackageModule packageModule, DirectoryInfo moduleRepositoryRootFolder)
        {
            if (packageManifest.Properties.Contains("TargetFolder"))
            {
                var targetFolder = packageManifest.Properties["TargetFolder"];
                var installationDirectory = new DirectoryInfo(Path.Combine(this.ApplicationTemplatesRootDirectory.FullName, targetFolder));

                if (IsWithin(this.ApplicationTemplatesRootDirectory, installationDirectory, true))
                {
                    var archive = new ZipArchive(new DiskFile(this.GetModuleFile(packageManifest, packageModule, moduleRepositoryRootFolder).FullName));

                    this.DeleteProjectTemplatesDirectories(archive, installationDirectory);
                }
            }

            base.RemoveModule(packageManifest, packageModule, moduleRepositoryRootFolder);
        }

        private void DeleteProjectTemplatesDirectories(ZipArchive archive, DirectoryInfo installationDirectory)
        {
            // get the folders contained in the zip archive and locate them in AppData folder.
            var folderInArchive = archive.GetFolders(false);

            foreach (var folder in folderInArchive)
            {
                try
                {
                    var directory = installationDirectory.Combine(folder.Name);

                    if (IsWithin(installationDirectory, directory, false) && directory.Exists)
                    {
                        directory.Delete(true);
                    }
                }
                catch
                {
                    this.tracing.Error(string.Format("Cannot delete directory '{0}' when removing FAST project templates package", folder));
                }
            }
        }

        private static bool IsWithin(DirectoryInfo baseDirectory, DirectoryInfo directory, bool allowSame)
        {
            char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string basePath = Path.GetFullPath(baseDirectory.FullName).TrimEnd(separators);
            string path = Path.GetFullPath(directory.FullName).TrimEnd(separators);

            if (path.Equals(basePath, StringComparison.OrdinalIgnoreCase))
            {
                return allowSame;
            }

            return path.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }
}
