using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands
{
    /// <summary>
    /// This command is used to cut the selected objects to the clipboard
    /// </summary>
    [TypeGuid("{A7EFDACB-D4A1-4a17-813E-5F7D464A65EE}")]
    public class MyCutCommand : ICustomizedStandardCommand
    {
        #region Constants and Fields

        /// <summary>
        /// The built-in cut command with this GUID is the one this class replaces, so all cut
        /// actions pass through it.
        /// </summary>
        readonly Guid GUID_CUT = new Guid("{586fb001-60ca-4dd1-a2f9-f9319ee13c95}");        

        #endregion

        #region ICustomizedCommand Member

        /// <summary>
        /// Cerate BatchArguments for a command.
        /// </summary>
        /// <param name="bInvokedByContextMenu">Shows if the command was invoked by context menu</par>
        /// <param name="originalCommand">Original ICommand interface</param>
        /// <returns>An array of batch arguments.</returns>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments();
        }

        /// <summary>
        /// GUID of command, this method is substituted.
        /// </summary>
        /// <value>GUID of command.</value>
        public Guid OriginalCommandGuid
        {
            get
            {
                return GUID_CUT;
            }
        }

        /// <summary>
        /// Event when the command-object has been added to a user-interface component.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        /// <summary>
        /// Event when the command-object is removed from a user-interface component.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        /// <summary>
        /// Finds out to which category a command belongs.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>One of the Category enum values.</returns>
        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        /// <summary>
        /// Finds out the name of the command.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Name of command.</returns>
        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        /// <summary>
        /// Get the description of the command. "The base class returns the name of the command."
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Description of the command.</returns>
        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        /// <summary>
        /// Get the tool tip text of the command.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Tool tip text of the command.</returns>
        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        /// <summary>
        /// Get the small picture of the command.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Small picture of the command.</returns>
        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        /// <summary>
        /// Get the large picture of the command.
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Large picture of the command.</returns>
        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        /// <summary>
        /// Indicates whether the command is currently enabled (as a button, menu item, etc).
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>True, if the command is currently enabled.</returns>
        public bool GetEnabled(ICommand originalCommand)
        {
            // The adapter receives the host's enabled state by reference and may change it, so the
            // value returned is the adapter's decision.
            var enabled = originalCommand.Enabled;

            ((PlugInMain)APEnvironment.LanrovelLesAdapter).
                FireEventOnBeforeCutCommandEnabled(ref enabled);

            return enabled;
        }

        /// <summary>
        /// Indicates whether the command should be visible for a certain context.
        /// </summary>
        /// <param name="bContextMenu">True, if the command would like to appear in a context menu.</param>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>True, if this command would like to appear in the specified context.</returns>
        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        /// <summary>
        /// Get the batch command sequence of the command to identify the command in batch file (e. g. "menu","file","new").
        /// </summary>
        /// <param name="originalCommand">Original ICommand interface.</param>
        /// <returns>Batch command sequence of the command.</returns>
        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        /// <summary>
        /// Execute command with the specific batch arguments.
        /// </summary>
        /// <param name="arguments">Batch arguments.</param>
        /// <param name="originalCommand">Original ICommand interface.</param>
        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // The adapter is told about the selection before the original cut runs, while the
            // selected nodes still exist in the tree. Once the cut has run, the nodes are gone, so
            // this call must stay first.
            LESAdapter.LES_Adapter.Instance.CopyEvent(
                SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes
                );
            originalCommand.ExecuteBatch(arguments);
        }

        #endregion
    }
}
