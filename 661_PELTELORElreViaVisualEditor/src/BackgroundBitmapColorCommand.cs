/*
 * Implements the visual editor command that opens the background editor. Name and description come
 * from the Strings resources through a per-instance ResourceManager, and the icon comes from the
 * engine resource manager. Visibility and enablement are decided by VisualCommandHelper.
 * ExecuteBatch accepts only an empty argument array, looks up the visual editor open within the
 * compound element list and calls OpenBackgroundEditor on it.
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
    /// Implementiert den Konfigurationsbefehl "Hintergrund editieren ...".
    /// </summary>
    [TypeGuid("{DF2EB79B-29DA-4c1c-84AF-CC6D606890CC}")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_background.htm")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_Visualization.chm::/background.htm")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core.VisualCommands.VisualCommands.chm::/Background.htm")]
    public class BackgroundBitmapColorCommand : IStandardCommand
    {
        /// <summary>
        /// Resourcen verwalten
        /// </summary>
        private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));


        #region IBatchCommand Members

        /// <summary>
        /// <see cref="IBatchCommand.CreateBatchArguments"/>
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // No batch arguments are ever produced, which matches ExecuteBatch, because it rejects
            // any non-empty array.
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
                // The tooltip repeats the localized command name.
                return Name;
            }
        }

        /// <summary>
        /// <see cref="ICommand.IsVisible"/>
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Visibility is decided entirely by the shared helper, given whether the request comes
            // from a context menu.
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        /// <summary>
        /// <see cref="IStandardCommand.LargeIcon"/>
        /// </summary>
        public Icon LargeIcon
        {
            get
            {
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
                // Looked up by key on every access. ResourceManager.GetString returns null if no
                // resource with this key exists.
                return _resourceMgr.GetString("VisualBackground_Description");
            }
        }

        /// <summary>
        /// Name des Konfigurationsbefehls.
        /// </summary>
        public string Name
        {
            get
            {
                return _resourceMgr.GetString("VisualBackground_Name");
            }
        }

        /// <summary>
        /// <see cref="ICommand.Enabled"/>
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Enablement comes from IsCurrentOpenVisualEditorWithinCompoundOffline, which is a
                // different helper check from the editor lookup in ExecuteBatch.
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
        /// The batch path under which this command is addressed. BatchCommand returns this same
        /// static array on every read.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "backgroundbitmapcolor" };

        /// <summary>
        /// <see cref="IBatchCommand.ExecuteBatch"/>
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // test input parameter
            if (arguments == null)
            {
                // A null array is rejected separately from an empty one.
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                // Any argument at all fails. The exception gets the command path, the number of
                // arguments given and 0 as the number allowed.
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            VisualEditor activeEditor = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            // If no editor is open, the command ends without any message.
            if (activeEditor != null)
            {
                // Null is passed as the only argument.
                activeEditor.OpenBackgroundEditor(null);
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
                // The icon is looked up with this command's runtime type and the resource name;
                // LargeIcon returns the same icon.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
                    "PELTELOR.ElreVia.VisualEditor.Resources.BackgroundSelection.ico");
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
