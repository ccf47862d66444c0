using System;
using System.Text;
using Diag = System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Helper class for managing and accessing text lists and their contents for the intellisense feature.
    /// </summary>
    public class TextIntellisenseHelper
    {
        #region Members
        private static TextIntellisenseHelper s_singleton;
        /// <summary>
        /// Replaced wholesale on each reload; readers keep whatever table they already iterate.
        /// </summary>
        private static Hashtable s_ht = new Hashtable();
        private static FileSystemWatcher s_fsw = null;
        private static Icon s_TextListIcon = null;
        /// <summary>
        /// Name of the standard text file.
        /// This file contains intellisense texts separated by linebreaks.
        /// </summary>
        private static string s_stStandardTextFile;
        /// <summary>
        /// Guards against reacting to change events while the file is being reloaded.
        /// </summary>
        private bool m_bInUpdate;
        #endregion

        public TextIntellisenseHelper()
        {
            if (s_singleton != null) throw new InvalidOperationException("This constructor is for internal use only. Please use the TextIntellisenseHelper.Singleton property instead.");
            s_TextListIcon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.TextListSmall.ico");
        }

        #region Event handler
        public void _fsw_Changed(object sender, FileSystemEventArgs e)
        {
            // Events arriving during a reload are dropped, so a change written during the read is
            // not picked up until the next write.
            if (!m_bInUpdate)
            {
                UpdateTextDatabase(false);
            }
        }
        #endregion Event handler

        private void UpdateTextDatabase(bool bRegisterFileSystemWatcher)
        {
            m_bInUpdate = true;
            if (bRegisterFileSystemWatcher)
            {
                try
                {
                    // Only the last write time is watched; a second registration replaces the watcher
                    // without disposing the first.
                    s_fsw = new FileSystemWatcher(Path.GetDirectoryName(s_stStandardTextFile), Path.GetFileName(s_stStandardTextFile));
                    s_fsw.NotifyFilter = NotifyFilters.LastWrite;
                    s_fsw.Changed += new FileSystemEventHandler(_fsw_Changed);
                    s_fsw.EnableRaisingEvents = true;
                }
                catch (Exception)
                {
                    // The file name has no watchable directory.
                }
            }

            // A new empty table is filled and published after reading, so a missing or
            // malformed file leaves no entries.
            Hashtable ht = new Hashtable();

            try
            {
                // Open the the standard file for reading.
                using (AuthFileStream afs = new AuthFileStream(s_stStandardTextFile, FileMode.Open, FileAccess.Read))
                {
                    StreamReader sr = new StreamReader(afs, System.Text.Encoding.Default);
                    char[] cDelimiter = new char[] { '\t' };

                    string stLine = sr.ReadLine();

                    // The header row decides the delimiter; tab is tried first.
                    string[] stCols = stLine.Split(cDelimiter);
                    if (stCols.Length < 2 && stLine.StartsWith("TextList"))
                    {
                        // For a "TextList" header the character right after those 8 letters
                        // becomes the delimiter, e.g. "TextList;..." uses ';'.
                        char cTest = stLine[8];
                        cDelimiter[0] = cTest;
                        stCols = stLine.Split(cDelimiter);
                    }

                    if (stCols.Length < 2)
                    {
                        if (stLine.StartsWith("Id") || stLine.StartsWith("ID"))
                        {
                            // For an "Id" or "ID" header the third character is the delimiter,
                            // e.g. "ID,Default" uses ','.
                            char cTest = stLine[2];
                            cDelimiter[0] = cTest;
                            stCols = stLine.Split(cDelimiter);
                        }
                    }

                    // Without a "Default" column, column 2 is used, matched case-insensitively.
                    int nDefaultIndex = 2;
                    for (int i = 0; i < stCols.Length; i++)
                    {
                        if (String.Compare(stCols[i], "Default", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            nDefaultIndex = i;
                            break;
                        }
                    }

                    // Column 0 is a unique name, so we don't want to display it.
                    string stLine2 = sr.ReadLine();
                    // Reading stops at the first empty line, so rows after a blank line are
                    // ignored.
                    while (!String.IsNullOrEmpty(stLine2))
                    {
                        string[] stFields = stLine2.Split(cDelimiter);
                        // A row with too few columns throws, and the catch ends the load with the
                        // rows read so far.
                        string key = stFields[nDefaultIndex];
                        // Keys double as values, so duplicate texts appear only once.
                        ht[key] = key;
                        stLine2 = sr.ReadLine();
                    }
                    // We don't need to call close because it is in dispose
                }
            }
            catch (Exception)
            {
                // The file probably didn't exist or was malformed.
            }
            s_ht = ht;
        this.m_bInUpdate = false;
        }

        #region Singleton
        /// <summary>
        /// Returns the singleton instance of this class.
        /// </summary>
        public static TextIntellisenseHelper Singleton
        {
            get
            {
                if (s_singleton != null)
                {
                    return s_singleton;
                }
                else
                {
                    s_singleton = new TextIntellisenseHelper();
                    return s_singleton;
                }
            }
        }
        #endregion

        /// <summary>
        /// Any string can be assigned to this property. If StandardTextFile is configured the filename must be valid.
        /// </summary>
        public string StandardTextFile
        {
            get { return s_stStandardTextFile; }
            set 
            {
                // Same file name (case-sensitive) skips reloading; the watcher handles later
                // edits.
                if (!String.IsNullOrEmpty(s_stStandardTextFile)
                    && String.Compare(s_stStandardTextFile, value, false) == 0)
                {
                    // @doc: if no changes - nothing to do
                    return;
                }

                s_stStandardTextFile = value;
                UpdateTextDatabase(true);
            }
        }

        public bool TextIntellisenseCallbackHelper(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, int nProjectHandle, Guid gdObject)
        {
            bool bResult = false;
            bool bIncludeKeywords = false;
            bIncludeKeywordsIfAppropriate = bIncludeKeywords;
            icons = null;
            texts = null;
            descriptions = null;

            // Called on every request, so changing the configured file reloads the list
            // immediately.
            StandardTextFile = OptionHelper.StandardTextFile;

            Hashtable ht = s_ht;
            int nCount = ht.Count;
            int nCnt = 0;
            icons = new Icon[nCount];
            texts        = new string[nCount];
            descriptions = new string[nCount];
            string stText = String.Empty;

            // Hashtable order is unspecified, so suggestions appear in no defined order.
            foreach (DictionaryEntry oDictionaryEntry in ht)
            {
                bResult = true;
                stText  = (string)(oDictionaryEntry.Key);
                icons[nCnt] = s_TextListIcon;
                texts[nCnt] = stText;
                descriptions[nCnt] = string.Empty;
                nCnt++;
            }

            // False when the table is empty; the arrays are then allocated but empty.
            return bResult;
        }
    } // TextIntellisenseHelper
} // namespace
