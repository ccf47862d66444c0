/*
 * Runs IPMCLI.exe from the installation's Common folder to update one plug-in in the profile given
 * by the command arguments, allowing a downgrade, and then logs the tool path and arguments.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    #region Using Directives
    using System.IO;

    using Lanrovel.Setup.CliCaller;
    using Lanrovel.Setup.Contracts;

    #endregion

    public class ChangeSafetyEsiProfileEntry
    {
        #region Constants and Fields
        private const string FolderCommon = "Common";
        /// <summary>
        /// {0} is the profile name. It goes inside the quotes before the first semicolon, giving
        /// --updateplugin="&lt;profile&gt;;&lt;id&gt;;&lt;version&gt;".
        /// </summary>
        private const string IpmCliArgs = "--updateplugin=\"{0};c448e7c9-9145-496a-9069-0a29509dbedc;4.1.5.0\" --allowdowngrade";
        private const string IpmToolName = "IPMCLI.exe";

        private readonly CommandArguments commandArguments;
        private readonly ILog log;
        #endregion

        public ChangeSafetyEsiProfileEntry(CommandArguments commandArguments, ILog log)
        {
            this.commandArguments = commandArguments;
            this.log = log;
        }

        #region public methods

        public void ChangeProfile()
        {
            var absWorkingPath = Path.Combine(
                this.commandArguments.InstallMainFolder,
                FolderCommon);

            var absFilePath = Path.Combine(absWorkingPath, IpmToolName);
            var args = string.Format(IpmCliArgs, this.commandArguments.ProfileName);

            // The callback turns any input into an empty string. The code returned by RunCli is
            // not checked here.
            var ipmCliExecutor = new CliExecutor(absWorkingPath, IpmToolName, _ => "", this.log);

            ipmCliExecutor.RunCli(args);

            // absFilePath is used only for this entry, which is written after RunCli returns.
            this.log.Log("IPMCLI.exe call with process path {0} and arguments {1}.", absFilePath, args);
        }

        #endregion
    }
}
