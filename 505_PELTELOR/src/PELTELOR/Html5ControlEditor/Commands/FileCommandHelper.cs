/*
 * Shared file routines for the editor commands: loading a file into the form, testing whether a
 * path lies under a repository root, closing the current control with a save prompt, and recording
 * paths in the recent-file pick list. The Open, New and pick-list commands call
 * CloseCurrentHtml5Control first and continue only when it returns true; OpenFile, New and Save As
 * then call AddPickListItem, which also rebuilds the menu. The state they share is the form's
 * ControlAndModel property and the pick list held by OptionsHelper.Instance.
 */
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;

namespace PELTELOR.Html5ControlEditor.Commands
{
    internal static class FileCommandHelper
    {
        #region Internal Methods

        internal static void OpenFile(MainFormBase form, string filePath, bool focusGeneral = false)
        {
            Debug.Assert(form != null, "form != null");
            Debug.Assert(filePath != null, "filePath != null");

            // For a path under a repository root the user is asked first; answering No, which is
            // also the default, returns before anything is loaded.
            bool bInRepository = IsPathInRepository(filePath);
            if (bInRepository)
            {
                PromptResult cancel = SystemInstances.MessageService.Prompt(Properties.Resources.OpenStyleFromReposReadonly_Prompt, PromptChoice.YesNo, PromptResult.No, "VisualStylesEditor_OpenFromRepos_Prompt");
                if (cancel == PromptResult.No)
                {
                    return;
                }
            }

            try
            {
                form.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                // The repository flag and focusGeneral are passed on to LoadFromFile; the path
                // joins the pick list only after the load succeeded.
                form.ControlAndModel = Html5ControlAndModel.LoadFromFile(filePath, bInRepository, focusGeneral);
                AddPickListItem(form, filePath);
            }
            catch (System.Exception ex)
            {
                // A load failure on an existing file is not rethrown: the user may instead open it
                // with the shell's default program via Process.Start (default Yes). If the file
                // does not exist, the original exception is rethrown.
                if (AuthFile.Exists(filePath))
                {
                    string stMessage = string.Format(Properties.Resources.OpeningFileFailedPrompt, Path.GetFileName(filePath), ex.Message);
                    PromptResult result = SystemInstances.MessageService.Prompt(stMessage, PromptChoice.YesNo, PromptResult.Yes, "VisualStylesEditor_OpenInTextEd_Prompt");
                    if (result == PromptResult.Yes)
                    {
                        Process.Start(filePath);
                    }
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // The cursor is reset on every path, including the rethrow.
                form.Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// A helper method to determine if a given path is in an installed Repository.
        /// </summary>
        /// <param name="filePath">must not be null</param>
        /// <returns>true, if the path to the element of one of the installed repositories</returns>
        internal static bool IsPathInRepository(string filePath)
        {
            Debug.Assert(filePath != null, "filePath != null");

            // Returns true at the first source whose RootFolder contains the path, as decided by
            // IsRelativePathBelow; with no sources the result is false.
            foreach (IRepositorySource format in Common.VisualElementRepository.Sources)
            {
                if (VisualToolsUtilities.IsRelativePathBelow(format.RootFolder, filePath))
                {
                    return true;
                }
            }

            // Is not in repository
            return false;
        }

        /// <summary>
        /// Closes the curent html5control.
        /// </summary>
        /// <returns>false, if the user cancels any save-operation, true else</returns>
        internal static bool CloseCurrentHtml5Control(MainForm form)
        {
            if(form == null)
            {
                throw new System.ArgumentNullException("form");
            }

            // With nothing loaded the close succeeds without any prompt.
            if (form.ControlAndModel == null)
            {
                return true; // nothing opened
            }
            
            // An unmodified control is dropped without asking.
            Html5ControlAndModel controlAndModel = form.ControlAndModel as Html5ControlAndModel;
            if (! controlAndModel.Modified)
            {
                form.ControlAndModel = null;
                return true; // not modified
            }

            // Prompt to save unsaved changes
            switch (SystemInstances.MessageService.Prompt(Properties.Resources.ControlUnsavedChanges, PromptChoice.YesNoCancel, PromptResult.Yes, "Html5Control_CloseDespiteChanges_Prompt"))
            {
                case PromptResult.Yes:
                    // Yes: the control is cleared only if Save reports success; otherwise false
                    // keeps it loaded and the caller abandons its action.
                    if (controlAndModel.Save())
                    {
                        form.ControlAndModel = null;
                        return true; // saved
                    }

                    return false; // save failed => stay

                case PromptResult.No:
                    form.ControlAndModel = null;
                    return true; // do not save

                // Cancel, or any other result, keeps the control loaded and returns false.
                default: // cancel
                    return false; // stay
            }
        }

        /// <summary>
        /// Adds the pick list item.
        /// </summary>
        /// <param name="path">The path.</param>
        internal static void AddPickListItem(MainFormBase form, string path)
        {
            Debug.Assert(form != null, "form != null");
            Debug.Assert(path != null, "path != null");

            // The path goes into the pick list first, then the menu is rebuilt so the pick-list
            // entries include it.
            OptionsHelper.Instance.AddPickListItem(path);
            form.RebuildMenu();
        }

        #endregion
    }
}
