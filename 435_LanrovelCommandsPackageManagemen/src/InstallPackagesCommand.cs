/*
 * Installs every .lpk file found in a source folder into the module repository, one at a time.
 * Installation is bracketed by PackageUtilities.RegisterInstallation and UnregisterInstallation,
 * the latter in a finally block so it runs on every path once the try is entered. A failed file is
 * logged without stopping the loop. The command only succeeds if at least one package installed
 * and every file is accounted for as installed or refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Lanrovel.Commands.PackageManagement.Properties;
using Lanrovel.PackageManager.Utilities;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Command for installing packages from a source directory.
    /// </summary>
    public class InstallPackagesCommand : Command {
        private readonly DirectoryInfo sourceDirectory;
        private readonly ExecuteResult installFailedResult = new ExecuteResult(-200, "Package installation failed", null);
        /// <summary>
        /// Returned when the search finds no .lpk files at all.
        /// </summary>
        private readonly ExecuteResult noPackageFiles = new ExecuteResult(-1601, "Folder and subfolders does not contain any package files", null);

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallPackagesCommand"/> class.
        /// </summary>
        public InstallPackagesCommand (DirectoryInfo sourceDirectory)
        {
            this.sourceDirectory = sourceDirectory;
        }

        /// <summary>
        /// Gets or sets the search option for the package files to install.
        /// </summary>
        /// <value>
        /// The search option.
        /// </value>
        public SearchOption SearchOption { get; set; }

        /// <summary>
        /// Gets the Install Package command display name.
        /// </summary>
        /// <value>
        /// The Display name.
        /// </value>
        public override string DisplayName {
            get { return Resources.InstallPackages; }
        }

        /// <summary>
        /// Executes this command logic.
        /// </summary>
        /// <returns>
        /// The execution result.
        /// </returns>
        public override ExecuteResult Execute() {

            if ( sourceDirectory == null ) {
                return new ExecuteResult( ExecuteResult.ParameterNotDefined, null );
            }
            if ( !sourceDirectory.Exists ) {
                return new ExecuteResult( ExecuteResult.FileNotFound, sourceDirectory.Name );
            }

            // Called before the try so that the finally only unregisters an installation that was
            // registered.
            PackageUtilities.RegisterInstallation();

            try {
                IModuleRepository repository = SystemManager.GetService<IModuleRepository>();

                // SearchOption defaults to TopDirectoryOnly, so subfolders are only scanned when
                // the caller sets AllDirectories.
                IEnumerable<FileSystemInfo> files = PackageUtilities.EnumerateFiles(sourceDirectory.FullName, "*.lpk", this.SearchOption);
                if (files.Count() == 0)
                {
                    return this.noPackageFiles;
                }

                int errorCounter = 0;
                int installCounter = 0;
                // The foreach casts each FileSystemInfo entry to FileInfo.
                foreach ( FileInfo fileToInstall in files ) {
                    try
                    {
                        // A null return means the package installed; any string is the
                        // repository's reason for refusing it.
                        string installError = repository.InstallPackage(fileToInstall, fileToInstall.FullName);
                        string packageName = fileToInstall.Name;

                        if (installError == null)
                        {
                            Logger.WriteCommandDetail("Package {0} installed", packageName);
                            installCounter++;
                        }
                        else
                        {
                            Logger.WriteError("Package file {0} cannot be imported: " + installError, packageName);
                            errorCounter++;
                        }
                    }
                    catch (Exception)
                    {
                        // A thrown exception is logged but counted in neither counter.
                        Logger.WriteError("Package file " + fileToInstall.Name + " cannot be imported: The package file is invalid or corrupted.");
                    }
                }

                // Because thrown files are not counted, any one of them makes the sum fall short:
                // 3 files with 2 installed and 1 refused yields ResultObject(2, 1), while 2
                // installed and 1 thrown yields the failure result, as does 0 installed.
                if (installCounter > 0 && installCounter + errorCounter == files.Count())
                {
                    // The error count is passed as the ResultObject's second, skipped-packages
                    // value.
                    return new ExecuteResult(new ResultObject(installCounter, errorCounter)); // install OK, return ResultObject
                }
                else
                {
                    return this.installFailedResult;
                }
            } catch (Exception e) {
                Logger.WriteError("Unknown error at installing package: {0}", e.ToString());
                return this.installFailedResult;
            } finally {
                PackageUtilities.UnregisterInstallation();
            }
        }
    }
}
