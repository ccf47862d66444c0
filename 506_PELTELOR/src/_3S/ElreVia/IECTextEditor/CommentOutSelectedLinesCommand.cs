/*
 * Prefixes every selected line of the focused IEC text editor with COMMENTING_STRING_ST_LINE,
 * relying on CommandHelper for visibility, enablement and finding the editor. ExecuteBatch
 * validates the batch call the same way as its uncomment counterpart and returns silently for a
 * read-only buffer. It then inserts the prefix at column 0 of each selected line within one
 * compound buffer action.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls;

namespace _3S.ElreVia.IECTextEditor
{
    // The editor class, not the namespace _3S.ElreVia.IECTextEditor names from here.
    using IECTextEditor = PELTELOR.ElreVia.IECTextEditor.IECTextEditor;

    [TypeGuid("{5E0619DE-D6F4-4F62-A9A0-9C60D44A311D}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_comment_out.htm")]
    public class CommentOutSelectedLinesCommand : IStandardCommand
    {
        /// <summary>
        /// Shared with CommentInSelectedLinesCommand, which strips this string or its trimmed form,
        /// so changing it changes what both commands insert and recognise.
        /// </summary>
        internal const string COMMENTING_STRING_ST_LINE = "// ";
        #region commands

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get { return Name; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return CommandHelper.IsActiveEditorIecTextEditor();
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Description
        {
            get { return Name; }
        }

        public string Name
        {
            get { return Strings.CommentOutSelectedLines; }
        }

        public bool Enabled
        {
            get { return CommandHelper.IsActiveEditorIecTextEditor() && !CommandHelper.IsBufferReadOnlyOrNotPresent(); }
        }

        private readonly string[] stBatchCommand = { "text_editor_base", "comment_out_selected_lines" };

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // Batch callers must pass an empty array, and null is rejected separately above.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // The command needs the interactive frame to reach a focused editor.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            IECTextEditor textEditor = CommandHelper.GetActiveIecTextEditor();
            if (textEditor != null)
            {
                //check whether buffer is readonly or not    
                if (textEditor.SynEdControl.Buffer.ReadOnly)
                    return;

                // A null or empty selection leaves the buffer unchanged.
                int[] lines = textEditor.SynEdControl.SelectedLines;

                if (lines != null && lines.Length > 0)
                {
                    // Comment out lines
                    textEditor.SynEdControl.Buffer.BeginCompoundAction();
                    foreach (int line in lines)
                    {
                        // The prefix goes in at column 0 whatever the line holds, so indentation
                        // is kept after it and empty lines are prefixed too. An already commented
                        // line gets a second prefix, so "// x" becomes "// // x".
                        textEditor.SynEdControl.Buffer.InsertAtColumn(line, 0, COMMENTING_STRING_ST_LINE);
                    }
                    textEditor.SynEdControl.Buffer.EndCompoundAction();

                }
            }
        }

        public void AddedToUI() { }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.IECTextEditor.Resources.CommentOutSmall.ico"); }
        }

        public void RemovedFromUI() { }

        public Guid Category
        {
            get { return CommandHelper.TEXT_COMMAND_CATEGORY; }
        }

        public string[] BatchCommand
        {
            get { return stBatchCommand; }
        }

        #endregion
    }
}
