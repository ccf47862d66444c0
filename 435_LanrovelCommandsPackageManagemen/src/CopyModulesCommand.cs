/*
 * Copies the modules of one package file into another package file and saves the result over the
 * destination file. Both files must exist before anything is opened. By default the destination's
 * modules are removed first. Each source module is extracted into a temporary folder and added to
 * the destination with its source version, and the temporary folder is deleted in a finally block
 * whether extraction, adding or saving succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Lanrovel.Commands.PackageManagement.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.SystemManagement.Utilities;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Command to copy modules from one package to another package.
    /// </summary>
    public class CopyModulesCommand : Command {
        private readonly FileInfo sourcePackageFile;
        private readonly FileInfo destinationPackageFile;
        /// <summary>
        /// When true, all existing destination modules are removed before copying; the two-argument
        /// constructor sets it to true.
        /// </summary>
        private bool clean;

        /// <summary>
        /// Initializes a new instance of the <see cref="CopyModulesCommand"/> class.
        /// </summary>
        public CopyModulesCommand (FileInfo sourcePackageFile, FileInfo destinationPackageFile, bool clean) {
            this.sourcePackageFile = sourcePackageFile;
            this.destinationPackageFile = destinationPackageFile;
            this.clean = clean;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CopyModulesCommand"/> class.
        /// </summary>
        public CopyModulesCommand (FileInfo sourcePackageFile, FileInfo destinationPackageFile )
        {
            this.sourcePackageFile = sourcePackageFile;
            this.destinationPackageFile = destinationPackageFile;
            this.clean = true;
        }

        /// <summary>
        /// Gets the Copy Modules command display name.
        /// </summary>
        /// <value>
        /// The Display name.
        /// </value>
        public override string DisplayName {
            get { return Resources.CopyModules; }
        }

        /// <summary>
        /// Executes this command logic.
        /// </summary>
        /// <returns>
        /// The execution result.
        /// </returns>
        public override ExecuteResult Execute()
        {
            if ( sourcePackageFile == null ) {
                return new ExecuteResult( ExecuteResult.ParameterNotDefined, "Source package file");
            }
            if ( destinationPackageFile == null ) {
                return new ExecuteResult( ExecuteResult.ParameterNotDefined, "Destination package file");
            }

            if (!sourcePackageFile.Exists) {
                return new ExecuteResult(ExecuteResult.FileNotFound, sourcePackageFile.Name);
            }
            if (!destinationPackageFile.Exists) {
                return new ExecuteResult(ExecuteResult.FileNotFound, destinationPackageFile.Name);
            }
            
            var sourcePackage = OpenPackage(sourcePackageFile);
            if ( sourcePackage == null ) {
                return new ExecuteResult( ExecuteResult.OpenPackageFailed, sourcePackageFile.Name);
            }
            var destinationPackage = OpenPackage( destinationPackageFile );
            if ( destinationPackage == null ) {
                return new ExecuteResult(ExecuteResult.OpenPackageFailed, destinationPackageFile.Name);
            }

            if ( clean ) {
                // The modules are copied into a separate list so the loop enumerates a snapshot
                // rather than the package's live collection while modules are removed from it.
                foreach ( PackageModule module in new List<PackageModule>( destinationPackage.Modules ) ) {
                    PackageManager.RemoveModule( destinationPackage, module );
                }
            }
            
            // A new GUID gives each run its own subfolder next to the source file, so extracted
            // module files of different runs do not collide.
            DirectoryInfo tempDirectory = sourcePackageFile.Directory.Combine( Guid.NewGuid().ToString() );
            try {
                foreach ( PackageModule module in sourcePackage.Modules ) {
                
                    var moduleFile = PackageManager.ExtractModule( sourcePackage, module, tempDirectory );
                    // The source module's version is passed along with the extracted file.
                    PackageManager.AddModule( destinationPackage, moduleFile, module.Version );
                }

                // The package is written back into the destination file's own folder under its own
                // name; the cast picks the SavePackage overload whose last parameter is a Version.
                PackageManager.SavePackage( destinationPackage, destinationPackageFile.Directory,
                    destinationPackageFile.Name, (Version)null );
            } finally {
                // remove temporary folder
                tempDirectory.Delete( true );
            }
            
            return new ExecuteResult();
        }
        
        /// <summary>
        /// Returns null only when the file does not exist, which Execute turns into
        /// OpenPackageFailed; on success it logs the name and manifest version verbosely.
        /// </summary>
        private LPK OpenPackage(FileInfo file)
        {
            if ( file.Exists ) {
                LPK package = PackageManager.OpenPackage( file );
                WriteVerbose( "Package {0} (V{1}) opened.", file.Name, package.PackageManifest.Version );
                return package;
            }
            return null;
        }
    }
}
