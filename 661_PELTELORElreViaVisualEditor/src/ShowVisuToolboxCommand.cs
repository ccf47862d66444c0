using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Command that shows visu toolbox.
    /// </summary>
    [TypeGuid("{B987BA7B-0844-488F-A750-11D0A500A655}")]
    public class ShowVisuToolboxCommand : IStandardCommand
    {
        #region ICommand Members

        /// <summary>
        /// command id for batch command
        /// </summary>
        public string[] BatchCommand
        {
            // Belongs to the "view" group, not "visual", so scripts call "view visutoolbox". A new
            // array is built on each read.
            get { return new String[] { "view", "visutoolbox" }; }
        }
        /// <summary>
        /// category of the command
        /// </summary>
        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }
        /// <summary>
        /// command description
        /// </summary>
        public string Description
        {
            get { return Strings.ShowVisuToolbox_CommandDesc; }
        }
        /// <summary>
        /// Enabled  
        /// </summary>
        public bool Enabled
        {
            // Always enabled. Opening the toolbox does not depend on an editor being active.
            get { return true; }
        }
        /// <summary>
        /// icon
        /// </summary>
        public Icon LargeIcon
        {
            // Both sizes return the same small icon resource.
            get { return Icons.VisuIconSmall; }
        }
        /// <summary>
        /// command name
        /// </summary>
        public string Name
        {
            get { return Strings.ShowVisuToolbox_CommandName; }
        }
        /// <summary>
        /// small icon
        /// </summary>
        public Icon SmallIcon
        {
            get { return LargeIcon; }
        }
        /// <summary>
        /// Tooltip text
        /// </summary>
        public string ToolTipText
        {
            // Unlike the screen editor commands, the tooltip shows the description, not the name.
            get { return Description; }
        }
        /// <summary>
        /// Method for event call 'OnAddingToUI'
        /// appears when the command is added to the ElreVia-GUI
        /// </summary>
        public void AddedToUI()
        {
        }
        /// <summary>
        /// creates batcharguments
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }
        /// <summary>
        /// execute comand in batch mode
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // Any non-empty array is rejected with an expected count of 0.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            // Opens the toolbox through the frame using the toolbox view factory GUID, passing
            // null as the second argument.
            APEnvironment.Engine.Frame.OpenView(Guids.TagToolboxViewFactory, null);
        }
        /// <summary>
        /// changes visibility
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Shown in menus and toolbars but never in context menus.
            return !bContextMenu;
        }
        /// <summary>
        /// Method for event call 'OnCommandRemovedFromUI'
        /// appears when the command is removed from the ElreVia-GUI
        /// </summary>
        public void RemovedFromUI()
        {
        }

        #endregion
    }
}
