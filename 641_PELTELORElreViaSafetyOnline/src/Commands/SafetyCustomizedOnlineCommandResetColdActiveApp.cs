using System;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;

using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.OnlineApplication;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SafetyOnline.Commands
{
    /// <summary>
    /// The customized version of the "Reset (Cold)" command. 
    /// </summary>
    [TypeGuid("{BEC7332C-F4A9-483e-8A03-E98F01E642D3}")]
    internal class SafetyCustomizedOnlineCommandResetColdActiveApp : AbstractSafetyCustomizedOnlineCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Guid of the "Reset (Cold)" command.
        /// </summary>
        Guid _guidCommandResetCold = new Guid("{c25ccb8f-a743-4cbb-9ff9-697838f49e62}");


        /// <summary>
        /// Constructor.
        /// </summary>
        public SafetyCustomizedOnlineCommandResetColdActiveApp()
            : base()
        { }
        /// <summary>
        ///  Returns the arguments that are required for executing this command in batch mode, it is called from the "Tool->Scripting->Create GUI-Element" assistant or from the command context menu within the "Scripting" dialog. 
        /// </summary>

        public override string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {

            // For safety applications the batch argument list is empty, matching the empty batch
            // command below.
            if (!CommHelper.CheckIfSafetyAppIsActive())
                return originalCommand.CreateBatchArguments();

            return new string[0];

        }
        /// <summary>
        /// Guid of the command that goes with the customized command.
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get
            {
                return _guidCommandResetCold;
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
            if (!CommHelper.CheckIfSafetyAppIsActive())
                return originalCommand.Enabled;


            IOnlineApplication11 OnlineApp = CommHelper.GetActiveSafetyOnlineApp();

            // A cold reset needs an open session; a null application or one not logged in disables
            // the command.
            if (OnlineApp == null || !OnlineApp.IsLoggedIn)
                return false;

            // A tele access session on a safety device always disables the cold reset.
            IOnlineDevice OnlineDevice = OnlineApp.OnlineDevice;
            //disable the customized "Reset cold" command if working in telecommunication session mode..
            if (OnlineDevice != null && OnlineDevice is SafetyOnlineDevice && ((OnlineDevice as SafetyOnlineDevice).TeleAccessSession))
                return false;

            // Enabled only when online, when the operating state differs from the enum's default
            // and when an application state other than NONE is reported.
            return (CommHelper.CheckIfActiveSafetyAppIsOnline()) && (OnlineApp.OperatingState != default(OperatingState)) && (OnlineApp.ApplicationState != Core.Online.ApplicationState.NONE);

        }

        /// <summary>
        /// Gets the batch command that must be used for executing the command in a batch script or <c>null</c> if the command is not allowed in batch scripts.
        /// This method will be called during the BatchCommand property method of the base class
        /// The relevant methods must be overriden by the derived classes
        /// </summary>
        public override string[] GetBatchCommand(ICommand originalCommand)
        {
            // An empty batch command keeps cold reset of a safety application out of batch
            // scripts.
            if (!CommHelper.CheckIfSafetyAppIsActive())
                return originalCommand.BatchCommand;

            return new string[0];//disable this command in batch mode.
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

            // Ordinary applications run the original reset unchanged.
            if (!CommHelper.CheckIfSafetyAppIsActive())
            {
                originalCommand.ExecuteBatch(arguments);
                return;
            }

            IOnlineApplication11 OnlineApp = CommHelper.GetActiveSafetyOnlineApp();
            // In release builds a null application throws on the next line; GetEnabledSpecific
            // requires a logged-in application beforehand.
            System.Diagnostics.Debug.Assert(OnlineApp != null);

            // The safety application resets itself cold and never calls the original command.
            OnlineApp.Reset(ResetOption.Cold);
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
                return OnlineHelpTopics.CMD_RESET_COLD_ACTIVE_APP_SIL3;
            else
                return OnlineHelpTopics.GetOriginalCommandOnlineHelpUrl(_guidCommandResetCold);

        }
    }
}
