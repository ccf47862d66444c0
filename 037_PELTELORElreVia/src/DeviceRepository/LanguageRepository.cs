/*
 * Stores localized strings keyed by namespace, identifier and language, and resolves them for the
 * current UI culture. AddStringTable reads the Language and String elements of one namespace from
 * XML, picks a language with GetBestFittingLanguage and stores the strings under normalized keys
 * such as "de-de". A namespace whose best fit differs from the UI culture's key gets that language
 * recorded for it. ResolveString fills a reused search key whose stored hash must equal the XOR of
 * identifier, namespace and language hashes, the formula used when storing, and tries related
 * language forms before returning the default.
 */
using PELTELOR.ElreVia.Core;
using System;
using System.IO.Compression;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// The comparer returns the stored hash instead of computing one, so whoever fills a key must
    /// supply the XOR of identifier, namespace and language hashes, or lookups miss.
    /// </summary>
    internal class LangRefKey
    {
        internal string _stNamespace;
        internal string _stIdentifier;
        internal string _stLang;
        internal int _hashCode;

        /// <summary>
        /// Empty instance for use as a reusable search key, filled later through Init.
        /// </summary>
        internal LangRefKey()
        {
        }
        internal LangRefKey(string stNamespace, string stIdentifier, string stLang, int hashCode)
        {
            this._stNamespace = stNamespace;
            this._stIdentifier = stIdentifier;
            this._stLang = stLang;
            this._hashCode = hashCode;
        }

        internal LangRefKey(string stNamespace, string stIdentifier, string stLang)
        {
            this._stNamespace = stNamespace;
            this._stIdentifier = stIdentifier;
            this._stLang = stLang;
            // Same XOR formula as elsewhere; XOR order does not change the result, and a null
            // argument throws NullReferenceException.
            this._hashCode = (stIdentifier.GetHashCode() ^ stNamespace.GetHashCode()) ^ stLang.GetHashCode();
        }

        internal void Init(string stNamespace, string stIdentifier, string stLang, int hashCode)
        {
            this._stNamespace = stNamespace;
            this._stIdentifier = stIdentifier;
            this._stLang = stLang;
            this._hashCode = hashCode;
        }

        internal class EqualityComparer : System.Collections.Generic.IEqualityComparer<LangRefKey>
        {
            public bool Equals(LangRefKey x, LangRefKey y)
            {
                // Reference equality is the shortcut; otherwise all three strings must match
                // ordinally, and the stored hash is not compared.
                if (x == y)
                    return true;
                return string.Equals(x._stIdentifier, y._stIdentifier) &&
                    string.Equals(x._stNamespace, y._stNamespace) &&
                    string.Equals(x._stLang, y._stLang);
            }

            public int GetHashCode(LangRefKey obj)
            {
                return obj._hashCode;
            }
        }
    }

    /// <summary>
    /// Caches the hash of a string. Assigning different text resets the cache, while assigning
    /// equal text keeps it. Text must not be null, because the setter calls Equals on the new
    /// value.
    /// </summary>
    internal class StringHashCode
    {
        private string _stText;
        private bool _bHashCalculated;
        private int _iHashCode;
        public StringHashCode(string stText)
        {
            this.Text = stText;
        }
        public string Text
        {
            get { return this._stText; }
            set
            {
                if (!value.Equals(this._stText))
                {
                    this._stText = value;
                    this._bHashCalculated = false;
                }
            }
        }
        public int HashCode
        {
            get
            {
                if (!_bHashCalculated)
                {
                    _iHashCode = _stText.GetHashCode();
                    _bHashCalculated = true;
                }
                return _iHashCode;
            }
        }
    }

    internal class LocalizedStringTable : DeviceObject.IStringTable4
    {
        // get fly weight struct for searching
        readonly private System.Globalization.CultureInfo currentCultureInfo;
        /// <summary>
        /// Language key of the UI culture, e.g. "de-de" for both "de" and "de-DE".
        /// </summary>
        readonly private StringHashCode _GUILanguageHash;

        readonly private Utilities.LDictionary<LangRefKey, string> _dict = new Utilities.LDictionary<LangRefKey, string>(new LangRefKey.EqualityComparer());
        /// <summary>
        /// Per-namespace language key that is used instead of the UI key when a namespace's XML
        /// lacked the UI culture's language.
        /// </summary>
        readonly private Utilities.LDictionary<string, StringHashCode> _bestFittingLanguageHashByNamespace = new Utilities.LDictionary<string, StringHashCode>();

        /// <summary>
        /// Reused by every lookup, so the namespace hash is recomputed only when the namespace
        /// differs from the previous call. Together with searchKey this is mutable state shared by
        /// all lookups on one instance.
        /// </summary>
        readonly private StringHashCode _currentNamespaceHash = new StringHashCode(String.Empty);

        private readonly LangRefKey searchKey = new LangRefKey();

        // instances are created by devicedatabase
        internal LocalizedStringTable()
        {
            // The UI culture is captured once; later culture changes on the thread do not affect
            // this table.
            this.currentCultureInfo = System.Threading.Thread.CurrentThread.CurrentUICulture;
            this._GUILanguageHash = new StringHashCode(GetLanguageKey(this.currentCultureInfo.Name));
        }

        internal string GetString(StringRef stringRef)
        {
            // A null reference resolves to an empty string, and an unresolved one yields its
            // Default.
            if (stringRef == null)
                return String.Empty;
            string stText;
            ResolveString(stringRef.Namespace, stringRef.Identifier, stringRef.Default, out stText);
            return stText;
        }

        #region IStringTableFunctionsCS Elemente

        public Boolean ResolveString(String stNamespace, String stIdentifier, String stDefault,
            out String stValue)
        {
            // A namespace with a stored best fit is resolved through the per-namespace best fit;
            // otherwise this overload takes the explicit-language path with the GUI key.
            bool bHasBestFit = !String.IsNullOrEmpty(stNamespace) && this._bestFittingLanguageHashByNamespace.ContainsKey(stNamespace);
            return ResolveString(stNamespace, bHasBestFit ? String.Empty : _GUILanguageHash.Text, stIdentifier, stDefault, out stValue);
        }

        public bool ResolveString(string stNamespace, string stLanguage, String stIdentifier, String stDefault,
            out String stValue)
        {
            // An explicit language gets its own lowercased StringHashCode, which the fallbacks
            // below may rewrite without touching shared state. Otherwise the namespace's best fit
            // is used, or the UI key if there is none.
            StringHashCode language = null;
            if (!String.IsNullOrEmpty(stLanguage))
            {
                language = new StringHashCode(stLanguage.ToLowerInvariant());
            }
            else if (!this._bestFittingLanguageHashByNamespace.TryGetValue(stNamespace, out language))
            {
                language = this._GUILanguageHash;
            }

            // Without a namespace or an identifier the default is returned and no lookup happens.
            if (String.IsNullOrEmpty(stNamespace) || String.IsNullOrEmpty(stIdentifier))
            {
                stValue = stDefault;
                return false;
            }

            _currentNamespaceHash.Text = stNamespace;
            stValue = String.Empty;

            // Same hash formula AddStringTable uses when storing.
            int identifierNamespaceHash = stIdentifier.GetHashCode() ^ _currentNamespaceHash.HashCode;
            int identifierNamespaceLanguageHash = identifierNamespaceHash ^ language.HashCode;

            searchKey.Init(stNamespace, stIdentifier, language.Text, identifierNamespaceLanguageHash);

            if (_dict.TryGetValue(searchKey, out stValue))
            {
                return true;
            }

            // Fallbacks run only for an explicit language. "de-at" tries "de-at", then "de", then
            // "de-de"; "fr" tries "fr", then "fr-fr". Tags with three or more parts get no
            // fallback.
            if (!String.IsNullOrEmpty(stLanguage))
            {
                String[] aLang = stLanguage.Split('-');
                if (aLang.Length == 1)
                {
                    language.Text = aLang[0] + "-" + aLang[0];
                    identifierNamespaceLanguageHash = identifierNamespaceHash ^ language.HashCode;
                    searchKey.Init(stNamespace, stIdentifier, language.Text, identifierNamespaceLanguageHash);

                    if (_dict.TryGetValue(searchKey, out stValue))
                    {
                        return true;
                    }
                }
                else if (aLang.Length == 2)
                {
                    language.Text = aLang[0];
                    identifierNamespaceLanguageHash = identifierNamespaceHash ^ language.HashCode;
                    searchKey.Init(stNamespace, stIdentifier, language.Text, identifierNamespaceLanguageHash);

                    if (_dict.TryGetValue(searchKey, out stValue))
                    {
                        return true;
                    }

                    // For "de-de" the doubled form was already the first attempt, so it is not
                    // repeated.
                    if (aLang[0] != aLang[1])
                    {
                        language.Text = aLang[0] + "-" + aLang[0];
                        identifierNamespaceLanguageHash = identifierNamespaceHash ^ language.HashCode;
                        searchKey.Init(stNamespace, stIdentifier, language.Text, identifierNamespaceLanguageHash);

                        if (_dict.TryGetValue(searchKey, out stValue))
                        {
                            return true;
                        }
                    }
                }
            }

            // Not found under any attempted form, so the caller gets the default and false.
            stValue = stDefault;
            return false;
        }
        #endregion

        /// <summary>
        /// Normalizes to the lowercase, interned dictionary key: "en" becomes "en-en" and "de-DE"
        /// becomes "de-de".
        /// </summary>
        private static string GetLanguageKey(string stLanguage)
        {
            string stLang = String.Empty;
            if (!stLanguage.Contains("-"))
            {
                stLang = stLanguage + "-" + stLanguage;
            }
            else
            {
                stLang = stLanguage;
            }
            stLang = string.Intern(stLang.ToLowerInvariant());
            return stLang;
        }

        //##ModelId=405E91F60367
        internal void AddStringTable(System.Xml.XmlReader reader, bool bAllLanguages)
        {
            //##ModelId=405E91F7018D
            Utilities.LList<Utilities.LList<Tuple<string, string>>> lllStringValues = new Utilities.LList<Utilities.LList<Tuple<string, string>>>();
            Utilities.LList<Utilities.LList<Tuple<string, string>>> lllStringValues2;

            // Expects the reader on a string table element with a namespace attribute and Language
            // children holding String elements. lsLang and lllStringValues are appended together,
            // so index i of each refers to the same language.
            Utilities.LList<string> lsLang = new Utilities.LList<string>();
            string stNamespace = reader.GetAttribute("namespace");
            // Without a namespace nothing is read and the reader is not moved.
            if (String.IsNullOrEmpty(stNamespace))
            {
                // empty namespace not possible
                return;
            }
            stNamespace = string.Intern(stNamespace);

            int namespaceHashCode = stNamespace.GetHashCode();

            string stBestFittingLanguage;

            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement &&
                    reader.NodeType != System.Xml.XmlNodeType.None)
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "Language")
                    {
                        string stLang = reader.GetAttribute("lang").ToLowerInvariant();

                        // Each language is tested alone here. GetBestFittingLanguage on a
                        // one-element list returns empty unless the entry matches the culture, its
                        // parent, the doubled parent, "en" or "en-en".
                        if (!bAllLanguages)
                        {
                            if (GetBestFittingLanguage(currentCultureInfo, new Utilities.LList<string>() { stLang }) == String.Empty)
                            {
                                // skip reading this language if user does not want to read all languages and this one is not fitting
                                reader.Skip();
                                continue;
                            }
                        }

                        // store language
                        lsLang.Add(stLang);

                        Utilities.LList<Tuple<string, string>> ItemLanguage = new Utilities.LList<Tuple<string, string>>();
                        // store all values belonging to the language in an extra list...
                        lllStringValues.Add(ItemLanguage);

                        reader.Read();

                        while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.NodeType != System.Xml.XmlNodeType.None)
                        {
                            if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "String")
                            {
                                try
                                {
                                    // A String without identifier is read and dropped. An
                                    // exception while reading one String goes to debug output, and
                                    // the loop then continues.
                                    string stKey = reader.GetAttribute("identifier");
                                    if (stKey != null)
                                    {
                                        stKey = string.Intern(stKey);
                                        string stValue = reader.ReadElementContentAsString().Trim();

                                        // sort the string values by language!
                                        ItemLanguage.Add(new Tuple<string, string>(stKey, stValue));

                                    }
                                    else
                                        reader.ReadElementContentAsString();
                                }
                                catch (Exception ex)
                                {
                                    System.Diagnostics.Debug.WriteLine(ex);
                                }
                            }
                            else
                            {
                                reader.Skip();
                            }
                        }
                        // Consumes the Language end tag; the Read after the outer loop does the
                        // same for the string table element.
                        reader.Read();
                    }
                    else
                        reader.Skip();
                }
            }

            reader.Read();

            // Example: for UI culture de-AT and languages "en" and "de" the result is "de", the
            // parent. It differs from the UI key "de-at", so the namespace records "de-de", which
            // is also the key its strings are stored under below.
            stBestFittingLanguage = GetBestFittingLanguage(currentCultureInfo, lsLang);
            if (!String.IsNullOrEmpty(stBestFittingLanguage) &&
                !stBestFittingLanguage.Equals(_GUILanguageHash.Text, StringComparison.InvariantCulture) &&
                !this._bestFittingLanguageHashByNamespace.ContainsKey(stNamespace))
            {
                _bestFittingLanguageHashByNamespace.Add(stNamespace, new StringHashCode(GetLanguageKey(stBestFittingLanguage)));
            }

            // When the best fit is exactly the UI key, every stored best fit is removed, for all
            // namespaces and not just this one.
            if (stBestFittingLanguage != null && stBestFittingLanguage.Equals(_GUILanguageHash.Text, StringComparison.InvariantCulture)
                    && _bestFittingLanguageHashByNamespace.Count > 0)
            {
                _bestFittingLanguageHashByNamespace.Clear();
            }

            // Only the best fitting language's strings are kept. IndexOf gives -1 when nothing
            // fits, and then nothing is stored.
            if (!bAllLanguages)
            {
                int iBestIndex = lsLang.IndexOf(stBestFittingLanguage);

                // clear language names
                lsLang.Clear();

                if (iBestIndex >= 0)
                {
                    lllStringValues2 = new Utilities.LList<Utilities.LList<Tuple<string, string>>>();
                    lllStringValues2.Add(lllStringValues[iBestIndex]);

                    // only store best language
                    lsLang.Add(stBestFittingLanguage);
                }
                else
                {
                    lllStringValues2 = new Utilities.LList<Utilities.LList<Tuple<string, string>>>(); // do not store anything

                }
            }
            else
            {
                lllStringValues2 = lllStringValues;
            }

            // store all string values
            for (int i = 0; i < lsLang.Count; i++)
            {
                string stLang = GetLanguageKey(lsLang[i]);

                Utilities.LList<Tuple<string, string>> lsStringValues = lllStringValues2[i];

                var languageHashCode = stLang.GetHashCode();
                for (int iStringValueIndex = 0; iStringValueIndex < lsStringValues.Count; iStringValueIndex++)
                {
                    var stringValue = lsStringValues[iStringValueIndex];
                    string stKey = stringValue.Item1;
                    string stValue = stringValue.Item2;

                    // The hash matches the lookup formula. The indexer overwrites existing
                    // entries, so a later duplicate identifier wins.
                    int iHashCode = stKey.GetHashCode() ^ namespaceHashCode ^ languageHashCode;
                    LangRefKey LangRefKey = new LangRefKey(stNamespace, stKey, stLang, iHashCode);

                    // ...and finally store the string value in the dictionary
                    _dict[LangRefKey] = stValue;
                }
            }
        }
        /// <summary>
        /// Selects the fitting language for the given culture info according to OSS rules
        /// </summary>
        /// <param name="cultureinfo">The current culture information of the software</param>
        /// <param name="Languages">The list of Languages from which to choose the fitting from</param>
        /// <returns></returns>
        internal static string GetBestFittingLanguage(System.Globalization.CultureInfo cultureinfo, Utilities.LList<string> Languages)
        {
            // Priority is the exact culture name, then the parent (the culture itself when it is
            // neutral), then the parent's doubled key, then "en" or "en-en", else empty. Example:
            // for de-AT and ["en", "de-de"] there is no exact or "de" match, but "de-de" matches
            // the doubled key and is returned.
            bool bSameAsCi = false;
            bool bSameAsCiParent = false;
            bool bSameAsCiParentAutoadded = false;
            string stEn = string.Empty;
            string stCurrentLang = string.Empty;
            string stCiParent = string.Empty;
            string stCiParentAutoAdded = string.Empty;
            System.Globalization.CultureInfo cultureinfoParent = null;

            if (cultureinfo.IsNeutralCulture)
            {
                stCiParent = cultureinfo.Name.ToLowerInvariant();
            }
            else
            {
                cultureinfoParent = cultureinfo.Parent;
                if (cultureinfoParent != null)
                {
                    stCiParent = cultureinfoParent.Name.ToLowerInvariant();
                }
            }

            if (!string.IsNullOrEmpty(stCiParent))
            {
                stCiParentAutoAdded = GetLanguageKey(stCiParent);
            }

            // Matching ignores case and returns the list entry itself. An exact match ends the
            // scan, while among "en" and "en-en" the last one seen is kept.
            foreach (String stLanguage in Languages)
            {
                if (String.Equals(stLanguage, cultureinfo.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // we found the best fitting!
                    bSameAsCi = true;
                    stCurrentLang = stLanguage;
                    break;
                }
                else if (!bSameAsCiParent && String.Equals(stLanguage, stCiParent, StringComparison.InvariantCultureIgnoreCase))
                {
                    bSameAsCiParent = true;
                    stCiParent = stLanguage;
                }
                else if (!bSameAsCiParentAutoadded && String.Equals(stLanguage, stCiParentAutoAdded, StringComparison.InvariantCultureIgnoreCase))
                {
                    // bSameAsCiParentAutoadded is only reached if the previous "else if (!bSameAsCiParent &&" does not hit, 
                    // so stCiParentAutoAdded is only used if there is no real XX-XX language in xml library
                    bSameAsCiParentAutoadded = true;
                    stCiParentAutoAdded = stLanguage;
                }
                else if (String.Equals(stLanguage, "en", StringComparison.InvariantCultureIgnoreCase))
                {
                    stEn = "en";
                }
                else if (String.Equals(stLanguage, "en-en", StringComparison.InvariantCultureIgnoreCase))
                {
                    stEn = "en-en";
                }
            }

            string stBestFittingLanguage;

            if (bSameAsCi)
            {
                stBestFittingLanguage = stCurrentLang;
            }
            else if (bSameAsCiParent)
            {
                stBestFittingLanguage = stCiParent;
            }
            else if (bSameAsCiParentAutoadded)
            {
                stBestFittingLanguage = stCiParentAutoAdded;
            }
            else
            {
                stBestFittingLanguage = stEn;
            }

            return stBestFittingLanguage;
        }

        //##ModelId=405E91F700E8
        public void AddLocalizedString(System.String stNamespace, System.String stLanguage, System.String stIdentifier, System.String stValue)
        {
            // The language is only lowercased, not passed through GetLanguageKey, so an entry
            // added as "de" is stored under "de", not "de-de".
            LangRefKey langRefKey = new LangRefKey(stNamespace, stIdentifier, stLanguage.ToLowerInvariant());

            _dict[langRefKey] = stValue;
        }

        //##ModelId=405E91F700E9
        public void RemoveLocalizedString(System.String stNamespace, System.String stLanguage, System.String stIdentifier)
        {
            //##ModelId=427887A600AA
            LangRefKey langRefKey = new LangRefKey(stNamespace, stIdentifier, stLanguage.ToLowerInvariant());

            string stValue = null;

            // An absent key is ignored; only an existing entry is removed.
            if (_dict.TryGetValue(langRefKey, out stValue))
            {
                _dict.Remove(langRefKey);
            }
        }

        //##ModelId=42EBD98C02DA
        public DeviceObject.IStringRef CreateStringRef(System.String stNamespace, System.String stIdentifier, System.String stDefault)
        {
            return new StringRef(stNamespace, stIdentifier, stDefault);
        }

        #region IStringTable3 Member

        public DeviceObject.IStringRef[] GetStringTable(string stLanguage)
        {
            // The requested language is normalized, then every entry is scanned and those stored
            // under exactly that key are returned, each as a StringRef whose default is the stored
            // text.
            stLanguage = LocalizedStringTable.GetLanguageKey(stLanguage);

            Utilities.LList<DeviceObject.IStringRef> lsIStringRefs = new Utilities.LList<DeviceObject.IStringRef>();

            foreach (System.Collections.Generic.KeyValuePair<LangRefKey, string> kvp in _dict)
            {
                LangRefKey langRefKey = kvp.Key;

                string stIdentifier = langRefKey._stIdentifier;
                string stValue = kvp.Value;
                string stNamespace = langRefKey._stNamespace;
                string stLang = langRefKey._stLang;

                if (stLang == stLanguage)
                {
                    lsIStringRefs.Add(new StringRef(stNamespace, stIdentifier, stValue));
                }
            }

            return lsIStringRefs.ToArray();
        }

        #endregion
        internal Utilities.LDictionary<LangRefKey, string> Dictionary
        {
            get
            {
                // Returns the live dictionary itself, so callers see and can change the table's
                // contents.
                return _dict;
            }
        }
    }

}
