/*
 * Root of an element tree, with no parent, that resolves text ids to strings in two ways. GetText
 * walks the ExternalTextCollection child, preferring the requested language and falling back to
 * the primary one. The dictionary methods keep a per-language id-to-text map, filled by
 * AddTextToDictionaries as texts arrive, and GetTextFromDictionaries answers from that map.
 */
using System.Collections.Generic;

namespace Iodd
{
    public class RootElementBase : ElementT
    {
        /// <summary>
        /// Keyed by language id, then by text id; only AddTextToDictionaries fills it.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> textDictionaries = new Dictionary<string, Dictionary<string, string>>();

        protected RootElementBase() : base(null)
        {
        }

        internal string GetText(string textId, string languageId = null)
        {
            // 1. If a language is given, look for a non-empty text in that language.
            // 2. Otherwise, or if nothing was found, look in the primary language.
            // 3. If no luck yet, return null.

            if (textId == null)
            {
                return null;
            }

            // Step 1
            if (languageId != null)
            {
                if (ExternalTextCollection?.LanguageItems != null)
                {
                    foreach (var le in ExternalTextCollection.LanguageItems)
                    {
                        if (le.XmlLang.Equals(languageId))
                        {
                            foreach (var te in le.TextItems)
                            {
                                // An empty or missing value in the requested language is skipped,
                                // so the call drops to the primary language rather than returning
                                // an empty string.
                                if (te.Id.Equals(textId) && !string.IsNullOrEmpty(te.Value))
                                {
                                    return te.Value;
                                }
                            }

                            break; // Don't search in other external-language elements
                        }
                    }
                }
            }

            // Step 2
            var primaryLe = ExternalTextCollection?.PrimaryLanguage;
            if (primaryLe != null)
            {
                foreach (var te in primaryLe.TextItems)
                {
                    if (te.Id.Equals(textId)) // Value may well be null or empty
                    {
                        return te.Value;
                    }
                }
            }

            return null;
        }

        internal void AddTextToDictionaries(string languageId, string textId, string text)
        {
            // Null keys are dropped silently, since Dictionary does not accept null keys.
            if (languageId == null || textId == null)
            {
                return;
            }

            if (!textDictionaries.ContainsKey(languageId))
            {
                textDictionaries.Add(languageId, new Dictionary<string, string>());
            }

            // A repeated language and text id pair overwrites the earlier text, so the last one
            // added wins.
            textDictionaries[languageId][textId] = text;
        }

        internal string GetTextFromDictionaries(string id, string languageId)
        {
            // An unknown or null language falls back to the "en" table; for example, asking for
            // "de" when only "en" and "fr" were added looks in "en".
            if (languageId == null || !textDictionaries.ContainsKey(languageId))
            {
                languageId = "en";
            }

            // Returns null when even the chosen table is absent or lacks the id; a known language
            // such as "fr" that lacks the id gives null, with no second try in "en".
            if (!textDictionaries.TryGetValue(languageId, out var table) || !table.TryGetValue(id, out string value))
                return null;

            return value;
        }

        public DocumentInfoT DocumentInfo => GetFirstChildWith("DocumentInfo") as DocumentInfoT;
        public ExternalTextCollectionT ExternalTextCollection => GetFirstChildWith("ExternalTextCollection") as ExternalTextCollectionT;
        public StampT Stamp => GetFirstChildWith("Stamp") as StampT;
    }
}
