using System;
using System.ComponentModel.Composition;
using System.IO;
using Lanrovel.Commands.PackageManagement.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Command to release a package file.
    /// </summary>
    [Export( typeof( Command ) )]
    public class ReleasePackageCommand : Command {
        private const int ReleaseFailure = 3000;
        private const int UnknownReleaseFailure = 3001;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReleasePackageCommand"/> class.
        /// </summary>
        public ReleasePackageCommand() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReleasePackageCommand"/> class.
        /// </summary>
        public ReleasePackageCommand(FileInfo configFile, FileInfo packageFile)
        {
            this.ConfigFile = configFile;
            this.PackageFile = packageFile;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the config file.
        /// </summary>
        /// <value>The config file.</value>
        public FileInfo ConfigFile { get; set; }

        /// <summary>
        /// Gets or sets the package file.
        /// </summary>
        /// <value>The package file.</value>
        public FileInfo PackageFile { get; set; }
        #endregion

        /// <summary>
        /// Gets the Release Package command display name.
        /// </summary>
        /// <value>
        /// The Display name.
        /// </value>
        public override string DisplayName {
            get { return Resources.ReleasePackage; }
        }

        /// <summary>
        /// Executes this command logic.
        /// </summary>
        /// <returns>
        /// The execution result.
        /// </returns>
        public override ExecuteResult Execute()
        {
            try
            {
                if (this.ConfigFile == null)
                {
                    return new ExecuteResult(ExecuteResult.ParameterNotDefined, "Configuration file");
                }

                if (this.PackageFile == null)
                {
                    return new ExecuteResult(ExecuteResult.ParameterNotDefined, "Package file");
                }

                Engineering.PackageManagement.Contracts.Model.ReleaseResult result =
                    this.PackageManager.ReleasePackage(this.ConfigFile, this.PackageFile);

                if (!result.Success)
                {
                    return new ExecuteResult(ReleaseFailure, result.Message);
                }

                return new ExecuteResult(result.Package);
            }
            catch (Exception e)
            {
                string packageFileName = (PackageFile != null ? PackageFile.Name : "unknown");
                return new ExecuteResult(UnknownReleaseFailure, "Unexpected failure when release package file '{0}'", packageFileName, e);
            }
        }
    }
}
