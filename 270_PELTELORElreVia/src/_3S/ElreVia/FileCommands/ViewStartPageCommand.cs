using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.FileCommands.Properties;

namespace PELTELOR.ElreVia.FileCommands
{
    #region ViewStartPageCommand

    /// <summary>
    /// Opens the start page from the view menu, from batch, and automatically once the UI is ready.
    /// </summary>
    [TypeGuid("{86B061D8-A4F4-4e58-9177-16ED9001C9FF}")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_start_page.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.frame.view.chm::/start_page.htm")]
    public class ViewStartPageCommand : IStandardCommand, IHasConditionalVisibility
    {
        #region ICommand

        // the fixed batch command to open the start page
        private static readonly string[] BATCH_COMMAND = new string[] { "view", "startpage" };

        public string[] CreateBatchArguments()
        {
            // Empty, because the batch command takes no arguments; ExecuteBatch rejects any.
            return new string[0];
        }

        public void AddedToUI()
        {
            // wait until the user interface is ready
            APEnvironment.Engine.UIReady += OnEngineUIReady;
        }

        public void RemovedFromUI()
        {
            APEnvironment.Engine.UIReady -= OnEngineUIReady;
        }

        #endregion

        #region IStandardCommand Members

        public Guid Category
        {
            get { return GUID_VIEWCOMMANDCATEGORY; }
        }

        public string Name
        {
            get { return Resources.StartPageName; }
        }

        public string Description
        {
            get { return Resources.StartPageDescription; }
        }

        public string ToolTipText
        {
            get { return this.Name; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "_3S.ElreVia.FileCommands.Resources.StartPageSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Sets whether the menu entry should be visible only in context menu.
        /// </summary>
        /// <param name="bContextMenu">Flag which indecates if the visibility check is performing for context menu. 
        /// True if the visibility check is to determine whether to display the command in a context menu.
        /// False if the visibility check is to determine whether to display the command in a menu or toolbar.</param>
        /// <returns>True if the menu entry is visible or false if the menu entry is not visible.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        #endregion

        #region IBatchExecutable Members

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }

            // Any argument is rejected, reporting the count against the zero allowed.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }

            // cannot be executed with headless engine
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(this.BatchCommand);
            }

            // A null second argument opens the start page view with no extra input.
            APEnvironment.Engine.Frame.OpenView(GUID_STARTPAGEVIEWFACTORY, null);
        }
        #endregion

        private static readonly Guid GUID_STARTPAGEVIEWFACTORY = new Guid("{99CA28A5-B8AC-4977-ADAF-7BF39912D8E9}");
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

        #region status check methods

        /// <summary>
        /// open start page after the user interface is ready, unless a project is given on the command line
        /// </summary>
        private void OnEngineUIReady()
        {
            // Skipped when no frame exists, the startup setting asks for something else, or a
            // project or project archive is given on the command line.
            if (APEnvironment.Engine.Frame != null &&
                FileCommandHelper.GetEffectiveAtStartup() == AtStartup2.ShowStartPage &&
                // no command line option
                APEnvironment.Engine.CommandLineManager.GetOption("project") == null &&
                APEnvironment.Engine.CommandLineManager.GetOption("projectarchive") == null)
            {
                // execute the command
                string[] batchArguments = this.CreateBatchArguments();
                if (batchArguments != null)
                {
                    ExecuteBatch(batchArguments);
                }
            }
        }

        /// <summary>
        /// Hidden only when the customisation value exists and is true; a missing value leaves the
        /// command visible.
        /// </summary>
        public bool Hidden => APEnvironment.Engine.OEMCustomization.HasValue(FileCommandHelper.OEM_CUST_AREA, "HideViewStartPageCommand") && APEnvironment.Engine.OEMCustomization.GetBoolValue(FileCommandHelper.OEM_CUST_AREA, "HideViewStartPageCommand");

        #endregion
    }

    #endregion
}
