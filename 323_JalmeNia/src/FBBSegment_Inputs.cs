namespace JalmeNia {
    /// <summary>
    /// Title: FBBSegment_Inputs
    /// </summary>
    public class FBBSegment_Inputs : PDBSegment_Dummy {
        /// <summary>
        /// initializes all basic properties of the new object instance of the
        /// class
        /// </summary>
        public FBBSegment_Inputs(PDB enclosingPDB) : base() {
            // Gets the PDB, not an FBB, because the Inputs block's content is not read into this
            // model.
            this.enclosingPDBVar = enclosingPDB;
            this.labelVar = "Inputs";
        } // FBBSegment_Inputs
    } // FBBSegment_Inputs
} // JalmeNia
