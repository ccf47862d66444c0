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
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.SafetyOnline.Commands
{
    /// <summary>
    /// The customized version of the "Download" command. 
    /// </summary>
    [TypeGuid("{656D0DD1-F4CC-4979-B7A2-F116D019B01D}")]
    internal class SafetyCustomizedOnlineCommandDownloadActiveApp : AbstractSafetyCustomizedOnlineCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Guid of the "Download Active Application" command.
        /// </summary>
        Guid _guidCommandDLActiveApp = new Guid("{CC9AD1E5-FE78-4dc6-A4BE-B1991BF068EA}");

        /// <summary>
        /// Constructor.
        /// </summary>
        public SafetyCustomizedOnlineCommandDownloadActiveApp()
            : base()
        { }
        /// <summary>
        ///  Returns the arguments that are required for executing this command in batch mode, it is called from the "Tool->Scripting->Create GUI-Element" assistant or from the command context menu within the "Scripting" dialog. 
        /// </summary>

        public override string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            // A safety application gets an empty argument list, since GetBatchCommand also
            // withholds the batch command for it.
            if (!CommHelper.CheckIfSafetyAppIsActive())
                return originalCommand.CreateBatchArguments();
            else
                return new string[0];
        }
        /// <summary>
        /// Guid of the command that goes with the customized command.
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get
            {
                return _guidCommandDLActiveApp;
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
            if (!CommHelper.CheckIfSafetyAppIsActive())
                return originalCommand.Enabled;




            // The application is looked up by the active application guid of the primary project;
            // a null result disables the command.
            IOnlineApplication11 app = CommHelper.GetSafetyOnlineApp(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);

            // Download is enabled while online and while the application is found, whatever
            // operating state flags are set.
            return (CommHelper.CheckIfActiveSafetyAppIsOnline()) && (app!=null);

        }
        /// <summary>
        /// Gets the batch command that must be used for executing the command in a batch script or <c>null</c> if the command is not allowed in batch scripts.
        /// This method will be called during the BatchCommand property method of the base class
        /// The relevant methods must be overriden by the derived classes
        /// </summary>
        public override string[] GetBatchCommand(ICommand originalCommand)
        {
            // An empty batch command for a safety application keeps downloads out of batch
            // scripts.
            if (!CommHelper.CheckIfSafetyAppIsActive())
                return originalCommand.BatchCommand;
            else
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
            // Ordinary applications run the original download unchanged.
            if (!CommHelper.CheckIfSafetyAppIsActive())
            {
                originalCommand.ExecuteBatch(arguments);
                return;
            }

            IOnlineApplication11 OnlineApp = CommHelper.GetActiveSafetyOnlineApp();

            // The assert only checks in debug builds; in release a null application throws
            // NullReferenceException on the next line. GetEnabledSpecific requires a non-null
            // application beforehand.
            System.Diagnostics.Debug.Assert(OnlineApp != null);

            // The safety application performs its own download and never calls the original
            // command.
            OnlineApp.Download(false);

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
            // The help URL always comes from the original command, unlike the other safety
            // commands, which use their own topics.
            return OnlineHelpTopics.GetOriginalCommandOnlineHelpUrl(_guidCommandDLActiveApp);
        }
    }
}
