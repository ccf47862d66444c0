using System;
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
    /// The customized version of the "Login selected Application" command. 
    /// </summary>
    [TypeGuid("{AB0F9E2E-36A2-4140-8AFB-3412F10041E8}")]
    internal class SafetyCustomizedOnlineCommandLoginSelectedApp : AbstractSafetyCustomizedOnlineCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Guid of the "Login selected application" command.
        /// </summary>
        Guid _guidCommandLoginSelectedApp = new Guid("{D796BF41-64F2-400d-BFF7-6AC496BA2FFC}");

        /// <summary>
        /// Constructor.
        /// </summary>
        public SafetyCustomizedOnlineCommandLoginSelectedApp()
            : base()
        { }
        /// <summary>
        ///  Returns the arguments that are required for executing this command in batch mode, it is called from the "Tool->Scripting->Create GUI-Element" assistant or from the command context menu within the "Scripting" dialog. 
        /// </summary>

        public override string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {

            string[] result = null;
            Guid guidApp = Guid.Empty;

            // For a selected safety application the batch argument list is empty; other
            // applications keep the original arguments.
            if (!CommHelper.CheckIfSafetyAppIsSelected(out guidApp))
            {
                if (originalCommand is IStandardCommand2)
                    result = ((IStandardCommand2)originalCommand).CreateBatchArguments(bInvokedByContextMenu);
                else
                    result = originalCommand.CreateBatchArguments();
            }
            else result = new string[0];

            return result;

        }

        /// <summary>
        /// Guid of the command that goes with the customized command.
        /// </summary>
        public override Guid OriginalCommandGuid
        {
            get
            {
                return _guidCommandLoginSelectedApp;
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

            Guid guidApp = Guid.Empty;

            // This command depends on the selected application rather than the active one; the
            // guid from this check is the one that gets logged in.
            if (!CommHelper.CheckIfSafetyAppIsSelected(out guidApp))
            {
                originalCommand.ExecuteBatch(arguments);
                return;
            }
            
            // Editors are saved before logging in so the login works on the current project
            // contents.
            APEnvironment.Engine.EditorManager.SaveAllEditors(true);

            // get online app
            IOnlineApplication11 OnlineApp = CommHelper.GetSafetyOnlineApp(guidApp);

            // A missing safety online object for the selected guid is reported as an
            // SrtsOnlineException.
            if (OnlineApp == null)
                throw new SrtsOnlineException("No valid SafetyOnlineApplication object, check the installed device");

            // Logging in twice is rejected with an exception rather than ignored.
            if (OnlineApp.IsLoggedIn)
                throw new InvalidOperationException("Already logged in!");

            //to open connection with the corresponding boot plc.
            OnlineApp.Login(false);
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
                return OnlineHelpTopics.CMD_LOGIN_APP_SIL3;
            else
                return OnlineHelpTopics.GetOriginalCommandOnlineHelpUrl(_guidCommandLoginSelectedApp);
        }
    }
}
