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
using PELTELOR.ElreVia.SafetyOnline.CommandsAndDialogs;

namespace PELTELOR.ElreVia.SafetyOnline.Commands
{
    /// <summary>
    /// <para>The customized version of the "Create Boot App" command. </para>
    /// </summary>
    [TypeGuid("{8019701A-A60E-446d-A8F1-1BA20732E648}")]
    internal class SafetyCustomizedOnlineCommandCreateBootApp : AbstractSafetyCustomizedOnlineCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Guid of the "Create_Boot_Application" command.
        /// </summary>
        Guid _guidCommandCreateBootApp = new Guid("{cf46872e-7cf6-484e-acee-f8b9da763449}");

        /// <summary>
        /// Constructor.
        /// </summary>
        public SafetyCustomizedOnlineCommandCreateBootApp()
            : base()
        { }

        /// <summary>
        /// Guid of the command that goes with the customized command.
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get
            {
                return _guidCommandCreateBootApp;
            }
        }

        /// <summary>
        /// Specific implementation to get the enable state of the customized command and you have to implement on your own
        /// This method will be called during the GetEnabled method of the base class
        /// The relevant methods must be overriden by the derived classes
        /// </summary>
        /// <param name="originalCommand">The original command (got from  <see cref="AbstractCustomizedCommand.OriginalCommand"/>)</param> 
        /// <returns>True if the CustomizedCommand is enabled, otherwise false.</returns> 
        protected override bool GetEnabledSpecific(PELTELOR.ElreVia.Core.Commands.ICommand originalCommand)
        {

            // Ordinary applications take the original command's enable state.
            if(!CommHelper.CheckIfSafetyAppIsActive())
                return originalCommand.Enabled;


            // A safety application must be online before it can have a boot application created.
            if (!CommHelper.CheckIfActiveSafetyAppIsOnline())
                return false;

            IOnlineApplication11 OnlineApp = CommHelper.GetActiveSafetyOnlineApp();
            // Enabled only when connected, in debug mode and not already running a debug boot
            // application. The casts assume GetActiveSafetyOnlineApp returns a
            // SafetyOnlineApplication; any other type would throw InvalidCastException here.
            return (OnlineApp != null) && (OnlineApp.OperatingState != OperatingState.NOT_CONNECTED) && (!((SafetyOnlineApplication)OnlineApp).IsDebugBootApplication) && ((SafetyOnlineApplication)OnlineApp).IsDebugMode;

        }
        /// <summary>
        /// Specific implementation of the ExecuteBatch method and you have to implement on your own
        /// This method will be called during the ExecuteBatch method of the base class
        /// The relevant methods must be overriden by the derived classes
        /// </summary>
        /// <param name="arguments">Not used currently, null</param> 
        /// <param name="originalCommand">The original command (got from  <see cref="AbstractCustomizedCommand.OriginalCommand"/>)</param> 
        protected override void ExecuteBatchSpecific(string[] arguments, PELTELOR.ElreVia.Core.Commands.ICommand originalCommand)
        {
            // The original command does the creation for both kinds of application; only its error
            // handling differs.
            try
            {
                originalCommand.ExecuteBatch(arguments);
            }
            catch (Exception ex)
            {
                // For ordinary applications the exception is rethrown unchanged. "throw ex" resets
                // the stack trace to this line.
                if (!CommHelper.CheckIfSafetyAppIsActive())
                    throw ex;

                //write error in the safety online debug tab.
                CommHelper.WriteOnlineDebugError(ex.Message);
                // For safety applications the error is written to the safety online debug output
                // and swallowed, so the caller sees the command as completed.
                CommHelper.WriteOnlineDebugText(ex.StackTrace);

            }
            finally
            {
                //show page view after device reset, which may not be existing after the download in case of error.
                SafetyOnlineInformationPage page = CommHelper.GetSafetyOnlineInformationPageInFront();
                // The information page may be missing after a failed operation, so it is reset
                // only when present; this runs on success and on failure.
                if (page != null)
                {
                    page.ResetPageView();
                }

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
                return OnlineHelpTopics.CMD_CREATE_BOOT_APP_SIL3;
            else
                return OnlineHelpTopics.GetOriginalCommandOnlineHelpUrl(_guidCommandCreateBootApp);
        }
    }
}
