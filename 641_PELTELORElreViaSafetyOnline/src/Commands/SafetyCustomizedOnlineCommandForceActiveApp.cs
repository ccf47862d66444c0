using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SafetyOnline.OnlineApplication;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.Commands
{
    /// <summary>
    /// The customized version of the "DebugForce" command. 
    /// </summary>
    [TypeGuid("{20B23CBA-131F-47FA-BC10-7146F5EC9612}")]
    public class SafetyCustomizedOnlineCommandForceActiveApp : AbstractSafetyCustomizedOnlineCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Guid of the "DebugForce" command.
        /// </summary>
        Guid _guidCommandForceActiveApp = new Guid("{DCDA7402-D805-460d-AB87-48C4A3D31C37}");
        /// <summary>
        /// Constructor.
        /// </summary>
        public SafetyCustomizedOnlineCommandForceActiveApp() : base()
        { }

        /// <summary>
        ///  Returns the arguments that are required for executing this command in batch mode, it is called from the "Tool->Scripting->Create GUI-Element" assistant or from the command context menu within the "Scripting" dialog. 
        /// </summary>

        public override string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            // Scripting calls this for both safety and ordinary applications, so the arguments
            // always come from the original command; the IStandardCommand2 overload is used when
            // available so the context-menu flag is passed on.
            if (originalCommand is IStandardCommand2)
                return ((IStandardCommand2)originalCommand).CreateBatchArguments(bInvokedByContextMenu);
            else
                return originalCommand.CreateBatchArguments();
        }
        /// <summary>
        /// Guid of the command that goes with the customized command.
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get
            {
                return _guidCommandForceActiveApp;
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
            // For an ordinary active application the customized command mirrors the original
            // command's enable state exactly.
            if(!CommHelper.CheckIfSafetyAppIsActive())
                return originalCommand.Enabled;

            IOnlineApplication11 OnlineApp = CommHelper.GetActiveSafetyOnlineApp();

            // Forcing needs an open session; a null application or one not logged in disables the
            // command.
            if (OnlineApp == null || !OnlineApp.IsLoggedIn)
                return false;
            //disable the customized command if it is a telecommunication session between onlinedevice and the plc.
            IOnlineDevice OnlineDevice = OnlineApp.OnlineDevice;

            // During a tele access session on a safety device, forcing stays disabled even when
            // variables are prepared.
            if (OnlineDevice != null && OnlineDevice is SafetyOnlineDevice && ((OnlineDevice as SafetyOnlineDevice).TeleAccessSession))
                return false;

            SafetyOnlineApplication appEx = OnlineApp as SafetyOnlineApplication;



            // Enabled only when at least one variable reference is prepared for forcing and the
            // safety application is not in the ABORTED state; a null or empty array disables the
            // command.
            return ((appEx != null) && (appEx.PreparedVarRefs != null) && (appEx.PreparedVarRefs.Length>0) && !(appEx.SafetyOnlineAppState == SrtsOnlineApplicationState.ABORTED));
		
     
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
            // Ordinary applications run the original command unchanged and skip all safety
            // handling.
            if (!CommHelper.CheckIfSafetyAppIsActive())
            {
                originalCommand.ExecuteBatch(arguments);
                return;
            }
            // Without a primary project, or with an empty active application guid, the method
            // returns silently and nothing is forced.
            if (CommHelper.CheckIfPrimaryProjectIsExisting())
            {
                Guid guidActiveApp = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

                if (guidActiveApp != Guid.Empty)
                {
                    SafetyOnlineApplication appEx = CommHelper.GetActiveSafetyOnlineApp() as SafetyOnlineApplication;
                    // appEx is dereferenced without a null check, so this path relies on
                    // GetEnabledSpecific having already required a logged-in
                    // SafetyOnlineApplication.
                    IOnlineDevice OnlineDevice = appEx.OnlineDevice;

                    if (OnlineDevice != null && OnlineDevice is SafetyOnlineDevice)
                    {
                        try
                        {
                            // The original force runs only after EnsureDebugMode reports success;
                            // a false result skips the force without any message.
                            if (appEx.EnsureDebugMode())
                                originalCommand.ExecuteBatch(arguments);
                        }
                        catch (CancelledByUserException)
                        {
                            // A cancel by the user ends the command quietly; every other exception
                            // propagates to the caller.
                            return;
                        }
                    }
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
            //check the safety mode of selected app.
            if (CommHelper.CheckIfSafetyAppIsActive())
                return OnlineHelpTopics.CMD_FORCE_APP_SIL3;
            else
                return OnlineHelpTopics.GetOriginalCommandOnlineHelpUrl(_guidCommandForceActiveApp);
        }
    }
}
