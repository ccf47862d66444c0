/*
 * Dispatches a text-list import or export request to the matching routine inside a progress
 * session, and implements the replacement-file import itself. ImportExportFromFile starts
 * progress, builds a TextListImportExportHelper for the request, runs one of four cases and stops
 * progress even when that case throws. The replacement import reads a three-column file and edits
 * the primary project's global text list in place: for each REPLACE row whose id is present, it
 * drops that row when the replacement text already exists and otherwise rewrites its default text,
 * then raises a replacement notification. The modified object is handed back to the object manager
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.TextList
{
    internal static class ImportExportDialogHelper
    {
        /// <summary>
        /// Special implementation for special customer
        /// </summary>
        /// <param name="stImportFileName">replacement file path</param>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Special code for special customer. It's not a good idea to refactor untested code.")]
        private static void ImportReplacementFile(string stImportFileName)
        {
            // Returns silently, without a message, for an empty name or when
            // GetNoPoolObjectsProjectSpecific reports true.
            if (string.IsNullOrEmpty(stImportFileName))
            {
                return;
            }
            if (Utilities.GetNoPoolObjectsProjectSpecific())
            {
                return;
            }
            AuthFileStream fileStreamIn = null;
            StreamReader streamReaderIn = null;
            try
            {
                // open the file
                char[] cSeparator = new char[] {'\t'};
                // If opening fails, the error is reported and the method returns; the outer
                // finally then sees a null reader and closes nothing.
                try
                {
                    fileStreamIn = new AuthFileStream(stImportFileName, FileMode.Open, FileAccess.Read,FileShare.ReadWrite);
                    streamReaderIn = new StreamReader(fileStreamIn, System.Text.Encoding.Default);
                }
                catch (Exception)
                {
                    string stMessage = string.Format(Strings.ImportFileNotAvailable, stImportFileName);
                    APEnvironment.MessageService.Error(stMessage, "ImportExport_ReplacementFile");
                    return;
                }
                // first line is the header
                string stLine = streamReaderIn.ReadLine() ?? string.Empty;
                // Tab is tried first; the same separator array is later used for every data row
                // and for unmasking.
                string[] arrstHeaderComponents = stLine.Split(cSeparator);
                // Fallback when the tab split yields a single piece and the line starts with
                // "defaultalt" or "defaultold" in any case: the character at index 10, right after
                // that 10-letter prefix, becomes the separator. Example:
                // "DefaultOld;DefaultNew;Action" switches to ';' and splits into three parts.
                if (arrstHeaderComponents.Length < 2)
                {
                    if (stLine.ToLowerInvariant().StartsWith("defaultalt") || stLine.ToLowerInvariant().StartsWith("defaultold"))
                    {
                        char cChar = stLine[10];
                        cSeparator[0] = cChar;
                        // split again!
                        arrstHeaderComponents = stLine.Split(cSeparator);
                    }
                }
                // The header must have exactly three columns; otherwise an error is shown and the
                // project is left untouched.
                if (arrstHeaderComponents.Length != 3)
                {
                    string stMessage = string.Format(Strings.ImportFileNotReplacementFile, stImportFileName);
                    APEnvironment.MessageService.Error(stMessage, "ImportExport_ReplacementFile_Header");
                    return;
                }
                // When the project has no global text list, no rows are processed and the file is
                // just closed.
                var mosTextList = Utilities.GetGlobalTextList(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                if (mosTextList != null)
                {
                    IMetaObject mo = null;
                    try
                    {
                        // A null result returns early, and the finally block then skips SetObject.
                        mo = APEnvironment.ObjectMgr.GetObjectToModify(mosTextList.ProjectHandle, mosTextList.ObjectGuid);
                        if (mo == null)
                        {
                            return;
                        }
                        var globalTextListObject = (GlobalTextListObject)mo.Object;
                        string stReplacementLine = streamReaderIn.ReadLine();
                        // Reading stops at the first empty line as well as at end of file, and
                        // rows without exactly three columns are skipped.
                        while (!string.IsNullOrEmpty(stReplacementLine))
                        {
                            List<string> lstComponents = stReplacementLine.Split(cSeparator).ToList();
                            if (lstComponents.Count != 3)
                            {
                                stReplacementLine = streamReaderIn.ReadLine();
                                continue;
                            }
                            // Unmasking runs on all three components before the id and replacement
                            // text are taken from them.
                            TextListUtils.UnmaskTextStrings(lstComponents, globalTextListObject, cSeparator, 0);
                            string stId = lstComponents[0];
                            string stReplacementText = lstComponents[1];
                            // Only rows whose third column equals "REPLACE" exactly,
                            // case-sensitively, change anything; other actions are ignored.
                            if (lstComponents[2].Equals("REPLACE"))
                            {
                                int nSearchedIndex = 0;
                                // nSearchedIndex receives the matching row index, and both
                                // branches below act on that row.
                                if (globalTextListObject.ContainsText(stId, 1/*id*/, out nSearchedIndex))
                                {
                                    // find if replacement is available
                                    int nIndex2 = 0;
                                    if (globalTextListObject.ContainsText(stReplacementText, 1/*id*/, out nIndex2))
                                    {
                                        // already available delete the second not needed row
                                        globalTextListObject.RemoveRow(nSearchedIndex);
                                    }
                                    else
                                    {
                                        // not available set the new row
                                        var textListRow = globalTextListObject.GetTextListRowAt(nSearchedIndex);
                                        // Only the Default text of the found row changes; the
                                        // notification below is raised in both branches, and only
                                        // when the id was found.
                                        textListRow.Default = stReplacementText;
                                    }
                                    // Notify impl for a replacement
                                    TextListObjectChangeNotifier.Singleton.RaiseGlobalTextListReplacement(globalTextListObject, globalTextListObject, stId, stReplacementText);
                                }
                            }
                            stReplacementLine = streamReaderIn.ReadLine();
                        }
                    }
                    finally
                    {
                        if (mo != null)
                        {
                            // Runs even when the loop exits through an exception, so edits made up
                            // to that point are handed back to the object manager.
                            APEnvironment.ObjectMgr.SetObject(mo, true, null);
                        }
                    }
                }
            }
            finally
            {
                // The reader and its stream are both closed here.
                if (streamReaderIn != null)
                {
                    streamReaderIn.Close();
                    fileStreamIn.Close();
                }
            }
        }

        /// <summary>
        /// Any type not listed in the switch only starts and stops progress. ExportOnlyDifferences
        /// uses both file names, and only Export uses MosTextLists and AllowOverwrite.
        /// </summary>
        internal static void ImportExportFromFile(ImportExportParameters parameters, int nProjectHandle, Guid objectGuid)
        {
            var apMessageHelper = new APMessageHelper(nProjectHandle);
            try
            {
                apMessageHelper.APStartProgress();
                var textListHelper = new TextListImportExportHelper(parameters.QualifiedPath, nProjectHandle, objectGuid, apMessageHelper, parameters.ImportExportType);
                switch (parameters.ImportExportType)
                {
                    case ImportExportTypes.Import:
                        textListHelper.Import(parameters.ImportFileName);
                        break;
                    case ImportExportTypes.ImportReplacementFile:
                        ImportReplacementFile(parameters.ImportFileName);
                        break;
                    case ImportExportTypes.Export:
                        textListHelper.Export(parameters.ExportFileName, parameters.MosTextLists, parameters.AllowOverwrite);
                        break;
                    case ImportExportTypes.ExportOnlyDifferences:
                        textListHelper.ExportOnlyDifferences(parameters.ImportFileName, parameters.ExportFileName);
                        break;
                }
            }
            finally
            {
                // Stopped in finally so the progress session ends even when an import or export
                // throws.
                apMessageHelper.APStopProgress();
            }
        }
    }
}
