/*
 * Installs a single package into the module repository, given either as a package file or as an
 * already opened LPK. Execute validates the input, calls the repository's InstallPackage, and
 * reads a null return as success and any string as the error to log. Failures map to two fixed
 * error results held per instance.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using Lanrovel.Commands.PackageManagement.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Command to install the packag into the module repository
    /// </summary>
    public class InstallPackageCommand : Command {
        private readonly FileInfo packageFile;
        /// <summary>
        /// Set only by the LPK constructor; when present it takes precedence over packageFile in
        /// Execute.
        /// </summary>
        private readonly LPK package;

        /// <summary>
        /// Nonzero error numbers, so the three-argument constructor marks both as errors; the
        /// explicit messages are used as they are.
        /// </summary>
        private readonly ExecuteResult installFailedResult = new ExecuteResult(-200, "Package installation failed", null);
        private readonly ExecuteResult installationSkippedResult = new ExecuteResult(-201, "Package not installed (wrong arguments)", null);

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallPackageCommand"/> class.
        /// </summary>
        public InstallPackageCommand (FileInfo packageFile)
        {
            this.packageFile = packageFile;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallPackageCommand"/> class.
        /// </summary>
        /// <param name="package"></param>
        public InstallPackageCommand(LPK package)
        {
            this.package = package;
        }
        
        /// <summary>
        /// Gets the Install Package command display name.
        /// </summary>
        /// <value>
        /// The Display name.
        /// </value>
        public override string DisplayName {
            get { return Resources.InstallPackage; }
        }

        /// <summary>
        /// Executes this command logic.
        /// </summary>
        /// <returns>
        /// The execution result.
        /// </returns>
        public override ExecuteResult Execute() {
            
            if (this.packageFile == null && this.package == null) {
                return new ExecuteResult(ExecuteResult.ParameterNotDefined, null);
            }
            // Existence is only checked for the file form; an LPK instance needs no file check.
            if ( this.packageFile != null && !this.packageFile.Exists ) {
                return new ExecuteResult( ExecuteResult.FileNotFound, this.packageFile.Name);
            }

            try {
                IModuleRepository repository = SystemManager.GetService<IModuleRepository>();

                string installError = null;
                string packageName = null;
                if (this.package != null)
                {
                    // An LPK is installed with an empty string where the file form passes the
                    // file's full path.
                    installError = repository.InstallPackage(this.package, string.Empty);
                    packageName = this.package.PackageManifest.PackageName.Text;
                }
                else if (this.packageFile != null)
                {
                    installError = repository.InstallPackage(this.packageFile, this.packageFile.FullName);
                    packageName = this.packageFile.Name;
                }

                // After the first check one branch always runs, so packageName stays null only
                // when the LPK's package name text is null.
                if (packageName == null)
                {
                    return installationSkippedResult;
                }

                if (installError == null)
                {
                    Logger.WriteCommandDetail("Package {0} installed", packageName );
                }
                else {
                    // The repository's error text is logged and the generic failure result
                    // returned, so callers see -200 either way.
                    Logger.WriteError(installError);
                    return installFailedResult;
                }
                
            } catch (Exception e) {

                // Any exception from the service lookup or the installation is logged in full and
                // reported as the same failure.
                Logger.WriteError("Unknown error at installing package: {0}", e.ToString());
                return installFailedResult;
            }

            return new ExecuteResult(); // install OK
        }
    }
}
