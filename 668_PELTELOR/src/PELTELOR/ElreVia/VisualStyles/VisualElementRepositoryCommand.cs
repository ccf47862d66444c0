using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Command managing the installations of visualization styles
    /// </summary>
    [TypeGuid("{90FC44E5-75A1-474f-9385-E829BAAB7B53}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_style_repository.htm")]
    public class VisualElementRepositoryCommand : IStandardCommand
    {
        /// <summary>
        /// Batch path for this command. BatchCommand returns this same array, and batch exceptions
        /// use it to name the command.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "installation", "visualizationstylesrepository" };

        #region IStandardCommand Members
        /// <summary>
        /// Called before Commit is called. Not used here.
        /// </summary>
        /// <returns></returns>
        public string[] CreateBatchArguments()
        {
            // Returns nothing, which matches ExecuteBatch accepting exactly zero arguments.
            return new string[0]; //not used
        }

        /// <summary>
        /// Gets the tooltip text for this command.
        /// </summary>
        public string ToolTipText
        {
            get { return Name; }
        }
        /// <summary>
        /// Checks for visibility. 
        /// </summary>
        /// <param name="bContextMenu">True if this command is part of a context menu, otherwise false.</param>
        /// <returns>True if command should be visible, otherwise false.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // Shown in menus and toolbars, never in context menus.
            return !bContextMenu;
        }

        /// <summary>
        /// Icon used when the command's toolstrip style is large
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Description of the command
        /// </summary>
        public string Description
        {
            get
            {
                // Name and description follow the same flag that ExecuteBatch branches on, so the
                // label matches the action that runs.
                if (Common.EnableRepositoryDialog)
                {
                    return Resources.Strings.RepositoryCommand_Description;
                }
                else
                {
                    return Resources.Strings.InstallStyleCommand_Description;
                }
            }
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        public string Name
        {
            get
            {
                if (Common.EnableRepositoryDialog)
                {
                    return Resources.Strings.RepositoryCommand_Name;
                }
                else
                {
                    return Resources.Strings.InstallStyleCommand_Name;
                }
            }
        }

        /// <summary>
        /// Is the command currently enabled?
        /// </summary>
        public bool Enabled
        {
            get
            {
                return (true);
            }
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="arguments">Batch arguments; must be empty.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // Checks run in order: null, then argument count, then a frame. Both branches below
            // show UI on the frame window, so a run without a frame fails with an interactive-only
            // error.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            if (Common.EnableRepositoryDialog)
            {
                // Runs before the dialog opens, so problems in any source are reported first.
                CheckConsistency();
                RepositoryDialog dialog = new RepositoryDialog();

                // Fixed key for the dialog's saved size and position; changing it loses the stored
                // state. State is restored before showing and stored after the dialog closes.
                Guid stateHandle = new Guid("{711241F7-964C-4154-9540-C891AA34F09E}");
                DialogHelper.RestoreStateWithPosition(dialog, stateHandle);
                dialog.ShowDialog(APEnvironment.FrameForm);
                DialogHelper.StoreState(dialog, stateHandle);
            }
            else
            {
                System.Collections.Generic.IEnumerable<IVisualizationStyleIdentification> installedStyles;
                System.Collections.Generic.IEnumerable<IRepositorySource> changedSources;
                // Without the repository dialog, styles go into the first source only, so at least
                // one source must exist.
                InstallationHelper.InstallStylesFromFiles(APEnvironment.FrameForm, Repository.Singleton.Sources[0], out installedStyles, out changedSources);
            }
        }

        /// <summary>
        /// Called afer the command has been added to the UI.
        /// </summary>
        public void AddedToUI()
        {
        }


        /// <summary>
        /// Icon used when the command's toolstrip style is set to small
        /// </summary>
        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualStyles.Resources.VisualizationStyles.ico"); }
        }

        /// <summary>
        /// Called after the command has been removed from the UI.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Command category to place the command in the toolbar customizer dialog
        /// </summary>
        public Guid Category
        {
            get { return CommandGuids.InstallationCommandCategory; }
        }

        /// <summary>
        /// Name of the command for batch scripts
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        #endregion
    
        /// <summary>
        /// Gathers problems from every source and reports them in a single message box; sources
        /// that pass add nothing.
        /// </summary>
        private static void CheckConsistency()
        {
            var inconsistencies = new System.Collections.Generic.List<string>();
            foreach (var source in Repository.Singleton.Sources)
            {
                System.Collections.Generic.IEnumerable<string> sourceInconsistencies;
                if (!Repository.Singleton.CheckConsistency(source.RootFolder, source.Name, out sourceInconsistencies))
                {
                    inconsistencies.AddRange(sourceInconsistencies);
                }
            }
            Utilities.ShowConsistencyMessageBox(Resources.Strings.CommandConsistencyCheck_Errors, inconsistencies);
        }
    }
}
