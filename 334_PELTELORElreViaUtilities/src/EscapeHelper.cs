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
		/// and its two or four hex digits; other characters stay.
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
					sb.Append('%').Append(((int)c).ToString(c > 0xFF ? "X4" : "X2"));
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
