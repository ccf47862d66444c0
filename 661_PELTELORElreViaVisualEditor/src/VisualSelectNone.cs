/*
 * Clears the selection in the visual editor open within the compound element list. Name and
 * description are looked up by key in the Strings resources through a per-instance
 * ResourceManager, and the icon comes from the engine resource manager. The command is enabled
 * only while the selection helper reports at least one selected element. ExecuteBatch takes no
 * arguments and calls SelectAll(false) on the open editor, the same method VisualSelectAll calls
 * with true.
 */
using System;
using System.Drawing;
using System.Resources;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Command to select no VisualElements
    /// </summary>
    [TypeGuid("{85A0DF4A-D8EB-4790-8F05-70B0B54458ED}")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_select_none.htm")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_Visualization.chm::/Select_none.htm")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Select_none.htm")]
    public class VisualSelectNone : IStandardCommand
    {

        #region Fields

        /// <summary>
        /// One ResourceManager per command instance, bound to the Strings resource type. Name and
        /// Description query it on every access.
        /// </summary>
        private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

        #endregion Fields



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
                // Loads the same icon resource as VisualSelectAll, looked up with this command's
                // runtime type.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.SelectAll.ico");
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

        /// <summary>
        /// <see cref="IBatchCommand.CreateBatchArguments"/>
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // Returns a new empty array on each call, the only argument count ExecuteBatch
            // accepts.
            return new string[0];
        }



        #region Properties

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
                return _resourceMgr.GetString("VisualSelectNone_Description");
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
                return _resourceMgr.GetString("VisualSelectNone_Name");
            }
        }

        /// <summary>
        /// <see cref="ICommand.Enabled"/>
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Disabled while nothing is selected. ExecuteBatch does not repeat this check.
                return VisualCommandHelper.SelectionHelper.IsAtLeastOneElementSelected;
            }
        }
        #endregion

        #region IBatchCommand Members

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
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "selectnone" };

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
                // False clears the selection through the same method VisualSelectAll calls with
                // true.
                activeEditor.SelectAll(false);
            }
        }

        #endregion

    }
}
