namespace JalmeNia{
    /// <summary>
    /// Title: FBBSegment_Signal_Types
    /// </summary>
    public class FBBSegment_Signal_Types : PDBSegment_Dummy {
        /// <summary>
        /// initializes all basic properties of the new object instance of the
        /// class
        /// </summary>
        public FBBSegment_Signal_Types() : base() {
            // Has no enclosing PDB and no content of its own; only its label is set.
            this.labelVar = "Signal Types";
        } // FBBSegment_Signal_Types
    } // FBBSegment_Signal_Types
} // JalmeNia
