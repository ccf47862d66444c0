/*
 * Holds one monitor position as keyed entries: Code, SubCode, display settings, limits and a time
 * difference. Each value is checked as it is read. EvaluateReferences combines Code and SubCode
 * into a single reference entry, and SpecificValidation resolves that entry against the PDB's
 * parameter segments. The reference check only happens once EvaluateReferences has built the
 * entry. The Position setter is what gives the segment its MonitorPos[n] label.
 */
using System;

namespace JalmeNia
{
	/// <summary>
	/// PDBSegment derivating class <MonitorPos>
	/// </summary>
	public class PDBSegment_MonitorPos : PDBSegment
	{
		#region variables 
		private UInt32 position = 0;
		/// <summary>
		/// Null until EvaluateReferences runs; it is then either a PDBHexStringNumberPair or a
		/// PDBPairOfNumbers.
		/// </summary>
		private PDBEntry referenceAsPDBEntry = null;
		#endregion

		#region constants for line content
		public const string CodeStr = "Code";
		public const string SubCodeStr = "SubCode";
		public const string DisplayTypeStr = "DisplayType";
		public const string DisplayDataStr = "DisplayData";
		public const string MinStr = "Min";
		public const string MaxStr = "Max";
		public const string TimeDiffStr = "TimeDiff";
		#endregion

		/// <summary>
		/// Initializes a new instance of the PDBSegment_MonitorPos class.
		/// </summary>
		/// <param name="enclosingPDB">The enclosing PDB object</param>
		public PDBSegment_MonitorPos(PDB enclosingPDB) : base()
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = "MonitorData";
		}
		#region implementation of abstract PDBSegment methods
		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			if(!targetSegment.Equals(this))
				throw new ApplicationException("Can not read conditioned elements within 'MonitorPos' segment!");

			PDBAssignment assignment = new PDBAssignment(line);
			// Any right side equal to 'HISTOGRAM', ignoring case and surrounding spaces, is
			// replaced by 'histogramm' before validation, so both spellings are accepted as a
			// DisplayType.
			if(assignment.RightSide.ToUpperInvariant().Trim().Equals("HISTOGRAM"))
				assignment.RightSide = "histogramm";
			// Rejects keys outside the seven constants, then values that break the per-key rules
			// in ValueAssignmentIsAllowed.
			if(!this.IsAllowedEntryKey(assignment.LeftSide))
				throw new ApplicationException("Unknown entry '" + assignment.LeftSide + "' found - line no. " + pdbLineScannerVar.CurrentLineNumber.ToString());
			else
			{
				if(!this.ValueAssignmentIsAllowed(assignment.LeftSide, assignment.RightSide))
					throw new ApplicationException("Value '" + assignment.RightSide + "' is not allowed to be assigned to '" + assignment.LeftSide + "' - line no. " + pdbLineScannerVar.CurrentLineNumber.ToString());
				AddEntry(assignment.LeftSide, new PDBEntry(assignment.RightSide));
			}
		}

		public override void EvaluateReferences()
		{
			// make the value for reference easy accesable
			if(!HasEntry(CodeStr))
				throw new ApplicationException("Missing entry '" + CodeStr + "' in " + LabelPath);
			if(!HasEntry(SubCodeStr))
				throw new ApplicationException("Missing entry '" + SubCodeStr + "' in " + LabelPath);

			// A Code ending in 'H' (either case) makes a hex reference; otherwise it is a numeric
			// pair. For example, Code=1A00h and SubCode=2 give '1A00h;2' as a
			// PDBHexStringNumberPair, while Code=5 and SubCode=2 give '5;2' as a PDBPairOfNumbers.
			if(GetEntry(CodeStr).AsString.ToUpper().EndsWith("H"))
				this.referenceAsPDBEntry = new PDBHexStringNumberPair(GetEntry(CodeStr).AsString + ";" + GetEntry(SubCodeStr).AsString);
			else
				this.referenceAsPDBEntry = new PDBPairOfNumbers(GetEntry(CodeStr).AsString + ";" + GetEntry(SubCodeStr).AsString);
		}
		protected override bool IsAllowedEntryKey(string candidate)
		{
			if(candidate.Equals(CodeStr))
				return true;
			if(candidate.Equals(SubCodeStr))
				return true;
			if(candidate.Equals(DisplayTypeStr))
				return true;
			if(candidate.Equals(DisplayDataStr))
				return true;
			if(candidate.Equals(MinStr))
				return true;
			if(candidate.Equals(MaxStr))
				return true;
			if(candidate.Equals(TimeDiffStr))
				return true;
			return false;
		}
		protected override void LogStartOfSegment()
		{
			enclosingPDBVar.logWriter.Log(3, numberOfLineWithOpeningBraceVar, "MonitorPos: {");
		}
		protected override void LogEndOfSegment()
		{
			enclosingPDBVar.logWriter.Log(3, numberOfLineWithClosingBraceVar, "} MonitorPos - started in line " + numberOfLineWithOpeningBraceVar.ToString());
		}
		protected override void SpecificValidation()
		{
			//mandatory entries
			if(!HasEntry(CodeStr))
				ValidationErrorDetected("Missing entry '" + CodeStr + "' in " + LabelPath);
			if(!HasEntry(SubCodeStr))
				ValidationErrorDetected("Missing entry '" + SubCodeStr + "' in " + LabelPath);

			// if the reference values are valid -> check references
			if(enclosingPDBVar != null && !enclosingPDBVar.IsModule && recentValidateResultVar.CountOfAllIncludedErrors == 0)
			{
				bool allReferenceParametersValid = true;
				if(enclosingPDBVar.Params != null && enclosingPDBVar.Params.RecentValidateResult.CountOfAllIncludedErrors != 0)
				{
					allReferenceParametersValid = false;
				}
				if(allReferenceParametersValid && enclosingPDBVar.IndexParameters != null && enclosingPDBVar.IndexParameters.RecentValidateResult.CountOfAllIncludedErrors != 0)
				{
					allReferenceParametersValid = false;
				}

				if(allReferenceParametersValid)
				{
					// if pdb entry -> check if correct referencing
					if(ReferenceAsPDBEntry is PDBPairOfNumbers)
					{
						PDBPairOfNumbers referenceToCheckForExistence = ReferenceAsPDBEntry as PDBPairOfNumbers;
						string referenceName = PDBSegment_Code.IdentifierStringFrom(referenceToCheckForExistence.FirstNumber, referenceToCheckForExistence.SecondNumber);
						if(enclosingPDBVar.Params == null || !enclosingPDBVar.Params.CoversCodeParameterWithIdString(referenceName))
							ValidationErrorDetected("Unresolved reference in " + labelVar + " - PDB does not define Code " + referenceToCheckForExistence.FirstNumber.ToString() + ", SubCode " + referenceToCheckForExistence.SecondNumber.ToString());
					}
					else if(ReferenceAsPDBEntry is PDBHexStringNumberPair)
					{
						bool referenceIsMap = false;
						PDBHexStringNumberPair referenceToCheckForExistence = ReferenceAsPDBEntry as PDBHexStringNumberPair;
						// Strips a trailing 'H' from the stored reference's hex string in place
						// before the lookup, so later readers of ReferenceAsPDBEntry see the
						// shortened form.
						if(referenceToCheckForExistence.HexString.ToUpper().EndsWith("H"))
							referenceToCheckForExistence.HexString = referenceToCheckForExistence.HexString.Substring(0, referenceToCheckForExistence.HexString.Length - 1);
						if(enclosingPDBVar.IndexParameters != null && enclosingPDBVar.IndexParameters.IndexObjectInfoList.Contains(referenceToCheckForExistence.HexString))
						{
							referenceIsMap = (enclosingPDBVar.IndexParameters.IndexObjectInfoList[referenceToCheckForExistence.HexString] as IndexObjectInfo).CoversSubIndex((int)referenceToCheckForExistence.Number);
						}
						if(referenceIsMap == false)
						{
							ValidationErrorDetected("Unresolved reference in " + labelVar + " - PDB does not define Index " + referenceToCheckForExistence.HexString + ", SubIndex " + referenceToCheckForExistence.Number.ToString());
						}
					}
				}
			}
		}
		#endregion
		#region private methods
		/// <summary>
		/// Checks one value against the rules for its key and returns true for keys without a rule.
		/// </summary>
		protected bool ValueAssignmentIsAllowed(string entryKey, string entryValue)
		{
			bool result = true;
			if(entryKey.Equals(PDBSegment_MonitorPos.CodeStr))
			{
				// A Code ending in 'H' only has to be a hex string and skips the numeric test
				// below.
				if(entryValue.ToUpper().EndsWith("H"))
				{
					if(!PDB.IsHexString(entryValue))
						result = false;
					return result;
				}
			}
			// Code, SubCode and TimeDiff must convert to UInt32, so '-1' or '4294967296' are
			// rejected.
			if(entryKey.Equals(PDBSegment_MonitorPos.CodeStr) || entryKey.Equals(PDBSegment_MonitorPos.SubCodeStr) || entryKey.Equals(PDBSegment_MonitorPos.TimeDiffStr))
			{
				try
				{
					Convert.ToUInt32(entryValue);
				}
				catch
				{
					result = false;
				}
				return result;
			}
			// Min and Max only have to parse as double.
			if(entryKey.Equals(PDBSegment_MonitorPos.MinStr) || entryKey.Equals(PDBSegment_MonitorPos.MaxStr))
			{
				try
				{
					Convert.ToDouble(entryValue);
				}
				catch
				{
					result = false;
				}
				return result;
			}
			if(entryKey.Equals(PDBSegment_MonitorPos.DisplayTypeStr))
			{
				// DisplayType and DisplayData are compared case-insensitively against fixed word
				// lists.
				if(entryValue.ToUpper().Equals("METER") || entryValue.ToUpper().Equals("BAR") || entryValue.ToUpper().Equals("HISTOGRAMM") || entryValue.ToUpper().Equals("STANDARD") || entryValue.ToUpper().Equals("DEFAULT"))
					return true;
				else
					return false;
			}
			if(entryKey.Equals(PDBSegment_MonitorPos.DisplayDataStr))
			{
				if(entryValue.ToUpper().Equals("AVERAGE") || entryValue.ToUpper().Equals("MIN") || entryValue.ToUpper().Equals("MAX") || entryValue.ToUpper().Equals("LAST"))
					return true;
				else
					return false;
			}
			return result;
		}
		#endregion

		#region public properties

		public UInt32 Position
		{
			get{ return position;}
			// Setting the position also replaces the label with 'MonitorPos[n]', which is used in
			// LabelPath and in error messages.
			set
			{ 
				position = value;
				labelVar = "MonitorPos[" + value.ToString() + "]";
			}
		}
		public PDBEntry ReferenceAsPDBEntry
		{
			get{ return referenceAsPDBEntry;}
		}

		public PDBEntry Code
		{
			get{ return GetEntry(PDBSegment_MonitorPos.CodeStr);}
		}
		public PDBEntry SubCode
		{
			get{ return GetEntry(PDBSegment_MonitorPos.SubCodeStr);}
		}
		public PDBEntry DisplayData
		{
			get{ return GetEntry(PDBSegment_MonitorPos.DisplayDataStr);}
		}
		public PDBEntry DisplayType
		{
			get{ return GetEntry(PDBSegment_MonitorPos.DisplayTypeStr);}
		}
		public PDBEntry Min
		{
			get{ return GetEntry(PDBSegment_MonitorPos.MinStr);}
		}
		public PDBEntry Max
		{
			get{ return GetEntry(PDBSegment_MonitorPos.MaxStr);}
		}
		public PDBEntry TimeDiff
		{
			get{ return GetEntry(PDBSegment_MonitorPos.TimeDiffStr);}
		}
		#endregion
	}
}
