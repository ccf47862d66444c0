/*
 * Keeps one language's texts in a dictionary that maps each key to a LocalizationTextEntry, which
 * pairs the language's own text with an optional base text. The editing methods add, rename,
 * replace and remove keys, and they reject null and empty keys and keys that already exist.
 * MergeWithBase fills in base texts from another language, and RemoveBaseOnlyContent drops entries
 * that only have base text. GetLocalizationTable returns a lookup view over the live dictionary.
 * That view falls back to the key itself, and it can build a merged deep copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    public class LocalizationLanguage
    {
        private string _stLanguage;
        private Dictionary<string, LocalizationTextEntry> _dictKey2Localization = new Dictionary<string, LocalizationTextEntry>();
            // insert any new member into Clone()

        internal LocalizationLanguage(string stLanguage)
        {
            if (stLanguage == null)
                throw new ArgumentNullException("stLanguage");

            _stLanguage = stLanguage;
        }

        public string Language
        {
            get
            {
                return _stLanguage;
            }
        }


            // returns a sorted sequence of key-value pairs
        public IEnumerable<KeyValuePair<string, LocalizationTextEntry>> GetAllTextEntries()
        {
                // need to create a sorted list because otherwise the sort order would be arbitrary
                // this is actually a bit inefficient but only for GUI display so we don't care
                // needs to be a list, not a dictionary because otherwise the sort awould be discarded
            SortedList<string, LocalizationTextEntry> sortedList = new SortedList<string, LocalizationTextEntry>(_dictKey2Localization);
            
            // The SortedList copies the pairs, so edits made to the language afterwards do not
            // appear in the returned sequence.
            return sortedList;
        }


        public ILocalizationTableMergeable GetLocalizationTable()
        {
            // Each call makes a new view, but every view reads this same dictionary, so later
            // edits show up in all of them.
            return new LocalizationTable(this);
        }

        public void AddText(string stIdent, string stLocalization)
        {
            if (stLocalization == null)
                throw new ArgumentNullException("stLocalization");

            // Creates an entry with no base text. Key validation and the duplicate check happen in
            // AddTextEntry.
            AddTextEntry(stIdent, new LocalizationTextEntry(stLocalization, null));
        }

        /// <summary>
        /// The checks run in this order: null key, empty key, null entry, duplicate key. A
        /// duplicate raises LocalizationException instead of overwriting the existing text.
        /// </summary>
        public void AddTextEntry(string ident, LocalizationTextEntry entry)
        {
            if (ident == null)
                throw new ArgumentNullException("stIdent");

            if (ident == String.Empty)
                throw new ArgumentException(Resources.EmptyLanguageKeyNotAllowed);

            if (entry == null)
                throw new ArgumentNullException("stLocalization");

            if (_dictKey2Localization.ContainsKey(ident))
                throw new LocalizationException(String.Format(Resources.DuplicateTexts, ident));

            _dictKey2Localization.Add(ident, entry);
        }


        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public LocalizationTextEntry GetTextEntry(string key)
        {
            if (key == null)
                throw new ArgumentNullException("stKey");

            LocalizationTextEntry entry;
            _dictKey2Localization.TryGetValue(key, out entry);

            return entry;
        }

        /// <summary>
        /// The new key comes first in the parameter list. Renaming a key to itself throws, because
        /// the new key is found as already used. An unknown old key is ignored silently.
        /// </summary>
        public void RenameKey(string newKey, string oldKey)
        {
            if (newKey == null)
                throw new ArgumentNullException("newKey"); 

            if (newKey == String.Empty)
                throw new ArgumentException(Resources.EmptyLanguageKeyNotAllowed);

            if (_dictKey2Localization.ContainsKey(newKey))
                throw new InvalidOperationException("Renaming not possible because the new key is already used: " + newKey);

            if (oldKey == null)
                throw new ArgumentNullException("oldKey");

            LocalizationTextEntry value;
            if (_dictKey2Localization.TryGetValue(oldKey, out value))
            {
                // Dictionary keys cannot be changed in place, so the same entry object is removed
                // under the old key and added under the new one.
                _dictKey2Localization.Remove(oldKey);
                _dictKey2Localization.Add (newKey, value);
            }
        }

        public void RemoveByKey (string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            // Removing a key that does not exist does nothing.
            _dictKey2Localization.Remove(key);
        }


        internal void ReplaceEntry (string key, LocalizationTextEntry localizationTextEntry)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            // Only existing keys can be replaced, which keeps replacement from growing the key
            // set.
            if (!_dictKey2Localization.ContainsKey(key))
                throw new InvalidOperationException("Replacing not possible because the new key does not exist: " + key);

            _dictKey2Localization[key] = localizationTextEntry;
        }

        private class LocalizationTable: ILocalizationTableMergeable, ILocalizationTableGAC
        {
            private LocalizationLanguage _lang;

            public LocalizationTable(LocalizationLanguage language)
            {
                Debug.Assert(language != null, "language != null");
                _lang = language;
            }

            /// <summary>
            /// A missing key returns the key itself with bLocalized set to false, so lookups never
            /// come back empty. A found key returns EffectiveText, which is the own text or,
            /// failing that, the base text.
            /// </summary>
            public string GetLocalizedText(string stKey, out bool bLocalized)
            {
                if (stKey == null)
                    throw new ArgumentNullException("stKey");

                LocalizationTextEntry localizationTextEntry;
                bLocalized = _lang._dictKey2Localization.TryGetValue(stKey, out localizationTextEntry);
                if (!bLocalized)
                    return stKey;
                return localizationTextEntry.EffectiveText;
            }

            public string GetLocalizedText(string stKey)
            {
                bool bLocalized;
                return GetLocalizedText(stKey, out bLocalized);
            }


            public IEnumerable<string> TextKeys
            {
                get
                {
                    return _lang._dictKey2Localization.Keys;
                }
            }


            /// <summary>
            /// Own keys win over the extension's. For own {A:"x"} and extension {A:"y", B:"z"}, the
            /// copy holds A:"x" and B:"z". The extension must also implement ILocalizationTableGAC,
            /// or the cast throws InvalidCastException. Added texts have no base text, and the
            /// original language is left untouched.
            /// </summary>
            public ILocalizationTableMergeable MergedClone(ILocalizationTableMergeable optExtensionTexts)
            {
                LocalizationTable lt = new LocalizationTable(_lang.Clone());
                if (optExtensionTexts == null)
                    return lt;

                foreach (string key in optExtensionTexts.TextKeys)
                {
                    if (!lt._lang._dictKey2Localization.ContainsKey (key))
                    {
                        lt._lang._dictKey2Localization.Add (
                            key, 
                            new LocalizationTextEntry(
                                ((ILocalizationTableGAC)optExtensionTexts).GetLocalizedText(key), 
                                null));
                    }
                }

                return lt;
            }
        }

        private LocalizationLanguage Clone()
        {
            // The copy gets new entry objects with the same text and base text, so adding keys to
            // the copy cannot affect this language.
            LocalizationLanguage lang = new LocalizationLanguage(_stLanguage);

            lang._dictKey2Localization = new Dictionary<string,LocalizationTextEntry>(_dictKey2Localization.Count);
            foreach (KeyValuePair<string, LocalizationTextEntry> kvp in _dictKey2Localization)
            {
                lang._dictKey2Localization.Add(kvp.Key, new LocalizationTextEntry(kvp.Value.Text, kvp.Value.BaseText));
            }

            return lang;
        }

        /// <summary>
        /// Only base entries that have their own text are used. Keys this language already has only
        /// receive a base text when theirs is empty, and missing keys are added with no own text.
        /// For example, this {A:("x",null)} merged with base {A:"y", B:"z"} gives A:("x","y") and
        /// B:(null,"z").
        /// </summary>
        internal void MergeWithBase(LocalizationLanguage baseLanguage)
        {
            Debug.Assert(baseLanguage != null, "baseLanguage != null");

            foreach (KeyValuePair<string, LocalizationTextEntry> pair in baseLanguage._dictKey2Localization)
            {
                LocalizationTextEntry localizationTextEntry;

                if (pair.Value.Text != null)
                {
                    if (_dictKey2Localization.TryGetValue(pair.Key, out localizationTextEntry))
                    {
                        if (localizationTextEntry.BaseEmpty)
                        {
                            _dictKey2Localization[pair.Key] = new LocalizationTextEntry(localizationTextEntry.Text, pair.Value.Text);
                        }
                    }
                    else
                    {
                        _dictKey2Localization.Add(pair.Key, new LocalizationTextEntry(null, pair.Value.Text));
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entries MergeWithBase added for missing keys. Entries that have their own
        /// text keep whatever base text they were given.
        /// </summary>
        internal void RemoveBaseOnlyContent()
        {
            // Keys are collected first because removing from a Dictionary while enumerating it
            // throws InvalidOperationException.
            List<string> toRemove = new List<string>();
            foreach (KeyValuePair<string, LocalizationTextEntry> kvp in _dictKey2Localization)
            {
                if (kvp.Value.Text == null)
                    toRemove.Add(kvp.Key);
            }

            foreach (string key in toRemove)
            {
                _dictKey2Localization.Remove(key);
            }
        }

        internal bool Empty
        {
            get
            {
                return _dictKey2Localization.Count == 0;
            }
        }
    }
}
