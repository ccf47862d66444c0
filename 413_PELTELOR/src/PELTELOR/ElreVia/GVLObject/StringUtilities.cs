/*
 * Extension method that lazily splits text into lines, yielding each line without its line
 * terminator.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.GVLObject
{
	public static class StringUtilities
	{
		public static IEnumerable<string> SplitIntoLines(this string text)
		{
			// Because yield defers the whole body, this check runs only when enumeration starts.
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			using (var sr = new StringReader(text))
			{
				while (true)
				{
					string s = sr.ReadLine();
					if (s == null)
					{
						break;
					}

					yield return s;
				}
			}
		}
	}
}
