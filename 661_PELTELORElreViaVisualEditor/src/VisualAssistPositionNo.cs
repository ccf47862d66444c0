/*
 * Toggle command that turns assisted positioning off by setting the visual editor's option to No.
 * The choice is held in the static OptionHelper.AssistPosition, which the Grid and Snap commands
 * also read and write. Checked shows this command as active while that option equals No.
 * ExecuteBatch rejects any arguments, then assigns No and calls Utilities.SetGridOptions. It does
 * not look up an open editor.
 */
using PELTELOR.ElreVia.Core.Commands;
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Command to align the position of VisualElements.
    /// </summary>
    [TypeGuid("{70332B79-FA7A-4DC4-956E-0D3B964C3F8C}")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_editor.htm")]
    public class VisualAssistPositionNo : IToggleCommand
    {
        /// <summary>
        /// <see cref="IToggleCommand.RadioCheck"/>
        /// </summary>
        public bool RadioCheck
        {
            get
            {
                // RadioCheck is false, although the Grid, No and Snap commands all set one and the
                // same option.
                return false;
            }
        }

        /// <summary>
        /// <see cref="IToggleCommand.Checked"/>
        /// </summary>
        public bool Checked
        {
            get
            {
                // Evaluated on every query, so it turns false once another command assigns a
                // different value.
                return OptionHelper.AssistPosition == OptionHelper.AssistedPositioningOption.No;
            }
        }

        /// <summary>
        /// <see cref="IBatchCommand.CreateBatchArguments"/>
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // No arguments are produced, since ExecuteBatch rejects any.
            return new string[0];
        }

        /// <summary>
        /// <see cref="ICommand.IsVisible"/>
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Visibility depends only on the shared helper and the context-menu flag.
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        /// <summary>
        /// <see cref="ICommand.Name"/>
        /// </summary>
        public string Name
        {
            get
            {
                return Strings.VisualAssistPosNo_Name;
            }
        }

        /// <summary>
        /// <see cref="IStandardCommand.ToolTipText"/>
        /// </summary>
        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// <see cref="ICommand.Description"/>
        /// </summary>
        public string Description
        {
            get
            {
                // The description reuses the name, so name, tooltip and description are the same
                // string.
                return Name;
            }
        }

        /// <summary>
        /// <see cref="ICommand.Enabled"/>
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Enabled follows the editor state check, while ExecuteBatch changes the option
                // without checking it.
                return VisualCommandHelper.IsCurrentOpenVisualEditorWithinCompoundOffline();
            }
        }

        /// <summary>
        /// <see cref="IBatchCommand.BatchCommand"/>
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// The batch path of this command, returned as the same static array on every read.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "assistpositionno" };

        /// <summary>
        /// <see cref="IBatchCommand.ExecuteBatch"/>
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // test input parameter
            if (arguments == null)
            {
                // Null and non-empty arrays are rejected before the option changes.
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            // The static option is assigned first, and SetGridOptions is then called every time,
            // even if No was already set.
            OptionHelper.AssistPosition = OptionHelper.AssistedPositioningOption.No;
            Utilities.SetGridOptions();
        }

        /// <summary>
        /// <see cref="IStandardCommand.AddedToUI"/>
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// <see cref="IStandardCommand.RemovedFromUI"/>
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// <see cref="IStandardCommand.SmallIcon"/>
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                // Looked up with this command's runtime type and the resource name.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.PosAssistNo.ico");
            }
        }

        /// <summary>
        /// <see cref="IStandardCommand.LargeIcon"/>
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
                // Both icon sizes use the small icon.
                return SmallIcon;
            }
        }

        /// <summary>
        /// <see cref="IStandardCommand.Category"/>
        /// </summary>
        public Guid Category
        {
            get
            {
                // Places the command in the category shared by the visual editor commands.
                return VisualEditorCommandCategory.Guid;
            }
        }
    }
}
