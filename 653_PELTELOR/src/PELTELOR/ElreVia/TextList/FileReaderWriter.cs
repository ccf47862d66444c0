/*
 * Wraps one optional input file and one optional output file for text-list import and export.
 * OpenFile opens the input read-only with shared read/write access and the system default
 * encoding, and callers then pull lines through ReadLine. OpenFileToWrite creates the output as
 * UTF-16 and picks a numbered name when overwriting is not allowed. CloseForExport closes the
 * input, then writes the header row, the language columns and every collected text list into the
 * output before flushing and closing it. Failures to open either file are caught and reported
 * through the message service, so callers check ReaderAvailable afterwards instead of catching.
 */
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
    internal class FileReaderWriter
    {
        /// <summary>
        /// Stays null until OpenFile succeeds; ReaderAvailable and ReadLine both test it.
        /// </summary>
        private StreamReader streamReader;
        private AuthFileStream afs;

        public bool ReaderAvailable => streamReader != null;

        /// <summary>
        /// Reads the reader directly with no null check, so it is only meaningful once
        /// ReaderAvailable is true.
        /// </summary>
        public bool EndOfStream => streamReader.EndOfStream;

        /// <summary>
        /// Set before the stream is opened, so it holds the requested name even when opening fails.
        /// </summary>
        public string FileToRead { get; private set; }

        public string FileToWrite { get; private set; }

        private StreamWriter streamWriter;
        /// <summary>
        /// Underlying stream for streamWriter; CloseForExport flushes and closes the writer before
        /// this stream.
        /// </summary>
        AuthFileStream afsExport;

        public FileReaderWriter()
        {

        }

        /// <summary>
        /// Returns null both when no file is open and at end of stream, so callers' null-or-empty
        /// loop checks end in either case.
        /// </summary>
        public string ReadLine()
        {
            if (streamReader != null)
            {
                return streamReader.ReadLine();
            }
            return null;

        }

        /// <summary>
        /// Has no null check on the writer, so it needs a successful OpenFileToWrite first.
        /// </summary>
        public void Write(string stText)
        {
            streamWriter.Write(stText);
        }

        public void OpenFile(string filename)
        {
            try
            {
                // A null or empty name returns without a message and leaves no reader, so
                // ReaderAvailable stays false.
                if (string.IsNullOrEmpty(filename))
                {
                    return;
                }
                FileToRead = filename;
                afs = new AuthFileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // Decodes with Encoding.Default, whereas the export side writes Encoding.Unicode.
                streamReader = new StreamReader(afs, Encoding.Default);
            }
            catch (Exception)
            {
                // Any failure, such as a missing file or denied access, becomes an error message
                // here, and the reader stays unset.
                string stMessage = string.Format(Strings.ImportFileNotAvailable, filename);
                APEnvironment.MessageService.Error(stMessage, "ImportExportDialog_FromFile_Exception");
            }
        }

        /// <summary>
        /// Closes only the input side, the reader before the stream it wraps.
        /// </summary>
        public void Close()
        {
            if (streamReader != null)
            {
                // close the file
                streamReader.Close();
            }
            if (afs != null)
            {
                afs.Close();
            }
        }

        /// <summary>
        /// The export content is written only here, at close time: the input is closed first, then,
        /// if a writer exists, the collector's lists are written and the writer and stream are
        /// flushed and closed. With no writer nothing is written and the collector is not touched.
        /// </summary>
        public void CloseForExport(TextListObjectCollector textListObjectCollector, ImportExportTypes type,  bool bQualifiedPath , APMessageHelper apMessageHelper)
        {
            Close();
            if (streamWriter != null)
            {
                Export(textListObjectCollector, type, bQualifiedPath, apMessageHelper);
                streamWriter.Flush();
                afsExport.Flush();
                streamWriter.Close();
                afsExport.Close();
            }
        }

        /// <summary>
        /// Create a not existing filename from a given one
        /// </summary>
        /// <param name="stFileName">filename</param>
        private void CreateNotExistingFileName(ref string stFileName)
        {
            // The extension starts at the last dot and includes it. Example: "report.txt" gives
            // ".txt" and left part "report", first candidate "report_0.txt", then "report_1.txt"
            // and so on while each one exists.
            var parsedFileExtension = stFileName.Substring(stFileName.LastIndexOf('.'));
            var stLeftPart = stFileName.Substring(0, stFileName.Length - parsedFileExtension.Length);
            int nRunCount = 0;

            stFileName = string.Format("{0}_{1}{2}", stLeftPart, nRunCount, parsedFileExtension);
            while (AuthFile.Exists(stFileName))
            {
                nRunCount++;
                stFileName = string.Format("{0}_{1}{2}", stLeftPart, nRunCount, parsedFileExtension);
            }
        }

        public void OpenFileToWrite(string stExportFileName, bool bAllowOverwrite = false)
        {
            try
            {
                // If the target exists and overwrite is off, the name becomes the first free
                // numbered variant. With overwrite on, FileMode.Create truncates the existing
                // file.
                if (AuthFile.Exists(stExportFileName))
                {
                    if (!bAllowOverwrite)
                    {
                        CreateNotExistingFileName(ref stExportFileName);
                    }
                    FileToWrite = stExportFileName;
                }
                afsExport = new AuthFileStream(stExportFileName, FileMode.Create);
                // Encoding.Unicode is UTF-16 little-endian, and the writer emits its byte-order
                // mark at the start of the new file.
                streamWriter = new StreamWriter(afsExport, Encoding.Unicode);
            }
            catch (Exception)
            {
                // Reports the possibly renamed file name.
                string stMessage = string.Format(Strings.ExportFileNotAvailable, stExportFileName);
                APEnvironment.MessageService.Error(stMessage, "ImportExportDialog_FromFile_Exception_Export");
            }
        }

        /// <summary>
        /// Exports the given textlists to a file
        /// </summary>
        private void Export(TextListObjectCollector textListObjectCollector, ImportExportTypes type, bool bQualifiedPath, APMessageHelper apMessageHelper)
        {
            // progress bar
            apMessageHelper.NextTask(Strings.ExportingTextList, textListObjectCollector.TextListsContainingMetaObjects.Values.Count);

            // write header info
            string stHeader = string.Empty;
            // With no languages the header ends after Default; otherwise a tab follows and
            // ExportAllLanguages completes the line. Example: languages "de","en" give
            // "TextList\tId\tDefault\tde\ten\r\n".
            if (textListObjectCollector.AllLanguages.Count == 0)
            {
                stHeader = "TextList\tId\tDefault\r\n";
            }
            else
            {
                stHeader = "TextList\tId\tDefault\t";
            }
            streamWriter.Write(stHeader);

            // write languages
            ExportAllLanguages(textListObjectCollector);
            // process all text lists.
            ExportTextListsContainingMetaObjects(textListObjectCollector, type, bQualifiedPath, apMessageHelper);
        }

        /// <summary>
        /// Export textlists containing metaobjects
        /// </summary>
        private void ExportTextListsContainingMetaObjects(TextListObjectCollector textListObjectCollector, ImportExportTypes type, bool bQualifiedPath, APMessageHelper apMessageHelper)
        {
            // Keys are the names the collector assigned; each value is the meta object holding
            // that list.
            foreach (var kvp in textListObjectCollector.TextListsContainingMetaObjects)
            {
                apMessageHelper.TaskProgress(FileToWrite, -1);

                var textListObject = kvp.Value.RetrieveTextListObject(kvp.Key);
                // Lists that cannot be retrieved from their meta object are skipped without a
                // message.
                if (textListObject == null)
                {
                    continue;
                }

                // An enumeration list is dumped through a compatible copy when one can be
                // generated; otherwise it is dumped as it is.
                var textListEnum = textListObject as TextListEnumerationTextListObject;
                if (textListEnum != null)
                {
                    var textListCopy = textListEnum.GenerateCompatibleCopy() as TextListObject;
                    if (textListCopy != null)
                    {
                        textListObject = textListCopy;
                    }
                }

                textListObject.QualifiedPath = bQualifiedPath;
                // Columns follow the order of AllLanguages, the values are separated by tabs, and
                // the differences flag is true only for ExportOnlyDifferences.
                textListObject.Dump(streamWriter, textListObjectCollector.AllLanguages, true, type == ImportExportTypes.ExportOnlyDifferences, '\t', true);
            }
        }

        /// <summary>
        /// Export all languages
        /// </summary>
        private void ExportAllLanguages(TextListObjectCollector textListObjectCollector)
        {
            // The last language always ends the line with CRLF. Earlier empty names are skipped so
            // they add no column.
            for (int count = 0; count < textListObjectCollector.AllLanguages.Count; count++)
            {
                string stHeader;
                string stLanguage = textListObjectCollector.AllLanguages[count];
                if (count == textListObjectCollector.AllLanguages.Count - 1)
                {
                    stHeader = string.Format("{0}\r\n", stLanguage);
                }
                else
                {
                    if (string.IsNullOrEmpty(stLanguage))
                    {
                        continue;
                    }

                    stHeader = string.Format($"{stLanguage}\t");
                }
                streamWriter.Write(stHeader);
            }
        }
    }
}
