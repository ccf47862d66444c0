using System;

namespace JalmeNia
{
	/// <summary>
	/// The DLL segment of a PDB: numbered entries "n = library", which the parameters' post-change
	/// functions ("PostChangeFunct = n;m") name by their number.
	/// </summary>
	public class PDBSegment_Dll : PDBNumberedEntriesSegment
	{
		public PDBSegment_Dll(PDB enclosingPDB) : base(enclosingPDB, PDB.DllStr)
		{
		}

		public bool HasDllEntry(int number)
		{
			return HasEntry(number);
		}

		public PDBEntry GetDllEntry(int number)
		{
			return GetEntry(number);
		}
	}

	/// <summary>
	/// A segment of entries "n = text" keyed by their decimal number.
	/// </summary>
	public abstract class PDBNumberedEntriesSegment : PDBSegment
	{
		protected PDBNumberedEntriesSegment(PDB enclosingPDB, string label)
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = label;
		}

		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			PDBAssignment assignment = new PDBAssignment(line);
			if (!PDB.IsNumber(assignment.LeftSide))
			{
				throw new ApplicationException("Number expected left from '=' in " + labelVar + " segment - line " + pdbLineScannerVar.CurrentLineNumber);
			}

			targetSegment.AddEntry(Convert.ToInt32(assignment.LeftSide), new PDBEntry(assignment.RightSide));
		}

		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			return candidate is PDBSegment_IF;
		}
	}
}
