/*
 * Reads gettext PO text line by line and hands each msgid/msgstr pair to an
 * IGettextParserRequestor. Along the way it picks up the culture from the header's Language line
 * and the content flags from a comment containing Content:. A state machine decides whether quoted
 * continuation lines extend the key or the value, and a blank line or end of input passes on the
 * finished pair. ProjectArchiveCategory calls ParseCultureFromFile on its own to learn a file's
 * language without handling entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Utilities;
using System.Globalization;
using System.Resources;
using System.IO;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    /// <summary>
    /// PO parser. This is an actual parser - it uses StreamReader 
    /// and is able to read international (unicode) files. It does
    /// not consider source references and allow multiple comment lines.
    /// </summary>
    public class PoParser
    {
        /// <summary>
        /// Fixed at construction and used only by ParseIntoDictionary; the Parse overloads take
        /// their own requestor.
        /// </summary>
        private IGettextParserRequestor _requestor;

        public PoParser(IGettextParserRequestor requestor)
        {
            _requestor = requestor;
        }

        /// <summary>
        /// Scans forward to the first trimmed line starting with a quote followed by Language:.
        /// Returns null when the reader is null, no such line exists or the name is not a valid
        /// culture.
        /// </summary>
        public static CultureInfo ParseCultureFromFile(TextReader reader)
        {
            if (reader == null)
                return null;
            string stLine = null;
            do
            {
                stLine = reader.ReadLine();
                stLine = stLine == null ? null : stLine.Trim();
            } while (stLine != null && (!stLine.StartsWith(@"""") || !stLine.StartsWith(@"""Language:")));
            if (stLine == null)
                return null;
            try
            {
                return new CultureInfo(ParseCultureString(stLine));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Example: the header line "Language: de_DE\n", with its quotes and a literal backslash-n,
        /// loses its closing quote and the \n and has its underscore turned into a hyphen. The text
        /// after the colon, trimmed, is then de-DE. The colon index taken from the unchanged string
        /// still fits, because nothing before the colon changes length.
        /// </summary>
        private static string ParseCultureString(string stCulture)
        {
            int nIndex = stCulture.IndexOf(':');
            return stCulture.TrimEnd('"').Replace(@"\n", "").Replace('_', '-').Substring(nIndex + 1).Trim();
        }

        public void Parse(TextReader reader, IGettextParserRequestor requestor, out CultureInfo cultureFromFile, out LocalizationContent localizedContent)
        {
            // NOTHING means outside an entry, the _ID states follow a msgid or msgstr line, and
            // the COLLECT_ states follow quoted continuation lines.
            const int NOTHING = 1;
            const int COLLECT_KEY_ID = 2;
            const int COLLECT_KEY = 4;
            const int COLLECT_VALUE_ID = 3;
            const int COLLECT_VALUE = 5;

            int state = NOTHING;

            StringBuilder key = null;
            StringBuilder value = null;
            cultureFromFile = null;
            // Starts from the stored option, so a file without a Content: comment keeps the user's
            // selection.
            localizedContent = OptionsHelper.Content;

            while (true)
            {
                bool bContinue = false;
                string line = reader.ReadLine();
                line = line == null ? null : line.Trim();

                // An entry is completed only if a msgstr has been seen and both builders exist. A
                // blank line after a msgid alone resets the state but keeps the pending key.
                if (line == null || line.Length == 0)
                {
                    if (state == COLLECT_VALUE_ID || state == COLLECT_VALUE)
                    {
                        if (key != null && value != null)
                        {
                            requestor.Handle(key.ToString(), value.ToString());
                            key = null;
                            value = null;
                            state = NOTHING;
                        }
                    }
                    if (line == null)
                        break;
                    else
                        state = NOTHING;
                    continue;
                }

                if (line[0] == '#')
                {
                    // Only comment lines containing Content: matter. For example, # Content:
                    // Strings|Comments splits into an empty part, Strings and Comments; the empty
                    // part fails to parse, so localizedContent becomes Strings | Comments.
                    int nIndex = line.IndexOf("Content:");
                    if (nIndex < 0)
                        continue;
                    try
                    {
                        string stContent = line.Substring(nIndex + ("Content:").Length);
                        if (!string.IsNullOrEmpty(stContent))
                        {
                            var stParts = stContent.Split('|', ' ');
                            LocalizationContent loc = LocalizationContent.None;
                            foreach (string stPart in stParts)
                            {
                                try
                                {
                                    if (Enum.TryParse(stPart, out LocalizationContent i))
                                    {
                                        loc &= ~LocalizationContent.None;
                                        loc |= i;
                                    }
                                }
                                catch
                                {
                                }
                            }
                            localizedContent = loc;
                        }
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }

                if (line[0] == '"')
                {
                    // The Language line is handled before the state switch, so its text is never
                    // appended to the header's msgstr value.
                    if (line.StartsWith(@"""Language:"))
                    {
                        try
                        {
                            cultureFromFile = new CultureInfo(ParseCultureString(line));
                        }
                        catch
                        {
                            cultureFromFile = null;
                        }
                        continue;
                    }

                    // A continuation line moves an _ID state to its collecting state and appends
                    // to the same builder; in NOTHING it is dropped.
                    switch (state)
                    {
                        case COLLECT_KEY_ID:
                        case COLLECT_KEY:
                            state = COLLECT_KEY;
                            Consume(line, ref key, out bContinue);
                            if (!bContinue)
                                continue;
                            break;
                        case COLLECT_VALUE_ID:
                        case COLLECT_VALUE:
                            state = COLLECT_VALUE;
                            Consume(line, ref value, out bContinue);
                            if (!bContinue)
                                continue;
                            break;
                        default:
                            continue;
                    }
                    continue;
                }

                // Lines such as msgctxt, msgid_plural or msgstr[0] match neither prefix and are
                // skipped. A msgid that follows a msgstr without a blank line appends to the key
                // still pending.
                bool bKey = line.StartsWith(@"msgid ");
                bool bValue = !bKey
                    && line.StartsWith(@"msgstr ");

                if (bKey || bValue)
                {
                    state = bKey ? COLLECT_KEY_ID : COLLECT_VALUE_ID;
                    if (bKey)
                    {
                        Consume(line, ref key, out bContinue);
                        if (!bContinue)
                            continue;
                    }
                    else
                    {
                        Consume(line, ref value, out bContinue);
                        if (!bContinue)
                            continue;
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// Appends the text between the first and last quote, turning escaped quotes into plain
        /// ones; a line without two quotes is ignored.
        /// </summary>
        private void Consume(string line, ref StringBuilder sb, out bool bContinue)
        {
            bContinue = false;
            int nFIndex = line.IndexOf('"');
            if (nFIndex == -1)
            {
                bContinue = true;
                return;
            }
            int nLIndex = line.LastIndexOf('"');
            if (nLIndex <= nFIndex)
            {
                bContinue = true;
                return;
            }
            // Example: for msgid "Say \"hi\"" the text between the outer quotes is Say \"hi\",
            // which becomes Say "hi".
            string stText = line.Substring(nFIndex + 1, nLIndex - nFIndex - 1);
            stText = stText.Replace(@"\""", @"""");
            if (sb == null)
                sb = new StringBuilder();
            sb.Append(stText);
        }

        public void Parse(string text, IGettextParserRequestor requestor, out CultureInfo cultureFromFile, out LocalizationContent localizedContent)
        {
            StringReader sr = new StringReader(text);

            Parse(sr, requestor, out cultureFromFile, out localizedContent);
        }

        public IDictionary<string, string> ParseIntoDictionary(TextReader reader, out CultureInfo cultureFromFile, out LocalizationContent localizedContent)
        {
            // Created once with case-insensitive keys and then kept, so repeated calls merge into
            // one dictionary, and later entries overwrite earlier ones.
            if (_requestor == null)
                _requestor = new DictionaryGettextParserRequestor(StringComparer.InvariantCultureIgnoreCase);
            Parse(reader, _requestor, out cultureFromFile, out localizedContent);
            return _requestor;
        }
    }
}
