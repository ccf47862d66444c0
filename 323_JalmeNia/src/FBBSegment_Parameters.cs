using System;

namespace JalmeNia {
    /// <summary>
    /// Title: FBBSegment_Parameters
    /// </summary>
    public class FBBSegment_Parameters : FBBSegment {
        #region constructors
        /// <summary>
        /// initializes the properties of a new created object instance of this
        /// class
        /// </summary>
        /// <param name="enclosingFBB"> FBB of our segment</param>
        public FBBSegment_Parameters(FBB enclosingFBB) : base() {
            this.enclosingFBB = enclosingFBB;
            this.enclosingPDBVar = this.enclosingFBB.EnclosingPDB;
            this.labelVar = "Parameters";
        } // FBBSegment_Parameters
        #endregion

        #region PDBSegment implementations / overrides
        /// <summary>
        /// read leaf-specific information from the pdb-text input stream
        /// </summary>
        /// <param name="line">single line from input stream</param>
        /// <param name="targetSegment">a conditioned parent segment that holds
        /// the information whether or not the edge would be used</param>
        internal override void ReadSubLines(string line, PDBSegment targetSegment) {
            // Conditioned targets are rejected; only this segment takes lines.
            if (targetSegment.Equals(this) != true) {
                throw new ApplicationException("Can not read conditioned elements within 'Parameters' segment!");
            }
            try {
                // Each line must be a number pair referring to a code and subcode. Any parse
                // failure is rethrown with the line number and the original exception.
                PDBPairOfNumbers pair = new PDBPairOfNumbers(line);
                // Entries are keyed by their position starting at 1, so the third line read is
                // stored under key 3.
                targetSegment.AddEntry(targetSegment.EntryCount + 1, pair);
            } catch (Exception exc) {
                throw new ApplicationException("Could not decode expected Reference to Code and Subcode in line " + pdbLineScannerVar.CurrentLineNumber.ToString(), exc);
            }
        } // ReadSubLines

        /// <summary>
        /// logs the beginning of the PARAMETERS segment of the FBB
        /// </summary>
        protected override void LogStartOfSegment() {
            this.enclosingFBB.logWriter.Log((int)LogWriter.Level.Info, numberOfLineWithOpeningBraceVar, "Parameters : { ");
        }

        /// <summary>
        /// logs the ending of the PARAMETERS segment of the FBB
        /// </summary>
        protected override void LogEndOfSegment() {
            this.enclosingFBB.logWriter.Log((int)LogWriter.Level.Info, numberOfLineWithClosingBraceVar, "} Parameters");
        }

        /// <summary>
        /// tells whether the child segment that is passed as a parameter is
        /// allowed to be located as a leaf in this segment
        /// </summary>
        /// <param name="candidate">a PDBSegment-typed object instance that
        /// should be checked whether it is an allowed child element of this
        /// segment</param>
        protected override bool IsAllowedChildSegmentType(PDBSegment candidate) {
            // The Parameters block holds only numbered references and never has child segments.
            return false;
        } // IsAllowedChildSegmentType
        #endregion
    } // FBBSegment_Parameters
} // JalmeNia
