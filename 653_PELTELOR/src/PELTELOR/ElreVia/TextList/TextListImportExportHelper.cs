/*
 * Drives one import, export or difference-export run over text lists. Import opens the file,
 * parses the header, collects text lists for modification, adds the file's languages to them,
 * feeds each row to a TextListFileMerger and then writes all collected objects back. Export and
 * ExportOnlyDifferences collect objects for reading and leave the writing to
 * FileReaderWriter.CloseForExport in their finally blocks. Every entry point goes through the
 * single FileReaderWriter created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    internal class TextListImportExportHelper
    {
        private readonly bool bQualifiedPath;
        private readonly int nProjectHandle;
        private readonly Guid objectGuid;
        private readonly APMessageHelper apMessageHelper;

        private readonly ImportExportTypes type;

        private readonly FileReaderWriter fileReaderWriter;

        internal TextListImportExportHelper(bool bQualifiedPath, int nProjectHandle, Guid objectGuid, APMessageHelper apMessageHelper, ImportExportTypes type)
        {
            this.bQualifiedPath = bQualifiedPath;
            this.nProjectHandle = nProjectHandle;
            this.objectGuid = objectGuid;
            this.apMessageHelper = apMessageHelper;
            this.type = type;
            fileReaderWriter = new FileReaderWriter();
        }

        #region Public methods
        /// <summary>
        /// If OpenFile fails, ReadLine returns null, ReadFileHeader logs a wrong-format error and
        /// returns null, and FinishImport still runs.
        /// </summary>
        internal void Import(string stImportFileName)
        {
            TextListObjectCollector textListObjectCollector = null;
            try
            {
                fileReaderWriter.OpenFile(stImportFileName);
                              
                TextListFileHeader fileHeader = ReadFileHeader(fileReaderWriter);
                if (fileHeader == null)
                    return;

                // Import mode fetches objects for modification and lets AddAdditionalLanguages
                // push the file's languages into every list.
                textListObjectCollector = new TextListObjectCollector(false, bQualifiedPath);
                textListObjectCollector.CollectTextListObjects();
                textListObjectCollector.AddAdditionalLanguages(fileHeader.ImportLanguages);

                if (fileReaderWriter.ReaderAvailable)
                    ProcessTextFileRows(fileReaderWriter, textListObjectCollector, fileHeader);
            }
            finally
            {
                // Runs in finally, so objects are written back even when row processing throws.
                FinishImport(fileReaderWriter, textListObjectCollector);
            }
        }

        /// <summary>
        /// With explicit stubs only those lists are exported; otherwise every text list and
        /// container in the primary project is collected. If OpenFileToWrite failed, CloseForExport
        /// finds no writer and writes nothing.
        /// </summary>
        internal void Export(string stExportFileName, IEnumerable<IMetaObjectStub> mosTextLists, bool bAllowOverwrite)
        {
            TextListObjectCollector textListObjectCollector = null;
            try
            {
                fileReaderWriter.OpenFileToWrite(stExportFileName, bAllowOverwrite);
                textListObjectCollector = new TextListObjectCollector(true, bQualifiedPath);
                if (mosTextLists != null)
                    textListObjectCollector.SetTextListObjects(mosTextLists);
                else
                    textListObjectCollector.CollectTextListObjects();
            }
            finally
            {
                fileReaderWriter.CloseForExport(textListObjectCollector, type, bQualifiedPath, apMessageHelper);
            }
        }
        
        /// <summary>
        /// The collector is null when the header could not be read, so in that case only the file
        /// is closed and nothing is written back.
        /// </summary>
        private void FinishImport(FileReaderWriter fileReaderWriter, TextListObjectCollector textListObjectCollector)
        {
            fileReaderWriter.Close();
            if (textListObjectCollector != null)
            {
                foreach (var mo in textListObjectCollector.TextListsContainingMetaObjects.Values)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, true);
                }
            }
        }

        /// <summary>
        /// Exports only the texts which are different to the texts in the project
        /// </summary>
        /// <param name="stImportFileName">Texts to export</param>
        /// <param name="stExportFileName">Export file name</param>
        internal void ExportOnlyDifferences(string stImportFileName, string stExportFileName)
        {
            TextListObjectCollector textListObjectCollector = null;
            try
            {
                fileReaderWriter.OpenFile(stImportFileName);
                fileReaderWriter.OpenFileToWrite(stExportFileName);
                TextListFileHeader fileHeader = ReadFileHeader(fileReaderWriter);
                if (fileHeader == null)
                {
                    return;
                }
                textListObjectCollector = new TextListObjectCollector(true, bQualifiedPath);
                textListObjectCollector.CollectTextListObjects();
                textListObjectCollector.AddAdditionalLanguages(fileHeader.ImportLanguages);

                if (fileReaderWriter.ReaderAvailable)
                    ProcessTextFileRows(fileReaderWriter, textListObjectCollector, fileHeader, true);
            }
            finally
            {
                fileReaderWriter.CloseForExport(textListObjectCollector, type, bQualifiedPath, apMessageHelper);
            }
        }
        #endregion


        #region Export-Import
        /// <summary>
        /// First line of the import file 
        /// </summary>
        private TextListFileHeader ReadFileHeader(FileReaderWriter fileReaderWriter)
        {
            // A null or empty first line logs a wrong-format error and returns null, which stops
            // the caller before any objects are collected.
            var fileHeaderComponents = fileReaderWriter.ReadLine();
            
            if (string.IsNullOrEmpty(fileHeaderComponents))
            {
                APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(), new TextListMessage(Strings.FailedWrongFormat_Error, nProjectHandle, Guid.Empty, -1, Severity.Error));
                return null;
            }
            return new TextListFileHeader(fileHeaderComponents, nProjectHandle);
        }

        /// <summary>
        /// Process text file rows
        /// </summary>
        private void ProcessTextFileRows(FileReaderWriter fileReaderWriter, TextListObjectCollector textListObjectCollector, TextListFileHeader fileHeader, bool bExport = false)
        {
            // The progress task and per-line progress are reported only for import.
            if (!bExport)
            {
                ReportNextTask(fileReaderWriter.FileToRead);
            }

            var stText = fileReaderWriter.ReadLine();
            var textListFileMerger = new TextListFileMerger(nProjectHandle, objectGuid, textListObjectCollector, fileHeader, bExport, bQualifiedPath);
            // Processing stops at the first empty line, not only at end of file.
            while (!string.IsNullOrEmpty(stText))
            {
                if (!bExport)
                {
                    apMessageHelper.TaskProgress(fileReaderWriter.FileToRead, stText.Length);
                }
                // The merger's result is not used; a row may also consume extra lines while
                // joining quoted text.
                ReadFileRow(stText, textListFileMerger, fileReaderWriter);
                stText = fileReaderWriter.ReadLine();
            }
        }

        /// <summary>
        /// Report the task to message center.
        /// </summary>
        private void ReportNextTask(string stFileImport)
        {
            var parsedFile = new FileInfo(stFileImport);
            var stMessage = Strings.ImportingTextList;
            // Example: a 10,000-byte file gives 5,000 progress units, and each line then advances
            // progress by its length in characters.
            var nDataExportSize = parsedFile.Length; //The double of the size of a char is used due to the most chars are 16 Bits in ASCII-Format.
            apMessageHelper.NextTask(stMessage, (int)(nDataExportSize / 2));
        }

        /// <summary>
        /// Read file row
        /// </summary>
        private bool ReadFileRow(string stText, TextListFileMerger textListFileMerger, FileReaderWriter fileReaderWriter)
        {
            // The row is built first, which may read continuation lines, and then the merger
            // applies it.
            var textListFileRow = new TextListFileRow(stText, textListFileMerger, fileReaderWriter);
            return textListFileMerger.ReadComponentsIntoTextList(textListFileRow);
        }
        #endregion
    }
}
