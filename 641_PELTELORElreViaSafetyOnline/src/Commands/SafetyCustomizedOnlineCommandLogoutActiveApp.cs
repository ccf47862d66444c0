using System;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.OnlineApplication;

namespace PELTELOR.ElreVia.SafetyOnline.Commands
{
    /// <summary>
    /// The customized version of the "Logout" command. 
    /// </summary>
    [TypeGuid("{2109AB55-E60C-4457-9118-72A2AC782F40}")]
    public class SafetyCustomizedOnlineCommandLogoutActiveApp : AbstractSafetyCustomizedOnlineCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Guid of the "Logout Active Application" command.
        /// </summary>
        Guid _guidOriginalCommand = new Guid("{87CF633B-C70D-4e11-B40A-61BD7008FC78}");
        /// <summary>
        /// Constructor.
        /// </summary>
        public SafetyCustomizedOnlineCommandLogoutActiveApp()
            : base()
        { }
        /// <summary>
        /// Guid of the command that goes with the customized command..
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get
            {
                return _guidOriginalCommand;
            }
        }
        /// <summary>
        /// Specific implementation of the Execute method and you have to implement on your own
        /// This method will be called during the Execute method of the base class
        /// The relevant methods must be overriden by the derived classes
        /// </summary>
        /// <param name="arguments">The command arguments as set in the "CreateBatchArguments" method</param> 
        /// <param name="originalCommand">The original command (got from  <see cref="AbstractCustomizedCommand.OriginalCommand"/>)</param> 
        protected override void ExecuteBatchSpecific(string[] arguments, ICommand originalCommand)
        {

            // Ordinary applications run the original logout with its own argument handling.
            if (!CommHelper.CheckIfSafetyAppIsActive())
            {
                originalCommand.ExecuteBatch(arguments);
                return;
            }


            // Every exception here, including the argument checks below, is written to debug
            // output and then passed on to the caller.
            try
            {

                // The safety logout takes no arguments: null or any argument raises an exception,
                // which the catch below logs and passes on.
                if (arguments == null)
                {
                    throw new ArgumentNullException("arguments");
                }
                if (arguments.Length != 0)
                {
                    throw new BatchTooManyArgumentsException(originalCommand.BatchCommand, arguments.Length, 0);
                }

                IOnlineApplication11 OnlineApp = CommHelper.GetActiveSafetyOnlineApp();

                // Logging out when not logged in, or with no safety online object, is a silent
                // no-op.
                if ((OnlineApp!= null) && (OnlineApp.IsLoggedIn))
                {
                    OnlineApp.Logout();
                }
            }
            catch (System.Exception ex)
            {

                System.Diagnostics.Debug.WriteLine(ex);
                throw;
            }

        }

        /// <summary>
        /// Gets the keyword for the online help of the command.
        /// </summary>
        /// <returns>Keyword for the online help, <c>Null</c> if the command has no help support.</returns>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }

        /// <summary>
        /// Gets the URL of the online help.
        /// </summary>
        /// <returns>Absolute or relative URL of the help topic, <c>Null</c> if the command has no online help.</returns>
        public string GetOnlineHelpUrl()
        {
            //check the safety mode of active app.
            if (CommHelper.CheckIfSafetyAppIsActive())
                return OnlineHelpTopics.CMD_LOGOUT_APP_SIL3;
            else
                return OnlineHelpTopics.GetOriginalCommandOnlineHelpUrl(_guidOriginalCommand);
        }
    }
}
