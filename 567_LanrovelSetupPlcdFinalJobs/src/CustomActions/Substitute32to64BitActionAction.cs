/*
 * Overwrites BlowFishDll.dll in the install's Common folder with the file of the same name,
 * passing both paths to FileHelper.ReplaceFile after logging them.
 */
using Lanrovel.Setup.Contracts;
using System.IO;

namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    public class Substitute32to64BitActionAction
    {
        private readonly CommandArguments commandArguments;
        private readonly FileHelper fileHelper;
        private readonly ILog log;
        private const string FileNameBlowFish = "BlowFishDll.dll";
        private const string FolderCommon = "Common";

        public Substitute32to64BitActionAction(CommandArguments commandArguments, ILog log)
        {
            this.commandArguments = commandArguments;
            this.log = log;
            this.fileHelper = new FileHelper(log);
        }

        public void ReplaceFilesPlugin()
        {
            var dest = Path.Combine(commandArguments.InstallMainFolder, FolderCommon, FileNameBlowFish);
            // The source has no folder part, so it is a relative path rather than one under the
            // install root.
            var source = FileNameBlowFish;
            log.Log("BlowFish - Source: {0}, Dest: {1}", source, dest);
            fileHelper.ReplaceFile(source, dest);
        }
    }
}
