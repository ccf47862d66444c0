namespace JalmeNia
{
	/// <summary>
	/// PDBSegment derivating class <Ocx>
	/// </summary>
	public class PDBSegment_Ocx : PDBSegment_Dummy
	{
		public PDBSegment_Ocx(PDB enclosingPDB) : base()
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = "OCX";
		}
	}
}
