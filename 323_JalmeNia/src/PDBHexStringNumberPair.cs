using System;

namespace JalmeNia
{
	/// <summary>
	/// An entry "hex;n" of a hexadecimal index and a decimal subindex, e.g. "2000H;1".
	/// </summary>
	public class PDBHexStringNumberPair : PDBEntry
	{
		/// <summary>
		/// The hexadecimal part without its trailing 'H'.
		/// </summary>
		public string HexString;
		public uint Number;

		public PDBHexStringNumberPair(string partOfLine)
		{
			int delimPos = partOfLine.IndexOf(";");
			if (delimPos == -1)
			{
				throw new ApplicationException("'" + partOfLine + "' is no pair of hexadecimal string and number");
			}

			HexString = partOfLine.Substring(0, delimPos).Trim().TrimEnd('H', 'h');
			Number = Convert.ToUInt32(partOfLine.Substring(delimPos + 1).Trim());
			asStringVar = partOfLine.Trim();
		}

		public int DecimalValueOfHexString
		{
			get { return PDB.ConvertHexadecimalStringToInteger(HexString); }
		}

		public override bool IsIdenticalWith(PDBEntry toCompare)
		{
			PDBHexStringNumberPair other = toCompare as PDBHexStringNumberPair;
			return other != null && other.DecimalValueOfHexString == DecimalValueOfHexString && other.Number == Number;
		}
	}
}
