/*
 * Splits a string at CRLF or LF, keeping empty lines; for example, "a\r\n\nb\n" gives "a", "", "b"
 * and a final "".
 */
using System;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    public static class Extensions
    {
        public static string[] GetLines(this string source)
        {
            return source.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
        }
    }
}
