/*
 * Undoes the last edit in whatever currently handles the command, chosen again on each query and
 * each run. A focused TextBoxBase uses its own CanUndo and Undo. The editor type named by
 * strSynEditor is driven by reflection on the members of the same names. Otherwise the command
 * Guid goes to the focused active view. It belongs to the undo and redo category and is kept out
 * of context menus.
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
	[TypeGuid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.editCommands.undoredo.chm::/Undo.htm")]
	public class EditUndoCommand : IStandardCommand
    {
		public void AddedToUI()
        {}

		public void RemovedFromUI()
        {}

        //--------------------------------------------------------------------------

        public static Guid Guid
        { get { return ((TypeGuidAttribute)typeof(EditUndoCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        /// <summary>
        /// BatchCommand returns this one array every time; it reaches
        /// StandardCommandHelper.ExecuteBatch when the view handles the command.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[] { "edit", "undo" };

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
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditUndoDescription");
            }
        }

        public bool Enabled
		{
			get
			{
                // Null when no focused text control claims the command, including when
                // ISuppressStandardControlHandling passes this Guid to the view.
                object cmdTarget= StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
				if (cmdTarget != null)
				{
					TextBoxBase txtBox = cmdTarget as TextBoxBase;
					// Follows the text box's own undo state, so the command turns disabled as soon
					// as the box has nothing to undo.
					if (txtBox != null)
						return txtBox.CanUndo;
					// The editor is matched by full type name, so its CanUndo property is read
					// through reflection.
					if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
						return (bool)cmdTarget.GetType().GetProperty("CanUndo").GetGetMethod().Invoke(cmdTarget,null);
				}
				// True only when a frame and an active view exist, the view's control contains
				// focus, and the view can execute this Guid.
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
                    txtBox.Undo();
                    return;
                }
                if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                {
					MethodInfo undoMethod = cmdTarget.GetType().GetMethod("Undo");
					undoMethod.Invoke(cmdTarget, null);
                    return;
                }
            }
            // Throws on any argument or a missing frame; with no focused active view the call
            // returns without undoing.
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
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditUndoName");
            }
        }

        public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditUndo.ico"); }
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
