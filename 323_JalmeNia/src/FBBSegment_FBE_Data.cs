using System;

namespace JalmeNia {
    /// <summary>
    /// Title: FBBSegment_FBE_Data
    /// </summary>
    public class FBBSegment_FBE_Data : FBBSegment {
        #region constants
        public const string VersionStr = "Version";
        public const string ComputingTimeStr = "ComputingTime";
        public const string ConfigurationCodeStr = "ConfigurationCode";
        public const string WorkingListStr = "WorkingList";
        #endregion

        #region constructors
        /// <summary>
        /// initializes the properties of a new created object instance of this
        /// class
        /// </summary>
        /// <param name="enclosingFBB"> FBB of our segment</param>
        public FBBSegment_FBE_Data(FBB enclosingFBB) : base () {
            this.enclosingFBB = enclosingFBB;
            this.enclosingPDBVar = this.enclosingFBB.EnclosingPDB;
            this.labelVar = "FBE Data";
        } // FBBSegment_FBE_Data
        #endregion

        #region PDBSegment implementations / overrides
        /// <summary>
        /// check if a given key is allowed in this segment
        /// </summary>
        /// <param name="candidate">the to be checked entry-key</param>
        /// <returns>true if the entry is allowed, else false</returns>
        protected override bool IsAllowedEntryKey(string candidate) {
            // Only these four keys are accepted in an FBE_Data block.
            if ((candidate.Equals(VersionStr)) ||
                (candidate.Equals(ComputingTimeStr)) ||
                (candidate.Equals(ConfigurationCodeStr)) ||
                (candidate.Equals(WorkingListStr))) {
                return true;
            } else {
                return false;
            } // else if ( ... )
        } // IsAllowedEntryKey

        /// <summary>
        /// logs the beginning of the FBE Data
        /// </summary>
        protected override void LogStartOfSegment() {
            // The enclosing FBB must carry a LogWriter or logging here fails.
            this.enclosingFBB.logWriter.Log((int)LogWriter.Level.Info, numberOfLineWithOpeningBraceVar, labelVar + ": {");
        }

        /// <summary>
        /// logs the ending of the FBE Data
        /// </summary>
        protected override void LogEndOfSegment() {
            this.enclosingFBB.logWriter.Log((int)LogWriter.Level.Info, numberOfLineWithClosingBraceVar, "} " + this.labelVar);
        }

        /// <summary>
        /// tells whether the child segment that is passed as a parameter is
        /// allowed to be located as a leaf in this segment
        /// </summary>
        /// <param name="candidate">a PDBSegment-typed object instance that
        /// should be checked whether it is an allowed child element of this
        /// segment</param>
        protected override bool IsAllowedChildSegmentType(PDBSegment candidate) {
            // FBE_Data holds entries only and never has child segments.
            return false;
        } // IsAllowedChildSegmentType
        #endregion
    } // FBBSegment_FBE_Data
} // JalmeNia
