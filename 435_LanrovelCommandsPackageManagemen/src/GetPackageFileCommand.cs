using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using Lanrovel.Commands.PackageManagement.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts;


namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Get LPK file name at which the module is included.
    /// </summary>
    public class GetPackageFileCommand : Command {

        private readonly DirectoryInfo packagesDirectory;
        private readonly Dictionary<string, FileInfo> moduleNames = new Dictionary<string, FileInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GetPackageFileCommand"/> class.
        /// </summary>
        /// <param name="packagesDirectory">The packages directory.</param>
        public GetPackageFileCommand (DirectoryInfo packagesDirectory)
        {
            this.packagesDirectory = packagesDirectory;
            this.SearchModuleNames();
        }

        /// <summary>
        /// Gets or sets the module file.
        /// </summary>
        /// <value>
        /// The module file.
        /// </value>
        public FileInfo ModuleFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this command recursive in subfolders.
        /// </summary>
        /// <value>
        ///   <c>true</c> if search recursive; otherwise, <c>false</c>.
        /// </value>
        public bool SearchRecursive { get; set; }

        /// <summary>
        /// Gets the Get Package File command display name.
        /// </summary>
        /// <value>
        /// The Display name.
        /// </value>
        public override string DisplayName {
            get { return Resources.GetPackageFile; }
        }

        /// <summary>
        /// Executes this command logic and returns the result.
        /// </summary>
        /// <returns>
        /// The result object with informations about the found LPK file or an proposal name for a new LPK file.
        /// </returns>
        public override ExecuteResult Execute() {
            if ( this.moduleNames.ContainsKey( ModuleFile.Name ) ) {
                var packageFile = this.moduleNames[ ModuleFile.Name ];
                return new ExecuteResult( new GetPackageFileCommandResult( packageFile, packageFile.Name ) );


            }
            
            var searchOption = SearchRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly; 

            foreach ( FileInfo file in ( packagesDirectory != null && packagesDirectory.Exists ) ? packagesDirectory.GetFiles( "*.lpk", searchOption ) : new FileInfo[ 0 ] ) {
                LPK package = PackageManager.OpenPackage( file );
                bool containsModuleFile = PackageManager.ContainsModule( package.PackageManifest, ModuleFile );
                if ( containsModuleFile ) {
                    return new ExecuteResult(
                        new GetPackageFileCommandResult(
                            file,
                            file.Name
                        )
                    );
                }
            }

            string packageFileName = PackageManager.GetPackageFileNameProposal(ModuleFile);
            
            return new ExecuteResult(new GetPackageFileCommandResult(null, packageFileName));
        }


        /// <summary>
        /// Searching all lpk packages in the packages directory and map all modules name to the associated lpk file.
        /// </summary>
        private void SearchModuleNames()
        {
            moduleNames.Clear();
            if ( packagesDirectory == null || !packagesDirectory.Exists ) {
                return;
            }

            foreach ( FileInfo file in packagesDirectory.GetFiles( "*.lpk" ) ) {
                LPK package = PackageManager.OpenPackage( file );
                foreach ( PackageModule module in package.Modules ) {
                    if ( !moduleNames.ContainsKey( module.Name ) ) {
                        moduleNames.Add( module.Name, file );
                    }
                }
            }
        }
    }
}
