using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Command for importing/exporting files of an open <see cref="TextListEditor"/>.
    /// </summary>
    [TypeGuid("D75434A7-7D1A-4add-8F10-7CFF82D18CF6")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/_fenvavel_cmd_import_export_text_lists.htm")]
    [AssociatedOnlineHelpTopic("core.Textlist.Textlistcommands.chm::/export_import_textlists.htm")]
    
    public class GeneralImportExportTextListCommand : IStandardCommand
    {
        /// <summary>
        /// Creates the batch arguments.
        /// </summary>
        /// <returns>A list of arguments</returns>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        /// <returns>The tool tip text of this command.</returns>
        public string ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Determines whether this command is visible in the main menu or the toolbar.
        /// </summary>
        /// <param name="bContextMenu">Indicates whether the command is used in the main menu or the toolbar.</param>
        /// <returns>
        /// <c>True</c> if the command is for the main menu; <c>false</c> if the command is for the toolbar.
        /// </returns>
        public bool IsVisible(bool bContextMenu)
        {
            return TextListCommandHelper.TextListEditorActive;
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <returns>Smallicon</returns>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <returns>The full description of this command.</returns>
        public string Description
        {
            get { return Strings.TextListImportExport_Description; }
        }

        /// <summary>
        /// Gets the command's name.
        /// </summary>
        /// <value>The text of the command used as a label for menus or buttons.</value>
        public string Name
        {
            get { return Strings.TextListImportExport_Name; }
        }

        /// <summary>
        /// Determines whether this command is enabled.
        /// </summary> 
        public bool Enabled
        {
            get
            { 
                return APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        /// <summary>
        /// Imports or exports text lists, either with the given batch parameters or by asking the user.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public void ExecuteBatch(string[] arguments)
        {
            TextListEditor editor = null;
            if (arguments == null)
            {
                throw new System.ArgumentNullException("arguments");
            }

            // Two to four arguments, or more than six, are rejected; a single argument passes this
            // check but is then ignored.
            if (arguments.Length > 1 && !CheckAllowedLength(arguments))
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }

            // The active editor is looked up only for an empty argument list, so a single argument
            // falls through and does nothing.
            if (arguments.Length == 0)
            {
                editor = TextListCommandHelper.CurrentTextListEditor;
            }

            // Five or six arguments take the non-interactive path, which never needs an open
            // editor.
            if (CheckAllowedLength(arguments))
            {
                ExecuteWithBatchParams(arguments);
                return;
            }

            if (editor != null)
            {
                ImportExportDialog eid = new ImportExportDialog();
                if (eid.ShowDialog() == DialogResult.OK)
                {
                    HandleImportExport(editor, eid);
                }

                // The dialog's settings are stored even when it is cancelled, so the next run
                // starts with the last values entered.
                OptionHelper.LastTextListImportExportType = (uint)eid.ImportExportType;
                OptionHelper.LastTextListImportFileName = eid.ImportFileName;
                OptionHelper.LastTextListExportFileName = eid.ExportFileName;
                OptionHelper.LastTextListQualifiedPath = eid.QualifiedPath;
                OptionHelper.LastTextListExportOneFilePerTextlist = eid.OneFilePerTextlist;
            }
        }

        private void HandleImportExport(TextListEditor editor, ImportExportDialog eid)
        {
            bool bCancel = false;

            // Open editors are saved first so the import or export works on the current, saved
            // content.
            APEnvironment.Engine.EditorManager.SaveAllEditors(true);
            switch (eid.ImportExportType)
            {
                // Any other type is silently ignored.
                default:
                    break;
                case ImportExportTypes.Import:
                    HandleImportFiles(editor, eid);
                    break;
                case ImportExportTypes.Export:
                    if (eid.OneFilePerTextlist) HandleExportOneFilePerTextlist(editor, eid);
                    else HandleExportIntoOneFile(editor, eid);
                    break;
                case ImportExportTypes.ImportReplacementFile:
                    // A replacement file is only read, so an open dialog is used; cancelling it
                    // skips the import.
                    eid.ImportFileName = GetFileName(eid, false, ref bCancel);

                    if (!bCancel)
                    {
                        ImportExportParameters parameters = new ImportExportParameters(eid.ImportFileName, eid.ExportFileName, eid.ImportExportType, eid.QualifiedPath, null, false);
                        editor.ImportExportFromFile(parameters);
                    }
                    break;
                case ImportExportTypes.ExportOnlyDifferences:
                    ExportTextDifferencesDialog diffDialog = new ExportTextDifferencesDialog();
                    if (diffDialog.ShowDialog() == DialogResult.OK)
                    {
                        // the dialog populates the two variables for the actual import/export run
                        eid.ImportFileName = diffDialog.ImportFileName;
                        eid.ExportFileName = diffDialog.ExportFileName;
                        ImportExportParameters parameters = new ImportExportParameters(eid.ImportFileName, eid.ExportFileName, eid.ImportExportType, eid.QualifiedPath, null, false);
                        editor.ImportExportFromFile(parameters);
                    }
                    break;
            }
        }

        private void ImportFilesFromList(TextListEditor editor, ImportExportDialog eid, IEnumerable<string> fileNames)
        {
            foreach (string file in fileNames)
            {
                // Each file runs as its own import, so files are applied one after another in
                // selection order.
                eid.ImportFileName = file;
                ImportExportParameters parameters = new ImportExportParameters(eid.ImportFileName, eid.ExportFileName, eid.ImportExportType, eid.QualifiedPath, null, false);
                editor.ImportExportFromFile(parameters);
            }
        }

        private void HandleImportFiles(TextListEditor editor, ImportExportDialog eid)
        {
            // A non-empty override path bypasses every file dialog, as needed for unattended runs.
            if (string.IsNullOrEmpty(OverrideImportExportFileDirAccess.OverrideFileOrDir))
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.CheckFileExists = false;
                dlg.Filter = Strings.TextListFiles_Filter_Csv;
                dlg.Title = Strings.ChooseTextListFile_Name;
                dlg.Multiselect = true;

                // restore the state of the form and its controls from the last IDE start
                Guid dlgGuid = new Guid("{093E623B-96CA-4dd5-A4FD-D10890E2144E}");
                FileDialogHelper.RestoreState(dlg, dlgGuid);

                if (dlg.ShowDialog(eid) == DialogResult.OK)
                {
                    // store the state of the form and its controls
                    FileDialogHelper.StoreState(dlg, dlgGuid);
                    ImportFilesFromList(editor, eid, dlg.FileNames);
                }
            }      
            else
            {
                // The override holds comma-separated paths, so a file path that itself contains a
                // comma would be split apart.
                string[] filesToImport = OverrideImportExportFileDirAccess.OverrideFileOrDir.Split(',');
                ImportFilesFromList(editor, eid, filesToImport);
            }
        }

        private void HandleExportOneFilePerTextlist(TextListEditor editor, ImportExportDialog eid)
        {
            bool bCancel = false;
            if (string.IsNullOrEmpty(OverrideImportExportFileDirAccess.OverrideFileOrDir))
            {
                eid.ExportFileName = GetDirectoryName(eid, ref bCancel);
            }
            else
            {
                eid.ExportFileName = OverrideImportExportFileDirAccess.OverrideFileOrDir;
            }

            // The cancel check comes after the override branch because only the folder dialog can
            // set it.
            if (bCancel) return;

            foreach (IMetaObjectStub textList in eid.GetTextLists())
            {
                // Each text list is written to "<folder>\<name>.csv", e.g. a list named Alarms in
                // C:\out becomes C:\out\Alarms.csv.
                string subFileName = Path.Combine(eid.ExportFileName, String.Format( "{0}.csv", textList.Name));

                List<IMetaObjectStub> textLists = new List<IMetaObjectStub>();
                textLists.Add(textList);

                // Passing a single-item list limits this export run to that one text list.
                ImportExportParameters parameters = new ImportExportParameters(eid.ImportFileName, subFileName, eid.ImportExportType, eid.QualifiedPath, textLists, false);
                editor.ImportExportFromFile(parameters);
            }
        }

        private void HandleExportIntoOneFile(TextListEditor editor, ImportExportDialog eid)
        {
            bool bCancel = false;
            if (string.IsNullOrEmpty(OverrideImportExportFileDirAccess.OverrideFileOrDir))
            {
                eid.ExportFileName = GetFileName(eid, true, ref bCancel);
            }
            else
            {
                eid.ExportFileName = OverrideImportExportFileDirAccess.OverrideFileOrDir;
            }

            IEnumerable<IMetaObjectStub> textLists = eid.GetTextLists();
            // Returning before the export ensures a cancelled save dialog writes nothing.
            if (bCancel) return;

            ImportExportParameters parameters = new ImportExportParameters(eid.ImportFileName, eid.ExportFileName, eid.ImportExportType, eid.QualifiedPath, textLists, true);
            editor.ImportExportFromFile(parameters);
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        /// <param name="eid">The eid.</param>
        /// <param name="bSave">if set to <c>true</c> [b save].</param>
        /// <param name="bCancel">if set to <c>true</c> [b cancel].</param>
        /// <returns></returns>
        public string GetFileName(ImportExportDialog eid, bool bSave, ref bool bCancel)
        {
            string fileName = String.Empty;

            FileDialog stdDialog = null;
            if (bSave)
            {
                stdDialog = new SaveFileDialog();                
            }
            else
            {
                stdDialog = new OpenFileDialog();                
            }

            // The existence check is turned off so the same setup works for both the open and the
            // save dialog.
            stdDialog.CheckFileExists = false;
            stdDialog.Filter = Strings.TextListFiles_Filter_Csv;
            stdDialog.Title = Strings.ChooseTextListFile_Name;

            // restore the state of the form and its controls from the last IDE start
            Guid dlgGuid = new Guid("{093E623B-96CA-4dd5-A4FD-D10890E2144E}");
            FileDialogHelper.RestoreState(stdDialog, dlgGuid);

            if (stdDialog.ShowDialog(eid) == DialogResult.OK)
            {
                // store the state of the form and its controls
                FileDialogHelper.StoreState(stdDialog, dlgGuid);
                fileName = stdDialog.FileName;
            }
            else
            {                
                // On cancel the empty string is returned, and callers must check bCancel instead
                // of the result.
                bCancel = true;
            }

            return fileName;
        }

        /// <summary>
        /// Gets the name of the directory.
        /// </summary>
        /// <param name="eid">The eid.</param>
        /// <param name="bCancel">if set to <c>true</c> [b cancel].</param>
        /// <returns></returns>
        public string GetDirectoryName(ImportExportDialog eid, ref bool bCancel)
        {
            string fileName = String.Empty;

            FolderBrowserDialog dirDialog = new FolderBrowserDialog();

            dirDialog.Description = Strings.ChooseTextListDir_Name;
            dirDialog.ShowNewFolderButton = true;
            // The folder dialog opens at the last chosen folder, which is updated only when the
            // user confirms.
            dirDialog.SelectedPath = OptionHelper.LastTextListDirectory;

            if (dirDialog.ShowDialog(eid) == DialogResult.OK)
            {
                fileName = dirDialog.SelectedPath;
                OptionHelper.LastTextListDirectory = fileName;
            }
            else
            {
                bCancel = true;
            }

            return fileName;
        }

        /// <summary>
        /// Executes the with batch params.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        public void ExecuteWithBatchParams(string[] arguments)
        {
            string importFileName, exportFileName;
            bool bExportOneFilePerTextlist = true;
            // Export with one file per text list is the default whenever an argument cannot be
            // parsed.
            ImportExportTypes ieType = ImportExportTypes.Export;

            // The caller must supply at least five arguments; this method does not check the count
            // itself.
            importFileName = arguments[0];
            exportFileName = arguments[1];

            // Only values 0 to 3 are taken as a type; anything else keeps Export. The >= 0 test is
            // always true for a uint.
            if (uint.TryParse(arguments[2], out uint ieArg) && ieArg >= 0 && ieArg < 4) ieType = (ImportExportTypes)ieArg;

            // A non-numeric project argument falls back to the primary project, which then must
            // not be null.
            if (!int.TryParse(arguments[3], out int proj)) proj = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // An unparsable GUID becomes Guid.Empty and is handed on unchanged.
            Guid tlGuid;
            try
            {
                tlGuid = new Guid(arguments[4]);
            }
            catch
            {
                tlGuid = Guid.Empty;
            }

            // A sixth argument that is not "true" or "false" keeps the one-file-per-list default.
            if (arguments.Length == 6 && !bool.TryParse(arguments[5], out bExportOneFilePerTextlist)) bExportOneFilePerTextlist = true;

            ImportExportDialogHelper.ImportExportFromFile(new ImportExportParameters(importFileName, exportFileName, ieType, bExportOneFilePerTextlist, null, true), proj, tlGuid);
        }

        /// <summary>
        /// Check if the allowed count of arguments is provided
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns></returns>
        public bool CheckAllowedLength(string[] arguments)
        {
            // Only five arguments (without the per-list flag) or six (with it) select the batch
            // path.
            return arguments.Length == 5 || arguments.Length == 6;
        }

        /// <summary>
        /// This is called by the host after the command has been added to the UI.
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <returns>A small icon (16x16).</returns>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.ImportSmall.ico");
            }
        }

        /// <summary>
        /// This is called by the host just before the command is removed from the UI.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        ///<summary>
        /// Gets the category's GUID.
        /// </summary>
        /// <returns>The category's GUID.</returns>
        public System.Guid Category
        {
            get
            {
                return TextListCommandCategory.Guid;
            }
        }

        //static, so not each instance of GeneralImportExportTextListCommand needs to hold this reference
        private static readonly string[] BATCH_COMMAND = new string[] { "textlist", "import_export" };

        ///<summary>
        /// The batch command used to execute this command. This also identifies the command for the GetCommand batch command.
        /// </summary>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
    }
}
