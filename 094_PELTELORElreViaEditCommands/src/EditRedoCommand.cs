/*
 * Redoes the last undone edit either in the editor control named by strSynEditor, through
 * reflection on CanRedo and Redo, or in the focused active view by command Guid. There is no
 * TextBoxBase route. When a plain text box claims the command, Enabled and ExecuteBatch both fall
 * through to the view, which then decides. The command belongs to the undo and redo category and
 * is kept out of context menus.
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
	[TypeGuidAttribute("{871B29A1-9E9F-47f9-A5CE-D56C40976743}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.editCommands.undoredo.chm::/redo.htm")]
	public class EditRedoCommand : IStandardCommand
    {
		public void AddedToUI()
        {}

		public void RemovedFromUI()
        {}

        //--------------------------------------------------------------------------

        public static Guid Guid
        { get { return ((TypeGuidAttribute)typeof(EditRedoCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        /// <summary>
        /// Returned as is by BatchCommand and passed to StandardCommandHelper.ExecuteBatch, which
        /// names the command in its exceptions.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "edit", "redo" };

        // ----------------------
        // ICommand implementation

        public string[] BatchCommand
        { get { return BATCH_COMMAND; } }

        public Guid Category
        { get { return EditUndoRedoCommandCategory.Guid; } }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditRedoDescription");
            }
        }

        public bool Enabled
		{
			get
			{
                object cmdTarget = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
                // The helper may return a focused TextBoxBase, but only the editor type is handled
                // here; every other case goes on to the view check.
                if (cmdTarget != null && cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                    return (bool)cmdTarget.GetType().GetProperty("CanRedo").GetGetMethod().Invoke(cmdTarget, null);
                // True only when a frame and an active view exist, the view's control contains
                // focus, and the view accepts this Guid.
                return StandardCommandHelper.IsEnabled(Guid);
            }
		}

        public void ExecuteBatch(string[] arguments)
        {
            object cmdTarget = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
            if (cmdTarget != null)
            {
                // A TextBoxBase returned by the helper skips this block and reaches the view
                // fallback below.
                if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                {
					MethodInfo redoMethod = cmdTarget.GetType().GetMethod("Redo");
					redoMethod.Invoke(cmdTarget, null);
                    return;
                }
            }
            // Throws on any argument or a missing frame; when the active view lacks focus the call
            // returns without redoing anything.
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
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditRedoName");
            }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditRedo.ico"); }
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

        /// <returns><c>false</c> für Kontextmenüs; bekommt aber MenuItems in Buttonleisten.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu;
        }

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }
	}
}
