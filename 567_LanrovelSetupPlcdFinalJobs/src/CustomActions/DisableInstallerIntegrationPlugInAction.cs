/*
 * Removes one plug-in from the profile named in the command arguments by running IPMCLI.exe from
 * the installation's Common folder, then logs the path and arguments used.
 */
namespace Lanrovel.Setup.Plcd.FinalJobs.CustomActions
{
    #region Using Directives

    using System.IO;

    using Lanrovel.Setup.CliCaller;
    using Lanrovel.Setup.Contracts;

    #endregion

    public class DisableInstallerIntegrationPlugInAction
    {
        #region Constants and Fields

        private const string FolderCommon = "Common";

        /// <summary>
        /// Unlike the update actions, this names no version and passes no downgrade switch. {0} is
        /// the profile name, as in --removeplugin="&lt;profile&gt;;&lt;id&gt;".
        /// </summary>
        private const string IpmCliArgs = "--removeplugin=\"{0};57c316b6-45ba-46c7-9db0-85a05f1e56dc\"";

        private const string IpmToolName = "IPMCLI.exe";

        private readonly CommandArguments commandArguments;

        private readonly ILog log;

        #endregion

        #region Constructors and Destructors

        public DisableInstallerIntegrationPlugInAction(CommandArguments commandArguments, ILog log)
        {
            this.commandArguments = commandArguments;
            this.log = log;
        }

        #endregion

        #region Public Methods and Operators

        public void DisablePlugIn()
        {
            var absWorkingPath = Path.Combine(this.commandArguments.InstallMainFolder, FolderCommon);


            var absFilePath = Path.Combine(absWorkingPath, IpmToolName);
            var args = string.Format(IpmCliArgs, this.commandArguments.ProfileName);


            // The callback maps any input to an empty string, and the exit code from RunCli is not
            // checked here.
            var ipmCliExecutor = new CliExecutor(absWorkingPath, IpmToolName, _ => "", this.log);

            ipmCliExecutor.RunCli(args);


            // Logged after RunCli returns. absFilePath serves only this message.
            this.log.Log("IPMCLI.exe call with process path {0} and arguments {1}.", absFilePath, args);
        }

        #endregion
    }
}
