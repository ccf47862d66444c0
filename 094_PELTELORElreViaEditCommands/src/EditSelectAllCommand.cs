/*
 * Selects all content in whatever currently handles the command, chosen again on each query and
 * each run. A focused TextBoxBase uses its own SelectAll. The editor type named by strSynEditor is
 * driven by reflection on CanSelectAll and SelectAll. Otherwise the command Guid goes to the
 * focused active view. It belongs to the clipboard category, so AnyEnabled also counts it, and it
 * has no icon.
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
	[TypeGuidAttribute("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.editCommands.clipboard.chm::/select_all.htm")]
	public class EditSelectAllCommand : IStandardCommand
    {
		public void AddedToUI()
        {}

		public void RemovedFromUI()
        {}

        //--------------------------------------------------------------------------

        public static Guid Guid
        { get { return ((TypeGuidAttribute)typeof(EditSelectAllCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        //--------------------------------------------------------------------------

        static readonly string[] BATCH_COMMAND = new string[] { "edit", "selectall"};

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
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditSelectAllDescription");
            }
        }

        public bool Enabled
        {
            get 
            {
                // Null when no text control has focus or when the view claims this Guid through
                // ISuppressStandardControlHandling.
                object cmdTarget = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
                if (cmdTarget != null)
                {
                    // Any claiming text box enables the command, even when it holds no text.
                    if (cmdTarget is TextBoxBase)
                        return true;
                    // The editor is matched by full type name and asked through its CanSelectAll
                    // property via reflection.
                    if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                        return (bool)cmdTarget.GetType().GetProperty("CanSelectAll").GetGetMethod().Invoke(cmdTarget, null);
                }
                // True only when the active view's control contains focus and the view can execute
                // this Guid.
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
                    // Selection changes only; the text and the clipboard stay as they are.
                    txtBox.SelectAll();
                    return;
                }
                if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                {
					MethodInfo selectAllMethod = cmdTarget.GetType().GetMethod("SelectAll");
					selectAllMethod.Invoke(cmdTarget, null);
					return;
                }
            }
            // Non-empty arguments or a missing frame throw; without a focused active view nothing
            // happens.
            StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
        }

        public Icon LargeIcon
        { get { return this.SmallIcon; } }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditSelectAllName");
            }
        }

		public Icon SmallIcon
		{
            // With no small icon, LargeIcon, which returns SmallIcon, is null as well.
            get { return null; }
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

        public bool IsVisible(bool bContextMenu)
        {
            // Unlike the other clipboard commands, it shows in a context menu only when it is
            // enabled itself, not when any command in its category is.
            return !bContextMenu || Enabled;
        }

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }
	}
}
