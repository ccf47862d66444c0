/*
 * Parses the tab-separated text-list file format read during import and difference export.
 * TextListFileHeader splits the header line, falling back to the character after the word TextList
 * as separator, and takes language names from every column after the first three, warning about
 * empty or duplicate ones. TextListFileRow splits each data line with the header's separator and
 * joins following lines while quotation marks are unbalanced, so a multi-line quoted text arrives
 * as one row. A row shares the header's separator array, so a separator found in the header
 * applies to every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TextList
{
    internal class TextListFileHeader
    {
        /// <summary>
        /// The property is get-only but the array is mutable: ReadHeaderComponents overwrites its
        /// element, and rows keep a reference to this same array.
        /// </summary>
        public char[] Separator { get; } = { '\t' };

        public List<string> HeaderComponents { get; private set; }

        public List<string> ImportLanguages { get; }

        /// <summary>
        /// Textlist file leader constructor
        /// </summary>
        internal TextListFileHeader(string stHeader, int nProjectHandle)
        {
            // Both lists start empty, so an empty header yields no components and no languages
            // instead of nulls.
            this.HeaderComponents = new List<string>();
            this.ImportLanguages = new List<string>();
            if (!string.IsNullOrEmpty(stHeader))
            {
                ReadHeaderComponents(stHeader);
                ReadLanguages(this.HeaderComponents, nProjectHandle);
            }
        }

        private void ReadHeaderComponents(string stHeader)
        {
            var arrSplittedComponents = stHeader.Split(this.Separator);
            // Fallback example: "TextList;Id;Default;en" gives one piece on tab, stHeader[8] is
            // ';', and the second split gives four components.
            if (arrSplittedComponents.Length < 2)
            {
                if (stHeader.StartsWith("TextList"))
                {
                    var cChar = stHeader[8]; // standard header
                    Separator[0] = cChar;
                    // split again!
                    arrSplittedComponents = stHeader.Split(this.Separator);
                }
            }
            this.HeaderComponents = arrSplittedComponents.ToList();
        }

        /// <summary>
        /// Columns 0 to 2 are name, id and default; each later column is a language. Example:
        /// "TextList\tId\tDefault\tde\t\ten" adds "de" and "en" and logs one empty-name warning.
        /// </summary>
        private void ReadLanguages(List<string> stHeaderComponents, int nProjectHandle)
        {
            // first 3 elements are no language names
            for (int nIndex = 0; nIndex < stHeaderComponents.Count - 3; nIndex++)
            {
                // first 3 elements are no language names
                if (!string.IsNullOrEmpty(stHeaderComponents[nIndex + 3]))
                {
                    if (this.ImportLanguages.Contains(stHeaderComponents[nIndex + 3]))
                    {
                        // Project already has a language with this name -> Ignore
                        APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(),
                                                                new TextListMessage(
                                                                    Strings
                                                                        .SkippingDuplicateLanguageName,
                                                                    nProjectHandle, Guid.Empty, -1, Severity.Warning));
                    }

                    ImportLanguages.Add(stHeaderComponents[nIndex + 3]);
                }
                else
                {
                    // An empty column is not added, so it produces only a warning.
                    APEnvironment.MessageStorage.AddMessage(new TextListMessageCategory(),
                                                            new TextListMessage(Strings.SkippingEmptyLanguageName,
                                                                                nProjectHandle, Guid.Empty, -1, Severity.Warning));
                }
            }
        }
    }

    /// <summary>
    /// One logical row of the file; it keeps the reader so splitting can pull continuation lines,
    /// which moves the caller's read position past them.
    /// </summary>
    internal class TextListFileRow
    {
        private readonly char[] separator;
        private readonly TextListFileHeader textListFileHeader;
        private readonly FileReaderWriter fileReaderWriter;

        public List<string> TextComponents { get; }

        /// <summary>
        /// ID and Default index columns 1 and 2 with no bounds check, so a row with fewer columns
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public string ID => TextComponents[1];

        public string Default => TextComponents[2];

        internal TextListFileRow(
            string stText,
            TextListFileMerger textListFileMerger, FileReaderWriter fileReaderWriter)
        {
            this.separator = textListFileMerger.FileHeader.Separator;
            this.textListFileHeader = textListFileMerger.FileHeader;
            this.fileReaderWriter = fileReaderWriter;
            this.TextComponents = SplitLine(stText);
        }

        private List<string> SplitLine(string stText)
        {
            string[] arrSplittedText;
            // Lines containing a quotation mark go through TextListUtils.SplitIntelligent; plain
            // lines use String.Split.
            if (stText.Contains("\""))
            {
                arrSplittedText = TextListUtils.SplitIntelligent(stText, this.separator[0]);
            }
            else
            {
                arrSplittedText = stText.Split(this.separator);
            }

            bool bEndOfStream = false;
            // special case: if a \n is used within the string using quotation marks in ElreVia
            while ((arrSplittedText.Length <= this.textListFileHeader.HeaderComponents.Count) && TextListUtils.HasUnbalancedQuotationMarks(arrSplittedText) && !bEndOfStream)
            {
                var stTextReadMore = this.fileReaderWriter.ReadLine();
                // EndOfStream is checked after the read, so the final line is still appended
                // before the loop stops.
                bEndOfStream = this.fileReaderWriter.EndOfStream;
                // Physical lines are joined with the literal "$R$N" in place of the line break,
                // and the whole joined text is then split again.
                stText += "$R$N" + stTextReadMore;
                if (stText.Contains("\""))
                {
                    arrSplittedText = TextListUtils.SplitIntelligent(stText, this.separator[0]);
                }
                else
                {
                    arrSplittedText = stText.Split(this.separator);
                }
            }
            return arrSplittedText.ToList();
        }

        public string GetTextlistName()
        {
            return this.TextComponents[0];
        }

        /// <summary>
        /// Global text lists are matched on the default text (column 2) in list column 1; other
        /// lists are matched on the id (column 1) in list column 0.
        /// </summary>
        public void GetSearchTextAndColumn(bool bGlobalTextList, out string stSearchText, out int nColumnIndex)
        {
            if(bGlobalTextList)
            {
                stSearchText = this.TextComponents[2];
                nColumnIndex = 1;
            }
            else
            {
                stSearchText = this.TextComponents[1];
                nColumnIndex = 0;
            }
        }

    }
}
