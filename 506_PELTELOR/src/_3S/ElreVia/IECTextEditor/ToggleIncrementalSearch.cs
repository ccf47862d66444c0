/*
 * Toggle command that shows or hides the incremental search bar of the focused IEC text editor. It
 * never appears in the context menu, is enabled whenever such an editor has focus, and reports
 * itself checked while that editor's search bar is visible. ExecuteBatch applies the same argument
 * and frame checks as the other text editor commands, then calls ToggleControl.
 */
using System;

using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.IECTextEditor
{
    // The editor class, not the namespace _3S.ElreVia.IECTextEditor names from here.
    using IECTextEditor = PELTELOR.ElreVia.IECTextEditor.IECTextEditor;

    [TypeGuid("{08C97F66-B323-4D64-A6EB-565B6B30FB7A}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_toggle_incrementalsearch.htm")]
    public class ToggleIncrementalSearch : IToggleCommand
    {
        #region commands

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && CommandHelper.IsActiveEditorIecTextEditor();
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Strings.Command_IncSearch_Desc; }
        }

        public string Name
        {
            get { return Strings.Command_IncSearch_Name; }
        }

        public bool Enabled
        {
            get { return CommandHelper.IsActiveEditorIecTextEditor(); }
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            // The editor is looked up through focus at call time, so the bar toggled belongs to
            // whichever editor is focused right now.
            IECTextEditor textEditor = CommandHelper.GetActiveIecTextEditor();
            textEditor.IncSearchControl.ToggleControl();
        }

        public void AddedToUI() { }

        public Icon SmallIcon
        {
            // No icon is supplied, so LargeIcon is null as well.
            get { return null; }
        }

        public void RemovedFromUI() { }

        public Guid Category
        {
            get { return CommandHelper.TEXT_COMMAND_CATEGORY; }
        }

        private readonly string[] stBatchCommand = { "text_editor_base", "toggle_incrementalsearch" };


        public string[] BatchCommand
        {
            get { return stBatchCommand; }
        }

        /// <summary>
        /// Shown as a plain check mark rather than a radio item.
        /// </summary>
        public bool RadioCheck
        {
            get { return false; }
        }

        public bool Checked
        {
            get
            {
               IECTextEditor textEditor = CommandHelper.GetActiveIecTextEditor();
               // Reads as unchecked when no IEC text editor has focus.
               return textEditor != null && textEditor.IncSearchControl.Visible;
            }
        }

        #endregion
    }
}
