namespace JalmeNia {
    /// <summary>
    /// Title: ComparisonResult_PDBParameter
    ///
    /// Description: This class holds the result of comparing two pdb
    /// parameter (which are not PDB segments).
    /// </summary>
    public class ComparisonResult_PDBParameter {
        #region attributes
        /// <summary>
        /// contains the comparison results concerning the one-bit-texts that
        /// are part of the given parameter
        /// </summary>
        public ComparisonResult_Classification ComparedBitTxts;

        /// <summary>
        /// contains the comparison results concerning the selection-texts that
        /// are part of the given parameter
        /// </summary>
        public ComparisonResult_Classification ComparedSelTxts;

        /// <summary>
        /// contains the comparison results concerning the number-texts that
        /// are part of the given parameter
        /// </summary>
        public ComparisonResult_Classification ComparedTxts;

        /// <summary>
        /// contains the comparison results concerning the value-texts that
        /// are part of the given parameter
        /// </summary>
        public ComparisonResult_Classification ComparedVals;
        #endregion

        #region constructors
        /// <summary>
        /// initializes all properties of a new instance of this class
        /// </summary>
        public ComparisonResult_PDBParameter() {
            // Every classification is created up front, so the property below never meets a null
            // list.
            ComparedBitTxts = new ComparisonResult_Classification();
            ComparedSelTxts = new ComparisonResult_Classification();
            ComparedTxts = new ComparisonResult_Classification();
            ComparedVals = new ComparisonResult_Classification();
        }
        #endregion

        #region public methods
        /// <summary>
        /// tells whether there are any differences or similarities between the
        /// two parameters that the instance is created from
        /// </summary>
        public bool ParameterSpecificEntriesAreIdentical {
            get {
                // All four text classifications must hold only identical elements; a single
                // addition, loss or difference in any of them makes the parameter count as not
                // identical.
                if (this.ComparedBitTxts.ContainsOnlyIdenticalElements &&
                    this.ComparedSelTxts.ContainsOnlyIdenticalElements &&
                    this.ComparedTxts.ContainsOnlyIdenticalElements &&
                    this.ComparedVals.ContainsOnlyIdenticalElements) {
                    return true;
                } // if
                else {
                    return false;
                } // else (if this.ComparedBitTxts...)
            } // get
        } // ParameterSpecificEntriesAreIdentical
        #endregion
    } // ComparisonResult_PDBParameter
} // JalmeNia
