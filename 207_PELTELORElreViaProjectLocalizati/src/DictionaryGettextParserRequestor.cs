using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    public class DictionaryGettextParserRequestor : LDictionary<string, string>, IGettextParserRequestor
    {
        public DictionaryGettextParserRequestor(IEqualityComparer<string> comparer) : base(comparer)
        {
        }

        #region IGettextParserRequestor Members

        public void Handle(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
                return;
            key = PrepareString(key);
            value = PrepareString(value);
            // A later entry with the same key replaces the earlier one, using the comparer given
            // to the constructor.
            this[key] = value;
            if (IsComment(key))
            {
                //.....................................................................
                // comments are interessting when localization texts should be extracted
                //  -> contains the ElreVia texts
                //
                string stK = TrimComments(key);
                string stV = TrimComments(value);
                // The stripped form never overrides an entry already stored under that text, so a
                // real msgid Start wins over the one derived from // Start.
                if (!ContainsKey(stK))
                    this[stK] = stV;
            }
        }

        #endregion

        /// <summary>
        /// The replacement runs as one left-to-right pass, so backslash, backslash, n yields a
        /// backslash followed by n, not a line feed.
        /// </summary>
        private string PrepareString(string stText)
        {
            // Turns the escaped sequences \n, \t and \\ into real line feeds, tabs and backslashes;
            // other escapes are left as they are.
            return Regex.Replace(stText, @"\\[nt\\]", m => m.Value == @"\n" ? "\n" : m.Value == @"\t" ? "\t" : @"\");
        }

        private string TrimComments(string key)
        {
            // The markers are removed wherever they occur, not only at the start, before the
            // result is trimmed.
            return key.Replace("//", "").Replace("/*", "").Replace("*/", "").Trim();
        }

        private bool IsComment(string stText)
        {
            if (string.IsNullOrEmpty(stText))
                return false;
            return stText.StartsWith("//") || stText.StartsWith("/*");
        }
    }
}
