/*
 * Deletes the current selection without touching the clipboard. On each query and each run the
 * target is chosen again. A focused TextBoxBase has its selection replaced. The editor type named
 * by strSynEditor is driven by reflection on CanDelete and Delete. Otherwise the command Guid goes
 * to the focused active view. Enabled and ExecuteBatch follow the same order, so the enabled state
 * describes the same target the run would act on.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.EditCommands
{
	[TypeGuidAttribute("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.editCommands.clipboard.chm::/delete_command.htm")]
	public class EditDeleteCommand : IStandardCommand
    {
		public void AddedToUI()
        {}

		public void RemovedFromUI()
        {}

        //--------------------------------------------------------------------------

        public static Guid Guid
        { get { return ((TypeGuidAttribute)typeof(EditDeleteCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        /// <summary>
        /// One shared array, returned unchanged by BatchCommand and passed to
        /// StandardCommandHelper.ExecuteBatch.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "edit", "delete" };

        // ----------------------
        // ICommand implementation

        public string[] BatchCommand
        { get { return BATCH_COMMAND; } }

        public Guid Category
        { get { return EditClipboardCommandCategory.Guid; } }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditDeleteDescription");
            }
        }

        public bool Enabled
        {
            get 
            {
                // Null when no text control claims the command, including when the view handles
                // this Guid through ISuppressStandardControlHandling.
                object cmdTarget = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
                if (cmdTarget != null)
                {
                    TextBoxBase txtBox = cmdTarget as TextBoxBase;
                    // Only a non-empty selection enables deleting; for a selection of 5 characters
                    // SelectionLength is 5, for a bare caret it is 0.
                    if (txtBox != null)
                        return txtBox.SelectionLength > 0;
                    if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                        return (bool)cmdTarget.GetType().GetProperty("CanDelete").GetGetMethod().Invoke(cmdTarget, null);
                }
                return StandardCommandHelper.IsEnabled(Guid);
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
            object cmdTarget = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
            if (cmdTarget != null)
            {
                TextBoxBase txtBox = cmdTarget as TextBoxBase;
                if (txtBox != null)
                {
                    // Replacing the selected text removes exactly the selected characters; unlike
                    // Cut, the clipboard keeps its contents.
                    txtBox.SelectedText = string.Empty;
                    return;
                }
                // The editor is identified by full type name, so its Delete method is looked up
                // and called by reflection.
                if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                {
					MethodInfo deleteMethod = cmdTarget.GetType().GetMethod("Delete");
					deleteMethod.Invoke(cmdTarget, null);
					return;
                }
            }
            // Hands the Guid to the active view only if its control contains focus; non-empty
            // arguments or a missing frame raise batch exceptions instead.
            StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
        }

        public Icon LargeIcon
        { get { return this.SmallIcon; } }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditDeleteName");
            }
        }

        public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditDelete.ico"); }
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

        public bool IsVisible(bool bContextMenu)
        {
            // Shown in context menus only while some clipboard-category command is enabled; it is
            // always visible elsewhere.
            return !bContextMenu || StandardCommandHelper.AnyEnabled();
        }

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }
	}
}
