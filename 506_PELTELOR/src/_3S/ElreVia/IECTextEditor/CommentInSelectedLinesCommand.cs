/*
 * Removes a line-comment prefix from each selected line of the focused IEC text editor, as the
 * counterpart of CommentOutSelectedLinesCommand. CommandHelper's focus checks decide when the
 * command is visible and enabled, and ExecuteBatch does the work. It validates the batch call,
 * skips read-only buffers, then edits every selected line inside one compound buffer action. The
 * prefix it looks for is the other command's constant, either as is or with trailing whitespace
 * trimmed, so the two commands stay matched if that constant changes.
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

    [TypeGuid("{012E6601-FC48-457F-8280-19F59B6C4A51}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_uncomment.htm")]
    public class CommentInSelectedLinesCommand : IStandardCommand
    {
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
            get { return Strings.UncommentSelectedLines; }
        }

        /// <summary>
        /// Enabled only when an IEC text editor has focus and its buffer accepts edits, while
        /// visibility needs just the focused editor.
        /// </summary>
        public bool Enabled
        {
            get { return CommandHelper.IsActiveEditorIecTextEditor() && !CommandHelper.IsBufferReadOnlyOrNotPresent(); }
        }
        /// <summary>
        /// The commenting prefix without its trailing whitespace, so a line like "//x", whose
        /// prefix lacks the space, still matches.
        /// </summary>
        private readonly string stCommentStringTrimmed = CommentOutSelectedLinesCommand.COMMENTING_STRING_ST_LINE.TrimEnd();
        private readonly string[] stBatchCommand = { "text_editor_base", "comment_in_selected_lines" };

        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // This command takes no arguments, so any non-empty array is rejected and the received
            // count is reported.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // Without a main frame there is no focused editor to act on, so non-interactive runs
            // are refused.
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

                // A null or empty selection falls through without touching the buffer.
                int[] lines = textEditor.SynEdControl.SelectedLines;
                if (lines != null && lines.Length > 0)
                {
                    // Uncomment lines
                    textEditor.SynEdControl.Buffer.BeginCompoundAction();
                    foreach (int line in lines)
                    {
                        string textLine = textEditor.SynEdControl.Buffer.GetLineText(line);
                        string trimmedLine = textLine.TrimStart();
                        // Branches go from most to least specific: the full prefix at column 0,
                        // the trimmed prefix at column 0, then the same two after leading
                        // whitespace. The full "// " is tried before "//" so that its space is
                        // removed as well. Lines matching none of the branches stay as they are.
                        if (textLine.StartsWith(CommentOutSelectedLinesCommand.COMMENTING_STRING_ST_LINE))
                        {
                            // The start offset is read again for each line, because earlier
                            // removals have already shifted the buffer text.
                            int nrLineStartOffset = textEditor.SynEdControl.Buffer.GetLineStartOffset(line);
                            textEditor.SynEdControl.Buffer.Remove(nrLineStartOffset, CommentOutSelectedLinesCommand.COMMENTING_STRING_ST_LINE.Length);
                        }
                        else if (textLine.StartsWith(stCommentStringTrimmed))
                        {
                            int nrLineStartOffset = textEditor.SynEdControl.Buffer.GetLineStartOffset(line);
                            textEditor.SynEdControl.Buffer.Remove(nrLineStartOffset, stCommentStringTrimmed.Length);
                        }
                        else if (trimmedLine.StartsWith(CommentOutSelectedLinesCommand.COMMENTING_STRING_ST_LINE))
                        {
                            int nrLineStartOffset = textEditor.SynEdControl.Buffer.GetLineStartOffset(line);
                            // Leading whitespace is removed along with the prefix. For "    // x"
                            // the trimmed line is "// x", so 3 + (8 - 4) = 7 characters go and "x"
                            // remains.
                            int nrLengthToRemove = CommentOutSelectedLinesCommand.COMMENTING_STRING_ST_LINE.Length + (textLine.Length - trimmedLine.Length);
                            textEditor.SynEdControl.Buffer.Remove(nrLineStartOffset, nrLengthToRemove);
                        }
                        else if (trimmedLine.StartsWith(stCommentStringTrimmed))
                        {
                            int nrLineStartOffset = textEditor.SynEdControl.Buffer.GetLineStartOffset(line);
                            int nrLengthToRemove = stCommentStringTrimmed.Length + (textLine.Length - trimmedLine.Length);
                            textEditor.SynEdControl.Buffer.Remove(nrLineStartOffset, nrLengthToRemove);
                        }
                    }
                    textEditor.SynEdControl.Buffer.EndCompoundAction();

                }
            }
        }

        public void AddedToUI() { }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.IECTextEditor.Resources.UncommentSmall.ico"); }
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
