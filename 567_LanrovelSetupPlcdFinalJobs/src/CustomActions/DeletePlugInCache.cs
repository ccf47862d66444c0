/*
 * Runs DeletePlugInCache.exe from the installation's Common folder, passing the installation
 * folder and its default additional folder, then logs the call.
 */
using System.IO;
using Lanrovel.Setup.CliCaller;
using Lanrovel.Setup.Contracts;

namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    public class DeletePlugInCache
    {
        private const string FolderCommon = "Common";
        private const string ToolName = "DeletePlugInCache.exe";

        private readonly CommandArguments commandArguments;
        private readonly ILog log;

        public DeletePlugInCache(CommandArguments commandArguments, ILog log)
        {
            this.commandArguments = commandArguments;
            this.log = log;
        }

        public void Execute()
        {
            var absWorkingPath = Path.Combine(
                this.commandArguments.InstallMainFolder,
                FolderCommon);

            var absFilePath = Path.Combine(absWorkingPath, ToolName);
            // This is the same InstallMainFolder\AdditionalFolders\Default path that
            // PackageManagerCliAction passes as --additionalfolder.
            var localFolder = Path.Combine(this.commandArguments.InstallMainFolder, "AdditionalFolders", "Default");
            // Example: with D:\App the arguments are "D:\App"
            // --additionalfolder="D:\App\AdditionalFolders\Default". Values are quoted without
            // escaping.
            var args = "\"" + this.commandArguments.InstallMainFolder + "\" --additionalfolder=\"" +
                       localFolder + "\"";

            // The callback returns an empty string for any input; RunCli's return code is ignored.
            var toolCliExecutor = new CliExecutor(absWorkingPath, ToolName, _ => "", this.log);

            toolCliExecutor.RunCli(args);

            this.log.Log(
                "DeletePlugInCache.exe call with process path {0} and arguments {1}.",
                absFilePath,
                args);
        }
    }
}
