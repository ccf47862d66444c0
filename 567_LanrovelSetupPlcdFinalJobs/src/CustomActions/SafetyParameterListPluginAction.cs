/*
 * Copies the safety parameter list plugin from a relative source folder into a subfolder of the
 * install's Plugins folder: first the source folder itself, then each first-level subfolder into a
 * same-named folder beneath the destination.
 */
using Lanrovel.Setup.Contracts;
using System.IO;

namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    public class SafetyParameterListPluginAction
    {
        private readonly CommandArguments commandArguments;
        private readonly FileHelper fileHelper;
        private readonly ILog log;
        private const string FolderPlugins = "Plugins";

        public SafetyParameterListPluginAction(CommandArguments commandArguments, ILog log)
        {
            this.commandArguments = commandArguments;
            this.log = log;
            this.fileHelper = new FileHelper(log);
        }

        public void ReplaceSafetyPlugin()
        {
            // Example: install root C:\App and target sub path Safety give C:\App\Plugins\Safety.
            var destination = Path.Combine(commandArguments.InstallMainFolder, FolderPlugins, commandArguments.SafetyPluginTargetSubPath);

            log.Log(TextData.SafetyParameterListPluginAction_Start, destination);

            fileHelper.CopyDirectoryFlat(commandArguments.SafetyPluginSourcePathRelative, destination);

            // The relative source path resolves against the current directory; deeper subfolders
            // get no call of their own.
            var subfolders = Directory.GetDirectories(commandArguments.SafetyPluginSourcePathRelative, "*", SearchOption.TopDirectoryOnly);
            foreach (var folder in subfolders)
            {
                var destinationSub = Path.Combine(destination, Path.GetFileName(folder));
                fileHelper.CopyDirectoryFlat(folder, destinationSub);
            }
        }
    }
}
