/*
 * Defines the text-editor commands: insert/overwrite toggle, go to line, insert file as text,
 * upper- and lowercase, bracket navigation, whitespace and indentation-guide views, and expand or
 * collapse all folds. Each command gives the host its menu and toolbar text, icons, visibility and
 * enabled state, plus a batch entry point. CreateBatchArguments gathers arguments, from a dialog
 * for go-to-line and insert-file and as an empty array for the rest. ExecuteBatch then checks the
 * argument count and acts on the editor from Common.FocusedSynEdControl, fetched again on every
 * call and never stored. Editor work goes through static Common helpers that take plain objects,
 * while the two view toggles change global options through OptionsHelper. Every command reports
 * the category Guid that TextEditorCommandCategory reads from its own attribute.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.Controls;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TextEditorBase
{
    /// <summary>
    /// Toggles the focused editor between insert and overwrite mode, and shows as checked while
    /// overwrite is on.
    /// </summary>
    [TypeGuidAttribute("{012502CA-ABFB-41cb-90FA-EBD2DCAD1813}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_overwrite_mode.htm")]
    [AssociatedOnlineHelpTopic(@"core.TextEditorBase.textEditor.chm::/Overwrite_Mode.htm")]        
    public class ToggleInsertModeCommand : IToggleCommand
    {

        #region overrides/implements of ICommand members                     

        /// <summary>
        /// The toggle needs no arguments, so it returns an empty array. Contrast GoToLineCommand,
        /// where null goes with a cancelled dialog.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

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
                // The focused editor is looked up on each read. With no editor focused the command
                // reports unchecked instead of asking a null control.
                object oSynEdControl = Common.FocusedSynEdControl;
                
                if (oSynEdControl == null)
                    return false;

                return Common.SynEdControl_GetOverwrite(oSynEdControl);
            }
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.ToggleInsertModeCommand_Description;
            }
        }

        /// <summary>
        /// The command never appears in a context menu. Elsewhere it is visible exactly when
        /// Enabled is true, that is, while an editor has focus.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return ((!bContextMenu) && Enabled);
        }

        public string Name
        {
            get
            {
                return Properties.Resources.ToggleInsertModeCommand_Name;
            }
        }

        public bool Enabled
        {
            get
            {
                return (Common.FocusedSynEdControl != null);
            }
        }

        /// <summary>
        /// Exactly zero arguments are accepted: null throws ArgumentNullException and any extra
        /// argument throws BatchTooManyArgumentsException. With no focused editor the call does
        /// nothing and throws nothing.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // The control is fetched again here rather than kept from an earlier Enabled check, so
            // the toggle acts on whichever editor has focus when it runs.
            object oSynEdControl = Common.FocusedSynEdControl;

            if (oSynEdControl != null)
                Common.SynEdControl_SetOverwrite(oSynEdControl, !Common.SynEdControl_GetOverwrite(oSynEdControl));

        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        /// <summary>
        /// Returns the static array itself, the same instance on every call.
        /// </summary>
        public string[] BatchCommand
        {
            get 
            {
                return BATCH_COMMAND;
            }
        }

        #endregion        
        
        #region fields

        /// <summary>
        /// The batch name is a two-part path; every command in this file starts it with "text"
        /// followed by its own verb.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "text", "toggleinsertmode" };

        #endregion
    }
             
    /// <summary>
    /// Moves the caret of the focused editor to the start of a line the user gives as a 1-based
    /// number.
    /// </summary>
    [TypeGuidAttribute("{DFBFD10A-9D9C-4aff-A296-E7D3BDF07193}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_go_to_line.htm")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/go_to_line.htm")]
    [AssociatedOnlineHelpTopic(@"core.TextEditorBase.textEditor.chm::/go_to_line....htm")]
                    
    public class GoToLineCommand : IStandardCommand
    {

        #region overrides/implements of ICommand members

        /// <summary>
        /// Expects an editor to have focus, the same condition Enabled tests; the asserts check
        /// this only in debug builds. Returns the chosen line as a single string on OK and null
        /// when the dialog is cancelled.
        /// </summary>
        public string[] CreateBatchArguments()
        {                        
            object oSynEdControl = Common.FocusedSynEdControl;

            System.Diagnostics.Debug.Assert(oSynEdControl != null);

            object oBuffer = Common.SynEdControl_GetBuffer(oSynEdControl);
            
            System.Diagnostics.Debug.Assert(oBuffer != null);

            GoToLineDialog dlg = new GoToLineDialog();
            dlg.Initialize(Common.SynEdControl_GetCaretLine(oSynEdControl) + 1, Common.Buffer_GetLineCount(oBuffer));

            // The dialog is shown with the main frame form as its owner.
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                return new string[] { dlg.Line.ToString() };
            else
                return null;
        }
        
        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.GoToLineCommand_Description;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return ((!bContextMenu) && Enabled);
        }

        public string Name
        {
            get
            {
                return Properties.Resources.GoToLineCommand_Name;
            }
        }

        public bool Enabled
        {
            get
            {
                return (Common.FocusedSynEdControl != null);
            }
        }

        /// <summary>
        /// Takes exactly one argument, the 1-based line number as text. Zero arguments throw
        /// BatchTooFewArgumentsException and more than one throws BatchTooManyArgumentsException,
        /// both before any editor access.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length < 1)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);

            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);

            // Any exception raised inside is rethrown as BatchExecutionException. This includes
            // the FormatException or OverflowException from Int32.Parse on bad text.
            try
            {

                object oSynEdControl = Common.FocusedSynEdControl;

                if (oSynEdControl != null)
                {
                    // Converts the 1-based argument back to the buffer's 0-based index: "10"
                    // becomes 9.
                    System.Int32 iLine = Int32.Parse(arguments[0]) - 1;

                    
                    object oBuffer = Common.SynEdControl_GetBuffer(oSynEdControl);
                
                    System.Diagnostics.Debug.Assert(oBuffer != null);

                    // The caret is positioned by character offset, not by line. The line index is
                    // therefore turned into the offset where that line starts, and the caret lands
                    // in its first column.
                    Common.SynEdControl_SetCaretPosition(oSynEdControl, Common.Buffer_GetLineStartOffset(oBuffer, iLine));
                }
            }
                       
            catch(System.Exception e)
            {
                // Only the message of the caught exception is carried over; its type and stack
                // trace are not kept in the new exception.
                throw new BatchExecutionException(this.BatchCommand, e.Message);            
            }            
                        
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        public string[] BatchCommand
        {
            get 
            {
                return BATCH_COMMAND;
            }
        }

        #endregion

        #region fields

        private static readonly string[] BATCH_COMMAND = new string[] { "text", "gotoline" };

        #endregion
    }


    /// <summary>
    /// Reads a file the user picks and inserts its whole text at the caret of the focused editor,
    /// refusing content that contains a NUL character.
    /// </summary>
    [TypeGuidAttribute("{C1E88C90-0294-491c-9E36-73710F679B18}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_insert_file_as_text.htm")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/Insert_File_As_Text.htm")]
    [AssociatedOnlineHelpTopic(@"core.TextEditorBase.textEditor.chm::/Insert_File_As_Text...htm")]
                        
    public class InsertFileAsTextCommand : IStandardCommand
    {

        #region overrides/implements of ICommand members

        /// <summary>
        /// Shows an open-file dialog with a filter and title from resources. Returns the chosen
        /// path as a single argument on OK and null on cancel.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = Properties.Resources.InsertFileAsText_Filter;
            dlg.Title  = Properties.Resources.InsertFileAsText_Title;

            // Fixed identifier passed to both RestoreState and StoreState, which ties this
            // dialog's saved state to one key.
            Guid guid = new Guid(0x5fe47764, 0x4b83, 0x475f, 0xb5, 0x25, 0x20, 0x36, 0xdf, 0x22, 0xd6, 0x16);
            PELTELOR.ElreVia.Controls.Common.FileDialogHelper.RestoreState(dlg, guid);

            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                // State is stored only after OK, so a cancelled dialog leaves the previously
                // stored state unchanged.
                PELTELOR.ElreVia.Controls.Common.FileDialogHelper.StoreState(dlg, guid);
                return new string[] { dlg.FileName };
            }
            else
                return null;            
                
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return ((!bContextMenu) && Enabled);
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.InsertFileAsText_Description;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Resources.InsertFileAsText_Name;
            }
        }

        public bool Enabled
        {
            get
            {
                return (Common.FocusedSynEdControl != null);
            }
        }

        /// <summary>
        /// Takes exactly one argument, the path of the file to insert. Counts are checked before
        /// anything is opened.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length < 1)
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);

            if (arguments.Length > 1)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
                        
            // Declared outside the try block so that the finally block can close the stream
            // whether reading succeeds or throws.
            Stream stream = null;

            try
            {
                object oSynEdControl = Common.FocusedSynEdControl;

                if (oSynEdControl != null)
                {
                    stream = AuthFile.OpenRead(arguments[0]);

                    // The whole file is read into one string before anything is inserted.
                    // StreamReader's default encoding handling applies here.
                    string s = new StreamReader(stream).ReadToEnd();
                    //--- Only insert the file if the text contains no NUL character
                    if(-1 == s.IndexOf('\0'))
                    {
                        // The insertion point is the caret's character offset at this moment; text
                        // after the caret moves right by the inserted length.
                        Int32 iCaretPosition = Common.SynEdControl_GetCaretPosition(oSynEdControl);

                        object oBuffer = Common.SynEdControl_GetBuffer(oSynEdControl);
                
                        System.Diagnostics.Debug.Assert(oBuffer != null);

                        Common.Buffer_Insert(oBuffer, iCaretPosition, s);
                    }
                    else
                    {                                           
                        // A file containing NUL is reported through the message service rather
                        // than thrown, so the batch command returns normally. The path is the
                        // format argument of the resource text.
                        String message = String.Format(Properties.Resources.InsertFileAsText_NotATextFile, arguments[0]);
                        APEnvironment.MessageService.Error(message, "InsertFileAsText_NotATextFile");
                    }
                }
            }

            catch (Exception exc)
            {
                // A failure while opening, reading or inserting is rethrown as
                // BatchExecutionException with only the original message.
                throw new BatchExecutionException(this.BatchCommand, exc.Message);
            }
            
            finally
            {
                // Closes the stream on every path. It stays null when no editor had focus, because
                // the file is then never opened.
                if (stream != null)
                    stream.Close();
            }
                        
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return null;                
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        #endregion

        #region fields

        private static readonly string[] BATCH_COMMAND = { "text", "insertfile" };

        #endregion
    }


    /// <summary>
    /// Converts the selected text of the focused editor to uppercase; the command is enabled only
    /// while the selection is non-empty.
    /// </summary>
    [TypeGuidAttribute("{E6E57377-ECD1-4991-A5F0-C835CFC526B8}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_make_uppercase.htm")]
    [AssociatedOnlineHelpTopic(@"elrevia.textEditor.chm::/make_uppercase.htm")]
    [AssociatedOnlineHelpTopic(@"core.TextEditorBase.textEditor.chm::/make_uppercase.htm")]
    public class MakeUppercaseCommand : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Visibility depends only on focus, not on the selection. The item can therefore be
        /// visible while Enabled is false.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && Common.FocusedSynEdControl != null;
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.MakeUppercase_Description;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Resources.MakeUppercase_Name;
            }
        }

        /// <summary>
        /// False when no editor has focus, when the selected text is null, or when it is empty; for
        /// example, a bare caret with nothing selected yields "" and disables the command.
        /// </summary>
        public bool Enabled
        {
            get
            {
                object oSynEdControl = Common.FocusedSynEdControl;
                System.String selectedText = (oSynEdControl != null) ? Common.SynEdControl_GetSelectedText(oSynEdControl) : null;
                return selectedText != null && selectedText.Length > 0;
            }
        }

        /// <summary>
        /// Takes zero arguments. Unlike Enabled, this method does not check the selection, so the
        /// result with nothing selected is left to SynEdControl_ToUpperCase.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            object oSynEdControl = Common.FocusedSynEdControl;
            if (oSynEdControl != null)
                Common.SynEdControl_ToUpperCase(oSynEdControl);
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        #endregion        
        
        #region fields

        private static readonly string[] BATCH_COMMAND = new string[] { "text", "makeuppercase" };

        #endregion
    }


    /// <summary>
    /// Lowercase counterpart of MakeUppercaseCommand with the same visibility, enabled and argument
    /// rules.
    /// </summary>
    [TypeGuidAttribute("{74516663-F8B7-4c49-83E1-54BB800E8EEC}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_make_lowercase.htm")]
    [AssociatedOnlineHelpTopic(@"core.TextEditorBase.textEditor.chm::/make_lowercase.htm")]
    public class MakeLowercaseCommand : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && Common.FocusedSynEdControl != null;
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.MakeLowercase_Description;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Resources.MakeLowercase_Name;
            }
        }

        /// <summary>
        /// Enabled only when a focused editor has a non-null, non-empty selection.
        /// </summary>
        public bool Enabled
        {
            get
            {
                object oSynEdControl = Common.FocusedSynEdControl;
                System.String selectedText = (oSynEdControl != null) ? Common.SynEdControl_GetSelectedText(oSynEdControl) : null;
                return selectedText != null && selectedText.Length > 0;
            }
        }

        /// <summary>
        /// Takes zero arguments and does not check the selection itself before calling
        /// SynEdControl_ToLowerCase.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            object oSynEdControl = Common.FocusedSynEdControl;
            if (oSynEdControl != null)
                Common.SynEdControl_ToLowerCase(oSynEdControl);
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        #endregion        
        
        #region fields

        private static readonly string[] BATCH_COMMAND = new string[] { "text", "makelowercase" };

        #endregion
    }


    /// <summary>
    /// Moves the caret to the bracket that matches the one at the caret; enabled whenever an editor
    /// has focus, whatever the caret position.
    /// </summary>
    [TypeGuidAttribute("{8199691f-d4b1-4de8-9d2a-9b10f2bb9bb5}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_go_to_matching_bracket.htm")]
    [AssociatedOnlineHelpTopic(@"core.TextEditorBase.textEditor.chm::/Go_To_Matching_Bracket.htm")]
    public class GotoMatchingBracketCommand : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && Common.FocusedSynEdControl != null;
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.GotoMatchingBracket_Description;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Resources.GotoMatchingBracket_Name;
            }
        }

        public bool Enabled
        {
            get
            {
                return Common.FocusedSynEdControl != null;
            }
        }

        /// <summary>
        /// Takes zero arguments. The command passes no position of its own, so finding the bracket
        /// is left entirely to SynEdControl_GotoMatchingBracket.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            object oSynEdControl = Common.FocusedSynEdControl;
            if (oSynEdControl != null)
                Common.SynEdControl_GotoMatchingBracket(oSynEdControl);
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        #endregion        
        
        #region fields

        private static readonly string[] BATCH_COMMAND = new string[] { "text", "gotomatchingbracket" };

        #endregion
    }


    /// <summary>
    /// Extends the selection of the focused editor to the matching bracket; enabled whenever an
    /// editor has focus.
    /// </summary>
    [TypeGuidAttribute("{3879487e-90c3-4b9b-a3c6-086bade55040}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_select_to_matching_bracket.htm")]
    [AssociatedOnlineHelpTopic(@"core.TextEditorBase.textEditor.chm::/Select_To_Matching_Bracket.htm")]
    public class SelectMatchingBracketCommand : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return !bContextMenu && Common.FocusedSynEdControl != null;
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.SelectToMatchingBracket_Description;
            }
        }

        public string Name
        {
            get
            {
                return Properties.Resources.SelectToMatchingBracket_Name;
            }
        }

        public bool Enabled
        {
            get
            {
                return Common.FocusedSynEdControl != null;
            }
        }

        /// <summary>
        /// Takes zero arguments and hands the whole operation to
        /// SynEdControl_SelectToMatchingBracket.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            object oSynEdControl = Common.FocusedSynEdControl;
            if (oSynEdControl != null)
                Common.SynEdControl_SelectToMatchingBracket(oSynEdControl);
        }

        public void AddedToUI()
        {
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        #endregion        
        
        #region fields

        private static readonly string[] BATCH_COMMAND = new string[] { "text", "selecttomatchingbracket" };

        #endregion
    }


    /// <summary>
    /// Switches the whitespace display on or off through a global option in OptionsHelper rather
    /// than a setting on one editor control.
    /// </summary>
    [TypeGuidAttribute("{59B7C9F4-8D9B-404C-910C-866E372F6237}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_view_whitespace.htm")]    
    public class ToggleViewWhitespaceCommand : IToggleCommand
    {
        #region IToggleCommand Members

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
                // The checked state comes from the global option, so it is reported even when no
                // editor has focus.
                return OptionsHelper.ViewWhitespace;
            }
        }

        #endregion

        #region ICommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        public string Name
        {
            get 
            {
                return Properties.Resources.ToggleViewWhitespaceCommand_Name;
            }
        }

        public string Description
        {
            get 
            {
                return Properties.Resources.ToggleViewWhitespaceCommand_Description;
            }
        }

        #endregion

        #region IToolCommand Members

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Loads the icon from the type's embedded resources through the engine's resource manager
        /// on each read. It is the only command in this file with a non-null icon.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.TextEditorBase.Resources.ViewWhitespaceIcon.ico");
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        #endregion

        #region IContextCommand Members

        public bool Enabled
        {
            get
            {
                return (Common.FocusedSynEdControl != null);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return ((!bContextMenu) && (Common.FocusedSynEdControl != null));
        }

        #endregion

        #region IBatchCommand Members

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Takes zero arguments. Inverts the global option even though it never touches the focused
        /// editor; Enabled and IsVisible still require one.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            OptionsHelper.ViewWhitespace = !OptionsHelper.ViewWhitespace;
        }

        #endregion        
        
        #region fields

        private static readonly string[] BATCH_COMMAND = new string[] { "text", "viewwhitespace" };

        #endregion
    }


    /// <summary>
    /// Switches the display of indentation guides through a global option in OptionsHelper, in the
    /// same way as the whitespace toggle.
    /// </summary>
    [TypeGuidAttribute("{59EECF81-1A83-40CB-B08A-6B135E1ECE73}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_view_indentation_guide.htm")]    
    public class ToggleViewIndentationGuidesCommand : IToggleCommand
    {
        #region IToggleCommand Members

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
                // Reads the global option, so the checked state does not depend on which editor
                // has focus.
                return OptionsHelper.ViewIndentationGuides;
            }
        }

        #endregion

        #region ICommand Members

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        public string Name
        {
            get 
            {
                return Properties.Resources.ToggleViewIndentationGuidesCommand_Name;
            }
        }

        public string Description
        {
            get
            {
                return Properties.Resources.ToggleViewIndentationGuidesCommand_Description;
            }
        }

        #endregion

        #region IToolCommand Members

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }
      
        #endregion

        #region IContextCommand Members

        public bool Enabled
        {
            get
            {
                return (Common.FocusedSynEdControl != null);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return ((!bContextMenu) && (Common.FocusedSynEdControl != null));
        }

        #endregion

        #region IBatchCommand Members

        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Takes zero arguments and inverts the global indentation-guide option; a second run
        /// restores the previous value.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            OptionsHelper.ViewIndentationGuides = !OptionsHelper.ViewIndentationGuides;
        }

        #endregion        
        
        #region fields

        private static readonly string[] BATCH_COMMAND = new string[] { "text", "viewindentationguides" };

        #endregion
    }


    /// <summary>
    /// Shared base for the expand-all and collapse-all commands. Subclasses supply only Name,
    /// Description, BatchCommand and Expand, and all argument checks and fold work live here.
    /// </summary>
    public abstract class AbstractFoldCommand : IStandardCommand
    {

        #region ICommand

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get
            {
                return TextEditorCommandCategory.Guid;
            }
        }

        public abstract string Name
        {
            get;
        }

        public abstract string Description
        {
            get;
        }

        #endregion

        #region IToolCommand

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        #endregion

        #region IStandardCommand

        /// <summary>
        /// Always true. Whether the command can be used is expressed only through IsVisible, and
        /// ExecuteBatch does nothing when no editor has focus.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Ignores bContextMenu, unlike the other commands in this file, so the fold commands also
        /// appear in context menus while an editor has focus.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return (Common.FocusedSynEdControl != null);
        }

        #endregion

        #region IBatchCommand

        public abstract string[] BatchCommand
        {
            get;
        }

        /// <summary>
        /// Takes zero arguments and needs a main frame form. Without one it throws
        /// BatchInteractiveException before any editor is touched.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            if (APEnvironment.FrameForm == null)
                throw new BatchInteractiveException(BatchCommand);

            object oSynEdControl = Common.FocusedSynEdControl;
            if (oSynEdControl != null)
            {
                object oBuffer = Common.SynEdControl_GetBuffer(oSynEdControl);
                // Folds are controlled through the visibility manager owned by the focused
                // editor's buffer, not through the control itself.
                object oFoldVisibilityManager = Common.Buffer_GetFoldVisibilityManager(oBuffer);

                // Expanding is a single call for the whole buffer, while collapsing is done line
                // by line below.
                if (Expand)
                {
                    Common.FoldVisibilityManager_ExpandAllFolds(oFoldVisibilityManager);
                }
                else
                {
                    Int32 iLineCount = Common.Buffer_GetLineCount(oBuffer);

                    // iterate backwards, because top-level folds contain child folds
                    for (Int32 iLine = iLineCount - 1; iLine >= 0; iLine--)
                    {
                        Common.FoldVisibilityManager_CollapseFold(oFoldVisibilityManager, iLine);
                    }
                }
            }
        }
        
        /// <summary>
        /// Chooses the action in ExecuteBatch: true expands all folds, false collapses every line's
        /// fold.
        /// </summary>
        protected abstract Boolean Expand
        {
            get;
        }

        #endregion
    }


    /// <summary>
    /// Expands every fold in the focused editor's buffer by setting Expand to true.
    /// </summary>
    [TypeGuidAttribute("{047E2304-DD4F-4DAE-A3F4-15CE8F817B63}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_expand_all.htm")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/expand_all.htm")]
    public class ExpandAllFoldsCommand : AbstractFoldCommand
    {
        #region AbstractFoldCommand

        public override string Name
        {
            get
            {
                return Properties.Resources.ExpandAllFolds_Name;
            }
        }

        public override string Description
        {
            get
            {
                return Properties.Resources.ExpandAllFolds_Description;
            }
        }

        public override string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// True sends ExecuteBatch down the single ExpandAllFolds call.
        /// </summary>
        protected override Boolean Expand
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region fields

        private static readonly string[] BATCH_COMMAND = new string[] { "text", "expandallfolds" };

        #endregion
    }


    /// <summary>
    /// Collapses the folds of the focused editor's buffer by setting Expand to false.
    /// </summary>
    [TypeGuidAttribute("{D72F221D-3AD3-4682-9F72-1AD877B1085C}")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/_fenvavel_cmd_collapse_all.htm")]
    [AssociatedOnlineHelpTopic(@"elrevia.chm::/collapse_all.htm")]
    public class CollapseAllFoldsCommand : AbstractFoldCommand
    {
        #region AbstractFoldCommand

        public override string Name
        {
            get
            {
                return Properties.Resources.CollapseAllFolds_Name;
            }
        }

        public override string Description
        {
            get
            {
                return Properties.Resources.CollapseAllFolds_Description;
            }
        }

        public override string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// False sends ExecuteBatch down the backward per-line collapse loop.
        /// </summary>
        protected override Boolean Expand
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region fields

        private static readonly string[] BATCH_COMMAND = new string[] { "text", "collapseallfolds" };

        #endregion
    }


    /// <summary>
    /// Category that groups every command in this file; each command's Category property returns
    /// this class's Guid.
    /// </summary>
    [TypeGuidAttribute("{457ACEE4-2A8F-4ea1-A351-8FA9A7A982D3}")]
    public class TextEditorCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Gets the description of this command category.
        /// </summary>
        public string Description
        {
            get
            {
                return Properties.Resources.TextEditorCommandCategory_Description;
            }
        }


        /// <summary>
        /// Gets the text identifying the category.
        /// </summary>
        public string Text
        {
            get
            {
                return Properties.Resources.TextEditorCommandCategory_Name;
            }
        }

        /// <summary>
        /// Read through reflection on each access from the TypeGuidAttribute on this class, with
        /// inherited attributes excluded. Indexing [0] requires that attribute to stay on the
        /// class; removing it makes this throw.
        /// </summary>
        public static Guid Guid
        {
            get
            {
                return ((TypeGuidAttribute)typeof(TextEditorCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }
    }
}
