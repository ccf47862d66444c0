/*
 * Holds one parameter segment. ReadSubLines turns assignment lines into either a typed entry in
 * the base segment or an item in one of four int-keyed sorted lists: bit texts, select texts,
 * texts and values. SpecificValidation checks the entries in groups, and the later groups run only
 * while the error list of recentValidateResultVar is still empty. Its last group checks the lists
 * against data type, array layout and the referenced default parameter type. Compare diffs the
 * four lists of two segments and clears the equivalence flag on both sides when keys differ.
 * WriteTo writes entries and lists back in a fixed order, and the afterCommaMax field is filled
 * during validation and then read by the INT32VD value check that runs after it.
 */
using System;
using System.Collections;
using System.IO;

namespace JalmeNia
{
	public class PDBParameter : PDBSegment
	{
		/// <summary>
		/// Digits allowed after the decimal point. SpecificValidation reads it from AfterCommaMax
		/// for code and index segments, and it starts at 0, so until then checkINT32VDValue warns
		/// on any fractional digit. Example: AfterCommaMax=2 and LoLimit=1.234 gives a warning
		/// because 3 digits exceed 2.
		/// </summary>
		private byte afterCommaMax;

		/// <summary>
		/// Each list is keyed by the number in brackets, or by the number of a SelTxt pair, and
		/// holds the text right of '='. SortedList keeps keys ascending, so the index-based
		/// accessors below walk them in key order. A repeated number replaces the earlier text and
		/// writes a log message instead of throwing.
		/// </summary>
		protected SortedList BitTxtList;
		protected SortedList SelTxtList;
		protected SortedList TxtList;
		protected SortedList ValueList;

		/// <summary>
		/// Result of the last Compare call involving this instance. Compare replaces it on both
		/// compared segments, so it reflects only the most recent pairing.
		/// </summary>
		public    ComparisonResult_PDBParameter      RecentPDBParameterComparisonResult;

		/// <summary>
		/// Entry keys as they appear left of '='. IsAllowedEntryKey matches them case-sensitively,
		/// while ValueAssignmentIsAllowed compares them case-insensitively.
		/// </summary>
		public const string	AccessStr						=	"Access" ;
		public const string	AfterCommaMaxStr				=	"AfterCommaMax" ;
		public const string	AfterCommaDigitsAutoStr			=	"AfterCommaDigitsAuto" ;
		public const string	ArrayElementCountStr			=	"ArrayElementCount" ;
		public const string	BitCodedStr						=	"BitCoded" ;
		public const string	BitTxtStr						=	"BitTxt" ;
		public const string	ContinualModifyStr				=	"ContinualModify" ;
		public const string	DataTypeStr						=	"DataType" ;
		public const string	DataTypeLenStr					=	"DataTypeLen" ;
		public const string	DisplayFactorDenominationStr	=	"DisplayFactorDenom" ;
		public const string	DisplayFactorNumeratorStr		=	"DisplayFactorNum" ;
		public const string	DynamicParameterStr				=	"DynamicParam" ;
		public const string	GroupsOfSelTxtStr				=	"GroupsOfSelTxt" ;
		public const string	HILimitStr						=	"HiLimit" ;
		public const string	HlpStr							=	"Hlp" ;
		public const string	LecomABFormatStr				=	"LecomABFormat" ;
		public const string	LimitTypeStr					=	"LimitType" ;
		public const string	LimitFunctionStr				=	"LimitFunct" ;
		public const string	LOLimitStr						=	"LoLimit" ;
		public const string	NumberOfDigitalsAllStr			=	"NumberOfDigitsAll" ;
		public const string	ParameterSetsStr				=	"ParameterSets" ;
		public const string	ParameterSet1Str				=	"ParamSet1" ;
		public const string	ParameterSet2Str				=	"ParamSet2" ;
		public const string	ParameterTypeStr				=	"ParamType" ;
		public const string	PostChangeFunctionStr			=	"PostChangeFunct" ;
		public const string	RSPDependentStr					=	"RSP_dependent" ;
		public const string	SelTxtStr						=	"SelTxt" ;
		public const string	SelTxtRefStr					=	"SelTxtRef" ;
		public const string	StepStr							=	"Step" ;
		public const string	StructureTypeStr				=	"StructureType" ;
		public const string	TextStr							=	"Text" ;
		public const string	UnitStr							=	"Unit" ;
		public const string	ValueStr						=	"Val" ;
		public const string	VisibleStr						=	"Visible" ;
		public const string	WriteAllStr						=	"WriteAll" ;

		/// <summary>
		/// Starts with empty lists, a blank comparison result and afterCommaMax 0, so the accessors
		/// and Compare work before any line has been read.
		/// </summary>
		public PDBParameter() : base()
		{
			BitTxtList				=	new SortedList();
			SelTxtList				=	new SortedList();
			TxtList					=	new SortedList();
			ValueList				=	new SortedList();

			RecentPDBParameterComparisonResult	=	new ComparisonResult_PDBParameter();

			afterCommaMax			=	(byte)0;
		}

		/// <summary>
		/// Compares the current instance with toCompare.
		/// </summary>
		/// <param name="toCompare"></param>
		/// <param name="reportWriter"></param>
		public override void Compare(PDBSegment toCompare, StreamWriter reportWriter)
		{
			// The base comparison runs first. The checks below can only set Equivalent to false
			// and never back to true, so a mismatch found by the base is kept.
			base.Compare (toCompare, reportWriter);
			// Both sides get a fresh result, so counts from an earlier comparison with another
			// segment do not leak into this one. The cast below throws InvalidCastException when
			// toCompare is not a PDBParameter.
			RecentPDBParameterComparisonResult	=	new ComparisonResult_PDBParameter();
			
			PDBParameter toComparePDBParameter	=	(PDBParameter)toCompare;
			toComparePDBParameter.RecentPDBParameterComparisonResult			=	new ComparisonResult_PDBParameter();

			// CompareSpecificEntries diffs each list into the matching result slots of both
			// segments. A number present on only one side, counted as Additional or Missed, marks
			// both segments as not equivalent, and the label path suffix names the list in the
			// report.
			CompareSpecificEntries(RecentPDBParameterComparisonResult.ComparedBitTxts, toComparePDBParameter.RecentPDBParameterComparisonResult.ComparedBitTxts, BitTxtList, toComparePDBParameter.BitTxtList, reportWriter, LabelPath + "." + BitTxtStr);
			if ((RecentPDBParameterComparisonResult.ComparedBitTxts.Additional.Count > 0) || 
				(RecentPDBParameterComparisonResult.ComparedBitTxts.Missed.Count > 0))
			{
				toCompare.RecentCompareResult.Equivalent		=	false;
				RecentCompareResult.Equivalent					=	false;
			}

			
			CompareSpecificEntries(RecentPDBParameterComparisonResult.ComparedSelTxts, toComparePDBParameter.RecentPDBParameterComparisonResult.ComparedSelTxts, SelTxtList, toComparePDBParameter.SelTxtList, reportWriter, LabelPath + "." + SelTxtStr);
			if ((RecentPDBParameterComparisonResult.ComparedSelTxts.Additional.Count > 0) || 
				(RecentPDBParameterComparisonResult.ComparedSelTxts.Missed.Count > 0))
			{
				toCompare.RecentCompareResult.Equivalent		=	false;
				RecentCompareResult.Equivalent					=	false;
			}

			
			// The text list is reported under ".Txt" here, while WriteEntriesTo writes it back
			// under the Text key.
			CompareSpecificEntries(RecentPDBParameterComparisonResult.ComparedTxts, toComparePDBParameter.RecentPDBParameterComparisonResult.ComparedTxts, TxtList, toComparePDBParameter.TxtList, reportWriter, LabelPath + ".Txt");
			if ((RecentPDBParameterComparisonResult.ComparedTxts.Additional.Count > 0) || 
				(RecentPDBParameterComparisonResult.ComparedTxts.Missed.Count > 0))
			{
				toCompare.RecentCompareResult.Equivalent		=	false;
				RecentCompareResult.Equivalent					=	false;
			}

			
			CompareSpecificEntries(RecentPDBParameterComparisonResult.ComparedVals, toComparePDBParameter.RecentPDBParameterComparisonResult.ComparedVals, ValueList, toComparePDBParameter.ValueList, reportWriter, LabelPath + "." + ValueStr);
			if ((RecentPDBParameterComparisonResult.ComparedVals.Additional.Count > 0) || 
				(RecentPDBParameterComparisonResult.ComparedVals.Missed.Count > 0))
			{
				toCompare.RecentCompareResult.Equivalent		=	false;
				RecentCompareResult.Equivalent					=	false;
			}
		}

		/// <summary>
		/// Parses one line inside this segment's braces and routes it by its left side. SelTxt in
		/// any case needs a number-string pair, keys starting with BitTxt[, Text[ or Val[ go to the
		/// lists, and anything else becomes an entry after its key and value are checked. Failures
		/// throw ApplicationException carrying the scanner's current line number.
		/// </summary>
		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			// Lines may only be applied to this segment itself; any other target segment is
			// refused with an exception.
			if (!(targetSegment.Equals(this)))
				throw new ApplicationException("Not allowed conditioning of entries within a code / index or paramtype segment");

			PDBAssignment newAssignment = null;

			try
			{
				// Any parse error of the assignment is wrapped so the message carries the line
				// number, and the original exception is kept as the inner exception.
				newAssignment		=	new PDBAssignment(line);
			}
			catch (System.Exception newException)
			{
				throw new ApplicationException("Error while decoding assignment in line " + pdbLineScannerVar.CurrentLineNumber + " : ", newException);
			}

			// Only this comparison ignores case. The bracketed prefixes below match
			// case-sensitively, so "bittxt[1]=x" falls through to the entry-key check and is
			// rejected there as unknown.
			if (newAssignment.LeftSide.ToUpper().Equals("SELTXT"))
			{
				if (PDB.IsPDBNumberStringPair(newAssignment.RightSide))
				{
					try
					{
						PDBNumberStringPair numberStringPair	=	new PDBNumberStringPair(newAssignment.RightSide);
						// A repeated select text number replaces the earlier text and logs at
						// level 1, so the last occurrence wins. Example: SelTxt=2;A followed by
						// SelTxt=2;B keeps B.
						if (SelTxtList.ContainsKey(numberStringPair.Number))
						{
							enclosingPDBVar.logWriter.Log(1, "SelTxt with number " + numberStringPair.Number + " already added before - replace with new one from line " + pdbLineScannerVar.CurrentLineNumber);
							SelTxtList.Remove(numberStringPair.Number);
						}
						SelTxtList.Add(numberStringPair.Number, numberStringPair.String);
					}
					catch (System.Exception newException)
					{
						throw new ApplicationException("Error while decoding select text in line " + pdbLineScannerVar.CurrentLineNumber, newException);
					}
				}
				else
				{
					throw new ApplicationException("Unexpected assignment in line " + pdbLineScannerVar.CurrentLineNumber);
				}
			}
			else if (newAssignment.LeftSide.StartsWith("BitTxt["))
			{
				// The list name passed here appears only in the duplicate log message, not in the
				// stored key.
				readNumberStringPairForList(newAssignment, BitTxtList, pdbLineScannerVar.CurrentLineNumber, BitTxtStr);
			}
			else if (newAssignment.LeftSide.StartsWith("Text["))
			{
				readNumberStringPairForList(newAssignment, TxtList, pdbLineScannerVar.CurrentLineNumber, "Txt");
			}
			else if (newAssignment.LeftSide.StartsWith("Val["))
			{
				readNumberStringPairForList(newAssignment, ValueList, pdbLineScannerVar.CurrentLineNumber, "ValTxt");
			}
			else
			{
				// An empty right side is skipped silently, so a line such as "Unit=" adds no entry
				// and raises no error, even for an unknown key.
				if (!(newAssignment.RightSide.Equals("")))
				{
					// IsAllowedEntryKey compares exactly, so a known key spelled in a different
					// case is reported as unknown.
					if (IsAllowedEntryKey(newAssignment.LeftSide)) 
					{
						if (ValueAssignmentIsAllowed(newAssignment.LeftSide, newAssignment.RightSide))
						{
							// The first matching shape decides the entry type, tested in this
							// order: pair of numbers, hex string with number, number with string,
							// then a plain entry. A value matching several shapes always becomes
							// the earliest of them. Validation later requires PostChangeFunct to
							// have become a PDBPairOfNumbers.
							if (PDB.IsPDBPairOfNumbers(newAssignment.RightSide)) 
							{
								AddEntry(newAssignment.LeftSide, new PDBPairOfNumbers(newAssignment.RightSide));
							}
							else if (PDB.IsPDBHexStringNumberPair(newAssignment.RightSide)) 
							{
								AddEntry(newAssignment.LeftSide, new PDBHexStringNumberPair(newAssignment.RightSide));
							}
							else if (PDB.IsPDBNumberStringPair(newAssignment.RightSide)) 
							{
								AddEntry(newAssignment.LeftSide, new PDBNumberStringPair(newAssignment.RightSide));
							}
							else 
							{
								AddEntry(newAssignment.LeftSide, new PDBEntry(newAssignment.RightSide));
							}
						}
						else
							throw new ApplicationException("Value '" + newAssignment.RightSide + "' is not allowed to be assigned to '" + newAssignment.LeftSide + "' - line no. " + pdbLineScannerVar.CurrentLineNumber);
					}
					else
						throw new ApplicationException("Unknown entry '" + newAssignment.LeftSide + "' found - line no. " + pdbLineScannerVar.CurrentLineNumber);
				}
			}
		}

		/// <summary>
		/// Lookups by bracket number. Has* uses ContainsKey, while Get* returns null for a missing
		/// number because the SortedList indexer yields null and "as string" keeps it.
		/// </summary>
		public bool HasBitTxt(int key)
		{
			return	BitTxtList.ContainsKey(key);
		}

		public bool HasSelTxt(int key)
		{
			return	SelTxtList.ContainsKey(key);
		}

		public bool HasText(int key)
		{
			return TxtList.ContainsKey(key);
		}

		public bool HasValue(int key)
		{
			return	ValueList.ContainsKey(key);
		}

		public string GetBitTxt(int key)
		{
			return	BitTxtList[key] as string;
		}

		public string GetSelTxt(int key)
		{
			return	SelTxtList[key] as string;
		}

		public string GetText(int key)
		{
			return	TxtList[key] as string;
		}

		public string GetValue(int key)
		{
			return	ValueList[key] as string;
		}

		/// <summary>
		/// These accessors address positions in ascending key order, not bracket numbers. With
		/// BitTxt[0], BitTxt[3] and BitTxt[5], GetBitTxtByIndex(1) returns the text of 3 and
		/// GetBitTxtKey(2) returns 5. An index outside 0..Count-1 throws.
		/// </summary>
		public string GetBitTxtByIndex(int index)
		{
			return	BitTxtList.GetByIndex(index) as string;
		}

		public string GetSelTxtByIndex(int index)
		{
			return	SelTxtList.GetByIndex(index) as string;
		}

		public string GetTextByIndex(int index)
		{
			return	TxtList.GetByIndex(index) as string;
		}

		public string GetValueByIndex(int index)
		{
			return	ValueList.GetByIndex(index) as string;
		}

		public int GetBitTxtKey(int index)
		{
			// The cast assumes an int key; readNumberStringPairForList stores int keys in the
			// BitTxt, Text and Val lists.
			return (int)BitTxtList.GetKey(index);
		}

		public int GetSelTxtKey(int index)
		{
			return (int)SelTxtList.GetKey(index);
		}

		public int GetTextKey(int index)
		{
			return (int)TxtList.GetKey(index);
		}

		public int GetValueKey(int index)
		{
			return	(int)ValueList.GetKey(index);
		}

		/// <summary>
		/// Lookup hook used by IsArray, IsInt32VD, IsString and the validation. Here it checks only
		/// this segment's own entries. It is virtual, so a derived segment can widen the lookup,
		/// while the plain entry properties below always use GetEntry.
		/// </summary>
		public virtual bool HasOwnOrReferencedEntry(object key)
		{
			return	HasEntry(key);
		}

		public virtual PDBEntry GetOwnOrReferencedEntry(object key)
		{
			return	GetEntry(key);
		}

		public int BitTxtCount
		{
			get
			{
				return	BitTxtList.Count;
			}
		}

		public int SelTxtCount
		{
			get
			{
				return	SelTxtList.Count;
			}
		}

		public int TxtCount
		{
			get
			{
				return	TxtList.Count;
			}
		}

		public int ValueCount
		{
			get
			{
				return	ValueList.Count;
			}
		}

		/// <summary>
		/// Always false for a ParamType segment. For other segments it is true when the own or
		/// referenced StructureType reads ARRAY, ignoring case.
		/// </summary>
		public bool IsArray
		{
			get
			{
				bool	isArray			=	false;

				if (!(this is PDBSegment_ParamType))
				{

					if (HasOwnOrReferencedEntry(StructureTypeStr))
					{
						if (GetOwnOrReferencedEntry(StructureTypeStr).AsString.ToUpper().Equals("ARRAY"))
						{
							isArray			=	true;
						}
					}
				}

				return	isArray;
			}
		}

		/// <summary>
		/// Unlike IsArray, these three properties look only at this segment's own StructureType
		/// entry, apply to ParamType segments as well and ignore case.
		/// </summary>
		public bool HasArrayStructureTypeEntry
		{
			get
			{
				bool	hasArrayStructureTypeEntry	=	false;

				if (HasEntry(StructureTypeStr))
				{
					if (StructureType.AsString.ToUpper().Equals("ARRAY"))
					{
						hasArrayStructureTypeEntry	=	true;
					}
				}

				return	hasArrayStructureTypeEntry;
			}
		}

		public bool HasRecordStructureTypeEntry
		{
			get
			{
				bool	hasRecordStructureTypeEntry	=	false;

				if (HasEntry(StructureTypeStr))
				{
					if (StructureType.AsString.ToUpper().Equals("RECORD"))
					{
						hasRecordStructureTypeEntry	=	true;
					}
				}

				return	hasRecordStructureTypeEntry;
			}
		}

		public bool HasSimpleVarStructureTypeEntry
		{
			get
			{
				bool	hasSimpleVarStructureTypeEntry	=	false;

				if (HasEntry(StructureTypeStr))
				{
					if (StructureType.AsString.ToUpper().Equals("SIMPLEVAR"))
					{
						hasSimpleVarStructureTypeEntry	=	true;
					}
				}

				return	hasSimpleVarStructureTypeEntry;
			}
		}

		/// <summary>
		/// For a ParamType segment its own IdName decides; for other segments the ParamType entry,
		/// own or referenced, decides. Example: IdName "Int32VD" gives true.
		/// </summary>
		public bool IsInt32VD
		{
			get
			{
				bool int32VD	=	false;

				if (this is PDBSegment_ParamType)
				{
					if (((PDBSegment_ParamType)this).IdName.ToUpper().Equals("INT32VD"))
						int32VD			=	true;
				}
				else if (HasOwnOrReferencedEntry(ParameterTypeStr))
				{
					if (GetOwnOrReferencedEntry(ParameterTypeStr).AsString.ToUpper().Equals("INT32VD"))
					{
						int32VD		=	true;
					}
				}

				return	int32VD;
			}
		}

		/// <summary>
		/// Any type ending in STRING counts, ignoring case, so VISIBLE-STRING and OCTET-STRING both
		/// qualify. A ParamType segment uses its IdName suffix instead. When this is true,
		/// SpecificValidation lets many entries be omitted.
		/// </summary>
		public bool IsString
		{
			get
			{
				bool	isString	=	false;
				
				if (this is PDBSegment_ParamType)
				{
					if (((PDBSegment_ParamType)this).IdName.ToUpper().EndsWith("STRING"))
					{
						isString		=	true;
					}
				}
				else if (HasOwnOrReferencedEntry(DataTypeStr))
				{
					if (GetOwnOrReferencedEntry(DataTypeStr).AsString.ToUpper().EndsWith("STRING"))
					{
						isString		=	true;
					}
				}
				
				return	isString;
			}
		}

		/// <summary>
		/// Each property reads only the own entry through GetEntry. WriteEntriesTo treats a null
		/// result as absent.
		/// </summary>
		public PDBEntry Access
		{
			get
			{
				return	GetEntry(AccessStr);
			}
		}

		public PDBEntry AfterCommaMax
		{
			get
			{
				return	GetEntry(AfterCommaMaxStr);
			}
		}

		public PDBEntry AfterCommaDigitsAuto
		{
			get
			{
				return	GetEntry(AfterCommaDigitsAutoStr);
			}
		}

		public PDBEntry ArrayElementCount
		{
			get
			{
				return	GetEntry(ArrayElementCountStr);
			}
		}

		public PDBEntry BitCoded
		{
			get
			{
				return	GetEntry(BitCodedStr);
			}
		}

		public PDBEntry ContinualModify
		{
			get
			{
				return	GetEntry(ContinualModifyStr);
			}
		}

		public PDBEntry DataType
		{
			get
			{
				return	GetEntry(DataTypeStr);
			}
		}

		public PDBEntry DataTypeLen
		{
			get
			{
				return	GetEntry(DataTypeLenStr);
			}
		}

		public PDBEntry DisplayFactorDenominator
		{
			get
			{
				return	GetEntry(DisplayFactorDenominationStr);
			}
		}

		public PDBEntry DisplayFactorNumerator
		{
			get
			{
				return	GetEntry(DisplayFactorNumeratorStr);
			}
		}

		public PDBEntry DynamicParam
		{
			get
			{
				return	GetEntry(DynamicParameterStr);
			}
		}

		public PDBEntry GroupsOfSelTxt
		{
			get
			{
				return	GetEntry(GroupsOfSelTxtStr);
			}
		}

		public PDBEntry HILimit
		{
			get
			{
				return	GetEntry(HILimitStr);
			}
		}

		public PDBEntry Hlp
		{
			get
			{
				return	GetEntry(HlpStr);
			}
		}

		public PDBEntry LecomABFormat
		{
			get
			{
				return	GetEntry(LecomABFormatStr);
			}
		}

		public PDBEntry LimitType
		{
			get
			{
				return	GetEntry(LimitTypeStr);
			}
		}

		public PDBEntry LimitFunction
		{
			get
			{
				return	GetEntry(LimitFunctionStr);
			}
		}

		public PDBEntry LOLimit
		{
			get
			{
				return	GetEntry(LOLimitStr);
			}
		}

		public PDBEntry NumberOfDigitsAll
		{
			get
			{
				return	GetEntry(NumberOfDigitalsAllStr);
			}
		}

		public PDBEntry ParameterSets
		{
			get
			{
				return	GetEntry(ParameterSetsStr);
			}
		}

		public PDBEntry ParamSet1
		{
			get
			{
				return	GetEntry(ParameterSet1Str);
			}
		}

		public PDBEntry ParamSet2
		{
			get
			{
				return	GetEntry(ParameterSet2Str);
			}
		}

		public PDBEntry ParamType
		{
			get
			{
				return	GetEntry(ParameterTypeStr);
			}
		}

		public PDBEntry PostChangeFunction
		{
			get
			{
				return	GetEntry(PostChangeFunctionStr);
			}
		}

		public PDBEntry RSPDependent
		{
			get
			{
				return	GetEntry(RSPDependentStr);
			}
		}

		public PDBEntry SelTxtRef
		{
			get
			{
				return	GetEntry(SelTxtRefStr);
			}
		}

		public PDBEntry Step
		{
			get
			{
				return	GetEntry(StepStr);
			}
		}

		public PDBEntry StructureType
		{
			get
			{
				return	GetEntry(StructureTypeStr);
			}
		}

		public PDBEntry Unit
		{
			get
			{
				return	GetEntry(UnitStr);
			}
		}

		public PDBEntry Visible
		{
			get
			{
				return	GetEntry(VisibleStr);
			}
		}

		public PDBEntry WriteAll
		{
			get
			{
				return	GetEntry(WriteAllStr);
			}
		}

		/// <summary>
		/// These return the live lists themselves, so callers that add to them bypass the duplicate
		/// handling of ReadSubLines.
		/// </summary>
		public SortedList BitTxtLst
		{
			get
			{
				return	BitTxtList;
			}
		}

		public SortedList SelTxtLst
		{
			get
			{
				return	SelTxtList;
			}
		}

		public SortedList TxtLst
		{
			get
			{
				return	TxtList;
			}
		}

		public SortedList ValueLst
		{
			get
			{
				return	ValueList;
			}
		}

		/// <summary>
		/// Returns true if the corresponding segments compared before were identical
		/// </summary>
		public override bool RecentComparedSegmentsAreIdentical
		{
			get
			{
				bool	result	=	false;

				// The segments count as identical only when the base comparison and the
				// parameter-specific list comparison both report identical.
				if ((base.RecentComparedSegmentsAreIdentical) && (RecentPDBParameterComparisonResult.ParameterSpecificEntriesAreIdentical))
				{
					result		=	true;
				}

				return result;
			}
		}

		/// <summary>
		/// Returns true if the entry specified by entryKey has a valid assignment of value (entryValue)
		/// </summary>
		/// <param name="entryKey"></param>
		/// <param name="entryValue"></param>
		/// <returns></returns>
		protected bool ValueAssignmentIsAllowed(string entryKey, string entryValue)
		{
			bool	result	=	true;

			if (entryKey.ToUpper().Equals(AfterCommaDigitsAutoStr.ToUpper()) ||
				entryKey.ToUpper().Equals(BitCodedStr.ToUpper()) ||
				entryKey.ToUpper().Equals(ContinualModifyStr.ToUpper()) ||
				entryKey.ToUpper().Equals(DynamicParameterStr.ToUpper()) ||
				entryKey.ToUpper().Equals(GroupsOfSelTxtStr.ToUpper()) ||
				entryKey.ToUpper().Equals(ParameterSet1Str.ToUpper()) ||
				entryKey.ToUpper().Equals(ParameterSet2Str.ToUpper()) ||
				entryKey.ToUpper().Equals(RSPDependentStr.ToUpper()) || 
				entryKey.ToUpper().Equals(WriteAllStr.ToUpper()))
			{
				// Flags compare the raw text, so " 1" or "01" is refused.
				if ((entryValue.Equals("0")) || (entryValue.Equals("1")))
				{
					return	true;
				}
				else
				{
					return	false;
				}
			}
			else if (entryKey.ToUpper().Equals(AccessStr.ToUpper()))
			{
				// ToUpper makes "rwa" and "RWA" equal for every listed code.
				if (entryValue.ToUpper().Equals("RA") ||
					entryValue.ToUpper().Equals("WA") ||
					entryValue.ToUpper().Equals("RWA") ||
					entryValue.ToUpper().Equals("RG") ||
					entryValue.ToUpper().Equals("WG") ||
					entryValue.ToUpper().Equals("RWG") ||
					entryValue.ToUpper().Equals("RP") ||
					entryValue.ToUpper().Equals("WP") ||
					entryValue.ToUpper().Equals("RWP"))
				{
					return	true;
				}
				else
				{
					return	false;
				}
			}
			else if (entryKey.ToUpper().Equals(DataTypeStr.ToUpper()))
			{
				if (entryValue.ToUpper().Equals("BOOLEAN") || 
					entryValue.ToUpper().Equals("INTEGER8") || 
					entryValue.ToUpper().Equals("INTEGER16") || 
					entryValue.ToUpper().Equals("INTEGER32") || 
					entryValue.ToUpper().Equals("UNSIGNED8") || 
					entryValue.ToUpper().Equals("UNSIGNED16") || 
					entryValue.ToUpper().Equals("UNSIGNED32") || 
					entryValue.ToUpper().Equals("VISIBLE-STRING") || 
					entryValue.ToUpper().Equals("OCTET-STRING"))
				{
					return	true;
				}
				else
				{
					return	false;
				}
			}
			else if (entryKey.ToUpper().Equals(LecomABFormatStr.ToUpper()))
			{
				if (entryValue.ToUpper().Equals("VD") ||
					entryValue.ToUpper().Equals("VH") ||
					entryValue.ToUpper().Equals("VS") ||
					entryValue.ToUpper().Equals("VO"))
				{
					return	true;
				}
				else
				{
					return	false;
				}
			}
			else if (entryKey.ToUpper().Equals(LimitTypeStr.ToUpper()))
			{
				if (entryValue.ToUpper().Equals("CONST") ||
					entryValue.ToUpper().Equals("VARIABLE"))
				{
					return	true;
				}
				else
				{
					return	false;
				}
			}
			else if (entryKey.ToUpper().Equals(StructureTypeStr.ToUpper()))
			{
				if (entryValue.ToUpper().Equals("SIMPLEVAR") ||
					entryValue.ToUpper().Equals("ARRAY") ||
					entryValue.ToUpper().Equals("RECORD"))
				{
					return	true;
				}
				else
				{
					return	false;
				}
			}
			else if (entryKey.ToUpper().Equals(VisibleStr.ToUpper()))
			{
				if (entryValue.Equals("0") ||
					entryValue.Equals("1") ||
					entryValue.Equals("2") ||
					entryValue.Equals("3"))
				{
					return	true;
				}
				else
				{
					return	false;
				}
			}

			return	result;
		}

		/// <summary>
		/// Reads the number inside the brackets of the left side and stores the corrected right
		/// side under it. Example: "BitTxt[3]" leaves "3]" after the '[', the ']' found at position
		/// 1 cuts it to "3", and 3 becomes the key. A missing ']' or a non-integer number throws
		/// with the line number.
		/// </summary>
		private void readNumberStringPairForList(PDBAssignment newAssignment, SortedList ValueTextPairList, int currentLineNumber, string ListName)
		{
			int		value;
			string	text		=		PDB.Corrigendum.Correct(newAssignment.RightSide);
			string	valueStr	=		newAssignment.LeftSide.Substring(newAssignment.LeftSide.IndexOf("[") + 1);
			int		valueStrEndMarkerPos	=	valueStr.IndexOf("]");

			if (valueStrEndMarkerPos == -1)
			{
				throw new ApplicationException("Syntax error in line no. " + currentLineNumber);
			}
            valueStr = valueStr.Substring(0, valueStrEndMarkerPos);

            try
			{
				// Commas become points before parsing, so "3,0" turns into "3.0". Convert.ToInt32
				// refuses that like any fractional text, so only whole numbers become keys.
				value = System.Convert.ToInt32(valueStr.Replace(",", "."));
			}
			catch (System.Exception exception)
			{
				throw new ApplicationException("Error while converting value in line " + currentLineNumber, exception);
			}

			if (ValueTextPairList.ContainsKey(value))
			{
				enclosingPDBVar.logWriter.Log(1, ListName + " element for number '" + value + "' already added before - replace with new one found in line " + currentLineNumber);
				ValueTextPairList.Remove(value);
			}
			ValueTextPairList.Add(value, text);
		}

		/// <summary>
		/// validates information specified in this segment and writes an error log entry if it detects invalid entries
		/// </summary>
		protected override void SpecificValidation()
		{
			// Set only when DataType is present, allowed and not rejected by the sub index 0 rule.
			// It gates checkDataTypeLen further down.
			bool isValid			=	false;

			PDBEntry	entry;

			if ((this is PDBSegment_Code) || (this is PDBSegment_Index))
			{
				entry				=	GetOwnOrReferencedEntry(ParameterTypeStr);

				if (entry != null)
				{
					// ValueAssignmentIsAllowed has no ParamType branch and returns true for it, so
					// here only the reference check below can reject the value.
					if (!ValueAssignmentIsAllowed(ParameterTypeStr, entry.AsString))
					{
						ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'ParamType' in " + LabelPath);
					}
					else
					{
						// The ParamType name must resolve to a default parameter type, whose
						// DefaultValueIsValid checkValList later uses as its last fallback.
						if (this is PDBSegment_Code)
						{
							if (((PDBSegment_Code)this).ReferencedDefaultParamType == null)
							{
								ValidationErrorDetected("Unresolved reference to DefaultParamType '" + entry.AsString + "' found in " + LabelPath);
							}
						}
						else if (this is PDBSegment_Index)
						{
							if (((PDBSegment_Index)this).referencedDefaultParamTypeVar == null)
							{
								ValidationErrorDetected("Unresolved reference to DefaultParamType '" + entry.AsString + "' found in " + LabelPath);
							}
						}
					}
				}
				else
				{
					ValidationErrorDetected("Missing valid entry 'ParamType' for " + LabelPath);
				}
			}

			entry			=	GetOwnOrReferencedEntry(StructureTypeStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(StructureTypeStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'StructureType' in " + LabelPath);
				}
				else
				{
					// Code segments may not be RECORD; only SIMPLEVAR or ARRAY in any case are
					// accepted.
					if ((this is PDBSegment_Code) && (!entry.AsString.ToUpper().Equals("SIMPLEVAR") && (!entry.AsString.ToUpper().Equals("ARRAY"))))
					{
						ValidationErrorDetected("'StructureType' of code segments is only allowed to be 'SimpleVar' or 'Array' - in " + LabelPath);
					}
				}
			}
			else
			{
				ValidationErrorDetected("Missing valid entry 'StructureType' for " + LabelPath);
			}

			entry			=	GetOwnOrReferencedEntry(DataTypeStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(DataTypeStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'DataType' in " + LabelPath);
				}
				else
				{
					isValid	=	true;

					if (this is PDBSegment_Index)
					{
						if (((PDBSegment_Index)this).DefinesSubIndex)
						{
							// Sub index 0 of an index must be Unsigned8. Failing this also clears
							// isValid, so DataTypeLen is then not compared with the data type.
							if (((PDBSegment_Index)this).SubIndexAsDecimal == 0)
							{
								if (!entry.AsString.ToUpper().Equals("UNSIGNED8"))
								{
									isValid	=	false;
									ValidationErrorDetected("Sub index 0 of an index object must have 'DataType=Unsigned8' (see CiA-DS301) - in " + LabelPath);
								}
							}
						}
					}
				}
			}
			else
			{
				ValidationErrorDetected("Missing valid entry 'DataType' for " + LabelPath);
			}

			entry			=	GetOwnOrReferencedEntry(AccessStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(AccessStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'Access' in " + LabelPath);
				}
				
			}
			else
			{
				ValidationErrorDetected("Missing valid entry 'Access' for " + LabelPath);
			}

			entry			=	GetOwnOrReferencedEntry(DynamicParameterStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(DynamicParameterStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'DynamicParam' in " + LabelPath);
				}
				
			}
			else
			{
				// Several of the following entries are required only for non-string parameters. A
				// string parameter may omit them, but a value that is present must still be
				// allowed.
				if (!IsString)
				{
					ValidationErrorDetected("Missing valid entry 'DynamicParam' for " + LabelPath);
				}
			}

			entry			=	GetOwnOrReferencedEntry(RSPDependentStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(RSPDependentStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'RSP_dependent' in " + LabelPath);
				}
				
			}
			else
			{
				if (!IsString)
				{
					ValidationErrorDetected("Missing valid entry 'RSP_dependent' for " + LabelPath);
				}
			}

			entry			=	GetOwnOrReferencedEntry(LimitTypeStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(LimitTypeStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'LimitType' in " + LabelPath);
				}
				
			}
			else
			{
				if (!IsString)
				{
					ValidationErrorDetected("Missing valid entry 'LimitType' for " + LabelPath);
				}
			}

			// LecomABFormat, WriteAll, Visible and ArrayElementCount are required for every
			// parameter, strings included.
			entry			=	GetOwnOrReferencedEntry(LecomABFormatStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(LecomABFormatStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'LecomABFormat' in " + LabelPath);
				}
				
			}
			else
			{
				ValidationErrorDetected("Missing valid entry 'LecomABFormat' for " + LabelPath);
			}

			entry			=	GetOwnOrReferencedEntry(GroupsOfSelTxtStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(GroupsOfSelTxtStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'GroupsOfSelTxt' in " + LabelPath);
				}
			}
			else
			{
                if (!IsString)
				{
					ValidationErrorDetected("Missing valid entry 'GroupsOfSelTxt' for " + LabelPath);
				}
			}

			entry			=	GetOwnOrReferencedEntry(ContinualModifyStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(ContinualModifyStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'ContinualModify' in " + LabelPath);
				}
				
			}
			else
			{
				if (!IsString)
				{
					ValidationErrorDetected("Missing valid entry 'ContinualModify' for " + LabelPath);
				}
			}

			entry			=	GetOwnOrReferencedEntry(DisplayFactorDenominationStr);

			if (entry != null)
			{
				if (!PDB.IsNumber(entry.AsString))
				{
					ValidationErrorDetected("Value for 'DisplayFactorDenom' is not a number in " + LabelPath);
				}
				else
				{
					try
					{
						// The denominator must be 10000 for an INT32VD parameter and 1 otherwise.
						// A value that is not a whole number in 0..65535, such as "1,5" (which
						// becomes "1.5"), fails the conversion and lands in the catch.
						UInt16	value	=	System.Convert.ToUInt16(entry.AsString.Replace(",", "."));

						if (IsInt32VD)
						{
							if (value != 10000)
							{
								ValidationErrorDetected("DisplayFactorDenom != 10000 for INT32VD parameter in " + LabelPath);
							}
						}
						else
						{
							if (value != 1)
							{
								ValidationErrorDetected("DisplayFactorDenom != 1 for NON-INT32VD parameter in " + LabelPath);
							}
						}
					}
					catch
					{
						ValidationErrorDetected("Error while checking value for entry 'DisplayFactorDenom' in " + LabelPath);
					}
				}
			}
			else
			{
				if (!IsString)
				{
					ValidationErrorDetected("Missing valid entry 'DisplayFactorDenom' for " + LabelPath);
				}
			}

			
			entry			=	GetOwnOrReferencedEntry(DisplayFactorNumeratorStr);

			if (entry != null)
			{
				if (!PDB.IsNumber(entry.AsString))
				{
					ValidationErrorDetected("Value for 'DisplayFactorNum' is not a number in " + LabelPath);
				}
				else
				{
					try
					{
						// A numerator of zero is refused. As with the denominator, the value must
						// be a whole number in 0..65535.
						UInt16	value	=	System.Convert.ToUInt16(entry.AsString.Replace(",", "."));

						if (value == 0)
						{
							ValidationErrorDetected("Invalid value for entry 'DisplayFactorNum' in " + LabelPath);
						}
					}
					catch
					{
						ValidationErrorDetected("Error while checking value for entry 'DisplayFactorNum' in " + LabelPath);
					}
				}
			}
			else
			{
				if (!IsString)
				{
					ValidationErrorDetected("Missing valid entry 'DisplayFactorNum' for " + LabelPath);
				}
			}

			
			entry			=	GetOwnOrReferencedEntry(NumberOfDigitalsAllStr);

			if (entry != null)
			{
				if (!PDB.IsNumber(entry.AsString))
				{
					ValidationErrorDetected("Value for 'NumberOfDigitsAll' is not a number in " + LabelPath);
				}
				else
				{
					try
					{
						// The conversion only checks that the digit count fits 0..255; the value
						// itself is not used further.
						System.Convert.ToByte(entry.AsString.Replace(",", "."));
					}
					catch
					{
						ValidationErrorDetected("Error while checking value for 'NumberOfDigitsAll' in " + LabelPath);
					}
				}
			}
			else
			{
				if (!IsString)
				{
					ValidationErrorDetected("Missing valid entry 'NumberOfDigitsAll' for " + LabelPath);
				}
			}

			
			entry			=	GetOwnOrReferencedEntry(AfterCommaDigitsAutoStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(AfterCommaDigitsAutoStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'AfterCommaDigitsAuto' in " + LabelPath);
				}
			}
			else
			{
				if (!IsString)
				{
					ValidationErrorDetected("Missing valid entry 'AfterCommaDigitsAuto' for " + LabelPath);
				}
			}

			entry			=	GetOwnOrReferencedEntry(WriteAllStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(WriteAllStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'WriteAll' in " + LabelPath);
				}
				
			}
			else
			{
				ValidationErrorDetected("Missing valid entry 'WriteAll' for " + LabelPath);
			}

			entry			=	GetOwnOrReferencedEntry(VisibleStr);

			if (entry != null)
			{
				if (!ValueAssignmentIsAllowed(VisibleStr, entry.AsString))
				{
					ValidationErrorDetected("Invalid value '" + entry.AsString + "' for entry 'Visible' in " + LabelPath);
				}
				
			}
			else
			{
				ValidationErrorDetected("Missing valid entry 'Visible' for " + LabelPath);
			}

			entry			=	GetOwnOrReferencedEntry(ArrayElementCountStr);

			if (entry != null)
			{
				if (!PDB.IsNumber(entry.AsString))
				{
					ValidationErrorDetected("Value for 'ArrayElementCount' is not a number in " + LabelPath);
				}
				else
				{
					try
					{
						// The count must fit a byte, be 0 for non-arrays and be at least 1 for
						// arrays. Example: ArrayElementCount=0 on an array code segment is an
						// error, while an index that defines a sub index may keep 0.
						byte	count	=	System.Convert.ToByte(entry.AsString.Replace(",", "."));

						
						if ((count > 0) && (!IsArray))
						{
							ValidationErrorDetected("ArrayElementCount > 0 for non array paramater in " + LabelPath);
						}

						if ((count < 1) && (IsArray))
						{
							bool cantBeZero			=	false;

							if (this is PDBSegment_Code)
							{
								cantBeZero	=	true;
							}
							else if (!((PDBSegment_Index)this).DefinesSubIndex)
							{
								cantBeZero	=	true;
							}
							
							if (cantBeZero)
							{
								ValidationErrorDetected("ArrayElementCount < 1 for array parameter in " + LabelPath);
							}
						}
					}
					catch
					{
						ValidationErrorDetected("Wrong value for entry 'ArrayElementCount' in " + LabelPath);
					}
				}
			}
			else
			{
				ValidationErrorDetected("Missing valid entry 'ArrayElementCount' for " + LabelPath);
			}

			entry			=	GetOwnOrReferencedEntry(PostChangeFunctionStr);

			// Skipped when enclosingPDBVar.IsModule is true. Otherwise a DLL segment must exist,
			// and the entry must be a pair of numbers whose first number names an existing DLL
			// entry.
			if ((entry != null) && (!enclosingPDBVar.IsModule))
			{
				if (enclosingPDBVar.Dll == null)
				{
					ValidationErrorDetected("No DLL segment found, thus entry 'PostChangeFunct=" + entry.AsString + "' is not allowed in " + LabelPath);
				}
				else
				{
					if (entry is PDBPairOfNumbers)
					{
						PDBPairOfNumbers PostChangeFunction	=	(PDBPairOfNumbers)entry;

						if (!enclosingPDBVar.Dll.HasDllEntry(PostChangeFunction.FirstNumber))
						{
							ValidationErrorDetected("No related entry in DLL segment found for 'PostChangeFunct=" + entry.AsString + "' in " + LabelPath);
						}
					}
					else
					{
						ValidationErrorDetected("Invalid assignment 'PostChangeFunct=" + entry.AsString + "' in " + LabelPath);
					}
				}
			
			}

			entry			=	GetOwnOrReferencedEntry(HlpStr);

			if ((entry != null) && (!enclosingPDBVar.IsModule))
			{
				if (enclosingPDBVar.Help == null)
				{
					ValidationErrorDetected("No Help segment found, thus entry 'Hlp=" + entry.AsString + "' is not allowed in " + LabelPath);
				}
				else
				{
					// A pair of numbers must match a help entry by its first number. A
					// number-string pair is accepted without lookup, and any other shape is an
					// error.
					if ((entry is PDBPairOfNumbers) || (entry is PDBNumberStringPair))
					{
						if (entry is PDBPairOfNumbers)
						{
							PDBPairOfNumbers Hlp	=	(PDBPairOfNumbers)entry;

							if (!enclosingPDBVar.Help.HasHelpEntry(Hlp.FirstNumber))
							{
								ValidationErrorDetected("No related entry in Help segment found for 'Hlp=" + entry.AsString + "' in " + LabelPath);
							}
						}
					}
					else
					{
						ValidationErrorDetected("Invalid assignment 'Hlp=" + entry.AsString + "' in " + LabelPath);
					}
				}
			
			}

			// From here on, each group runs only while recentValidateResultVar holds no errors, so
			// the length, limit and list checks are not attempted on a segment that has already
			// failed.
			if (recentValidateResultVar.ErrorList.Count == 0)
			{
				entry			=	GetOwnOrReferencedEntry(DataTypeLenStr);

				if (entry != null)
				{
					if (!PDB.IsNumber(entry.AsString))
					{
						ValidationErrorDetected("Invalid value (not a number) for entry 'DataTypeLen' in " + LabelPath);
					}
					else
					{
						// A leading minus is refused explicitly before the byte conversion.
						// checkDataTypeLen runs only if DataType passed its own check above.
						if (entry.AsString.StartsWith("-"))
						{
							ValidationErrorDetected("Invalid value (seems to be negative) for 'DataTypeLen' in " + LabelPath);
						}
						else
						{
							try
							{
								System.Convert.ToByte(entry.AsString.Replace(",", "."));

								if (isValid)
								{
									checkDataTypeLen();
								}
							}
							catch
							{
								ValidationErrorDetected("Error while checking value for 'DataTypeLen' in " + LabelPath);
							}
						}
					}
				}
				else
				{
					ValidationErrorDetected("Missing valid 'DataTypeLen' for " + LabelPath);
				}

				
				entry			=	GetOwnOrReferencedEntry(AfterCommaMaxStr);

				if (entry != null)
				{
					if (!PDB.IsNumber(entry.AsString))
					{
						ValidationErrorDetected("Value for 'AfterCommaMax' is not a number in " + LabelPath);
					}
					else
					{
						try
						{
							// For code and index segments with a ParamType, the value is stored
							// into afterCommaMax, which the INT32VD checks in the next group read.
							// A value above 0 is allowed only when the ParamType is INT32VD or
							// ends in STRING, ignoring case.
							byte	value	=	System.Convert.ToByte(entry.AsString.Replace(",", "."));

							if ((this is PDBSegment_Code) || (this is PDBSegment_Index))
							{
								PDBEntry	paramType	=	GetOwnOrReferencedEntry(ParameterTypeStr);

								if (paramType != null)
								{
									if (!paramType.AsString.ToUpper().Equals("INT32VD") && !paramType.AsString.ToUpper().EndsWith("STRING")
										&& value > 0)
									{
                                        ValidationErrorDetected("AfterCommaMax > 0 for NON-INT32VD parameter - in " + LabelPath);
									}

									afterCommaMax			=	value;
								}
							}
						}
						catch
						{
							ValidationErrorDetected("Error while checking value for 'AfterCommaMax' in " + LabelPath);
						}
					}
				}
				else
				{
					if (!IsString)
					{
						ValidationErrorDetected("Missing valid entry 'AfterCommaMax' for " + LabelPath);
					}
				}
			}

			if (recentValidateResultVar.ErrorList.Count == 0)
			{
				if ((this is PDBSegment_Code) || (this is PDBSegment_Index))
				{
					// Non-INT32VD limits must be whole numbers within the DataType range. INT32VD
					// limits may carry a fractional part and go through checkINT32VDValue instead.
					if (!(IsInt32VD))
					{
						entry			=	GetOwnOrReferencedEntry(LOLimitStr);

						if (entry != null)
						{
							if (!PDB.IsNumber(entry.AsString))
							{
								ValidationErrorDetected("Value for 'LoLimit' is not a (whole) number in " + LabelPath);
							}
							else
							{
								try
								{
									Int64	value	=	System.Convert.ToInt64(entry.AsString.Replace(",", "."));

									// DataType is read directly here; this relies on it having
									// passed the earlier group.
									checkNonINT32VDValue(value, GetOwnOrReferencedEntry(DataTypeStr).AsString, LOLimitStr);
								}
								catch
								{
									ValidationErrorDetected("Error while checking value for 'LoLimit' in " + LabelPath);
								}
							}
						}
						else
						{
							if (!IsString)
							{
								ValidationErrorDetected("Missing valid entry 'LoLimit' for " + LabelPath);
							}
						}

						
						entry			=	GetOwnOrReferencedEntry(HILimitStr);

						if (entry != null)
						{
							if (!PDB.IsNumber(entry.AsString))
							{
								ValidationErrorDetected("Value for 'HiLimit' is not a (whole) number in " + LabelPath);
							}
							else
							{
								try
								{
									Int64	value	=	System.Convert.ToInt64(entry.AsString.Replace(",", "."));

									checkNonINT32VDValue(value, GetOwnOrReferencedEntry(DataTypeStr).AsString, HILimitStr);
								}
								catch
								{
									ValidationErrorDetected("Error while decoding value for 'HiLimit' in " + LabelPath);
								}
							}
						}
						else
						{
							if (!IsString)
							{
								ValidationErrorDetected("Missing valid entry 'HiLimit' for " + LabelPath);
							}
						}
						
						
						entry			=	GetOwnOrReferencedEntry(StepStr);

						if (entry != null)
						{
							if (!PDB.IsNumber(entry.AsString))
							{
								ValidationErrorDetected("Value for 'Step' is not a (whole) number in " + LabelPath);
							}
							else
							{
								try
								{
									// Step only has to parse as a 16-bit signed whole number. Its
									// range is not compared with DataType.
									System.Convert.ToInt16(entry.AsString.Replace(",", "."));
								}
								catch
								{
									ValidationErrorDetected("Wrong value for 'Step' in " + LabelPath);
								}
							}
						}
						else
						{
							if (!IsString)
							{
								ValidationErrorDetected("Missing valid entry 'Step' for " + LabelPath);
							}
						}
					}
					else
					{
						// In the INT32VD branch, LoLimit, HiLimit and Step are required even for
						// string types, unlike in the non-INT32VD branch.
						entry			=	GetOwnOrReferencedEntry(LOLimitStr);
						
						if (entry != null)
						{
							checkINT32VDValue(entry.AsString, LOLimitStr);
						}
						else
						{
							ValidationErrorDetected("Missing valid entry 'LoLimit' for " + LabelPath);
						}

						entry			=	GetOwnOrReferencedEntry(HILimitStr);

						if (entry != null)
						{
							checkINT32VDValue(entry.AsString, HILimitStr);
						}
						else
						{
							ValidationErrorDetected("Missing valid entry 'HiLimit' for " + LabelPath);
						}
						
						entry			=	GetOwnOrReferencedEntry(StepStr);

						if (entry != null)
						{
							// Only the exact text "-1" skips the check; any other value, such as
							// "-1.0", goes through checkINT32VDValue.
							if (entry.AsString.Equals("-1"))
							{
								// check skipped
							}
							else
							{
								checkINT32VDValue(entry.AsString, StepStr);
							}
						}
						else
						{
							ValidationErrorDetected("Missing valid entry 'Step' for " + LabelPath);
						}
					}
				}
			}

			if (recentValidateResultVar.ErrorList.Count == 0)
			{
				// The list checks come last and run only if no error has been recorded so far.
				checkBitTxtList();
				CheckTxtList();
				checkValList();
			}
		}

		protected virtual void	CheckStructureType()
		{
		}

		/// <summary>
		/// Empty here. SpecificValidation calls it after checkBitTxtList once no error has been
		/// recorded, so a derived segment can add its own text checks.
		/// </summary>
		protected virtual void	CheckTxtList()
		{
		}

		/// <summary>
		/// Returns true if valueAsString is a valid value for an INT32VD parameter
		/// </summary>
		/// <param name="valueAsString"></param>
		/// <param name="outputString"></param>
		/// <returns></returns>
		private bool checkINT32VDValue(string valueAsString, string outputString)
		{
			bool isValid	=	true;

			// Empty text is logged at level 3 and returns false without a validation error. With a
			// decimal point, the whole and fractional parts are checked separately. Too many
			// fractional digits compared with afterCommaMax only warns, and only the whole part
			// goes on to the range test. Example: "12.345" with afterCommaMax 2 warns (3 digits)
			// and then tests 12.
			if (!(valueAsString.Equals("")))
			{
				string	valueToCheck	=	valueAsString;

				int decimalPointIndex	=	valueAsString.IndexOf(".");

				if (decimalPointIndex > -1) // decimal point assignment has been found
				{
					string	wholenNumber	=		valueAsString.Substring(0, decimalPointIndex).Trim();
					string	decimalComponent	=	valueAsString.Substring(decimalPointIndex + 1).Trim();

					// The value is refused if either part is not a number or the fractional part
					// is negative, as in "5.-3".
					if (!PDB.IsNumber(wholenNumber) || !PDB.IsNumber(decimalComponent) || (decimalComponent.StartsWith("-")))
					{
						ValidationErrorDetected("Invalid value '" + valueAsString + "' for '" + outputString + "' in " + LabelPath);
						isValid	=	false;
					}
					else
					{
						if (afterCommaMax < decimalComponent.Length)
						{
							ValidationWarningDetected("Value '" + valueAsString + "' for '" + outputString + "' does not fit to 'AfterCommaMax=" + afterCommaMax + "' in " + LabelPath);
						}
						valueToCheck		=	wholenNumber;
					}
				}

				if (isValid)
				{
					try
					{
						int	value;
						
						// An unparsable whole part throws and is reported as a check error.
						value = int.Parse(valueToCheck.Replace(",", "."));

						// The whole part must lie within -214748..214748 inclusive, so "214749.0"
						// is reported as out of range.
						if ((value < -214748) || (value > 214748))
						{
							ValidationErrorDetected("Value '" + valueAsString + "' for '" + outputString + "' is out of range of INT32VD parameters in " + LabelPath);
							isValid	=	false;
						}
					}
					catch
					{
						ValidationErrorDetected("Error while checking value '" + valueAsString + "' for '" + outputString + "' in " + LabelPath);
						isValid	=	false;
					}
				}
			}
			else
			{
                enclosingPDBVar.logWriter.Log(3, "Empty string as value for " + outputString + " detected - in " + LabelPath);
                isValid	=	false;
			}

			return	isValid;
		}

		/// <summary>
		/// Checks value against the range of the named data type, matched ignoring case, and
		/// reports a failure through ValidationErrorDetected. Example: 300 for Unsigned8 fails
		/// 0..255, and -1 for Boolean fails 0 or 1.
		/// </summary>
		private bool checkNonINT32VDValue(long value, string dataType, string outputString)
		{
			bool	valueIsValid		=	false;

			if (dataType.ToUpper().Equals("UNSIGNED8"))
			{
				if ((value >= 0) && (value <= 255))
				{
					valueIsValid	=	true;
				}
			}
			else if (dataType.ToUpper().Equals("UNSIGNED16"))
			{
				if ((value >= 0) && (value <= 65535))
				{
					valueIsValid	=	true;
				}
			}
			else  if (dataType.ToUpper().Equals("UNSIGNED32"))
			{
				// The comparison is done on long, so the Unsigned32 upper bound 4294967295 fits.
				if ((value >= 0) && (value <= 4294967295))
				{
					valueIsValid	=	true;
				}
			}
			else if (dataType.ToUpper().Equals("INTEGER8"))
			{
				if ((value >= -128) && (value <= 127))
				{
					valueIsValid	=	true;
				}
			}
			else if (dataType.ToUpper().Equals("INTEGER16"))
			{
				if ((value >= -32768) && (value <= 32767))
				{
					valueIsValid	=	true;
				}
			}
			else if (dataType.ToUpper().Equals("INTEGER32"))
			{
				if ((value >= -2147483648) && (value <= 2147483647))
				{
					valueIsValid	=	true;
				}
			}
			else if (dataType.ToUpper().Equals("BOOLEAN"))
			{
				if ((value == 0) || (value == 1))
				{
					valueIsValid	=	true;
				}
			}
			
			// A data type not in the list, such as a string type, leaves valueIsValid
			// false and is always reported as out of range.
			if (!valueIsValid)
			{
                ValidationErrorDetected("Value '" + value + "' for '" + outputString + "' is out of range of " + dataType + " in " + LabelPath);
			}

			return	valueIsValid;
		}

		/// <summary>
		/// Checks if BitTxt[0] is not missing and if BitTxt's with higher index are avaialble than the data type allows (producing a warning in this case)
		/// </summary>
		private void checkBitTxtList()
		{
			// Does nothing when there are no bit texts; otherwise BitTxt[0] is required.
			if (BitTxtCount > 0)
			{
				if (!(HasBitTxt(0)))
				{
					ValidationErrorDetected("Missing 'BitTxt[0]' in " + LabelPath);
				}
				else
				{
					// The last position of the sorted list holds the largest bit number. Data
					// types ending in 8, 16 or 32 allow numbers up to 7, 15 or 31, and a higher
					// number only warns. Example: Unsigned16 with BitTxt[16] warns. Types such as
					// Boolean get no upper check.
					int	maxIndex	=	GetBitTxtKey(BitTxtCount - 1);
					
					if (HasOwnOrReferencedEntry(DataTypeStr))
					{
						string dataType		=	GetOwnOrReferencedEntry(DataTypeStr).AsString;

						if (dataType.EndsWith("8"))
						{
							if (maxIndex > 7)
							{
								ValidationWarningDetected("BitTxt's were detected with higher index than really used in " + LabelPath);
							}
						}
						else if (dataType.EndsWith("16"))
						{
							if (maxIndex > 15)
							{
								ValidationWarningDetected("BitTxt's were detected with higher index than really used in " + LabelPath);
							}
						}
						else if (dataType.EndsWith("32"))
						{
							if (maxIndex > 31)
							{
								ValidationWarningDetected("BitTxt's were detected with higher index than really used in " + LabelPath);
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Checks validity of 'DataTypeLen' entry. This is allowed to be 1 on data type *8, 2 on data type *16, and 4 on data type *32
		/// </summary>
		private void checkDataTypeLen()
		{
			// Only data types ending in 8, 16 or 32 are checked, and they need DataTypeLen to be
			// exactly "1", "2" or "4" as text, so "02" fails. Boolean and string types pass any
			// length here. The caller runs this only after both entries were found.
			string dataType		=	GetOwnOrReferencedEntry(DataTypeStr).AsString;
			string dataTypeLength=	GetOwnOrReferencedEntry(DataTypeLenStr).AsString;

			if ((dataType.EndsWith("8") && (!(dataTypeLength.Equals("1")))) ||
				(dataType.EndsWith("16") && (!(dataTypeLength.Equals("2")))) ||
				(dataType.EndsWith("32") && (!(dataTypeLength.Equals("4")))))
			{
				ValidationErrorDetected("Value " + dataTypeLength + " is not valid for data type " + dataType + " in " + LabelPath);
			}
		}

		/// <summary>
		/// Checks if the number of either given values or given default value is consistent with array element count
		/// </summary>
		private void checkValList()
		{
			// Works in two passes. First, each value is tested against the parameter's type and
			// its validity is stored in resultList by bracket number. Then the required positions
			// are resolved by trying the own Val[n], then Val[0], then the referenced default
			// type's DefaultValueIsValid.
			string	currentValueAsString;
			int		iterator;

			SortedList resultList		=	new SortedList();

			for (iterator = 0; iterator < ValueCount; iterator++)
			{
				string currentKeyIdentifier	=	"Val[" + GetValueKey(iterator) + "]";

				currentValueAsString	=	GetValueByIndex(iterator);

				// INT32VD values go through checkINT32VDValue. Other non-string values must be
				// whole numbers within the DataType range, and values of string parameters always
				// count as valid.
				if (IsInt32VD)
				{
					if (checkINT32VDValue(currentValueAsString, currentKeyIdentifier))
					{
						resultList.Add(GetValueKey(iterator), true);
					}
					else
					{
						resultList.Add(GetValueKey(iterator), false);
					}
				}
				else if (!(IsString))
				{
					try
					{
						// A non-number or out-of-range value is marked invalid and logged at level
						// 3, not reported as an error. It only becomes an error if no fallback
						// supplies a valid value.
						if (PDB.IsNumber(currentValueAsString))
						{
							Int64	value	=	System.Convert.ToInt64(currentValueAsString.Replace(",", "."));
							
							if (checkNonINT32VDValue(value, GetOwnOrReferencedEntry(DataTypeStr).AsString, currentKeyIdentifier))
							{
								resultList.Add(GetValueKey(iterator), true);
							}
							else
							{
								resultList.Add(GetValueKey(iterator), false);
								enclosingPDBVar.logWriter.Log(3, "Invalid (or empty) entry in Val[" + GetValueKey(iterator) + "] in " + LabelPath);
							}
						}
						else
						{
							resultList.Add(GetValueKey(iterator), false);
							enclosingPDBVar.logWriter.Log(3, "Invalid (or empty) entry in Val[" + GetValueKey(iterator) + "] in " + LabelPath);
						}
					}
					catch
					{
						// A conversion failure, such as a number too large for Int64, is reported
						// as an error and the value is marked invalid.
						ValidationErrorDetected("Error while checking " + currentKeyIdentifier + "' in " + LabelPath);

						if (!resultList.ContainsKey(GetValueKey(iterator)))
						{
							resultList.Remove(GetValueKey(iterator));
						}

						resultList.Add(GetValueKey(iterator), false);
					}
				}
				else
				{
					resultList.Add(GetValueKey(iterator), true);
				}
			}

			// A ParamType segment must carry a valid Val[0]. That sets DefaultValueIsValid, which
			// code and index segments referring to this type use as their last fallback.
			if (this is PDBSegment_ParamType)
			{
				PDBSegment_ParamType	paramType	=	(PDBSegment_ParamType)this;

				if (HasValue(0))
				{
					if ((bool)resultList[0])
					{
						paramType.DefaultValueIsValid		=	true;
					}
					else
					{
						ValidationErrorDetected("Invalid " + "Val[" + 0 + "]" + " in " + LabelPath);
					}
				}
				else
				{
					ValidationErrorDetected("No entry Val[0] found in " + LabelPath);
				}
			}
			else if (IsArray)
			{
				// With -1 and -2 as bounds, the loop below runs zero times if the segment is
				// neither a code nor an index segment.
				int	firstIndex	=	-1;
				int	lastIndex	=	-2;

				PDBSegment_ParamType defaultParamType		=	null;

				if (this is PDBSegment_Code)
				{
					defaultParamType				=		((PDBSegment_Code)this).ReferencedDefaultParamType;

					firstIndex						=		1;
					// Code arrays need a valid value for each element 1..ArrayElementCount.
					// Example: ArrayElementCount=3 with only Val[0] valid, so elements 1, 2 and 3
					// each fall back to Val[0] and pass.
					lastIndex						=		System.Convert.ToInt32((GetOwnOrReferencedEntry(ArrayElementCountStr).AsString).Replace(",", "."));
				}
				else if (this is PDBSegment_Index)
				{
					PDBSegment_Index index			=		(PDBSegment_Index)this;
					
					defaultParamType				=		index.referencedDefaultParamTypeVar;

					// An index without a sub index uses its own ArrayElementCount through
					// HasEntry, not a referenced one. An index with a sub index needs only that
					// one element, and an index with neither throws.
					if ((HasEntry(ArrayElementCountStr)) && (index.SubIndex.Equals("")))
					{
						firstIndex					=		1;
						lastIndex					=		System.Convert.ToInt32((ArrayElementCount.AsString).Replace(",", "."));
					}
					else if (!(index.SubIndex.Equals("")))
					{
						firstIndex					=		((PDBSegment_Index)this).SubIndexAsDecimal;
						lastIndex					=		firstIndex;
					}
					else
						throw new ApplicationException("Wrong constellation of array relevant information while checking default values in " + LabelPath);
				}

				for (iterator = firstIndex; iterator <= lastIndex; iterator++)
				{
					bool	currentValueIsValid		=	false;

					if (HasValue(iterator))
					{
                        currentValueIsValid	=	(bool)resultList[iterator];
					}

					if ((!currentValueIsValid) && (HasValue(0)))
					{
                        currentValueIsValid	=	(bool)resultList[0];
					}

					if (!currentValueIsValid)
					{
						currentValueIsValid	=	defaultParamType.DefaultValueIsValid;
					}

					if (!currentValueIsValid)
					{
						ValidationErrorDetected("Could not assign a valid entry Val[" + iterator + "] in " + LabelPath);
					}
				}
			}
			else if (GetOwnOrReferencedEntry(StructureTypeStr).AsString.ToUpper().Equals("SIMPLEVAR"))
			{
				PDBSegment_ParamType	defaultParamType	=	null;

				if (this is PDBSegment_Code)
				{
					defaultParamType		=	((PDBSegment_Code)this).ReferencedDefaultParamType;
				}
				else if (this is PDBSegment_Index)
				{
					defaultParamType		=	((PDBSegment_Index)this).referencedDefaultParamTypeVar;
				}

				bool currentValueIsValid	=	false;

				// A simple variable needs a valid Val[0] of its own or, failing that, a valid
				// default from the referenced type.
				if (HasValue(0))
				{
                    currentValueIsValid		=	(bool)resultList[0];
					
					if (!currentValueIsValid)
					{
						currentValueIsValid	=	defaultParamType.DefaultValueIsValid;
					}
				}
				else
				{
					currentValueIsValid		=	defaultParamType.DefaultValueIsValid;
				}
				
				if (!currentValueIsValid)
				{
					ValidationErrorDetected("No valid Val[0] found for " + LabelPath);
				}
			}
			else if (GetOwnOrReferencedEntry(StructureTypeStr).AsString.ToUpper().Equals("RECORD"))
			{
				// Records are accepted only on index segments. The sub index number selects the
				// value, which falls back to Val[0] and then to the default type.
				if (!(this is PDBSegment_Index))
				{
					throw new ApplicationException("Check of default value detected a record parameter which is not an index:\n" + LabelPath);
				}

				PDBSegment_Index Index		=	(PDBSegment_Index)this;

				Int32 Key					=	Index.SubIndexAsDecimal;

				bool currentValueIsValid	=	false;

				if (HasValue(Key))
				{
                    currentValueIsValid	=	(bool)resultList[Key];
				}

				if ((!currentValueIsValid) && (HasValue(0)))
				{
                    currentValueIsValid	=	(bool)resultList[0];
				}

				if (!currentValueIsValid)
				{
					currentValueIsValid	=	Index.referencedDefaultParamTypeVar.DefaultValueIsValid;
				}

				if (!currentValueIsValid)
				{
					ValidationErrorDetected("Could not assign a valid entry Val[" + Key + "] in " + LabelPath);
				}
			}
		}
		
		/// <summary>
		/// Writes all information represented by the current instance to str.
		/// </summary>
		/// <param name="strWriter"></param>
		/// <param name="indentation"></param>
		protected override void WriteEntriesTo(StreamWriter strWriter, string indentation)
		{
			// ParamType and StructureType are written first, and the other entries follow in
			// OrderedEntryKeyList order. ArrayElementCount is held back until after the select and
			// bit texts, and each list follows in ascending key order.
			if (ParamType != null)
			{
				strWriter.WriteLine(indentation + ParameterTypeStr + "=" + ParamType.AsString);
			}

			if (StructureType != null)
			{
				strWriter.WriteLine(indentation + StructureTypeStr + "=" + StructureType.AsString);
			}

			foreach (string key in OrderedEntryKeyList)
			{
				if (!(key.Equals(ParameterTypeStr)) &&
					!(key.Equals(StructureTypeStr)) &&
					!(key.Equals(ArrayElementCountStr)))
				{
					PDBEntry entry	=	GetEntry(key);

					strWriter.WriteLine(indentation + key + "=" + entry.AsString);
				}
			}

			// Select texts are written as "SelTxt=number;text". The other lists use the bracket
			// form Key[number]=text, which matches the prefixes ReadSubLines routes.
			foreach (int key in SelTxtList.Keys)
			{
				strWriter.WriteLine(indentation + SelTxtStr + "=" + key + ";" + SelTxtList[key]);
			}

			foreach (int key in BitTxtList.Keys)
			{
				strWriter.WriteLine(indentation + BitTxtStr + "[" + key + "]=" + BitTxtList[key]);
			}

			if (ArrayElementCount != null)
			{
				strWriter.WriteLine(indentation + ArrayElementCountStr + "=" + ArrayElementCount.AsString);

			}

			foreach (int key in ValueList.Keys)
			{
				strWriter.WriteLine(indentation + ValueStr + "[" + key + "]" + "=" + ValueList[key]);
			}

			foreach (int key in TxtList.Keys)
			{
				strWriter.WriteLine(indentation + TextStr + "[" + key + "]" + "=" + TxtList[key]);
			}
		}

		/// <summary>
		/// Writes all information represented by the current instance to str.
		/// </summary>
		/// <param name="strWriter"></param>
		/// <param name="indentationValue"></param>
		/// <param name="currentIndentation"></param>
		public override void WriteTo(StreamWriter strWriter, string indentationValue, string currentIndentation)
		{
			// Writes the label line, then the entries one indentation level deeper, enclosed in
			// braces.
			strWriter.WriteLine(currentIndentation + labelVar);
			strWriter.WriteLine(currentIndentation + "{");

			WriteEntriesTo(strWriter, currentIndentation + indentationValue);
			
			strWriter.WriteLine(currentIndentation + "}");
		}

		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			// Parameter segments accept no child segments of any type.
			return false;
		}

		protected override bool IsAllowedEntryKey(string candidate)
		{
			// Exact, case-sensitive match. BitTxt, Text and Val are included, so a bare key of
			// those names without brackets is stored as an ordinary entry. Bracketed keys and
			// SelTxt in any case never reach this check.
			if ( candidate == AccessStr 
				|| candidate == AfterCommaMaxStr 
				|| candidate == AfterCommaDigitsAutoStr 
				|| candidate == ArrayElementCountStr 
				|| candidate == BitCodedStr 
				|| candidate == BitTxtStr 
				|| candidate == ContinualModifyStr 
				|| candidate == DataTypeStr 
				|| candidate == DataTypeLenStr 
				|| candidate == DisplayFactorDenominationStr 
				|| candidate == DisplayFactorNumeratorStr 
				|| candidate == DynamicParameterStr 
				|| candidate == GroupsOfSelTxtStr 
				|| candidate == HILimitStr 
				|| candidate == HlpStr 
				|| candidate == LecomABFormatStr 
				|| candidate == LimitTypeStr 
				|| candidate == LimitFunctionStr
				|| candidate == LOLimitStr 
				|| candidate == NumberOfDigitalsAllStr 
				|| candidate == ParameterSetsStr 
				|| candidate == ParameterSet1Str 
				|| candidate == ParameterSet2Str 
				|| candidate == ParameterTypeStr 
				|| candidate == PostChangeFunctionStr 
				|| candidate == RSPDependentStr 
				|| candidate == SelTxtStr 
				|| candidate == SelTxtRefStr 
				|| candidate == StepStr 
				|| candidate == StructureTypeStr 
				|| candidate == TextStr 
				|| candidate == UnitStr 
				|| candidate == ValueStr 
				|| candidate == VisibleStr
				|| candidate == WriteAllStr )
			{
				return	true;
			}
			else
			{
				return	false;
			}
		}
	}
}
