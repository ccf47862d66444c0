/*
 * Pastes clipboard content into whatever currently handles the command, chosen again on each query
 * and each run. A focused TextBoxBase uses its own Paste. The editor type named by strSynEditor is
 * driven by reflection on CanPaste and Paste. Otherwise the command Guid goes to the focused
 * active view. Unlike copy, cut and delete, paste needs no selection, so a text box enables it
 * unconditionally.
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
	[TypeGuidAttribute("{73A7678B-2707-44f6-963B-8A4B3C05A331}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_cmd_standard_edit_commands.htm")]
	[AssociatedOnlineHelpTopicAttribute("core.editCommands.clipboard.chm::/Paste.htm")]
	public class EditPasteCommand : IStandardCommand
    {
		public void AddedToUI()
        {}

		public void RemovedFromUI()
        {}

        //--------------------------------------------------------------------------

        public static Guid Guid
        { get { return ((TypeGuidAttribute)typeof(EditPasteCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

		/// <summary>
		/// The same static array is returned by BatchCommand on every read and is passed on when
		/// the command falls back to the view.
		/// </summary>
		static readonly string[] BATCH_COMMAND = new string[] { "edit", "paste" };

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
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditPasteDescription");
            }
        }

        public bool Enabled
        {
            get 
            {
                // Null when no focused text control claims the command, for example when
                // ISuppressStandardControlHandling routes this Guid to the view.
                object cmdTarget = StandardCommandHelper.GetFocusedTextEditorIfHandlesCmdDirectly(Guid);
                if (cmdTarget != null)
                {
                    // Any claiming text box enables paste, whatever the clipboard holds and
                    // whether or not text is selected.
                    if (cmdTarget is TextBoxBase)
                        return true;
                    // The editor is matched by full type name and answers through its CanPaste
                    // property, read by reflection.
                    if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                        return (bool)cmdTarget.GetType().GetProperty("CanPaste").GetGetMethod().Invoke(cmdTarget, null);
                }
                // True only with a frame and an active view whose control contains focus and which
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
                    txtBox.Paste();
                    return;
                }
                if (cmdTarget.GetType().FullName == StandardCommandHelper.strSynEditor)
                {
					MethodInfo pasteMethod = cmdTarget.GetType().GetMethod("Paste");
					pasteMethod.Invoke(cmdTarget, null);
					return;
                }
            }
            // Throws for any argument or a missing frame; with no focused active view the command
            // does nothing.
            StandardCommandHelper.ExecuteBatch(Guid, BatchCommand, arguments);
        }

        public Icon LargeIcon
        { get { return this.SmallIcon; } }

        public string Name
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditPasteName");
            }
        }

        public Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.EditCommands.Resources.EditPaste.ico"); }
		}

		public string ToolTipText
		{
			get { return this.Name; }
		}

        public bool IsVisible(bool bContextMenu)
        {
            // In a context menu the command appears only while some clipboard-category command is
            // enabled; elsewhere it is always shown.
            return !bContextMenu || StandardCommandHelper.AnyEnabled();
        }

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }
	}
}
