using System;

namespace JalmeNia
{
	/// <summary>
	/// An entry "n1;n2" of two decimal numbers, e.g. a code and its subcode ("17;1") or a function
	/// number and its argument.
	/// </summary>
	public class PDBPairOfNumbers : PDBEntry
	{
		public int FirstNumber;
		public int SecondNumber;

		public PDBPairOfNumbers()
		{
		}

		public PDBPairOfNumbers(string partOfLine)
		{
			int delimPos = partOfLine.IndexOf(";");
			if (delimPos == -1)
			{
				throw new ApplicationException("'" + partOfLine + "' is no pair of numbers");
			}

			FirstNumber = Convert.ToInt32(partOfLine.Substring(0, delimPos).Trim());
			SecondNumber = Convert.ToInt32(partOfLine.Substring(delimPos + 1).Trim());
			asStringVar = partOfLine.Trim();
		}

		public override string AsString
		{
			get { return FirstNumber + ";" + SecondNumber; }
		}

		public override bool IsIdenticalWith(PDBEntry toCompare)
		{
			PDBPairOfNumbers other = toCompare as PDBPairOfNumbers;
			return other != null && other.FirstNumber == FirstNumber && other.SecondNumber == SecondNumber;
		}
	}
}
