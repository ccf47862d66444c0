using System;
using System.Collections;

namespace JalmeNia {
    /// <summary>
    /// Title: IndexObjectInfo
    /// </summary>
    public class IndexObjectInfo {
        #region attributes
        /// <summary>
        /// Index segments that have a sub index other than 0, keyed and sorted by that sub index; a
        /// duplicate sub index makes Add throw.
        /// </summary>
        public SortedList NonZeroSubIndexSegments;

        /// <summary>
        /// tells us whether such a sub index zero segment exists at all
        /// </summary>
        private bool hasSubIndexZeroSegment;

        /// <summary>
        /// tells us whether an index segment that doesn't define a sub index
        /// really exists within the OD view
        /// </summary>
        private bool hasSingleSegment;

        /// <summary>
        /// the pdb index segment that defines the sub index zero
        /// </summary>
        private PDBSegment_Index subIndexZeroSegment;

        /// <summary>
        /// Must be set from outside before CoversSubIndex; otherwise a single segment covers no
        /// range.
        /// </summary>
        public bool IsArray;

        /// <summary>
        /// a pdb index segment that ddoesn't define a sub index -
        /// most of the times this "single" segment defines an explicit
        /// dictionary / array with only one element that bears the index as an
        /// isolated value; but sometimes to simple variables like
        /// UNSIGNED8 FC_RemDevMod_Act_I15 "Active remote device control";
        /// don't define such a sub index zero information within the PDB
        /// segment that describes them
        /// </summary>
        private PDBSegment_Index singleSegment;
        #endregion

        #region constructors
        /// <summary>
        /// initializes all base properties of an newly created object
        /// instance of this type
        /// </summary>
        public IndexObjectInfo() : base() {
            NonZeroSubIndexSegments = new SortedList();
        } // IndexObjectInfo
        #endregion

        #region public methods
        public void AddIndex(PDBSegment_Index newIndexSegment) {
            // Segments are sorted into three kinds: sub index 0, a non-zero sub index, or no sub
            // index at all. A later segment of the first or third kind replaces the earlier one.
            if (newIndexSegment.DefinesSubIndex) {
                if (newIndexSegment.SubIndexAsDecimal == 0) {
                    this.subIndexZeroSegment = newIndexSegment;
                    this.hasSubIndexZeroSegment = true;
                } else {
                    this.NonZeroSubIndexSegments.Add(newIndexSegment.SubIndexAsDecimal, newIndexSegment);
                }
            } else {
                // we don't have any sub index information
                // (like in 'FC_RemDevMod_Act_I15')
                this.singleSegment = newIndexSegment;
                this.hasSingleSegment = true;
            }
        } // AddIndex

        /// <summary>
        /// checks whether the current object instance covers the sub index
        /// passed as a parameter
        /// </summary>
        /// <param name="candidate">the sub index that is to be checked for
        /// the object instance</param>
        /// <returns>true if the current object instance covers the sub index
        /// passed as a parameter</returns>
        public bool CoversSubIndex(int candidate) {
            bool covers = false;
            // Sub index 0 is covered if it was given explicitly, or if a single segment is a
            // simple variable; the StructureType check is not case-sensitive.
            if (candidate == 0) {
                covers = hasSubIndexZeroSegment;
                // special case: a simple variable that is an array type
                // like 'FC_DecAcc_R_a19' marks this segment as a "single segment"
                // therefore we have to watch out for a structure type that is
                // an array:
                if (hasSingleSegment && 
                    this.SingleSegment.GetOwnOrReferencedEntry("StructureType").AsString.ToUpper().Equals("SIMPLEVAR")) {
                    covers = true;
                }
            } else if (NonZeroSubIndexSegments.ContainsKey(candidate)) {
                covers = true;
            } else if (this.hasSingleSegment && this.IsArray && this.SingleSegment.HasOwnOrReferencedEntry("ArrayElementCount")) {
                // no sub index zero is defined in the segment -
                // but we are an array thus there is defined an ArrayElementCount entry.
                // So we are responsible for the complete described sub index range
                int arrayElements = Convert.ToInt32(this.SingleSegment.GetOwnOrReferencedEntry("ArrayElementCount").AsString);
                if ((1 <= candidate) && (candidate <= arrayElements)) {
                    covers = true;
                }
            }
            return covers;
        } // CoversSubIndex
        #endregion

        #region public properties
        /// <summary>
        /// the PDB segment The sub index zero of the segments
        /// </summary>
        public PDBSegment_Index SubIndexZeroSegment {
            get {
                return this.subIndexZeroSegment;
            } // get
        } // SubIndexZeroSegment (property)

        /// <summary>
        /// a reference to the PDB segment that decribes the index with no sub
        /// index (like in 'FC_RemDevMod_Act_I15')
        /// </summary>
        public PDBSegment_Index SingleSegment {
            get {
                return this.singleSegment;
            } // get
        } // SingleSegment (property)

        /// <summary>
        /// gets the boolean value that tells us wheter or not this index
        /// object has a sub index zero PDB segment
        /// </summary>
        public bool HasSubIndexZeroSegment {
            get {
                return this.hasSubIndexZeroSegment;
            } // get
        } // HasSubIndexZeroSegment (property)

        /// <summary>
        /// gets the boolean value that tells us wheter or not this index
        /// object has a single PDB segment without any explicit sub index
        /// definition (this is the case for simple variables like in
        /// 'FC_RemDevMod_Act_I15')
        /// </summary>
        public bool HasSingleSegment {
            get {
                return this.hasSingleSegment;
            } // get
        } // HasSingleSegment (property)
        #endregion
    } // IndexObjectInfo
}
