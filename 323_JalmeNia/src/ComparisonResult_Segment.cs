namespace JalmeNia{
    /// <summary>
    /// Title: ComparisonResult_Segment
    ///
    /// Description: This class holds and represents the result of comparing two
    /// PDB segments.
    /// </summary>
    public class ComparisonResult_Segment {
        #region attributes
        /// <summary>
        /// holds all kinds of elements that are contained by only one or both
        /// PDB segment that represent(s) the respective entries/parameters
        /// </summary>
        public ComparisonResult_Classification ComparedEntries;

        /// <summary>
        /// holds all kinds of elements that are contained by only one or both
        /// PDB segment that represent(s) the respective child segments or
        /// parameters
        /// </summary>
        public ComparisonResult_Classification ComparedChildSegments;

        /// <summary>
        /// holds all kinds of elements that are contained by only one or both
        /// PDB segment that represent(s) the respective conditioned child
        /// segments
        /// </summary>
        public ComparisonResult_Classification
            ComparedConditionedChildSegments;

        /// <summary>
        /// Holds the information whether the two represented PDB segments are
        /// equivalent or not
        /// </summary>
        public bool Equivalent;
        #endregion

        #region constructors
        /// <summary>
        /// creates a new object instance of this class
        /// </summary>
        public ComparisonResult_Segment() {
            // All three classifications are created here, so IdenticalCommonElements can read them
            // without null checks.
            ComparedEntries = new ComparisonResult_Classification();
            ComparedChildSegments = new ComparisonResult_Classification();
            ComparedConditionedChildSegments =
                new ComparisonResult_Classification();
            // Starts as true and is only a stored flag; nothing in this class sets it false or
            // ties it to the classification lists.
            Equivalent = true;
        } // ComparisonResult_Segment
        #endregion

        #region public properties
        /// <summary>
        /// True only when entries, child segments and conditioned child segments each hold nothing
        /// added, missed or different.
        /// </summary>
        public bool IdenticalCommonElements {
            get {
                if (this.ComparedEntries.ContainsOnlyIdenticalElements &&
                    this.ComparedChildSegments.ContainsOnlyIdenticalElements &&
                    this.ComparedConditionedChildSegments
                        .ContainsOnlyIdenticalElements) {
                    return true;
                } // if
                else {
                    return false;
                } // else if (ComparisonResult...)
            } // get
        } // IdenticalCommonElements
        #endregion
    } // ComparisonResult_Segment
} // JalmeNia
