using System;

namespace JalmeNia
{
	/// <summary>
	/// The Help segment of a PDB: numbered entries "n = help file", which the parameters' help
	/// references ("Hlp = n;topic") name by their number.
	/// </summary>
	public class PDBSegment_Help : PDBNumberedEntriesSegment
	{
		public PDBSegment_Help(PDB enclosingPDB) : base(enclosingPDB, PDB.HelpStr)
		{
		}

		public bool HasHelpEntry(int number)
		{
			return HasEntry(number);
		}

		public PDBEntry GetHelpEntry(int number)
		{
			return GetEntry(number);
		}
	}
}
