/*
 * Replaces Standard.opt.menu in the install's Settings folder with the copy from the substitution
 * source folder, then deletes option folders. Two roots are checked: the machine-wide PlcDesigner
 * Options folder and the per-user roaming PLCDesigner folder. In each root, GetNewestSubDirectory
 * picks the most recently created folder whose name starts with one of the listed prefixes, and
 * that one folder is deleted with its contents.
 */
using Lanrovel.Setup.Contracts;
using System;
using System.IO;
using System.Linq;

namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    public class SubstituteFilesAction
    {
        private const string FileToReplace = "Standard.opt.menu";
        private const string FolderNameSettings = "Settings";

        private readonly CommandArguments commandArguments;
        private readonly FileHelper fileHelper;
        private readonly ILog log;
        /// <summary>
        /// Both prefixes are checked in both roots, and the match is case-sensitive, so a
        /// UserOptions folder under the machine-wide root would also qualify.
        /// </summary>
        private readonly string[] directoryPrefixes = new string[]
        {
            "CommonOptions",
            "UserOptions"
        };

        public SubstituteFilesAction(CommandArguments commandArguments, ILog log)
        {
            this.commandArguments = commandArguments;
            this.log = log;
            this.fileHelper = new FileHelper(log);
        }

        public void ReplaceFiles()
        {
            var destination = Path.Combine(commandArguments.InstallMainFolder, FolderNameSettings, FileToReplace);
            var source = Path.Combine(commandArguments.SubstitutionFilesSourceFolderRelative, FileToReplace);
            fileHelper.ReplaceFile(source, destination);

            // find latest created folder -> remove.
            // CommonAppData\PlcDesigner\Options\CommonOptions_XY
            var commonAppDataDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "PlcDesigner", "Options");
            // Only the single newest match is deleted; older option folders stay.
            commonAppDataDirectoryPath = GetNewestSubDirectory(commonAppDataDirectoryPath);
            if (!string.IsNullOrEmpty(commonAppDataDirectoryPath))
            {
                log.Log(TextData.SubstituteFilesAction_RemovingDir, commonAppDataDirectoryPath);
                Directory.Delete(commonAppDataDirectoryPath, true);
            }

            // AppData\Roaming\PLCDesigner\UserOptions_XY
            var appDataDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PLCDesigner");
            appDataDirectoryPath = GetNewestSubDirectory(appDataDirectoryPath);
            if (!string.IsNullOrEmpty(appDataDirectoryPath))
            {
                log.Log(TextData.SubstituteFilesAction_RemovingDir, appDataDirectoryPath);
                Directory.Delete(appDataDirectoryPath, true);
            }
        }

        /// <summary>
        /// Returns string.Empty when the root is missing and null when no folder matches, which is
        /// why callers test with IsNullOrEmpty.
        /// </summary>
        private string GetNewestSubDirectory(string rootPath)
        {
            if (!Directory.Exists(rootPath))
            {
                return string.Empty;
            }

            // Sorting ascending by creation time and taking the last gives the newest: with
            // CommonOptions_A created before CommonOptions_B, B is returned.
            return Directory
                    .EnumerateDirectories(rootPath)
                    .Select(a => new DirectoryInfo(a))
                    .Where(a => directoryPrefixes.Any(a.Name.StartsWith))
                    .OrderBy(a => a.CreationTimeUtc)
                    .Select(a => a.FullName)
                    .LastOrDefault();
        }
    }
}
