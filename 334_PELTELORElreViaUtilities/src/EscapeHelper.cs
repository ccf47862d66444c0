using System;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>
	/// Makes text usable as a part of a file or path name, or of a record of one line.
	/// </summary>
	public static class EscapeHelper
	{
		private const string INVALID_PATH_CHARS = "%\\/:*?\"<>|";

		/// <summary>
		/// Writes each character that a path may not hold (and the escape character itself) as '%'
		/// and its two hex digits ("%u" and four above 0xFF); other characters stay.
		/// </summary>
		public static string EscapePathChars(string st)
		{
			return Escape(st, c => c < ' ' || INVALID_PATH_CHARS.IndexOf(c) >= 0);
		}

		/// <summary>
		/// Writes each of the given characters (and the escape character itself) the same way, for
		/// example line breaks that must not split a record of one line.
		/// </summary>
		public static string Escape(string st, char[] charsToEscape)
		{
			return Escape(st, c => c == '%' || Array.IndexOf(charsToEscape, c) >= 0);
		}

		private static string Escape(string st, Func<char, bool> mustEscape)
		{
			StringBuilder sb = new StringBuilder(st.Length);
			foreach (char c in st)
			{
				if (mustEscape(c))
					sb.Append(c > 0xFF ? "%u" : "%").Append(((int)c).ToString(c > 0xFF ? "X4" : "X2"));
				else
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Reads escaped text back (the repository's archive ids, 665): '%' and two hex digits, or "%u" and four,
		/// become the character; anything else stays as it is.
		/// </summary>
		public static string Unescape(string st)
		{
			StringBuilder sb = new StringBuilder(st.Length);
			for (int i = 0; i < st.Length; i++)
			{
				int nCode;
				if (st[i] == '%' && i + 5 < st.Length && st[i + 1] == 'u' && int.TryParse(st.Substring(i + 2, 4), System.Globalization.NumberStyles.AllowHexSpecifier, null, out nCode))
				{
					sb.Append((char)nCode);
					i += 5;
				}
				else if (st[i] == '%' && i + 2 < st.Length && int.TryParse(st.Substring(i + 1, 2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out nCode))
				{
					sb.Append((char)nCode);
					i += 2;
				}
				else
				{
					sb.Append(st[i]);
				}
			}
			return sb.ToString();
		}
	}
}
