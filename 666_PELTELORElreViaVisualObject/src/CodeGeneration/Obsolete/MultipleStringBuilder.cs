// Written from its caller (LanguageModelGenerator, in table mode): no part held it.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Collects the text of one method body as several strings, one per appended piece, so that a long body is
	/// never joined into one string; Release hands the strings over and starts the next body.
	/// </summary>
	internal class MultipleStringBuilder
	{
		private List<string> _strings = new List<string>();

		public void Append(string st)
		{
			if (!string.IsNullOrEmpty(st))
				_strings.Add(st);
		}

		public List<string> Release()
		{
			List<string> released = _strings;
			_strings = new List<string>();
			return released;
		}
	}
}
