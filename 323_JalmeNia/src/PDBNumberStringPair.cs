using System;

namespace JalmeNia
{
	/// <summary>
	/// An entry "n;text" of a decimal number and a text, e.g. a select text ("1;Off").
	/// </summary>
	public class PDBNumberStringPair : PDBEntry
	{
		public int Number;
		public string String;

		public PDBNumberStringPair(string partOfLine)
		{
			int delimPos = partOfLine.IndexOf(";");
			if (delimPos == -1)
			{
				throw new ApplicationException("'" + partOfLine + "' is no pair of number and string");
			}

			Number = Convert.ToInt32(partOfLine.Substring(0, delimPos).Trim());
			String = PDB.Corrigendum.Correct(partOfLine.Substring(delimPos + 1).Trim());
			asStringVar = Number + ";" + String;
		}

		public override string DisplayText
		{
			get { return Number + " : " + String; }
		}
	}
}
