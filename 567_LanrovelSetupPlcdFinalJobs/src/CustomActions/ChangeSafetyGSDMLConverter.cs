/*
 * Calls IPMCLI.exe in InstallMainFolder\Common with an --updateplugin request for the configured
 * profile, allowing a downgrade, and then logs the call.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    #region Using Directives
    using System.IO;

    using Lanrovel.Setup.CliCaller;
    using Lanrovel.Setup.Contracts;

    #endregion

    public class ChangeSafetyGSDMLConverter
    {
        #region Constants and Fields
        private const string FolderCommon = "Common";
        /// <summary>
        /// The profile name fills {0}. Example: profile Default yields
        /// --updateplugin="Default;&lt;id&gt;;&lt;version&gt;" --allowdowngrade.
        /// </summary>
        private const string IpmCliArgs = "--updateplugin=\"{0};6002281C-10F9-4865-B59A-74E7B20C2D31;4.1.4.1\" --allowdowngrade";
        private const string IpmToolName = "IPMCLI.exe";

        private readonly CommandArguments commandArguments;
        private readonly ILog log;
        #endregion

        public ChangeSafetyGSDMLConverter(CommandArguments commandArguments, ILog log)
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

            // The output callback returns an empty string for any input. Whatever RunCli returns
            // is discarded.
            var ipmCliExecutor = new CliExecutor(absWorkingPath, IpmToolName, _ => "", this.log);

            ipmCliExecutor.RunCli(args);

            // The log is written only after RunCli returns; absFilePath exists just for this
            // message.
            this.log.Log("IPMCLI.exe call with process path {0} and arguments {1}.", absFilePath, args);
        }

        #endregion
    }
}
