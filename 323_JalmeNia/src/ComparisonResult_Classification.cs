using System.Collections;

namespace JalmeNia {
    /// <summary>
    /// Title: ComparisonResult_Classification
    /// </summary>
    public class ComparisonResult_Classification {
        #region attributes
        /// <summary>
        /// Elements found only in the first compared set go here; Missed holds those found only in
        /// the second. Each list is keyed and kept sorted by that key.
        /// </summary>
        public SortedList Additional;
        public SortedList Missed;
        public SortedList Identical;
        public SortedList Different;
        #endregion

        #region constructors
        /// <summary>
        /// creates a classification object witch holds four list
        /// </summary>
        public ComparisonResult_Classification() {
            Additional = new SortedList();
            Missed = new SortedList();
            Identical = new SortedList();
            Different = new SortedList();
        }
        #endregion

        #region public methods
        /// <summary>
        /// checks whether there is something in similar
        /// </summary>
        /// <returns>true if everything identical</returns>
        /// <returns>false if something similar</returns>
        public bool ContainsOnlyIdenticalElements {
            get {
                // Identical is not checked, so two empty sides also count as identical.
                if ((this.Additional.Count == 0) &&
                    (this.Missed.Count == 0) &&
                    (this.Different.Count == 0)) {
                    return true;
                } // if
                else {
                    return false;
                } // else (if ( ... ))
            } // get
        } // ContainsOnlyIdenticalElements
        #endregion
    } // ComparisonResult_Classification
} // JalmeNia
