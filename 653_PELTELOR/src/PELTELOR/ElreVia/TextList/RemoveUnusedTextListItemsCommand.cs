using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

using System;
using System.Drawing;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Command to remove unused text list items.
    /// </summary>
    [TypeGuid("8F79C0EA-8087-42bc-B1EA-7A68481CBDEA")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_remove_unused_text_ids.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/remove_unused_text_ids.htm")]
    public class RemoveUnusedTextListItemsCommand : IStandardCommand
    {
        /// <summary>
        /// Creates the batch arguments.
        /// </summary>
        /// <returns>A list of arguments</returns>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        /// <returns>The tool tip text of this command.</returns>
        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Determines whether this command is visible in the main menu or the toolbar.
        /// </summary>
        /// <param name="bContextMenu">Indicates whether the command is used in the main menu or the toolbar.</param>
        /// <returns>
        /// <c>True</c> if the command is for the main menu; <c>false</c> if the command is for the toolbar.
        /// </returns>
        public bool IsVisible(bool bContextMenu)
        {
            return TextListCommandHelper.TextListEditorActive;
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <returns>Smallicon</returns>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns>The full description of this command.</returns>
        public string Description
        {
            get { return Strings.TextListRemoveUnusedItems_Description; }
        }

        /// <summary>
        /// Gets the command's name.
        /// </summary>
        /// <value>The text of the command used as a label for menus or buttons.</value>
        public string Name
        {
            get { return Strings.TextListRemoveUnusedItems_Name; }
        }

        /// <summary>
        /// Determines whether this command is enabled.
        /// </summary>        
        public bool Enabled
        {
            get 
            {
                TextListEditor current = TextListCommandHelper.CurrentTextListEditor;
                // Removal is offered only when the edited object is named "GlobalTextList"; the
                // name is compared exactly, including case.
                if (current != null && APEnvironment.ObjectMgr.GetMetaObjectStub(current.ProjectHandle, current.ObjectGuid).Name.Equals("GlobalTextList")) return true;
                return false;
            }
        }

        /// <summary>
        /// Removes the unused records of the given or the currently edited text list.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new System.ArgumentNullException("arguments");
            }

            // Zero arguments use the active editor; one argument is read as a text list GUID.
            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }

            Guid tlGuid = Guid.Empty;
            TextListEditor editor = null;
            if (arguments.Length == 0)
            {
                editor = TextListCommandHelper.CurrentTextListEditor;
            }

            if (arguments.Length == 1)
            {
                try
                {
                    tlGuid = new Guid(arguments[0]);
                }
                catch
                {
                    tlGuid = Guid.Empty;
                }
            }

            // An unparsable GUID with no active editor makes the call do nothing.
            if (tlGuid != Guid.Empty || editor != null)
            {
                if (editor != null)
                {
                    // Only reached with zero arguments, where tlGuid is still empty and the
                    // editor's object is used instead.
                    tlGuid = editor.ObjectGuid;
                }
                
                // Editors are saved first so that usage is worked out from the saved project
                // state.
                APEnvironment.Engine.EditorManager.SaveAllEditors(true);
                Utilities.RemoveUnusedTextListRecords(tlGuid);
            }
        }

        /// <summary>
        /// This is called by the host after the command has been added to the UI.
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <returns>A small icon (16x16).</returns>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.ImportSmall.ico");
            }
        }

        /// <summary>
        /// This is called by the host just before the command is removed from the UI.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        ///<summary>
        /// Gets the category's GUID.
        /// </summary>
        /// <returns>The category's GUID.</returns>
        public System.Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }

        //static, so not each instance of RemoveUnusedTextListItemsCommands needs to hold this reference
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "remove_unused_items" };

        ///<summary>
        /// The batch command used to execute this command. This also identifies the command for the GetCommand batch command.
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }       
    }
}
