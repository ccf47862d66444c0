/*
 * Runs the editor's file menu commands, each overriding a base command and tagged with its own
 * type GUID. New, open and pick-list first get the user's choice, then close the current style
 * through FileCommandHelper, and load or create a style into form.ControlAndModel only if closing
 * succeeded. Cancelling a dialog or refusing to close leaves the current style open. Dialogs
 * restore saved state from a fixed key before showing and store it only after OK, and long
 * operations hold the wait cursor inside try/finally.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.VisualStylesEditor.Properties;

namespace PELTELOR.VisualStylesEditor.Commands
{
    // The editor's own file commands (in no part), written from the code they start: the new-style dialog, the
    // style control and model, FileCommandHelper and the options' recent files.

    [TypeGuid("{42052D18-061E-47C9-A834-8FE40F8EFF9C}")]
    public class FileNewCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileNewCommand
    {
        /// <summary>
        /// A string (the value of the batch option "newwithbase") is the base style the dialog preselects.
        /// </summary>
        public override void Execute(MainFormBase form, object args)
        {
            if (form == null)
                throw new ArgumentNullException("form");

            NewStyleDlg dlg = new NewStyleDlg();
            // A fixed key under which this dialog's position and state are kept; each command has
            // its own key, so changing one drops only that dialog's saved state.
            Guid persistenceKey = new Guid("{6D5B443A-AA74-4F44-9AE3-62221793EB7B}");
            DialogHelper.RestoreStateWithPosition(dlg, persistenceKey);
            // Other argument types are ignored. The preselection is made before ShowDialog so it
            // is visible when the dialog opens.
            if (args is string)
                dlg.PreselectBaseStyle((string)args);
            if (dlg.ShowDialog(form) != DialogResult.OK)
                return;
            // Stored only after OK, so a cancelled dialog leaves the earlier saved state
            // untouched.
            DialogHelper.StoreState(dlg, persistenceKey);
            // As for open-as-copy, the current style is closed only after the choice is made.
            if (!FileCommandHelper.CloseCurrentStyle(form as MainForm))
                return;
            try
            {
                form.Cursor = Cursors.WaitCursor;
                // The new model gets the dialog's path and its optional profile and base style,
                // and it replaces the model that was just closed.
                form.ControlAndModel = StyleControlAndModel.CreateNew(dlg.Path, dlg.OptionalVisuProfile, dlg.OptionalBaseStyle);
                // Runs only if CreateNew returned; if it throws, the path is not added to the
                // recent files, while the finally block still resets the cursor.
                FileCommandHelper.AddPickListItem(form, dlg.Path);
            }
            finally
            {
                form.Cursor = Cursors.Default;
            }
        }
    }

    [TypeGuid("{4B907019-8977-49B4-8C6E-688A7A471F6E}")]
    public class FileOpenCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileOpenCommand
    {
        public override void Execute(MainFormBase form)
        {
            if (form == null)
                throw new ArgumentNullException("form");

            // With DefaultExt and SupportMultiDottedExtensions, an extension containing more than
            // one dot is treated as a whole when the extension is checked or appended.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = Constants.StylesExtension;
            dlg.SupportMultiDottedExtensions = true;
            dlg.Filter = Resources.FileDlgFilter;
            dlg.Title = Resources.FileOpen_Title;
            Guid persistenceKey = new Guid("{C5293233-D968-4FBA-B5BE-1996E72E2929}");
            FileDialogHelper.RestoreState(dlg, persistenceKey);
            if (dlg.ShowDialog(form) != DialogResult.OK)
                return;
            FileDialogHelper.StoreState(dlg, persistenceKey);
            // The dialog comes before closing, so cancelling it keeps the current style; if
            // closing is refused, the chosen file is not opened.
            if (FileCommandHelper.CloseCurrentStyle(form as MainForm))
                FileCommandHelper.OpenFile(form, dlg.FileName);
        }
    }

    [TypeGuid("{009A7EA7-926E-4197-8816-1EB6BD977B48}")]
    public class FileCloseCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileCloseCommand
    {
        public override void Execute(MainFormBase form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            // The result of closing is not needed here, because nothing follows it.
            FileCommandHelper.CloseCurrentStyle(form as MainForm);
        }
    }

    [TypeGuid("{39E897B1-E80C-4844-B517-0072880FA2AA}")]
    public class FileSaveCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileSaveCommand
    {
        public override void Execute(MainFormBase form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            try
            {
                form.Cursor = Cursors.WaitCursor;
                // Saves to the model's current path; unlike save-as, the recent files and the
                // caption are not touched.
                form.ControlAndModel.Save();
            }
            finally
            {
                form.Cursor = Cursors.Default;
            }
        }
    }

    [TypeGuid("{4FCD5D54-F2A6-4FF4-9DF1-3C9777CCABFF}")]
    public class FileSaveAsCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileSaveAsCommand
    {
        public override void Execute(MainFormBase form)
        {
            if (form == null)
                throw new ArgumentNullException("form");

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = Constants.StylesExtension;
            dlg.SupportMultiDottedExtensions = true;
            dlg.Filter = Resources.FileDlgFilter;
            dlg.Title = Resources.FileSaveAs_Title;
            // Pre-fills the dialog with the current path; the cast needs the current model to be a
            // StyleControlAndModel.
            dlg.FileName = ((StyleControlAndModel)form.ControlAndModel).Path;
            Guid persistenceKey = new Guid("{3137E1EC-CDC7-437A-A6AB-3AEA31357CD8}");
            FileDialogHelper.RestoreState(dlg, persistenceKey);
            if (dlg.ShowDialog(form) != DialogResult.OK)
                return;
            FileDialogHelper.StoreState(dlg, persistenceKey);
            try
            {
                form.Cursor = Cursors.WaitCursor;
                // Only a save that reports success adds the new path to the recent files.
                if (form.ControlAndModel.SaveAs(dlg.FileName))
                    FileCommandHelper.AddPickListItem(form, dlg.FileName);
                // The path changed even when saving failed.
                form.UpdateCaption();
            }
            finally
            {
                form.Cursor = Cursors.Default;
            }
        }
    }

    /// <summary>
    /// The recent files of the options, each entry its path.
    /// </summary>
    [TypeGuid("{2DB38B92-12E2-4EE0-BEAA-F57F37112340}")]
    public class FilePickListCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FilePickListCommand
    {
        /// <summary>
        /// Each entry is a stored path, and the chosen one comes back to Execute as args.
        /// </summary>
        public override IEnumerable<string> SubCommands
        {
            get { return OptionsHelper.Instance.PickListItems; }
        }

        public override bool Enabled(MainFormBase form)
        {
            // The command is enabled only while at least one recent file is stored.
            return Fun.Count(OptionsHelper.Instance.PickListItems) > 0;
        }

        public override void Execute(MainFormBase form, object args)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            // args is the chosen entry's path; it is opened only after the current style has been
            // closed.
            if (FileCommandHelper.CloseCurrentStyle(form as MainForm))
                FileCommandHelper.OpenFile(form, (string)args);
        }
    }
}
