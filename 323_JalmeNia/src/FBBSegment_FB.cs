using System;

namespace JalmeNia {
    /// <summary>
    /// Title: FBBSegment_FB
    /// </summary>
    public class FBBSegment_FB : FBBSegment {
        #region attributes
        /// <summary>
        /// the given name without the leading 'FB ' part
        /// </summary>
        private string name;

        /// <summary>
        /// child segment representing the INPUTS segment of the FBB
        /// </summary>
        private FBBSegment_Inputs fbbSegment_Inputs;

        /// <summary>
        /// child segment representing the OUTPUTS segment of the FBB
        /// </summary>
        private FBBSegment_Outputs fbbSegment_Outputs;

        /// <summary>
        /// child segment representing the PARAMETERS segment of the FBB
        /// </summary>
        private FBBSegment_Parameters fbbSegment_Parameters;
        #endregion

        #region constants
        public const string BaseNameStr = "BaseName";
        public const string ComputingTimeStr = "ComputingTime";
        public const string DescriptionStr = "Description";
        public const string Description044Str = "DESCRIPTION_044";
        public const string Description049Str = "DESCRIPTION_049";
        public const string HelpStr = "Help";
        public const string FBNumberStr = "FBNumber";
        public const string InputsStr = "Inputs";
        public const string OutputsStr = "Outputs";
        public const string ParametersStr = "Parameters";
        #endregion

        #region constructors
        /// <summary>
        /// initializes the properties of a new created object instance of this
        /// class
        /// </summary>
        /// <param name="enclosingFBB"> FBB of our FB</param>
        public FBBSegment_FB(FBB enclosingFBB) : base() {
            this.enclosingFBB = enclosingFBB;
            this.enclosingPDBVar = this.enclosingFBB.EnclosingPDB;
            this.labelVar = "FB";
        } // FBBSegment_FB
        #endregion

        #region PDBSegment implementations / overrides
        /// <summary>
        /// read leaf-specific information from the pdb-text input stream
        /// </summary>
        /// <param name="line">single line from input stream</param>
        /// <param name="targetSegment">a conditioned parent segment that holds
        /// the information whether or not the edge would be used</param>
        internal override void ReadSubLines(string line, PDBSegment targetSegment) {
            // Conditioned target segments are not supported here; only this segment itself may
            // receive lines.
            if (targetSegment.Equals(this) != true) {
                throw new ApplicationException("Can not read conditioned elements within 'FB' segment!");
            }
            // A line that matches an existing child key is taken as a repeated sub-block and
            // rejected.
            if (this.HasChildSegment(line)) {
                throw new ApplicationException("ParameterType '" + line +
                    "' already exists (multiply defined ?) - line no. " + pdbLineScannerVar.CurrentLineNumber);
            } else if (line.Equals(InputsStr)) {
                fbbSegment_Inputs = new FBBSegment_Inputs(this.enclosingPDBVar);
                fbbSegment_Inputs.ReadFrom(pdbLineScannerVar);
                AddChildSegment(InputsStr,fbbSegment_Inputs );
            } else if (line.Equals(OutputsStr)) {
                fbbSegment_Outputs = new FBBSegment_Outputs(this.enclosingPDBVar);
                fbbSegment_Outputs.ReadFrom(pdbLineScannerVar);
                AddChildSegment(OutputsStr , fbbSegment_Outputs);
          } else if (line.Equals(ParametersStr)) {
                fbbSegment_Parameters = new FBBSegment_Parameters(this.enclosingFBB);
                fbbSegment_Parameters.ReadFrom(pdbLineScannerVar);
                AddChildSegment(ParametersStr, fbbSegment_Parameters);
            } else {
                // Any line that is not a sub-block header must be an assignment whose left side is
                // an allowed key.
                PDBAssignment assignment = new PDBAssignment(line);
                if ( IsAllowedEntryKey( assignment.LeftSide ) == false )
                    throw new ApplicationException("Unknown attribute name found - line no. " + pdbLineScannerVar.CurrentLineNumber );
                // Description is stored under a language-specific key picked by its "|049|" or
                // "|044|" prefix; any other prefix throws.
                if (assignment.LeftSide.StartsWith(DescriptionStr)) {
                    if (assignment.RightSide.StartsWith("|049|")) {
                        this.AddEntry(Description049Str, new PDBEntry(assignment.RightSide));
                    } else if (assignment.RightSide.StartsWith("|044|")) {
                        this.AddEntry(Description044Str, new PDBEntry(assignment.RightSide));
                    } else {
                        throw new ApplicationException("Unexpected assignment found - line no. " + pdbLineScannerVar.CurrentLineNumber);
                    }
                } else {
                    // The value kinds are tried in a fixed order: number pair, hex-string/number
                    // pair, number/string pair, then plain entry. Changing the order can change
                    // how an ambiguous value is stored.
                    if (PDB.IsPDBPairOfNumbers(assignment.RightSide)) {
                        AddEntry(assignment.LeftSide, new PDBPairOfNumbers(assignment.RightSide));
                    } else {
                        if (PDB.IsPDBHexStringNumberPair(assignment.RightSide)) {
                            AddEntry(assignment.LeftSide, new PDBHexStringNumberPair(assignment.RightSide));
                        } else {
                            if (PDB.IsPDBNumberStringPair(assignment.RightSide)) {
                                AddEntry(assignment.LeftSide, new PDBNumberStringPair(assignment.RightSide));
                            } else {
                                AddEntry(assignment.LeftSide, new PDBEntry(assignment.RightSide));
                            }
                        }
                    }
                }
            }
        } // ReadSubLines

        /// <summary>
        /// check if a given key is allowed in this segment
        /// </summary>
        /// <param name="candidate">the to be checked entry-key</param>
        /// <returns>true if the entry is allowed, else false</returns>
        protected override bool IsAllowedEntryKey(string candidate) {
            // Description044 and Description049 are not listed, because they are made only from a
            // Description line.
            if ((candidate.Equals(BaseNameStr)) ||
                (candidate.Equals(ComputingTimeStr)) ||
                (candidate.Equals(DescriptionStr)) ||
                (candidate.Equals(FBNumberStr)) ||
                (candidate.Equals(HelpStr))) {
                return true;
            } else {
                return false;
            } // else if ( ... )
        } // IsAllowedEntryKey

        /// <summary>
        /// logs the beginning of the FB
        /// </summary>
        protected override void LogStartOfSegment() {
            // The shared log writer is reached through the enclosing FBB, so the FBB must have
            // been given a LogWriter.
            this.enclosingFBB.logWriter.Log((int)LogWriter.Level.Info, numberOfLineWithOpeningBraceVar, this.labelVar + ": {");
        }

        /// <summary>
        /// logs the ending of the FB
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
            if (candidate is FBBSegment_Inputs ||
                candidate is FBBSegment_Outputs ||
                candidate is FBBSegment_Parameters) {
                return true;
            } else {
                return false;
            } // if
        } // IsAllowedChildSegmentType
        #endregion

        #region public property implementations
        public PDBEntry ComputingTime {
            get {
                return this.GetEntry(ComputingTimeStr);
            } // get
        } // ComputingTime(property)

        public PDBEntry Description044 {
            get {
                return this.GetEntry(Description044Str);
            } // get
        } // Description044 (property)

        public PDBEntry Description049 {
            get {
                return this.GetEntry(Description049Str);
            } // get
        } // Description049 (property)

        public PDBEntry Help {
            get {
                return this.GetEntry(HelpStr);
            } // get
        } // Help (property)

        public PDBEntry FBNumber {
            get {
                return this.GetEntry(FBNumberStr);
            } // get
        } // FBNumber (property)

        public FBBSegment_Inputs Inputs {
            get {
                return this.fbbSegment_Inputs;
            } // get
        } // Inputs (property)

        public string Name {
            get {
                return this.name;
            } // get
            set {
                // Setting the name also relabels the segment as "FB " plus the name, and logs use
                // that label.
                this.name = value;
                this.labelVar = "FB " + this.name;
            } // set
        } // Name (property)

        public FBBSegment_Outputs Outputs {
            get {
                return this.fbbSegment_Outputs;
            } // get
        } // Outputs (property)

        public FBBSegment_Parameters Parameters {
            get {
                return this.fbbSegment_Parameters;
            } // get
        } // Parameters(property)
        #endregion
    } // FBBSegment_FB
} // JalmeNia
