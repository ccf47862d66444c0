namespace JalmeNia{
    /// <summary>
    /// Title: ComparisonResult_TxtGroup
    ///
    /// Description: This class holds the result of comparing two text groups
    /// of the pdb (SEL_TXT, BIT_TXT, NUM_TXT, VAL_TXT)
    /// </summary>
    public class ComparisonResult_TxtGroup {
        #region attributes
        /// <summary>
        /// contains the comparison results concerning the selection-texts that
        /// are part of the given parameter
        /// </summary>
        public ComparisonResult_Classification ComparedSelTxts;
        #endregion

        #region constructors
        /// <summary>
        /// initializes all properties of a new instance of this class
        /// </summary>
        public ComparisonResult_TxtGroup() {
            // Only the selection texts are compared for a text group, so this one classification
            // decides the result below.
            ComparedSelTxts = new ComparisonResult_Classification();
        } // ComparisonResult_TxtGroup
        #endregion

        #region public methods
        /// <summary>
        /// tells whether there are any differences or similarities between the
        /// two text groups that the instance is created from
        /// </summary>
        /// <returns>true if everything identical</returns>
        /// <returns>false if something similar</returns>
        public bool TxtGroupSpecificEntriesAreIdentical {
            get {
                // An empty classification also yields true.
                if (this.ComparedSelTxts.ContainsOnlyIdenticalElements) {
                    return true;
                } // if
                else {
                    return false;
                } // else (if this.ComparedSelTxts...)
            } // get
        } // TxtGroupSpecificEntriesAreIdentical
        #endregion
    } // ComparisonResult_TxtGroup
} // JalmeNia
