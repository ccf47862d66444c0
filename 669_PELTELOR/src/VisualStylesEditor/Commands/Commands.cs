/*
 * Implements the style editor's open-as-copy and exit commands plus the file helpers they share.
 * An interactive open-as-copy first runs GetArgs, which shows a dialog, closes the current style
 * and yields a source style name and a destination folder. Execute then copies the source style's
 * folder tree there, gives the main file the styles suffix, resets the identity fields inside it
 * and loads it through FileCommandHelper.OpenFile. OpenFile asks before loading a file that lies
 * inside a repository, and adds each loaded file to the pick list. A wait cursor covers copying
 * and loading and is restored in finally blocks.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Engine;
using PELTELOR.VisualStylesEditor.Properties;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.VisualStylesEditor.Commands
{
    #region file commands

    [TypeGuid("{4E222922-40E6-47DD-B716-D6B8098CFCA8}"),
    AssociatedOnlineHelpTopic("elrevia.chm::/_visu_dlg_style_editor_open_existing_style_as_copy.html")]
    public class FileOpenAsCopyCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileOpenAsCopyCommand
    {
        public override void Execute(MainFormBase form, object args)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            if (args == null)
                throw new ArgumentNullException("args");
            // A single string names a style to preselect: the dialog is shown, and only if it
            // yields arguments does Execute re-enter with the resulting pair; a cancelled dialog
            // or a refused close ends the call quietly.
            if (args is string)
            {
                object execArgs = GetArgs(form, (string)args);
                if (execArgs != null)
                    this.Execute(form, execArgs);
                return;
            }
            string[] stringArgs = args as string[];
            if (stringArgs == null)
                throw new ArgumentException("Invalid type, expected string[]", "args");
            // Expected pair: index 0 is the style to copy, index 1 the destination folder.
            if (stringArgs.Length != 2)
                throw new ArgumentException("Invalid number of arguments, expected 2", "args");
            try
            {
                form.Cursor = Cursors.WaitCursor;
                IRepositorySource repos;
                // The lookup also yields the repository source holding the style, which is needed
                // to resolve the style's file path.
                IVisualizationStyle srcStyle = Common.FindStyleUnchecked(stringArgs[0], out repos);
                if (srcStyle == null)
                    throw new ArgumentException("Style: '" + stringArgs[0] + "' not found in the installation", "args");
                String srcStylePath = repos.GetFilePath(srcStyle.Identification);
                // Copies every file and subfolder beside the style file, overwriting destination
                // files of the same name.
                CopyDirectoryContentsWithOverwrite(LongPath.GetDirectoryName(srcStylePath), stringArgs[1]);
                String srcStyleFilePath = LongPath.Combine(stringArgs[1], LongPath.GetFileName(srcStylePath));
                // The target keeps the source base name and takes the styles suffix;
                // ChangeExtension replaces only the last extension, so Foo.xml becomes
                // Foo.visustyle.xml and Foo.visustyle.xml stays Foo.visustyle.xml.
                String destStyleFilePath = LongPath.Combine(stringArgs[1], System.IO.Path.ChangeExtension(System.IO.Path.GetFileNameWithoutExtension(srcStylePath), Constants.StylesExtension)); ;

                // When the names differ, any copied file already carrying the target name is
                // removed first so the move can take its place; when they match, the copied file
                // already is the target.
                if (!String.Equals(srcStyleFilePath, destStyleFilePath, StringComparison.OrdinalIgnoreCase))
                {
                    LongPathFile.Delete(destStyleFilePath, false, true);
                    LongPathFile.Move(srcStyleFilePath, destStyleFilePath);
                }
                // Renaming happens before opening so the editor loads the reset identity rather
                // than the source's.
                RenameStyle(destStyleFilePath);
                FileCommandHelper.OpenFile(form, destStyleFilePath, true);
            }
            finally
            {
                form.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Overwrites name, company and version under StyleInfo with fixed values and saves in
        /// place; all three nodes must exist, since SelectSingleNode returns null for a missing
        /// node.
        /// </summary>
        private void RenameStyle(string path)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(path);
            XPathNavigator navigator = xmlDocument.CreateNavigator();
            navigator.SelectSingleNode("/VisualizationStyle/General/StyleInfo/Name").SetValue("MyStyle");
            navigator.SelectSingleNode("/VisualizationStyle/General/StyleInfo/Company").SetValue("MyCompany");
            navigator.SelectSingleNode("/VisualizationStyle/General/StyleInfo/Version").SetValue("1.0.0.0");
            xmlDocument.Save(path);
        }

        /// <summary>
        /// Files at this level are copied first, then each subfolder is created under dest and
        /// filled by a recursive call; only subfolders are created here, never dest itself.
        /// </summary>
        private void CopyDirectoryContentsWithOverwrite(String src, String dest)
        {
            foreach (var file in LongPathDirectory.GetFiles(src, "*.*", SearchOption.TopDirectoryOnly))
                LongPathFile.Copy(file, LongPath.Combine(dest, LongPath.GetFileName(file)), true);

            foreach (var directory in LongPathDirectory.GetDirectories(src, "*.*", SearchOption.TopDirectoryOnly))
            {
                String destPath = LongPath.Combine(dest, LongPath.GetFileName(directory));
                LongPathDirectory.CreateDirectory(destPath, false, false);
                CopyDirectoryContentsWithOverwrite(directory, destPath);
            }
        }

        public override object GetArgsForInteractiveCall(MainFormBase form)
        {
            // A form that is not a MainForm becomes null here and makes GetArgs throw
            // ArgumentNullException.
            return GetArgs(form as MainForm);
        }

        private object GetArgs(MainFormBase form, string selectStyle = null)
        {
            if (form == null)
                throw new ArgumentNullException("form");

            OpenExistingAsCopyDlg dlg = new OpenExistingAsCopyDlg();
            // A fixed key, so the dialog's position and state are restored from and stored to the
            // same slot on every call.
            Guid persistenceKey = new Guid("{E9F216FD-5886-418E-9189-7E6A2E222A23}");
            DialogHelper.RestoreStateWithPosition(dlg, persistenceKey);
            if (selectStyle != null)
                dlg.PreselectStyle(selectStyle);
            if (dlg.ShowDialog(form) != DialogResult.OK)
                return null;
            // State is stored only after OK, so a cancelled dialog keeps the previously saved
            // layout.
            DialogHelper.StoreState(dlg, persistenceKey);
            // The current style is closed after the choice, not before, so cancelling the dialog
            // never disturbs the open style; a declined close also returns null.
            if (!FileCommandHelper.CloseCurrentStyle(form as MainForm))
                return null;

            // Order matches what Execute reads: style first, destination second.
            return new[] { dlg.Style, dlg.Destination };
        }
    }

    [TypeGuid("{E6687ADA-BB60-431c-91A4-12C68A89E3CF}")]
    public class FileExitCommand : PELTELOR.ElreVia.VisualToolsUtilities.Commands.FileExitCommand
    {
        public override void Execute(MainFormBase form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            form.Close();
        }
    }

    static class FileCommandHelper
    {
        internal static void OpenFile(MainFormBase form, string filePath, bool focusGeneral = false)
        {
            Debug.Assert(form != null, "form != null");
            Debug.Assert(filePath != null, "filePath != null");

            // Files under a repository root need the user's consent before loading, and the same
            // flag is passed to LoadFromFile.
            bool isInRepos = IsPathInRepository(filePath);

            // The prompt defaults to No, so dismissing it aborts the open.
            if (isInRepos &&
                SystemInstances.MessageService.Prompt(PELTELOR.VisualStylesEditor.Properties.Resources.OpenStyleFromReposReadonly_Prompt, PromptChoice.YesNo,
                        defaultResult: PromptResult.No, dialogId: "VisualStylesEditor_OpenFromRepos_Prompt") == PromptResult.No)
                return;

            try
            {
                form.Cursor = Cursors.WaitCursor;
                form.ControlAndModel = StyleControlAndModel.LoadFromFile(filePath, isInRepos, focusGeneral: focusGeneral);
                // Reached only when loading succeeded, so files that fail to load never enter the
                // pick list.
                AddPickListItem(form, filePath);
            }
            catch (Exception ex)
            {
                // A file that exists but fails to load is offered to the shell's default handler
                // for that path; a missing file rethrows the original exception with its stack
                // intact.
                if (File.Exists(filePath))
                {
                    string msg = String.Format(Resources.OpeningFileFailedPrompt, Path.GetFileName(filePath), ex.Message);
                    if (SystemInstances.MessageService.Prompt(msg, PromptChoice.YesNo,
                            defaultResult: PromptResult.Yes, dialogId: "VisualStylesEditor_OpenInTextEd_Prompt") == PromptResult.Yes)
                    {
                        System.Diagnostics.Process.Start(filePath);
                    }
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                form.Cursor = Cursors.Default;
            }
        }

        internal static bool IsPathInRepository(string filePath)
        {
            Debug.Assert(filePath != null, "filePath != null");

            // Returns true as soon as any source root contains the path; with no sources the
            // result is false.
            foreach (IRepositorySource repSrc in Common.StylesRepository.Sources)
            {
                if (VisualToolsUtilities.IsRelativePathBelow(repSrc.RootFolder, filePath))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the form ends up with no style: nothing open, unmodified, discarded,
        /// or saved successfully. Returns false on Cancel, any other prompt result or a failed
        /// save, leaving the style open.
        /// </summary>
        internal static bool CloseCurrentStyle(MainForm form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            if (form.ControlAndModel == null)
                return true;

            StyleControlAndModel styleControl = form.ControlAndModel as StyleControlAndModel;
            if (!styleControl.Modified)
            {
                form.ControlAndModel = null;
                return true;
            }

            switch (SystemInstances.MessageService.Prompt(PELTELOR.VisualStylesEditor.Properties.Resources.StyleUnsavedChanges,
                            PromptChoice.YesNoCancel, defaultResult: PromptResult.Yes,
                            dialogId: "VisualStylesEditor_CloseDespiteChanges_Prompt"))
            {
                case PromptResult.Yes:
                    // A failed save keeps the style open so the modifications are not lost.
                    if (styleControl.Save())
                    {
                        form.ControlAndModel = null;
                        return true;
                    }
                    else
                        return false;

                case PromptResult.No:
                    form.ControlAndModel = null;
                    return true;

                case PromptResult.Cancel:
                default:
                    return false;
            }
        }

        internal static void AddPickListItem(MainFormBase form, string path)
        {
            Debug.Assert(form != null, "form != null");
            Debug.Assert(path != null, "path != null");
            // The menu is rebuilt so the new pick list entry appears at once.
            OptionsHelper.Instance.AddPickListItem(path);
            form.RebuildMenu();
        }
    }

    #endregion
}
