namespace JalmeNia
{
    /// <summary>
    /// The local parameter segment of a PDB.
    /// (This class is now obsolete.)
    /// </summary>
    public class PDBSegment_LocalParams : PDBSegment_Dummy
    {
	    /// <summary>
		/// Creates a new PDB segment for a the dummy inside a PDB instance
		/// </summary>
		/// <param name="enclosingPDB">
		/// the PDB object this segment belongs to
		/// </param>
		public PDBSegment_LocalParams(PDB enclosingPDB)
		{
			// This constructor only sets the PDB and the label; it adds no behaviour to
			// PDBSegment_Dummy.
			enclosingPDBVar = enclosingPDB;  // with this, allow access to PDB object etc.
            labelVar = "LocalParams";        // this is used in the treeview etc.
		}
    }
}
