/*
 * Cuts the current selection, so the text is removed and placed on the clipboard. Each query and
 * each run picks the target again. A focused TextBoxBase uses its own Cut. The editor type named
 * by strSynEditor is driven by reflection on CanCut and Cut. Otherwise the command Guid goes to
 * the focused active view. Enabled mirrors ExecuteBatch, so a command shown as enabled acts on the
 * same target it was checked against.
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
	[TypeGuidAttribute("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.editCommands.clipboard.chm::/Cut.htm")]
	public class EditCutCommand : IStandardCommand
    {
		public void AddedToUI()
        {}

		public void RemovedFromUI()
        {}

        //--------------------------------------------------------------------------

        public static Guid Guid
        { get { return ((TypeGuidAttribute)typeof(EditCutCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        /// <summary>
        /// Shared static array returned by BatchCommand; StandardCommandHelper.ExecuteBatch uses it
        /// to name the command in its exceptions.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "edit", "cut" };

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
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditCutDescription");
            }
        }

        public bool Enabled
        {
            get
            {
                // Null when no text control has focus, or when ISuppressStandardControlHandling
                // reports that the view handles this Guid.
                object cmdTarget = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
                if (cmdTarget != null)
                {
                    TextBoxBase txtBox = cmdTarget as TextBoxBase;
                    // Cutting needs selected text: a caret with no selection gives SelectionLength
                    // 0 and disables the command.
                    if (txtBox != null)
                        return txtBox.SelectionLength > 0;
                    // The editor is matched by full type name, so its CanCut property is read
                    // through reflection, not through a compiled reference.
                    if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                        return (bool)cmdTarget.GetType().GetProperty("CanCut").GetGetMethod().Invoke(cmdTarget, null);
                }
                // True only when the active view's control contains focus and the view reports it
                // can execute this Guid.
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
                    txtBox.Cut();
                    return;
                }
                if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                {
					MethodInfo cutMethod = cmdTarget.GetType().GetMethod("Cut");
					cutMethod.Invoke(cmdTarget, null);
					return;
                }
            }
            // Rejects any argument, throws without a frame, and does nothing when the active view
            // is missing or does not contain focus.
            StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
        }

        public Icon LargeIcon
        { get { return this.SmallIcon; } }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditCutName");
            }
        }

		public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditCut.ico"); }
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

        public bool IsVisible(bool bContextMenu)
        {
            // In a context menu the command shows only if at least one clipboard-category command
            // is enabled; in other places it is always visible.
            return !bContextMenu || StandardCommandHelper.AnyEnabled();
        }

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }
	}
}
