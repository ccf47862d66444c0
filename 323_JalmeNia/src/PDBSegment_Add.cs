/*
 * Segment labelled "Add" that records its enclosing PDB and otherwise behaves as PDBSegment_Dummy.
 */
namespace JalmeNia
{
	public class PDBSegment_Add : PDBSegment_Dummy
	{
		public PDBSegment_Add(PDB enclosingPDB)
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = "Add";
		}
	}
}
