using System;
using System.IO;

namespace JalmeNia {
    /// <summary>
    /// Title: FBB
    /// </summary>
    public class FBB : PDBSegment {
        #region attributes
        /// <summary>
        /// the file-info object of the fbb that has been created
        /// </summary>
        private FileInfo fileInfo;

        /// <summary>
        /// used for logging the parsing process
        /// </summary>
        public LogWriter logWriter;

        /// <summary>
        /// holds the FBEDATA element of the FBB file
        /// </summary>
        private FBBSegment_FBE_Data fbe_Data;

        /// <summary>
        /// holds the SIGNALTYPES element of the FBB file
        /// </summary>
        private FBBSegment_Signal_Types signal_Types;

        /// <summary>
        /// The tags allowed in this file
        /// </summary>
        public const string FBEData = "FBE_Data";
        /// <summary>
        /// Lines are told apart by StartsWith, so a line that merely begins with "FB" (but not
        /// FBE_Data) is read as an FB block.
        /// </summary>
        public const string SignalTypes = "SignalTypes";
        public const string FB = "FB";
        #endregion

        #region constructors
        /// <summary>
        /// initializes the properties of a new created object instance of this
        /// class
        /// </summary>
        /// <param name="pdb"> pdb of the concerned FBB</param>
        public FBB(PDB pdb) {
            this.labelVar = "FBB";
            this.enclosingPDBVar = pdb;
            // The corrigendum is static and shared by every PDB; it is created only once, by
            // whichever constructor runs first.
            if (PDB.Corrigendum == null) {
                PDB.Corrigendum = new PDBCorrigendum();
            }
        } // constructor

        /// <summary>
        /// initializes the basic attributes / properties of the new created
        /// object
        /// </summary>
        public FBB(FileInfo fileInfo, PDB pdb) {
            this.labelVar = "FBB";
            this.enclosingPDBVar = pdb;
            this.fileInfo = fileInfo;
            if (PDB.Corrigendum == null) {
                PDB.Corrigendum = new PDBCorrigendum();
            }
        } // constructor

        /// <summary>
        /// initializes the basic attributes / properties of the new created object
        /// and assigns the logWriter to support high-level-logging
        /// </summary>
        public FBB(LogWriter logWriter, FileInfo fileInfo, PDB pdb) {
            this.labelVar = "FBB";
            this.enclosingPDBVar = pdb;
            this.logWriter = logWriter;
            this.fileInfo = fileInfo;
            if (PDB.Corrigendum == null) {
                PDB.Corrigendum = new PDBCorrigendum();
            }
        } // constructor
        #endregion

        #region PDBSegment implementations / overrides
        /// <summary>
        /// read the segment's information from the assigned text content scanner
        /// </summary>
        public override void ReadFrom(PDBLineScanner pdbLineScanner) {
            // The shared corrigendum must be bound to this PDB and scanner before any line is
            // read.
            PDB.Corrigendum.AssignPDBAndScanner(this.enclosingPDBVar, pdbLineScanner);
            string line = pdbLineScanner.ReadLine(true);
            // A null line ends the file; every top-level line must start a known segment, or
            // reading stops with an exception.
            while (line != null) {
                if (line.StartsWith(FBEData)) {
                    // FBE_Data may occur only once per file; a second one throws with the current
                    // line number.
                    if (this.fbe_Data == null) {
                        this.fbe_Data = new FBBSegment_FBE_Data(this);
                        this.fbe_Data.ReadFrom(pdbLineScanner);
                        this.AddChildSegment(FBEData, this.fbe_Data);
                    } else {
                        throw new ApplicationException("error in FBB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one FBE_Data segment found");
                    }
                } else if (line.StartsWith(SignalTypes)) {
                    if (this.signal_Types == null) {
                        this.signal_Types = new FBBSegment_Signal_Types();
                        this.signal_Types.ReadFrom(pdbLineScanner);
                        this.AddChildSegment(SignalTypes, this.signal_Types);
                    } else {
                        throw new ApplicationException("error in FBB-line " + pdbLineScanner.CurrentLineNumber.ToString() + ": more than one Signal_types segment found");
                    }
                } else if (line.StartsWith(FB)) {
                    FBBSegment_FB fb = new FBBSegment_FB(this);
                    // The name is the second space-separated token, so "FB Ramp" gives "Ramp"; a
                    // bare "FB" line makes index 1 fail.
                    fb.Name = line.Split(' ')[1];
                    fb.ReadFrom(pdbLineScanner);
                    // The child key is the whole header line, so two FBs with the same header line
                    // are added under the same key.
                    this.AddChildSegment(line, fb);
                } else {
                    throw new ApplicationException("Unexpected content in line " + pdbLineScanner.CurrentLineNumber.ToString() + " (missing name of a PDB segment?)");
                }
                line = pdbLineScanner.ReadLine(true);
            }
        } // ReadFrom

        /// <summary>
        /// tells whether the child segment that is passed as a parameter is
        /// allowed to be located as a leaf in this segment
        /// </summary>
        /// <param name="candidate">a PDBSegment-typed object instance that
        /// should be checked whether it is an allowed child element of this
        /// segment</param>
        protected override bool IsAllowedChildSegmentType(PDBSegment candidate) {
            if (candidate is FBBSegment_FBE_Data ||
                candidate is FBBSegment_Signal_Types ||
                candidate is FBBSegment_FB) {
                return true;
            } else {
                return false;
            } // if
        } // IsAllowedChildSegmentType
        #endregion

        #region public property implementations
        public PDB EnclosingPDB {
            get {
                return this.enclosingPDBVar;
            } // get
        } // EnclosingPDB(property)

        /// <summary>
        /// Gets a boolean value that states whether no errors could be found while the
        ///  previous validation (if any!) of this PDB-segment.
        /// </summary>
        public bool ValidatedWithoutErrors {
            get {
                // Counts come from the most recent validation result, so before any validation
                // they show that result's initial state.
                if (this.recentValidateResultVar.CountOfAllIncludedErrors == 0) {
                    return true;
                } else {
                    return false;
                }
            } // get
        } // ValidatedWithoutErrors (property)
        /// <summary>
        /// Gets a boolean value that states whether no warnings were found while the
        ///  previous validation (if any!) of this PDB-segment.
        /// </summary>
        public bool ValidatedWithoutWarnings {
            get {
                if (this.recentValidateResultVar.CountOfAllIncludedWarnings == 0) {
                    return true;
                } else {
                    return false;
                }
            } // get
        } // ValidatedWithoutWarnings (property)
        /// <summary>
        /// Gets the file info that has been used for creating an instance of this FBB-class
        /// and which can therefore provide access to the file properties that seem
        /// to make sense
        /// </summary>
        public FileInfo FileInfo {
            get {
                return this.fileInfo;
            } // get
        } // FileInfo (property)
        #endregion
    } // FBB
}
