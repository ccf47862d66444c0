using System;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
	/// <summary>
	/// Makes text usable as a part of a file or path name.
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
			StringBuilder sb = new StringBuilder(st.Length);
			foreach (char c in st)
			{
				if (c < ' ' || INVALID_PATH_CHARS.IndexOf(c) >= 0)
					sb.Append('%').Append(((int)c).ToString(c > 0xFF ? "X4" : "X2"));
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
