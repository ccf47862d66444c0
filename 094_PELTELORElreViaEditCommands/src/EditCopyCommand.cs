/*
 * Copies the current selection by one of three routes, chosen again on every query and every run.
 * A focused TextBoxBase is driven through its own Copy. The control whose type name equals
 * strSynEditor is driven by reflection on its CanCopy property and Copy method. Otherwise the
 * command Guid goes to the focused active view. Enabled and ExecuteBatch take the same route, so
 * the state shown in the UI matches what running the command does.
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
	[TypeGuidAttribute("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.editCommands.clipboard.chm::/copy.htm")]
	public class EditCopyCommand : IStandardCommand
    {
		public void AddedToUI()
        {}

		public void RemovedFromUI()
        {}

        //--------------------------------------------------------------------------

        public static Guid Guid
        { get { return ((TypeGuidAttribute)typeof(EditCopyCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        /// <summary>
        /// BatchCommand hands out this same static array each time, and ExecuteBatch passes it on
        /// for use in batch exceptions.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "edit", "copy" };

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
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditCopyDescription");
            }
        }

        public bool Enabled
        {
            get 
            {
                // Null means no focused text control claims the command: none has focus, or
                // ISuppressStandardControlHandling asked for the view to handle this Guid.
                object cmdTarget = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
                if (cmdTarget != null)
                {
                    TextBoxBase txtBox = cmdTarget as TextBoxBase;
                    // Copy needs a real selection: with three characters selected SelectionLength
                    // is 3 and the command is enabled; with only a caret it is 0 and disabled.
                    if (txtBox != null)
                        return txtBox.SelectionLength > 0;
                    // The editor is recognized by its full type name, not by a type reference, so
                    // its CanCopy property is read by reflection.
                    if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                        return (bool)cmdTarget.GetType().GetProperty("CanCopy").GetGetMethod().Invoke(cmdTarget, null);
                }
                // Reached when no text control claims the command; true only if a frame and active
                // view exist, the view's control contains focus, and the view accepts this Guid.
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
                    txtBox.Copy();
                    return;
                }
                if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                {
					MethodInfo copyMethod = cmdTarget.GetType().GetMethod("Copy");
					copyMethod.Invoke(cmdTarget, null);
					return;
                }
            }
            // Throws when arguments is non-empty or there is no frame; with a frame but no focused
            // active view it returns without doing anything.
            StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
        }

        /// <summary>
        /// Both icon sizes load the same icon resource.
        /// </summary>
        public Icon LargeIcon
        { get { return this.SmallIcon; } }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditCopyName");
            }
        }

        public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditCopy.ico"); }
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

        public bool IsVisible(bool bContextMenu)
        {
            // Outside context menus the command is always shown; inside one it appears when any
            // clipboard-category command reports enabled.
            return !bContextMenu || StandardCommandHelper.AnyEnabled();
        }

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }
	}
}
