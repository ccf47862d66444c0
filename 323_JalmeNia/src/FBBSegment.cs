namespace JalmeNia {
    /// <summary>
    /// Title: FBBSegment
    /// </summary>
    public class FBBSegment : PDBSegment {
        #region attributes
        /// <summary>
        /// holds reference to outer FBB container
        /// </summary>
        protected FBB enclosingFBB;
        #endregion

        /// <summary>
        /// default constructor
        /// </summary>
        public FBBSegment() : base() {
        } // default constructor
    } // FBBSegment
} // JalmeNia
