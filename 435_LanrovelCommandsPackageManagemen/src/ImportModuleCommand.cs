using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Lanrovel.Commands.PackageManagement.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;

namespace Lanrovel.Commands.PackageManagement {
    /// <summary>
    /// Command to import a module file into a package
    /// 
    /// The action depends on the existence of the assigned parameters and files:
    /// - PackageFile does not exists, a new package is created and the module is added
    /// - PackageFile exists and module exists in the package, the existing module is replaced
    /// - PackageFile exists and module does not exists in the package the module is added
    /// </summary>
    [Export( typeof( Command ) )]
    public class ImportModuleCommand : Command {
        private IEnumerable<FileInfo> moduleFiles;

        #region properties

        /// <summary>
        /// Gets or sets a value indicating whether check module version when importing a module to an existing LPK file.
        /// </summary>
        /// <value>
        /// <c>true</c> if importing a module, a check is made whether a newer module exists in the LPK file; otherwise, <c>false</c>.
        /// </value>
        public bool CheckModuleVersion { get; set; } = true;

        /// <summary>
        /// Gets or sets the module file.
        /// </summary>
        /// <value>The module file.</value>
        public FileInfo ModuleFile { get; set; }

        /// <summary>
        /// Gets or sets the package file.
        /// </summary>
        /// <value>The package file.</value>
        public FileInfo PackageFile { get; set; }

        /// <summary>
        /// Gets or sets the name of the strategy.
        /// </summary>
        /// <value>The name of the strategy.</value>
        public string StrategyName { get; set; }

        private const int ImportFailure = 1000;
        private const int UnknownImportFailure = 1001;
        private const int ImportStrategyNotFound = 1002;
        private const int ImportStrategyNotPermitted = 1003;

        /// <summary>
        /// Gets or sets a value indicating whether overwrites existing package file contents with the name of the specified package file.
        /// </summary>
        /// <value>
        /// <c>true</c> if overwrite existing package file name with the name of the specified package file; otherwise, <c>false</c>.
        /// </value>
        public bool OverwritePackageFileName { get; set; }

        /// <summary>
        /// Gets the information about the last execution.
        /// </summary>
        /// <value>
        /// The command information.
        /// </value>
        public CommandInfo CurrentCommandInfo { get; private set; }

        /// <summary>
        /// Gets or sets the module import args.
        /// </summary>
        /// <value>The module import args.</value>
        public ModuleImportArgs Arguments { get; set; }

        /// <summary>
        /// Gets or sets the package properties
        /// </summary>
        /// <value>The package properties.</value>
        public IEnumerable<KeyValuePair<string, string>> Properties { get; set; }
        #endregion
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportModuleCommand"/> class.
        /// </summary>
        public ImportModuleCommand() { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportModuleCommand"/> class.
        /// </summary>
        /// <param name="moduleFile">The module file.</param>
        /// <param name="packageFile">The package file.</param>
        public ImportModuleCommand (FileInfo moduleFile, FileInfo packageFile)
        {
            ModuleFile = moduleFile;
            PackageFile = packageFile;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportModuleCommand" /> class.
        /// </summary>
        /// <param name="moduleFile">The module file.</param>
        /// <param name="packageFile">The package file.</param>
        /// <param name="strategyName">The name of the strategy.</param>
        public ImportModuleCommand(FileInfo moduleFile, FileInfo packageFile, string strategyName)
        {
            this.ModuleFile = moduleFile;
            this.PackageFile = packageFile;
            StrategyName = strategyName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportModuleCommand"/> class.
        /// </summary>
        /// <param name="moduleFiles">The module files.</param>
        /// <param name="packageFile">The package file.</param>
        public ImportModuleCommand (IEnumerable<FileInfo> moduleFiles, FileInfo packageFile)
        {
            this.moduleFiles = moduleFiles;
            PackageFile = packageFile;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportModuleCommand" /> class.
        /// </summary>
        /// <param name="moduleFiles">The module files.</param>
        /// <param name="packageFile">The package file.</param>
        /// <param name="strategyName">Name of the strategy.</param>
        public ImportModuleCommand(IEnumerable<FileInfo> moduleFiles, FileInfo packageFile, string strategyName)
        {
            this.moduleFiles = moduleFiles;
            PackageFile = packageFile;
            this.StrategyName = strategyName;
        }

        /// <summary>
        /// Gets the Import Module command display name.
        /// </summary>
        /// <value>
        /// The Display name.
        /// </value>
        public override string DisplayName {
            get { return Resources.ImportModules; }
        }

        /// <summary>
        /// Executes this command logic.
        /// </summary>
        /// <returns>
        /// The execution result.
        /// </returns>
        public override ExecuteResult Execute()
        {
            CurrentCommandInfo = null;

            try
            {
                if (ModuleFile == null && moduleFiles == null)
                {
                    return new ExecuteResult(ExecuteResult.ParameterNotDefined, "Module file(s)");
                }
                if (PackageFile == null)
                {
                    return new ExecuteResult(ExecuteResult.ParameterNotDefined, "Package file");
                }


                // create an IEnumerable
                if (ModuleFile != null)
                {
                    moduleFiles = new List<FileInfo> { ModuleFile };
                }

                foreach (FileInfo moduleFile in moduleFiles)
                {
                    if (moduleFile == null)
                    {
                        WriteWarning("Module file not defined for package file {0}", PackageFile.Name);
                    }
                    else if (!moduleFile.Exists)
                    {
                        return new ExecuteResult(ExecuteResult.FileNotFound, moduleFile.Name);
                    }
                }

                Result<IDevelopmentImportStrategy> strategyResult = GetStrategy(StrategyName);
                if (strategyResult.HasError)
                {
                    return strategyResult.ErrorObject as ExecuteResult;
                }

                IDevelopmentImportStrategy strategy = strategyResult.ResultObject;
                LPK package = OpenPackage(PackageFile, out var packageCreated);

                int importedModules = 0;
                int skippedModules = 0;
                string errorMessage = null;
                string fileName = null;
                foreach (FileInfo moduleFile in moduleFiles)
                {
                    if (moduleFile != null)
                    {
                        WriteVerbose("Importing module file {0}", moduleFile.Name);
                        IImportResult result = PackageManager.Import(package, moduleFile, !CheckModuleVersion, strategy, Arguments);
                        if (result.Result == ImportResult.Success)
                        {
                            importedModules++;
                            if (result.PackageFileName != null && !OverwritePackageFileName)
                            {
                                fileName = result.PackageFileName;
                            }
                        }
                        else if (result.Result == ImportResult.Skipped)
                        {
                            skippedModules++;
                        }
                        else
                        {
                            errorMessage = string.Format(CultureInfo.InvariantCulture, "Import of module file '{0}' failed: {1}", moduleFile.Name, result.ErrorMessage);
                        }
                    }
                }

                if (errorMessage == null)
                {
                    // Checks if specific properties are defined in the package and update it
                    if (this.Properties != null)
                    {
                        foreach (KeyValuePair<string, string> property in this.Properties)
                        {
                            ((Dictionary<string, string>)package.PackageManifest.Properties)[property.Key] = property.Value;
                        }
                    }

                    if (fileName == null)
                    {
                        fileName = PackageFile.Name;
                    }
                    WriteCommandDetail("{0} module(s) imported", importedModules);
                    WriteCommandDetail("{0} module(s) skipped", skippedModules);

                    if (importedModules > 0)
                    {
                        PackageManager.SavePackage(package, PackageFile.Directory, fileName, false);
                        WriteVerbose("Package saved V{0}.", package.PackageManifest.Version);
                    }
                }
                else
                {
                    return new ExecuteResult(ImportFailure, errorMessage);
                }

                CurrentCommandInfo = new CommandInfo(packageCreated, importedModules > 0);

                return new ExecuteResult(package);
            }
            catch (Exception e)
            {
                WriteVerbose("Exception - message: {0}", e.Message);
                WriteVerbose("Exception - source: {0}", e.Source);
                WriteVerbose("Exception - stack trace: {0}", e.StackTrace);

                string moduleName = (ModuleFile != null ? ModuleFile.Name : "unknown");

                return new ExecuteResult(UnknownImportFailure, "Unexpected failure when import module file '{0}'", moduleName, e);
            }
        }

        private LPK OpenPackage(FileInfo file, out bool packageCreated) {

            LPK package;
            if ( file.Exists ) {
                package = PackageManager.OpenPackage( file );
                packageCreated = false;
                WriteVerbose("Package {0} (V{1}) opened.", file.Name, package.PackageManifest.Version);
            } else {
                package = PackageManager.CreatePackage();
                packageCreated = true;
                WriteVerbose( "Package {0} created.", file.Name );
            }
            return package;
        }

        private Result<IDevelopmentImportStrategy> GetStrategy(string name) { 
            IDevelopmentImportStrategy strategy = null;
            if ( !string.IsNullOrEmpty( name ) ) {

                foreach (IDevelopmentImportStrategy availableStrategy in PackageManager.DevelopmentImportStrategies)
                {
                    if (string.Compare(availableStrategy.StrategyName, name, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        strategy = availableStrategy;
                        WriteVerbose("Using strategy {0}", strategy.DisplayName);
                        break;
                    }
                }

                if ( strategy == null )
                {
                    return new Result<IDevelopmentImportStrategy>( null, new ExecuteResult( ImportStrategyNotFound,
                        string.Format( CultureInfo.InvariantCulture, "Development strategy with name {0} not found", name ), null ) );

                }

                if ( !strategy.IsPermitted )
                {
                    return new Result<IDevelopmentImportStrategy>(null, new ExecuteResult(ImportStrategyNotPermitted,
                        string.Format(CultureInfo.InvariantCulture, "The execution of the development strategy {0} is not permitted.", name), null));
                }

                strategy.UseGui = UseGui;
            }

            return new Result<IDevelopmentImportStrategy>( strategy, null );
        }
    }
}
