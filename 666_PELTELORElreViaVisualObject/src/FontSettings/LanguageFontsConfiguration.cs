using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compression;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
    /// <summary>
    /// Class for API 
    /// Holds all languages and associated fonts
    /// The list of all singleLanguageFonts is stored in the format specified below, so the visualization can load the 
    /// complete list and chose the correct font based on the language.
    /// </summary>
    /// <PersistencyVersions>
    /// <PersistencyVersion>4.3.0.0: Added property NumberDisplayedFontRows</PersistencyVersion>
    /// <PersistencyVersion>3.5.5.0</PersistencyVersion>
    /// </PersistencyVersions>
    // type guid for this implementation
    [TypeGuid("{53E05A3B-2498-44D0-AFDC-EAA7F08E78A1}")]
    // Version for streaming
    [StorageVersion("3.5.5.0")]
    public class LanguageFontsConfiguration : PELTELOR.ElreVia.Core.Objects.GenericObject2, ILanguageFontsConfiguration2, IFindReplace
    {
        /// <summary>
        /// SingleLanguageFonts.
        /// Store all fonts related to the language. 2D list.
        /// </summary>
        [DefaultSerialization("Configuration")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        // keys are language strings, so lookup of specific language gets much more easier
        private Dictionary<string, ISingleLanguageFont> _Configuration = new Dictionary<string, ISingleLanguageFont>();

        /// <summary>
        /// SingleLanguageFonts.
        /// Store all fonts related to the language. 2D list.
        /// </summary>
        public IEnumerable<ISingleLanguageFont> Configuration
        {
            // The view is live: later AddLanguage or DeleteLanguage calls change what an earlier
            // caller enumerates, and enumerating while modifying throws.
            get { return _Configuration.Values; }
        }

        #region ILanguageFontsConfiguration2 Members

        [DefaultSerialization("DisplayedFontRows")]
        [StorageVersion("4.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageDefaultValue((short)-1)]
        public short NumberDisplayedFontRows { get; set; } = -1;

        /// <summary>
        /// Add new language to the ILanguageFontsConfiguration.
        /// </summary>
        public void AddLanguage(string stLanguage)
        {
            // The new entry is created before the duplicate check, so for a language already
            // present it is built and dropped and the existing entry stays unchanged.
            ISingleLanguageFont newSingleLanguageFont = APEnvironment.CreateSingleLanguageFont();
            newSingleLanguageFont.Language = stLanguage;

            // The field may be null after loading, so it is recreated here rather than relying on
            // the initializer.
            if (_Configuration == null)
            {
                _Configuration = new Dictionary<string, ISingleLanguageFont>();
            }

            // Adding an existing language is a silent no-op; the first entry for a key wins.
            if (!_Configuration.ContainsKey(stLanguage))
            {
                _Configuration.Add(stLanguage, newSingleLanguageFont);
            }
        }


        /// <summary>
        /// Add new language to the ILanguageFontsConfiguration. 
        /// </summary>
        public void AddLanguage(ISingleLanguageFont LanguageFontSetting)
        {
            // Same null handling and first-entry-wins rule as the string overload; the entry
            // object is stored as given, not copied.
            if (_Configuration == null)
            {
                _Configuration = new Dictionary<string, ISingleLanguageFont>();
            }

            if (!_Configuration.ContainsKey(LanguageFontSetting.Language))
            {
                _Configuration.Add(LanguageFontSetting.Language, LanguageFontSetting);
            }
        }

        /// <summary>
        /// The ILanguageFontsConfiguration contains already the language String
        /// </summary>
        public bool ContainsLanguage(string stLanguage)
        {
            // Unlike the other lookups, this one tolerates a null dictionary.
            return _Configuration != null && _Configuration.ContainsKey(stLanguage);
        }

        /// <summary>
        /// Gets the ISingleLanguageFont for a specific language
        /// </summary>
        public ISingleLanguageFont GetLanguageSetting(string stLanguage)
        {
           // Returns null for an unknown language instead of throwing.
           if (_Configuration.ContainsKey(stLanguage))
           {
               return _Configuration[stLanguage];
           }

            return null;
        }

        /// <summary>
        /// Deletes a language from the ILanguageFontsConfiguration.
        /// </summary>
        public void DeleteLanguage(string stLanguage)
        {
            if (_Configuration.ContainsKey(stLanguage))
            {
                _Configuration.Remove(stLanguage);
            }
        }

        /// <summary>
        /// Clear all entries from the ILanguageFontsConfiguration.
        /// </summary>
        public void ClearConfiguration()
        {
            // A new dictionary is assigned, so a Configuration view taken earlier keeps showing
            // the old entries.
            _Configuration = new Dictionary<string, ISingleLanguageFont>();
        }

        /// <summary>
        /// Gets the ISingleLanguageFont/IAdditionalFontsForLanguage for a specific language
        /// </summary>
        public IAdditionalFontsForLanguage GetLanguageSettingWithAdditionalFonts(string stLanguage)
        {
            if (_Configuration.ContainsKey(stLanguage))
            {
                // Null both for an unknown language and for an entry that does not implement
                // IAdditionalFontsForLanguage.
                return _Configuration[stLanguage] as IAdditionalFontsForLanguage;
            }

            return null;
        }

        /// <summary>
        /// Gets all SingleLanguageFont settings
        /// </summary>
        public IEnumerable<IAdditionalFontsForLanguage> GetAllLanguagesWithAllFonts
        {
            get 
            {
                // Re-keying by each entry's Language throws if two entries report the same
                // language, for example after a Language changed after adding.
                Dictionary<string, IAdditionalFontsForLanguage> retval = new Dictionary<string, IAdditionalFontsForLanguage>();

                if (_Configuration != null)
                {
                    foreach (ISingleLanguageFont val in _Configuration.Values)
                    {
                        // Entries without the additional-fonts interface appear as null elements
                        // in the result.
                        retval.Add(val.Language, val as IAdditionalFontsForLanguage);
                    }
                }

                return retval.Values;
            }
        }

        #endregion
        #region IGenericObject members
        /// <summary>
        /// Compares this instance with a second object of the same kind
        /// </summary>
        /// Returns less than zero This instance precedes obj in the sort order
        /// Returns zero This instance occurs in the same position in the sort order as obj
        /// Returns greater than zero This instance follows obj in the sort order
        /// <param name="obj"></param>
        /// <returns></returns>
        public override int CompareTo(object obj)
        {
            if (!(obj is LanguageFontsConfiguration))
            {
                throw new InvalidOperationException("CompareTo: not a LanguageFontsConfiguration");
            }

            return CompareTo((LanguageFontsConfiguration)obj);
        }
        /// <summary>
        /// Compares this instance with a second object of the same kind
        /// </summary>
        /// <returns>
        /// Returns less than zero This instance precedes obj in the sort order
        /// Returns zero This instance occurs in the same position in the sort order as obj
        /// Returns greater than zero This instance follows obj in the sort order
        /// </returns>
        /// <param name="other">other Object</param>
        public int CompareTo(LanguageFontsConfiguration other)
        {
            // Order: null dictionaries first, then entry count, then per-language Language,
            // Fontname and SizeFactor; a larger count sorts earlier (returns -1).
            if (_Configuration == null && other._Configuration == null)
            {
                return 0;
            }
            if (_Configuration == null && other._Configuration != null)
            {
                return 1;
            }
            if (_Configuration != null && other._Configuration == null)
            {
                return -1;
            }
            if (_Configuration.Count < other.Configuration.Count())
            {
                return 1;
            }
            if (_Configuration.Count > other.Configuration.Count())
            {
                return -1;
            }
            foreach (ISingleLanguageFont entry in this._Configuration.Values)
            {
                // Lookup is by this entry's language, so the Language comparison below only
                // differs when an entry's Language no longer matches its key.
                string stLanguage = entry.Language;                

                if (other._Configuration.ContainsKey(stLanguage))
                {
                    ISingleLanguageFont otherEntry = other._Configuration[stLanguage];

                    int icmp = entry.Language.CompareTo(otherEntry.Language);

                    if (icmp != 0)
                    {
                        return icmp;
                    }
                    // A null Fontname sorts after a non-null one.
                    if (entry.Fontname == null && otherEntry.Fontname != null)
                    {
                        return 1;
                    }
                    if (entry.Fontname != null && otherEntry.Fontname == null)
                    {
                        return -1;
                    }
                    if (entry.Fontname != null && otherEntry.Fontname != null)
                    {
                        icmp = entry.Fontname.CompareTo(otherEntry.Fontname);
                    }
                    if (icmp != 0)
                    {
                        return icmp;
                    }

                    icmp = entry.SizeFactor.CompareTo(otherEntry.SizeFactor);

                    if (icmp != 0)
                    {
                        return icmp;
                    }
                }
                else
                {
                    // A language missing from the other side sorts this instance after it; with
                    // equal counts the result is not symmetric.
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Return a clone of this instance
        /// </summary>
        /// <returns></returns>
        internal object GetClone()
        {
            return this.Clone(); 
        }
        #endregion
        #region IFindReplace 

        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            List<SearchableTextBlock> lst = new List<SearchableTextBlock>();
            FillSearchableTextBlocks(lst);
            return lst.ToArray();
        }

        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long positionId;
            short col;
            // col is the character offset inside the font name where the match begins, taken from
            // the packed position.
            PositionHelper.SplitPosition(nPosition, out positionId, out col);

            VisualSourcePosition pos = new VisualSourcePosition(positionId);
            // Only positions marked as text-list positions are handled; anything else is ignored.
            if (!pos.VisuManagerTextlistPosition || _Configuration == null) return;

            int iColumn = pos.Column;
            int iRow = pos.Row;

            // Columns and rows are 1-based and must be counted the same way as in
            // FillSearchableTextBlocks, or replacements land on the wrong font.
            int loc_iColumn = 1;
            foreach (ISingleLanguageFont entry in this._Configuration.Values)
            {
                IAdditionalFontsForLanguage fonts = entry as IAdditionalFontsForLanguage;
                if (fonts != null)
                {
                    int loc_iRow = 1;
                    foreach (string font in fonts.GetAllFontsEnumerable)
                    {

                        // Entries without additional fonts do not advance the column counter,
                        // matching FillSearchableTextBlocks.
                        if (loc_iRow == iRow && (loc_iColumn == iColumn))
                        {
                            string stNewText = font;
                            // Example: font "Arial", col 0, length 5, replacement "Tahoma" gives
                            // "Tahoma". Out-of-range col or length throws.
                            stNewText = stNewText.Remove(col, nLength);
                            stNewText = stNewText.Insert(col, stReplacement);
                            // Setting the font while iterating GetAllFontsEnumerable relies on
                            // that enumerable tolerating the change.
                            fonts.SetFont(iRow, stNewText);
                        }
                        loc_iRow++;
                    }
                    loc_iColumn++;
                }
            }
        }

        public string GetPositionText(long nPosition)
        {
            long positionId;
            short col;
            PositionHelper.SplitPosition(nPosition, out positionId, out col);

            VisualSourcePosition pos = new VisualSourcePosition();
            pos.Position = positionId;
            if (pos.VisuManagerTextlistPosition)
            {
                int iColumn = pos.Column;
                int iRow = pos.Row;
                // Shows column (language index) and row (font index), both 1-based.
                return string.Format(Strings.VisualSourcePosition_FontSetting_Pattern, iColumn, iRow);
            }
            return string.Empty;
        }

        public string GetContentString(ref long nPosition, ref int Length, bool bWord)
        {
            VisualSourcePosition pos = new VisualSourcePosition(nPosition);
            // When nothing matches, the formatted pattern with -1, -1 is returned instead of null
            // or empty.
            if (!pos.VisuManagerTextlistPosition || _Configuration == null) return string.Format(Strings.VisualSourcePosition_FontSetting_Pattern, -1, -1);

            int iColumn = pos.Column;
            int iRow = pos.Row;

            int loc_iColumn = 1;
            foreach (ISingleLanguageFont entry in this._Configuration.Values)
            {           
                IAdditionalFontsForLanguage fonts = entry as IAdditionalFontsForLanguage;
                if (fonts != null)
                {
                    int loc_iRow = 1;
                    foreach (string font in fonts.GetAllFontsEnumerable)
                    {
                        if (loc_iRow == iRow && (loc_iColumn == iColumn))
                        {
                            return font;
                        }
                        loc_iRow++;
                    }
                    loc_iColumn++;
                }
            }
            return string.Format(Strings.VisualSourcePosition_FontSetting_Pattern, -1, -1);
        }

        private void FillSearchableTextBlocks(List<SearchableTextBlock> lst)
        {
            Debug.Assert(lst != null);

            if (_Configuration != null)
            {
                int loc_iColumn = 1;
                foreach (ISingleLanguageFont entry in this._Configuration.Values)
                {
                    IAdditionalFontsForLanguage fonts = entry as IAdditionalFontsForLanguage;
                    if (fonts != null)
                    {
                        int loc_iRow = 1;
                        foreach (string font in fonts.GetAllFontsEnumerable)
                        {
                            // Empty font names are skipped but still consume a row number, so rows
                            // stay aligned with Replace and GetContentString.
                            if (!string.IsNullOrEmpty(font))
                            {
                                SearchableTextBlock textblock = new SearchableTextBlock();
                                VisualSourcePosition positionFontSettings = new VisualSourcePosition();
                                positionFontSettings.VisuManagerTextlistPosition = true;
                                positionFontSettings.IsTextlistFontPosition = true;
                                // Row and column are cast to short, so more than 32767 fonts or
                                // languages would wrap.
                                positionFontSettings.Row = (short)loc_iRow;
                                positionFontSettings.Column = (short)loc_iColumn;
                                textblock.Text = font;
                                // Two position ids with zero offsets; the text maps to the second
                                // id starting at character 0.
                                textblock.PositionIds = new long[] { -1, positionFontSettings.Position };
                                textblock.PositionOffsets = new int[2] { 0, 0 };
                                lst.Add(textblock);
                            }
                            loc_iRow++;
                        }
                        loc_iColumn++;
                    }
                }
            }
        }

        #endregion
    }
}
