using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.RecipeManObject
{
    static class StringMaskHelper
    {
        private const string MaskingChar = "$";

        static StringMaskHelper()
        {
            s_dictMaskedStrings["\n"] = "N"; // LF; IEC uses 'N' not 'L'
            s_dictMaskedStrings["\r"] = "R"; // CR
            s_dictMaskedStrings["\f"] = "P"; // FF
            s_dictMaskedStrings["\t"] = "T"; // TAB
            s_dictMaskedStrings["\""] = "\""; // quote
            s_dictMaskedStrings["'"] = "'"; // quote
        }

        private static Dictionary<string, string> s_dictMaskedStrings = new Dictionary<string, string>();

        public static string MaskString(string st, bool bMaskLineBreaksToo)
        {
            // Kommentar zur Verwendung von bMaskLineBreaksToo:
            //
            // - bei st-Editor-Source alle Zeilenumbrüche maskieren
            // (richtige Newlines ginge, aber wird zu umständlich in dem Control)
            //
            // - bei Download-Info (ST) Zeilenumbrüche in Strings nicht maskieren,
            // sonst zusammenhanglos
            if (string.IsNullOrEmpty(st)) return st;

            // string quote character (IEC only allows ' as a string quote character)
            char cQuote = (char) 0;
            // A surrounding matching quote pair is stripped, masked inside and restored, so the
            // quotes themselves are not escaped.
            if ((st.StartsWith("'") && st.EndsWith("'")) || (st.StartsWith("\"") && st.EndsWith("\"")))
            {
                cQuote = st[0];
                // A single quote character alone matches both tests; the length check keeps it
                // from being cut.
                if (1 < st.Length) st = st.Substring(1, st.Length - 2);
            }

            // Existing $ characters must be doubled before the table replacements, otherwise the $
            // inserted for N, R, P, T and quotes would be doubled too.
            SafeReplaceMaskChars(ref st, bMaskLineBreaksToo);
            foreach (KeyValuePair<string, string> kvp in s_dictMaskedStrings)
            {
                st = st.Replace(kvp.Key, MaskingChar + kvp.Value);
            }

            if (cQuote != (char) 0) st = cQuote.ToString() + st + cQuote.ToString();

            return st;
        }

        private static void SafeReplaceMaskChars(ref string st, bool bMaskLineBreaksToo)
        {
            Debug.Assert(st != null);
            StringBuilder sb = new StringBuilder(st.Length);
            int iSubstr = -1;
            for (; ; )
            {
                int iDollar = st.IndexOf(MaskingChar, iSubstr + 1);
                if (0 <= iDollar)
                {
                    sb.Append(st.Substring(iSubstr + 1, iDollar - iSubstr - 1));
                    // mask it only if it is not the start of an escape-sequence
                    if ((iDollar == st.Length - 1) || (bMaskLineBreaksToo) || ((st[iDollar + 1] != 'n') && (st[iDollar + 1] != 'N') && (st[iDollar + 1] != 'r') && (st[iDollar + 1] != 'R')))
                    {
                        sb.Append(MaskingChar + MaskingChar);
                    }
                    else sb.Append(MaskingChar);
                }
                else
                {
                    sb.Append(st.Substring(iSubstr + 1));
                    break;
                }
                iSubstr = iDollar;
            }
            st = sb.ToString();
        }

        public static string UnmaskString(string st)
        {
            if (string.IsNullOrEmpty(st)) return st;

            // Escapes and $$ are resolved in one left-to-right pass; "$$N" therefore becomes "$N".
            StringBuilder sb = new StringBuilder(st.Length);
            for (int i = 0; i < st.Length; i++)
            {
                if (st[i] == MaskingChar[0] && i + 1 < st.Length)
                {
                    string next = st[i + 1].ToString();
                    string key = (next == MaskingChar) ? MaskingChar : null;
                    foreach (KeyValuePair<string, string> kvp in s_dictMaskedStrings)
                    {
                        if (key == null && kvp.Value == next) key = kvp.Key;
                    }
                    if (key != null)
                    {
                        sb.Append(key);
                        i++;
                        continue;
                    }
                }
                sb.Append(st[i]);
            }
            st = sb.ToString();

            return st;
        }
    }
}
