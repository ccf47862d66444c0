/*
 * Aligns the selected elements of the visual editor open within the compound element list to the
 * left. Texts are read from the Strings resources through a per-instance ResourceManager, and the
 * icon comes from the engine resource manager. Visibility comes from VisualCommandHelper and
 * enablement from its alignment helper. ExecuteBatch accepts only an empty argument array and then
 * calls AlignSelection with AlignAction.Left on the open editor. It does nothing when no editor is
 * open.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Command to align the position of VisualElements.
    /// </summary>
    [TypeGuid("{C2B51FC7-2F6A-4035-9E17-15A524FE49C0}")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_alignment.htm")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_Visualization.chm::/Align_left.htm")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Align_left.htm")]
    public class VisualAlignLeft : IStandardCommand
    {

        #region Fields

        /// <summary>
        /// One ResourceManager per command instance, bound to the Strings resource type. Name and
        /// Description query it by key on every access.
        /// </summary>
        private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

        #endregion Fields


        #region IBatchCommand Members

        /// <summary>
        /// <see cref="IBatchCommand.CreateBatchArguments"/>
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // Returns a new empty array on each call, the only argument count ExecuteBatch
            // accepts.
            return new string[0];
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// <see cref="IStandardCommand.ToolTipText"/>
        /// </summary>
        public string ToolTipText
        {
            get
            {
                // The tooltip is the localized name.
                return Name;
            }
        }

        /// <summary>
        /// <see cref="ICommand.IsVisible"/>
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Visibility is left wholly to the shared helper, given the context-menu flag.
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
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
        /// <see cref="ICommand.Description"/>
        /// </summary>
        public string Description
        {
            get
            {
                return _resourceMgr.GetString("VisualAlignLeft_Description");
            }
        }

        /// <summary>
        /// Name des Konfigurationsbefehls.
        /// </summary>
        public string Name
        {
            get
            {
                // GetString returns null if the key is missing from the resources.
                return _resourceMgr.GetString("VisualAlignLeft_Name");
            }
        }

        /// <summary>
        /// <see cref="ICommand.Enabled"/>
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Enablement is decided by the alignment helper, not by the editor lookup that
                // ExecuteBatch uses.
                return VisualCommandHelper.AlignmentHelper.Enabled;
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
        /// The batch path of this command. BatchCommand returns this same static array on every
        /// read.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "alignleft" };

        /// <summary>
        /// <see cref="IBatchCommand.ExecuteBatch"/>
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // test input parameter
            if (arguments == null)
            {
                // Null is rejected separately from a non-empty array.
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                // Reports the command path, the number of arguments given and zero as the number
                // allowed.
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            VisualEditor activeEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // If no editor is open, the command does nothing and reports nothing.
            if (activeEditor != null)
            {
                // The editor's AlignSelection decides which elements move and what position they
                // take.
                activeEditor.AlignSelection(VisualEditor.AlignAction.Left);
            }
        }

        #endregion

        #region IStandardCommand Members

        /// <summary>
        /// <see cref="IStandardCommand.AddedToUI"/>
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// <see cref="IStandardCommand.SmallIcon"/>
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                // The icon is looked up with this command's runtime type and the resource name.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.AlignLeft.ico");
            }
        }

        /// <summary>
        /// <see cref="IStandardCommand.RemovedFromUI"/>
        /// </summary>
        public void RemovedFromUI()
        {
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

        #endregion
    }
}
