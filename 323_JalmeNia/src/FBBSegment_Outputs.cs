namespace JalmeNia {
    /// <summary>
    /// Title: FBBSegment_Outputs
    /// </summary>
    public class FBBSegment_Outputs : PDBSegment_Dummy {
        /// <summary>
        /// initializes all basic properties of the new object instance of the
        /// class
        /// </summary>
        public FBBSegment_Outputs(PDB enclosingPDB) : base() {
            // Gets the PDB, not an FBB, because the Outputs block's content is not read into this
            // model.
            this.enclosingPDBVar = enclosingPDB;
            this.labelVar = "Outputs";
        } // FBBSegment_Outputs
    } // FBBSegment_Outputs
} // JalmeNia
