/*
 * Context-menu toggle for the global inline monitoring option in IEC text editors. Checked mirrors
 * OptionsHelper.EnableInlineMonitoring, and ExecuteBatch inverts it. Unlike the other commands
 * here, it does not use CommandHelper's focus search. It is enabled when the frame's active view
 * is a POU editor whose implementation view is an IEC text editor.
 */
using System;

using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.POUEditor;


using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace _3S.ElreVia.IECTextEditor
{
    // The editor class, not the namespace _3S.ElreVia.IECTextEditor names from here.
    using IECTextEditor = PELTELOR.ElreVia.IECTextEditor.IECTextEditor;

    [TypeGuid("{35A166EE-6A30-44F3-A37A-94F7A096A080}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_toggle_inline_monitoring.htm")]
    public class ToggleInlineMonitoringCommand : IToggleCommand
    {
        /// <summary>
        /// Same GUID value as CommandHelper.TEXT_COMMAND_CATEGORY, so this command is grouped with
        /// the other text editor commands.
        /// </summary>
        internal static readonly System.Guid TEXT_COMMAND_CATEGORY = new System.Guid("{457ACEE4-2A8F-4ea1-A351-8FA9A7A982D3}");
        private readonly string[] stBatchCommand = { "text_editor_base", "toggle_inline_monitoring" };

        #region commands

        public bool RadioCheck
        {
            get
            {
                return false;
            }
        }

        public bool Checked
        {
            get
            {
                return OptionsHelper.EnableInlineMonitoring;
            }
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public Guid Category
        {
            get { return TEXT_COMMAND_CATEGORY; }
        }

        public string Name
        {
            get { return Strings.EnableInlineMonitoring; }
        }

        public string Description
        {
            get { return Name; }
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public bool Enabled
        {
            get { return IsActiveEditorIecTextEditor(); }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Offered only in context menus, and only for an IEC text editor view.
            return bContextMenu && IsActiveEditorIecTextEditor();
        }

        public string[] BatchCommand
        {
            get { return stBatchCommand; }
        }

        public void ExecuteBatch(string[] arguments)
        {
            // Each call flips the stored option, and the arguments are not inspected.
            OptionsHelper.EnableInlineMonitoring = !OptionsHelper.EnableInlineMonitoring;
        }

        #endregion

        /// <summary>
        /// returns true iff the active editor content view is Iec text editor
        /// </summary>
        private bool IsActiveEditorIecTextEditor()
        {
            // With no frame there is no active view, so the check fails.
            if (APEnvironment.Engine.Frame != null)
            {
                IPOUEditor editor = APEnvironment.Engine.Frame.ActiveView as IPOUEditor;
                // A POU editor whose implementation view is some other editor also yields false.
                if (editor != null && editor.ImplementationEditorView is IECTextEditor)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
