/*
 * Runs the command-line Import command. It reads two named arguments, the module file and the
 * package file, and rejects empty values or a module file that does not exist. It then hands the
 * work to ImportModuleCommand, together with this command's properties and logger, and returns
 * that command's result. A missing argument gives ArgumentsIncorrect; a missing module file gives
 * OnlyFileNotFound with the path. The public constructor always checks module versions, and only a
 * derived class can turn that off through the protected constructor.
 */
namespace Lanrovel.PackageManagerCmd.Commands
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Commands.PackageManagement;
    using Lanrovel.Engineering;

    /// <summary>
    /// Imports a module file into a package file, which is created when it does not exist.
    /// </summary>
    class ImportCommand : Command
    {
        private const string ModuleFileArgument = "ModuleFile";
        private const string PackageFileArgument = "PackageFile";
        /// <summary>
        /// Fixed at construction and passed to ImportModuleCommand on each Execute.
        /// </summary>
        private readonly bool checkModuleVersion;

        public ImportCommand()
            : this(true)
        {
        }

        /// <param name="checkModuleVersion">False imports the module even when the package holds the same or a newer version.</param>
        protected ImportCommand(bool checkModuleVersion)
        {
            this.checkModuleVersion = checkModuleVersion;
        }

        public override String Name => "Import";

        /// <summary>
        /// Names the two arguments, module file first; GetArgument reads the values by these names.
        /// </summary>
        public override ReadOnlyCollection<String> ArgumentNames => new ReadOnlyCollection<String>(new[] { ModuleFileArgument, PackageFileArgument });

        public override String Description => "Imports a file into a package file.";

        public override CommandType Type => CommandType.public_command;

        public override IEnumerable<ExecuteResult> ExecutionResults => new[] { DefaultExecutionResults.ArgumentsIncorrect, DefaultExecutionResults.OnlyFileNotFound };

        public override ExecuteResult Execute(ICommandLogger logger)
        {
            string moduleFile = GetArgument(ModuleFileArgument);
            string packageFile = GetArgument(PackageFileArgument);
            // An empty value counts as missing, the same as an argument that was not given.
            if (string.IsNullOrEmpty(moduleFile) || string.IsNullOrEmpty(packageFile))
            {
                return DefaultExecutionResults.ArgumentsIncorrect;
            }

            // Only the module file has to exist; the package file may be absent.
            if (!File.Exists(moduleFile))
            {
                return new ExecuteResult(DefaultExecutionResults.OnlyFileNotFound, moduleFile);
            }

            // Passing Properties and the logger on lets name=value settings and log output reach
            // the import.
            var command = new ImportModuleCommand(new FileInfo(moduleFile), new FileInfo(packageFile))
            {
                CheckModuleVersion = this.checkModuleVersion,
                Properties = Properties,
                Logger = logger
            };
            return command.Execute();
        }
    }
}
