using System;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SafetyOnline.OnlineApplication;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;

namespace PELTELOR.ElreVia.SafetyOnline.Commands
{
    /// <summary>
    /// The customized version of the "Logout" command. 
    /// </summary>
    [TypeGuid("{21CD3C79-397A-4512-A85C-5CD6BE473975}")]
    internal class SafetyCustomizedOnlineCommandLogoutSelectedApp : AbstractSafetyCustomizedOnlineCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic
    {

        /// <summary>
        /// Guid of the "Logout selected Application" command.
        /// </summary>
        Guid _guidCommandLogoutSelectedApp = new Guid("{ad6955d2-2713-4828-9d6c-1c0cf20abdbe}");
        /// <summary>
        /// Constructor.
        /// </summary>
        public SafetyCustomizedOnlineCommandLogoutSelectedApp()
            : base()
        { }
        /// <summary>
        /// Guid of the command that goes with the customized command..
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get
            {
                return _guidCommandLogoutSelectedApp;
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
            Guid appGuid;

            // The selected application, not the active one, decides between the safety and
            // original paths, and its guid is the one logged out.
            if (!CommHelper.CheckIfSafetyAppIsSelected(out appGuid))
            {
                originalCommand.ExecuteBatch(arguments);
                return;
            }

            // All failures, including wrong arguments, are written to debug output and passed on
            // to the caller.
            try
            {

                if (arguments == null)
                {
                    throw new ArgumentNullException("arguments");
                }
                // Any argument count other than zero is rejected, because the safety logout takes
                // no arguments.
                if (arguments.Length != 0)
                {
                    throw new BatchTooManyArgumentsException(originalCommand.BatchCommand, arguments.Length, 0);
                }

                IOnlineApplication11 OnlineApp = CommHelper.GetSafetyOnlineApp(appGuid);

                // When no online object exists or the session is already closed, nothing happens.
                if ((OnlineApp != null) && (OnlineApp.IsLoggedIn))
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
            //check the safety mode of the selected app.
            Guid appGuid;

            // The help topic follows the selected application, the same test that decides the
            // execute path, whereas the other commands choose by active application.
            if (CommHelper.CheckIfSafetyAppIsSelected(out appGuid))
                return OnlineHelpTopics.CMD_LOGOUT_APP_SIL3;
            else
                return OnlineHelpTopics.GetOriginalCommandOnlineHelpUrl(_guidCommandLogoutSelectedApp);
        }
    }
}
