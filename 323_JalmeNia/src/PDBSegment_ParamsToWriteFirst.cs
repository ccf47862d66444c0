/*
 * Models the segments of a PDB description file, with one class per segment kind. Each constructor
 * binds the segment to its enclosing PDB and sets its label. ReadSubLines receives one line at a
 * time, together with the segment the line belongs to. It either stores the line as an entry, or
 * creates a nested segment that reads its own block from the shared line scanner through ReadFrom
 * and is then added under a key. A targetSegment other than the segment itself marks a line from a
 * conditioned block, which the header, SelTxtGroup and WriteFirst segments reject. WriteTo and
 * WriteEntriesTo turn the data back into text, and SpecificValidation checks content afterwards;
 * the Params identifier list and the TxtGroup comparison result are filled only by those later
 * calls.
 */
using System;
using System.Collections;
using JalmeNia;
namespace JalmeNia
{
	/// <summary>
	/// represents the Params segment of a PDB file
	/// </summary>
	public class PDBSegment_Params: PDBSegment
		{
			/// <summary>
			/// Holds the number of the code block most recently opened by ReadSubLines; it is
			/// overwritten for each "C&lt;digits&gt;" line and is used to build that block's child
			/// key.
			/// </summary>
			private int CurrentCodeNumber;
			/// <summary>
			/// Filled only by SpecificValidation, so CoversCodeParameterWithIdString and
			/// CountOfDescribedCodes see an empty list until validation has run, and afterwards
			/// they reflect the last run.
			/// </summary>
			private ArrayList resultingListOfCodeParameterIdStrings;
		
		
			public PDBSegment_Params(PDB enclosingPDB)
			{
				enclosingPDBVar = enclosingPDB;
				labelVar="Params";
				CurrentCodeNumber = 0;
				resultingListOfCodeParameterIdStrings = new ArrayList();
			}

			/// <summary>
			/// Matches by exact string equality through ArrayList.Contains, so the argument must be
			/// built the same way as in SpecificValidation, i.e. with
			/// PDBSegment_Code.IdentifierStringFrom.
			/// </summary>
			public bool CoversCodeParameterWithIdString(string codeParameterIdentifierValue)
			{
				return resultingListOfCodeParameterIdStrings.Contains(codeParameterIdentifierValue);
			}		
				
			internal override void ReadSubLines(string line,PDBSegment targetSegment)
			{
				if (isCodeSegmentStart(line))
				{
					// The digits after the leading "C" become the code number, e.g. "C120" gives
					// 120. A bare "C" passes isCodeSegmentStart, so its empty substring fails
					// conversion here and is rethrown as ApplicationException with the line
					// number.
					try
					{	CurrentCodeNumber = System.Convert.ToInt32(line.Substring(1,line.Length-1));}
					catch (Exception e)
					{throw new ApplicationException("Error while determining Code number in line "+pdbLineScannerVar.CurrentLineNumber.ToString(),e);}
					PDBSegment_Code newCodeSegment = new PDBSegment_Code(enclosingPDBVar);
					newCodeSegment.Code = CurrentCodeNumber;
					// The new code segment consumes its whole block from the shared scanner before
					// the duplicate check below, so a duplicate is reported only after its block
					// has been read.
					newCodeSegment.ReadFrom(pdbLineScannerVar);
					// Keys are "C" plus the number zero-padded to five digits, so code 42 gives
					// "C00042". GetCodeSegmentByCodeNumber and HasCodeSegmentWithCodeNumber
					// rebuild keys the same way, so all three must stay in step.
					string newCodeSegmentKey="C"+CurrentCodeNumber.ToString().PadLeft(5,'0');
					// The duplicate check and the insert both use targetSegment, which differs
					// from this segment for conditioned blocks, so duplicates are detected only
					// within the same target.
					if (targetSegment.HasChildSegment(newCodeSegmentKey))
					{throw new ApplicationException("Code "+newCodeSegment.Code.ToString()+" already exists (multiply defined?) - line "+targetSegment.CurrentLineNumber.ToString());}
					targetSegment.AddChildSegment(newCodeSegmentKey,newCodeSegment);
				}
				else throw new ApplicationException("Unexpected line '"+line.Trim()+"' found (Code segment expected) - line "+pdbLineScannerVar.CurrentLineNumber.ToString());
			}

			/// <summary>
			/// Looks only among this segment's own children; it returns null when the key is absent
			/// or holds a segment of another type.
			/// </summary>
			public PDBSegment_Code GetCodeSegmentByCodeNumber(int codeNumber)
			{
				string codeSegmentKey = "C"+codeNumber.ToString().PadLeft(5,'0');
				if (HasChildSegment(codeSegmentKey))
				{
					if (GetChildSegment(codeSegmentKey) is PDBSegment_Code)
					{return (PDBSegment_Code) GetChildSegment(codeSegmentKey);}
					else return null;
				}
				else return null;
			}

			public bool HasCodeSegmentWithCodeNumber(int codeNumber)
			{
				string codeSegmentKey = "C"+codeNumber.ToString().PadLeft(5,'0');
				if (HasChildSegment(codeSegmentKey))
				{
					if (GetChildSegment(codeSegmentKey) is PDBSegment_Code)
					{return true;}
					else return false;
				}
				else return false;
			}

			/// <summary>
			/// Writes the plain child segments first and the conditioned ones after them, each one
			/// indentation level deeper than the surrounding "Params" braces, so the two kinds come
			/// out grouped rather than interleaved.
			/// </summary>
			public override void WriteTo(System.IO.StreamWriter strWriter, string indentationValue, string currentIndentation)
			{
				strWriter.WriteLine(currentIndentation+"Params");
				strWriter.WriteLine(currentIndentation+"{");
				WriteChildSegmentsTo(strWriter,indentationValue,currentIndentation+indentationValue);
				WriteConditionedChildSegmentsTo(strWriter,indentationValue,currentIndentation+indentationValue);
				strWriter.WriteLine(currentIndentation+"}");
			}

			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has begun
			/// </summary>
			protected override void LogStartOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithOpeningBraceVar,"Params: {");
			}
			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has end.
			/// </summary>
			protected override void LogEndOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithClosingBraceVar,"} - started in line "+numberOfLineWithOpeningBraceVar.ToString());
			}

			/// <summary>
			/// Returns true, if the specified segment candidate is allowed as a child segment
			/// In this case Code- and PDBSegment_IF - Types
			/// </summary>
			/// <param name="candidate">the regarded segment</param>
			/// <returns></returns>
			protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
			{
				if (candidate is PDBSegment_Code ||
					candidate is PDBSegment_IF)
				{return true;}
				else return false;
			}		

			/// <summary>
			/// checks, if all Code - Segments are conform to one or more of the (expanded) parameter sets
			/// </summary>
			protected override void SpecificValidation()
			{
				// Clearing first makes a repeated validation rebuild the list instead of appending
				// duplicates to it.
				resultingListOfCodeParameterIdStrings.Clear();
				// Parameter sets are numbered from 1 up to the enclosing PDB's ParameterSetCount;
				// with a count of 0 the body never runs and the list stays empty.
				for (int parameterSetIndex=1;parameterSetIndex <= enclosingPDBVar.ParameterSetCount;parameterSetIndex++)
				{
					// Each further parameter set shifts code numbers by 2000: set 1 adds 0, set 2
					// adds 2000 and set 3 adds 4000, so code 5 yields identifiers for 5, 2005 and
					// 4005.
					int TranslationValue = (parameterSetIndex-1)*2000;
					for (int codeIndex=0; codeIndex < this.ChildSegmentCount; codeIndex ++)
					{
						PDBSegment_Code codeSegment = this.GetChildSegmentByIndex(codeIndex) as PDBSegment_Code;
						// For a plain code the range stays 0..0, giving exactly one identifier
						// with index 0; an array code uses indices 1..ArrayElementCount instead.
						int ArrayStart=0;
						int ArrayEnd=0;
						bool take=true;
						if (codeSegment.IsArray)
						{
							ArrayStart=1;
							PDBEntry arrayElCountEntry = codeSegment.GetOwnOrReferencedEntry("ArrayElementCount");
							// If the count entry is missing, ArrayEnd stays 0, and the loop from 1
							// to 0 adds no identifiers for this code in any set.
							if (arrayElCountEntry!=null)						
							{ArrayEnd=System.Convert.ToInt32(arrayElCountEntry.AsString);}
							else ValidationErrorDetected("Missing valid entry 'ArrayElementCount' for array code "+codeSegment.Code.ToString());
						}
						PDBEntry paramSet2Entry = codeSegment.GetOwnOrReferencedEntry("ParamSet2");
						// A ParamSet2 value of exactly "0", whether own or referenced, keeps the
						// code out of every set after the first.
						if ((paramSet2Entry!=null) && (paramSet2Entry.AsString.Equals("0")))
						{
							take = false;
						}
						// The first set always takes the code; later sets take it unless ParamSet2
						// excluded it. With two sets, code 7 without ParamSet2 yields identifiers
						// for 7 and 2007; with ParamSet2=0 it yields only 7.
						if ((TranslationValue==0) | (take))
						{
							for (int arrayIndex=ArrayStart;arrayIndex<=ArrayEnd;arrayIndex++)
							{
								resultingListOfCodeParameterIdStrings.Add(PDBSegment_Code.IdentifierStringFrom(TranslationValue+codeSegment.Code,arrayIndex));
							}
						}
					}
				}
			}

			/// <summary>
			/// overridden, because entries of type PDCSegment_Code needed to be written in special way
			/// </summary>
			/// <param name="strWriter"></param>
			/// <param name="indentationValue"></param>
			/// <param name="currentIndentation"></param>
			protected override void WriteChildSegmentsTo(System.IO.StreamWriter strWriter, string indentationValue, string currentIndentation)
			{
				// Writes each child in the order of ChildSegmentKeyList and leaves the text form
				// entirely to the child's own WriteTo.
				foreach (object childSegmentKey in this.ChildSegmentKeyList)
				{GetChildSegment(childSegmentKey).WriteTo(strWriter,indentationValue,currentIndentation);}
			}

			/// <summary>
			/// Accepts "C" followed only by digits. On the first non-digit, charIndex jumps to
			/// Length+1, which ends the loop and signals rejection. So "C12" gives true, "C1a"
			/// gives false, and a bare "C" gives true because the loop never runs.
			/// </summary>
			private bool isCodeSegmentStart(string PDBLine)
			{
				if (PDBLine.StartsWith("C"))
				{
					int charIndex=1;
					while (charIndex <= PDBLine.Length-1)
					{
						if (!Char.IsDigit(PDBLine,charIndex))
							{charIndex=PDBLine.Length+1;}	
						else charIndex++;
					}
					if (charIndex>PDBLine.Length)
						{return false;}
						else return true;
				}
				else return false;
			}

			/// <summary>
			/// returns the overall number of codes actually contained
			/// </summary>
			public int CountOfDescribedCodes
			{
				// Counts identifier strings, not code segments: an array code with
				// ArrayElementCount 4 and no ParamSet2 entry counts 8 across two parameter sets.
				get{return resultingListOfCodeParameterIdStrings.Count;}
			}

		}
	/// <summary>
	/// represents a specific parameter type entry (and its content) within a PDB file
	/// </summary>
	public class PDBSegment_ParamType: PDBParameter
		{
			/// <summary>
			/// Backing field of IdName, whose setter also updates the segment label.
			/// </summary>
			private string idNameVar;
			public bool DefaultValueIsValid;
			/// <summary>
			/// Parameters added through AddRelatedParameter are kept in insertion order; no
			/// duplicate check is made, so the same parameter can appear twice.
			/// </summary>
			public ArrayList RelatedParameters;

			public PDBSegment_ParamType(PDB enclosingPDB)
			{
				enclosingPDBVar = enclosingPDB;
				// The label starts as ParameterTypeStr and is replaced by the identifying name
				// once IdName is set.
				labelVar = ParameterTypeStr;
				RelatedParameters = new ArrayList();
			}
	
			public void AddRelatedParameter(PDBParameter pdbParameter)
			{
				RelatedParameters.Add(pdbParameter);
			}
	
			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has begun
			/// </summary>
			protected override void LogStartOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithOpeningBraceVar,IdName+": {");
			}
			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has end.
			/// </summary>
			protected override void LogEndOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithClosingBraceVar,"} "+IdName);
			}

			public string IdName
				{
				get {return idNameVar;}
				// Setting IdName also sets labelVar, so the segment label and the name in the
				// start and end log lines stay the same.
				set {idNameVar = value; labelVar= value;}
				}
			}
	/// <summary>
	/// describes the PDBHeader segment of the file
	/// </summary>
	public class PDBSegment_PDBHeader: PDBSegment
		{
			/// <summary>
			/// holds the StringStr-lines which are stored at an arbitrary position within the segment
			/// </summary>
			private SortedList stringLines;
		
			// Symbolic key values for the PDB file headerfile entries 
			// Important : Case sensitive handling !!!
			public const string ClassificationStr="Classification";
			public const string DeviceTypeStr="DeviceType";
			public const string FileDateStr="FileDate";
			public const string FileNameStr="FileName";
			public const string IconStr="Icon";
			public const string IdStr="ID";
			public const string LanguageIdStr = "LanguageID";
			public const string NameStr="Name";
			public const string OrderStr="Order";
			public const string OrderGeneralStr="OrderGeneral";
			public const string ParameterSetsStr="ParameterSets";
			/// <summary>
			/// StringStr is absent from IsAllowedEntryKey, because lines starting with it are kept
			/// verbatim in stringLines instead of becoming entries.
			/// </summary>
			public const string StringStr = "String";
			public const string TypeStr="Type";
			public const string UsernameStr="UserName";
			public const string VersionStr="Version";
		
			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="enclosingPDB">PDB to which this segment belongs</param>
			public PDBSegment_PDBHeader(PDB enclosingPDB)
			{
				enclosingPDBVar = enclosingPDB;
				labelVar="PDBHeader";
				// Keyed by an int counter taken from the list's own count, so the String lines
				// keep their reading order.
				stringLines = new SortedList();
			}

			/// <summary>
			/// implement abstract methode ReadSubLines of class PDBSegment
			/// </summary>
			internal override void ReadSubLines(string line,PDBSegment targetSegment)
			{
				// Conditioned blocks are rejected, so header entries are only ever read straight
				// into this segment.
				if (!targetSegment.Equals(this))
				{throw (new ApplicationException("Can not read conditioned elements within 'PDBHeader' segment!"));}
				else
				{
					// This is a prefix test, not an exact key test: any line beginning with
					// "String" is kept unparsed under keys 0, 1, 2 and so on.
					if (line.StartsWith(StringStr))
						{stringLines.Add(stringLines.Count,line);}
					else
					{
						// line is not a StringStr-line !!
						PDBAssignment currentAssignment = new PDBAssignment(line);
						// The key check runs before the value check, so a key that differs only in
						// case is refused here and never reaches the case-insensitive comparison
						// in ValueAssignmentIsAllowed.
						if (!IsAllowedEntryKey(currentAssignment.LeftSide))
						{throw new System.ApplicationException("Unknown entry '"+currentAssignment.LeftSide+"' found - line no. "+pdbLineScannerVar.CurrentLineNumber.ToString());}
						if (!ValueAssignmentIsAllowed(currentAssignment.LeftSide,currentAssignment.RightSide))
						{throw new System.ApplicationException("Value '"+currentAssignment.RightSide+"' is not allowed to be assigned to '"+currentAssignment.LeftSide+"' - line no. "+pdbLineScannerVar.CurrentLineNumber.ToString());}
						// The right side is classified by the first test that matches, in this
						// order: number-string pair, pair of numbers, hex-string/number pair. A
						// value matching none of them is stored as a plain PDBEntry.
						if (PDB.IsPDBNumberStringPair(currentAssignment.RightSide))
						{
							PDBNumberStringPair newPDBNumberStringPair = new PDBNumberStringPair(currentAssignment.RightSide);
							AddEntry(currentAssignment.LeftSide,newPDBNumberStringPair);
						}
						else
						{
							if (PDB.IsPDBPairOfNumbers(currentAssignment.RightSide))
							{
								PDBPairOfNumbers newPDBPairOfNumbers = new PDBPairOfNumbers(currentAssignment.RightSide);
								AddEntry(currentAssignment.LeftSide,newPDBPairOfNumbers);
							}
							else
							{
								if (PDB.IsPDBHexStringNumberPair(currentAssignment.RightSide))
								{
									PDBHexStringNumberPair newPDBHexStringNumberPair = new PDBHexStringNumberPair(currentAssignment.RightSide);
									AddEntry(currentAssignment.LeftSide,newPDBHexStringNumberPair);
								}
								else
								{
									PDBEntry newPDBEntry = new PDBEntry(currentAssignment.RightSide);
									AddEntry(currentAssignment.LeftSide,newPDBEntry);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// returns false
			/// </summary>
			/// <param name="candidate"></param>
			/// <returns></returns>
			protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
			{return false;}

			/// <summary>
			/// returns, true if the specified string is a valid PDB keyword
			/// </summary>
			/// <param name="candidate"></param>
			/// <returns></returns>
			protected override bool IsAllowedEntryKey(string candidate)
			{
				// Uses the non-short-circuit | operator, so every comparison runs; the result is
				// the same as it would be with ||.
				if ((candidate.Equals(ClassificationStr)) |
					(candidate.Equals(DeviceTypeStr)) |
					(candidate.Equals(FileDateStr)) |
					(candidate.Equals(FileNameStr)) |
					(candidate.Equals(IconStr)) |
					(candidate.Equals(IdStr)) |
					(candidate.Equals(LanguageIdStr)) |
					(candidate.Equals(NameStr)) |
					(candidate.Equals(OrderStr)) |
					(candidate.Equals(OrderGeneralStr)) |
					(candidate.Equals(ParameterSetsStr)) |
					(candidate.Equals(TypeStr)) |
					(candidate.Equals(UsernameStr)) |
					(candidate.Equals(VersionStr)))
				{return true;}
				else return false;
			}

			protected override bool IgnoredInEquivalenceCheck(string entryKey)
			{
				// These five keys return true; all other keys, including Type, ID and Version,
				// return false.
				if	(entryKey.Equals(ClassificationStr) |
					entryKey.Equals(FileNameStr) |
					entryKey.Equals(FileDateStr) |
					entryKey.Equals(LanguageIdStr) |
					entryKey.Equals(NameStr) )
					{return true;}
					else return false;
			}

			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has begun
			/// </summary>
			protected override void LogStartOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithOpeningBraceVar,"PDBHeader : {");
			}
			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has end.
			/// </summary>
			protected override void LogEndOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithClosingBraceVar,"} PDBHeader");
			}

			/// <summary>
			/// checks, if the mandatory entries for the PDBHeader segment are assigned
			/// </summary>
			protected override void SpecificValidation()
			{

				// The checks run one after another with no early return, so a single pass can
				// report several missing entries through ValidationErrorDetected.
				if (!HasEntry(TypeStr))
				{ValidationErrorDetected("Missing entry 'Type' in PDBHeader");}
				if (!HasEntry(FileNameStr))
				{ValidationErrorDetected("Missing entry 'FileName' in PDBHeader");}
				if (!HasEntry(FileDateStr))
				{ValidationErrorDetected("Missing entry 'FileDate' in PDBHeader");}
				if (!HasEntry(UsernameStr))
				{ValidationErrorDetected("Missing entry 'UserName' in PDBHeader");}
				if (!HasEntry(VersionStr))
				{ValidationErrorDetected("Missing entry 'Version' in PDBHeader");}
				if (!HasEntry(IdStr))
				{ValidationErrorDetected("Missing entry 'ID' in PDBHeader");}
				else
				{
					// Records whether both length and prefix are right; only then is Substring(3)
					// taken, so it never runs on an ID shorter than three characters.
					bool IdIsInSeedWork=true; 
					if (GetEntry(IdStr).AsString.Length != 17)
					{
						ValidationErrorDetected("ID string in PDBHeader has wrong length (17 char's expected)");
						IdIsInSeedWork=false;
					}
					if (!GetEntry(IdStr).AsString.StartsWith("PDB"))
					{
						ValidationErrorDetected("ID string in PDBHeader does not start with 'PDB'");
						IdIsInSeedWork=false;
					}
					if (IdIsInSeedWork)
					{
						// For a 17-character ID starting with "PDB", the remaining 14 characters
						// are passed to PDB.IsNumber.
						if (!PDB.IsNumber(GetEntry(IdStr).AsString.Substring(3)))
						{ValidationErrorDetected("ID seems to have wrong contents");}
					}
				}
						
				if (!HasEntry(NameStr))
				{ValidationErrorDetected("Missing entry 'Name' in PDBHeader");}
				if (!HasEntry(LanguageIdStr))
				{ValidationErrorDetected("Missing entry 'LanguageID' in PDBHeader");}
			}
			
			/// <summary>
			/// Checks, if the specifiedAttributeValue is one of the allowed values of the specified attribute (entry key name)
			/// </summary>
			protected bool ValueAssignmentIsAllowed(string attributeName,string attributeValue)
			{
				bool ResultValue=true;
				
				// Keys are compared case-insensitively here, but Type values case-sensitively; a
				// Type value outside the three listed strings is refused.
				if (attributeName.ToUpper().Equals(TypeStr.ToUpper()))
				{
					if ((attributeValue.Equals("LanrovelStandard")) |
						(attributeValue.Equals("LanrovelKurve")) |
						(attributeValue.Equals("User")))
					{return true;}
					else return false;
				}

				if (attributeName.ToUpper().Equals(ParameterSetsStr.ToUpper()))
				{
					// The numeric values and "DM4-340" must match exactly, while the other names
					// match in any case, so "clamp" is accepted.
					if ((attributeValue.Equals("8200")) | 
						(attributeValue.Equals("9300")) |
						(attributeValue.ToUpper().Equals("9300POS")) |
						(attributeValue.ToUpper().Equals("9300KUR")) |
						(attributeValue.ToUpper().Equals("IEC1131")) |
						(attributeValue.ToUpper().Equals("8200NEU")) |
						(attributeValue.ToUpper().Equals("STARTTEC")) |
						(attributeValue.ToUpper().Equals("STARTTEC_2")) |
						(attributeValue.ToUpper().Equals("CLAMP")) |
						(attributeValue.Equals("DM4-340")))
						{return true;}
						else return false;
				}
				// Keys other than Type and ParameterSets accept any value.
				return ResultValue;
			}

			/// <summary>
			/// These accessors read the entries stored by ReadSubLines and, unlike
			/// PDBSegment_SingleSlot.Type, do not check HasEntry first.
			/// </summary>
			public PDBEntry Type
				{get {return GetEntry(TypeStr);}}
			public PDBEntry FileName
				{get {return GetEntry(FileNameStr);}}
			public PDBEntry Classification
				{get {return GetEntry(ClassificationStr);}}
			public PDBEntry DeviceType
				{get {return GetEntry(DeviceTypeStr);}}
			public PDBEntry FileDate
				{get {return GetEntry(FileDateStr);}}
			public PDBEntry Icon
				{get {return GetEntry(IconStr);}}
			public PDBEntry Id
				{get {return GetEntry(IdStr);}}
			public PDBEntry LanguageId
				{get {return GetEntry(LanguageIdStr);}}
			public PDBEntry Name
				{get {return GetEntry(NameStr);}}
			public PDBEntry Order
				{get {return GetEntry(OrderStr);}}
			public PDBEntry OrderGeneral
				{get {return GetEntry(OrderGeneralStr);}}
			public PDBEntry ParameterSets
				{get {return GetEntry(ParameterSetsStr);}}
			public PDBEntry UserName
				{get {return GetEntry(UsernameStr);}}
			public PDBEntry Version
				{get {return GetEntry(VersionStr);}}
			/// <summary>
			/// Returns the stored list itself, so callers see and can change the kept String lines.
			/// </summary>
			public SortedList StringLines
				{get {return stringLines;}}
		}
	/// <summary>
	/// represents the Redefine segment of a PDB file
	/// </summary>
	public class PDBSegment_Redefine: PDBSegment
		{
			/// <summary>
			/// keeps track of the actually last index of the Menue segment within the segmentlist
			/// </summary>
			private int menueSegmentCounter;
			/// <summary>
			/// Each field holds the segment of that kind read last. A later Menue block overwrites
			/// menue, but every Menue block stays reachable as a child.
			/// </summary>
			private PDBSegment_Dll dll;
			private PDBSegment_Help help;
			private PDBSegment_Menue menue;
			private PDBSegment_Params privateParams;
			private PDBSegment_SelTxtGroups selTxtGroups;
			private PDBSegment_Tools tools;
			/// <summary>
			/// Child keys for the single-instance kinds; the same strings serve as the line
			/// prefixes that select the kind in ReadSubLines.
			/// </summary>
			private const string DLL="DLL";
			private const string HELP="Help";
			private const string MENUE="Menue";
			private const string PARAMS="Params";
			private const string SELTXTGROUPS="SelTxtGroups";
			private	const string TOOLS="Tools";

			public PDBSegment_Redefine(PDB enclosingPDB)
				: base()
			{
				enclosingPDBVar = enclosingPDB;
				labelVar="Redefine";
				// Starting at 0 makes the first Menue child key "1".
				menueSegmentCounter=0;
			}

			/// <summary>
			/// targetSegment is not used: every nested block is read by a new segment from the
			/// shared scanner and added as a child of this segment, and the first matching prefix
			/// decides the kind.
			/// </summary>
			internal override void ReadSubLines(string line, PDBSegment targetSegment)
			{
				if (line.StartsWith(DLL))
					{
					dll = new PDBSegment_Dll(enclosingPDBVar);
					dll.ReadFrom(this.pdbLineScannerVar);
					AddChildSegment(DLL,dll);
					}
				else
				{
					if (line.StartsWith(HELP))
					{
						help = new PDBSegment_Help(enclosingPDBVar);
						help.ReadFrom(this.pdbLineScannerVar);
						AddChildSegment(HELP,help);
					}
					else
					{
						if (line.StartsWith(MENUE))
						{
							menue = new PDBSegment_Menue(enclosingPDBVar);
							menue.ReadFrom(this.pdbLineScannerVar);
							// The counter is incremented before the key is built, giving Menue
							// keys "1", "2", "3" in reading order, so several Menue blocks never
							// share a key.
							this.menueSegmentCounter++;
							AddChildSegment(menueSegmentCounter.ToString(),menue);
						}
						else
						{
							if (line.StartsWith(PARAMS))
							{
								privateParams = new PDBSegment_Params(enclosingPDBVar);
								privateParams.ReadFrom(this.pdbLineScannerVar);
								AddChildSegment(PARAMS,privateParams);
							}
							else
							{
								if (line.StartsWith(SELTXTGROUPS))
								{
									selTxtGroups = new PDBSegment_SelTxtGroups(enclosingPDBVar);
									selTxtGroups.ReadFrom(this.pdbLineScannerVar);
									AddChildSegment(SELTXTGROUPS,selTxtGroups);
								}
								else
								{
									if (line.StartsWith(TOOLS))
									{
										tools = new PDBSegment_Tools(enclosingPDBVar);
										tools.ReadFrom(this.pdbLineScannerVar);
										AddChildSegment(TOOLS,tools);
									}
									else
									{
										throw new ApplicationException("Unexpected line in Redefine-Segment in line "+this.pdbLineScannerVar.CurrentLineNumber.ToString());
									}
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// These return null until a block of that kind has been read.
			/// </summary>
			public PDBSegment_Dll Dll
				{get {return this.dll;}}
			public PDBSegment_Help Help
				{get {return this.help;}}
			public PDBSegment_Menue Menue
				{get {return this.menue;}}
			public PDBSegment_Params Params
				{get {return this.privateParams;}}
			public PDBSegment_SelTxtGroups SelTxtGroups
				{get {return this.selTxtGroups;}}
			public PDBSegment_Tools Tools
				{get {return this.tools;}}
		}
	/// <summary>
	/// represent the SelTxtGroups segment of a PDB file
	/// </summary>
	public class PDBSegment_SelTxtGroups: PDBSegment
		{
			public PDBSegment_SelTxtGroups(PDB enclosingPDB)
			{
				enclosingPDBVar = enclosingPDB;
				labelVar = "SelTxtGroups";
			}

			internal override void ReadSubLines(string line,PDBSegment targetSegment)
			{
				// The whole line is both the group name and the child key; the duplicate check
				// comes before the group's block is consumed.
				if (targetSegment.HasChildSegment(line))
				{throw new ApplicationException("SelTxtGrp with such a name already exists (multiply defined ?) - line no. "+pdbLineScannerVar.CurrentLineNumber.ToString());}
				PDBSegment_TxtGroup newTxtGroup = new PDBSegment_TxtGroup(enclosingPDBVar);
				// Setting IdName also sets the group's label before its block is read.
				newTxtGroup.IdName = line;
				newTxtGroup.ReadFrom(pdbLineScannerVar);
				targetSegment.AddChildSegment(line,newTxtGroup);
			}

			/// <summary>
			/// Returns null when no child has this name or when the child is not a
			/// PDBSegment_TxtGroup.
			/// </summary>
			public PDBSegment_TxtGroup GetTxtGroupSegmentByName(string name)
			{
				if (HasChildSegment(name))
				{
					if (GetChildSegment(name) is PDBSegment_TxtGroup)
					{return (PDBSegment_TxtGroup) GetChildSegment(name);}
					else return null;
				}
				else return null;
			}

			public bool HasTxtGroupSegmentWithName(string name)
			{
				if (HasChildSegment(name))
				{
					if (GetChildSegment(name) is PDBSegment_TxtGroup)
					{return true;}
					else return false;
				}
				else return false;
			}

			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has begun
			/// </summary>
			protected override void LogStartOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithOpeningBraceVar,"SelTxtGroups : {");
			}
			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has end.
			/// </summary>
			protected override void LogEndOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithClosingBraceVar,"} SelTxtGroups - started in line "+numberOfLineWithOpeningBraceVar.ToString());
			}

			/// <summary>
			/// Returns true, if the specified segment candidate is allowed as a child segment
			/// This means, child segments must be of type PDBSegment_TxtGroup
			/// </summary>
			/// <param name="candidate">the regarded segment</param>
			/// <returns></returns>
			protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
			{
				if (candidate is PDBSegment_TxtGroup)
				{return true;}
				else return false;
			}		

			public override string LabelPath
			{
				// Requires a non-null ParentSegment, so the path is available only once this
				// segment has been added to a parent.
				get {return ParentSegment.LabelPath+".SelTxtGroups";}
			}

		}
	/// <summary>
	/// represents a single Slots-segment
	/// </summary>	
	public class PDBSegment_SingleSlot: PDBSegment
		{
			public PDBSegment_SingleSlot(PDB enclosingPDB)
			{
				enclosingPDBVar = enclosingPDB;
				labelVar = "SingleSlot";
			}
		
			internal override void ReadSubLines(string line,PDBSegment targetSegment)
			{
				// Lines for this segment itself are plain assignments; lines for another target
				// come from a conditioned block and must start with "Slots.".
				if (targetSegment == this)
				{
					// is a single Slot line , or the Classes-Entry
					PDBAssignment currentAssignment = new PDBAssignment(line);
					// Type and Icon are stored as plain entries and Classes as PDBSlotClasses; any
					// other key throws with the line number.
					if ((currentAssignment.LeftSide.Equals("Type")) | (currentAssignment.LeftSide.Equals("Icon")))
					{AddEntry(currentAssignment.LeftSide,new PDBEntry(currentAssignment.RightSide));}
					else
					{
						if (currentAssignment.LeftSide.Equals("Classes"))
						{
							PDBSlotClasses singleEntry = new PDBSlotClasses(currentAssignment.RightSide);
							AddEntry("Classes",singleEntry);
						}
						else throw new ApplicationException("Unexpected line '"+line+"' in PDB line "+pdbLineScannerVar.CurrentLineNumber.ToString());
					}
				}
				else
				{
					if (line.StartsWith("Slots."))
					{
						PDBAssignment currentRightSideAssignment = new PDBAssignment(line);
						// Drops the first character of the right side and everything from the last
						// double quote onward, so "A,B" in quotes becomes A,B. The right side must
						// contain a closing quote for the length to be valid.
						string ClassesEntryValue = currentRightSideAssignment.RightSide.Substring(1,currentRightSideAssignment.RightSide.LastIndexOf("\"")-1);
						targetSegment.AddEntry(currentRightSideAssignment.LeftSide,new PDBSlotClasses(ClassesEntryValue));
					}
					else throw new ApplicationException("Unexpected line '"+line+"' in PDB line "+pdbLineScannerVar.CurrentLineNumber.ToString());
				}
			}

			
			/// <summary>
			/// writes the entries to the specified stream
			/// </summary>
			/// <param name="strWriter"></param>
			/// <param name="indentation"></param>
			protected override void WriteEntriesTo(System.IO.StreamWriter strWriter, string indentation)
			{
				PDBEntry currentEntry;
				// Writes one "key=value" line per entry, in OrderedEntryKeyList order.
				foreach (object key in OrderedEntryKeyList)
				{
					currentEntry = GetEntry(key);
					strWriter.WriteLine(indentation+key.ToString()+"="+currentEntry.AsString);
				}
			}

			public string Type
			{
				get
				{
					// Returns null, without calling GetEntry, when no Type entry was read.
					if (HasEntry("Type")){return GetEntry("Type").AsString;}
					else return null;
				}
			}

			public string Icon
			{
				get
				{
					if (HasEntry("Icon")){return GetEntry("Icon").AsString;}
					else return null;
				}
			}
		}
	/// <summary>
	/// represents the Slots-segment of a PDB file
	/// </summary>
	public class PDBSegment_Slots: PDBSegment
		{
			public PDBSegment_Slots(PDB enclosingPDB)
			{
				enclosingPDBVar = enclosingPDB;
				labelVar = "Slots";
			}

			internal override void ReadSubLines(string line,PDBSegment targetSegment)
			{
				if (targetSegment == this)
				{
					// could be a single Slot-Segment
					if (line.StartsWith("Slot "))
					{
						// The text after "Slot " is trimmed and used as the child key, so "Slot  3
						// " gives key "3" and label "Slot 3".
						string currentSlotKeyValue = line.Substring(5,line.Length-5).Trim();
						PDBSegment_SingleSlot newSlotSegment = new PDBSegment_SingleSlot(enclosingPDBVar);
						// Setting labelVar directly replaces the "SingleSlot" label set by the
						// constructor.
						newSlotSegment.labelVar = "Slot "+currentSlotKeyValue;
						newSlotSegment.ReadFrom(pdbLineScannerVar);
						this.AddChildSegment(currentSlotKeyValue,newSlotSegment);
					}
					else throw new ApplicationException("Unexpected line '"+line+"' in PDB line "+pdbLineScannerVar.CurrentLineNumber.ToString());	
				}
				else
				{
					if (line.StartsWith("Slots."))
					{
						PDBAssignment currentRightSideAssignment = new PDBAssignment(line);
						// Same extraction as in PDBSegment_SingleSlot: the leading character and
						// everything from the last double quote are removed before the value
						// becomes a PDBSlotClasses entry under the full left side.
						string ClassesEntryValue = currentRightSideAssignment.RightSide.Substring(1,currentRightSideAssignment.RightSide.LastIndexOf("\"")-1);
						targetSegment.AddEntry(currentRightSideAssignment.LeftSide,new PDBSlotClasses(ClassesEntryValue));
					}
					else throw new ApplicationException("Unexpected line '"+line+"' in PDB line "+pdbLineScannerVar.CurrentLineNumber.ToString());
				}
			}

			/// <summary>
			/// Returns true, if the specified segment candidate is allowed as a child segment
			/// This means, only SingleSlot- or PDBSegment-IF Childs are allowed
			/// </summary>
			/// <param name="candidate">the regarded segment</param>
			/// <returns></returns>
			protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
			{
				if (candidate is PDBSegment_SingleSlot | 
					candidate is PDBSegment_IF)
				{return true;}
				else return false;
			}		

		}	
	/// <summary>
	/// represents the 'Tools'-segment of a PDB file
	/// </summary>
	public class PDBSegment_Tools: PDBSegment_Dummy
		{
			public PDBSegment_Tools(PDB enclosingPDB)
			{
				enclosingPDBVar = enclosingPDB;
				// Only the label is set here; reading and writing come from PDBSegment_Dummy.
				labelVar = "Tools";
			}
		}
	/// <summary>
	/// represents the SelTxtGroup segment of a PDB file
	/// </summary>
	public class PDBSegment_TxtGroup: PDBSegment
		{
			private string idNameVar;
			/// <summary>
			/// Maps select-text numbers to their texts; the SortedList keeps ascending number
			/// order, which WriteTo and the index accessors both follow.
			/// </summary>
			private SortedList SelTxtList;
			/// <summary>
			/// Keyed by ParamType value, each value is an ArrayList of parameters with that type;
			/// SpecificValidation reads only how many keys exist.
			/// </summary>
			public SortedList RelatedParameters;
			/// <summary>
			/// Set by Compare on both compared segments and null before the first Compare.
			/// </summary>
			public ComparisonResult_TxtGroup RecentTxtGroupComparisonResult;
		
			public PDBSegment_TxtGroup(PDB enclosingPDB)
				: base()
			{
				enclosingPDBVar = enclosingPDB;
				// The name stays empty until the owning SelTxtGroups segment sets IdName.
				idNameVar="";
				SelTxtList = new SortedList();
				labelVar = "SelTxtGroup";
				RelatedParameters = new SortedList();
			}

			public void AddRelatedParameter(PDBParameter pdbParameter)
			{
				// Parameters without a ParamType entry are not recorded at all.
				if (pdbParameter.HasEntry("ParamType"))
				{
					string paramTypeValueAsKey = pdbParameter.GetEntry("ParamType").AsString;
					// Groups by ParamType: two parameters of type X and one of type Y give keys X
					// and Y, holding lists of two and one.
					if (RelatedParameters.ContainsKey(paramTypeValueAsKey))
					{((ArrayList) RelatedParameters[paramTypeValueAsKey]).Add(pdbParameter);}
					else
					{
						ArrayList newArrayList=new ArrayList();
						newArrayList.Add(pdbParameter);
						RelatedParameters.Add(paramTypeValueAsKey,newArrayList);
					}
				}
			}
			
			public override void Compare(PDBSegment toCompare, System.IO.StreamWriter reportWriter)
			{
				// The base comparison runs first; the SelTxt check below can only clear
				// Equivalent, never set it.
				base.Compare (toCompare, reportWriter);
				RecentTxtGroupComparisonResult = new ComparisonResult_TxtGroup();
				// toCompare must be a PDBSegment_TxtGroup, otherwise this cast throws
				// InvalidCastException; fresh result objects on both sides keep an earlier
				// comparison from mixing in.
				PDBSegment_TxtGroup toCompareTxtGroup = (PDBSegment_TxtGroup) toCompare;
				toCompareTxtGroup.RecentTxtGroupComparisonResult = new ComparisonResult_TxtGroup();
				PDBSegment.CompareSpecificEntries(this.RecentTxtGroupComparisonResult.ComparedSelTxts,toCompareTxtGroup.RecentTxtGroupComparisonResult.ComparedSelTxts,this.SelTxtList,toCompareTxtGroup.SelTxtList,reportWriter,this.LabelPath+".SelTxt");
				// Only Additional and Missed are tested here, so any SelTxt number present on one
				// side alone makes both segments non-equivalent.
				if ((RecentTxtGroupComparisonResult.ComparedSelTxts.Additional.Count > 0) |
					(RecentTxtGroupComparisonResult.ComparedSelTxts.Missed.Count > 0))
					{
					toCompare.RecentCompareResult.Equivalent = false;
					this.RecentCompareResult.Equivalent = false;
					}
			}

			internal override void ReadSubLines(string line, PDBSegment targetSegment)
			{
				if (!targetSegment.Equals(this))
				{throw (new ApplicationException("Can not read conditioned elements within 'SelTxtGroup' segment!"));}
				else
				{
					// as a first approach, we interprete everything in the SelTxtGroup segment as a SelTxt - line
					PDBAssignment currentAssignment = new PDBAssignment(line);
					// Only "SelTxt" assignments are accepted; anything else throws with the line
					// number.
					if (!currentAssignment.LeftSide.Equals("SelTxt"))
					{throw (new ApplicationException("Unexpected entry in line "+pdbLineScannerVar.CurrentLineNumber.ToString()));}
					else
					{
						if (PDB.IsPDBNumberStringPair(currentAssignment.RightSide))
						{
							try
							{
								PDBNumberStringPair currentSelTxt = new PDBNumberStringPair(currentAssignment.RightSide);
								// A repeated number replaces the earlier text and is logged at
								// level 1, so SelTxt=3;A followed by SelTxt=3;B keeps B. Removing
								// first is needed because SortedList.Add throws on an existing
								// key.
								if (SelTxtList.ContainsKey(currentSelTxt.Number))
								{
									enclosingPDBVar.logWriter.Log(1,"SelTxt with number "+currentSelTxt.Number.ToString()+" already added before - replace with new one from line "+this.pdbLineScannerVar.CurrentLineNumber.ToString());
									SelTxtList.Remove(currentSelTxt.Number);
								}
								SelTxtList.Add(currentSelTxt.Number,currentSelTxt.String);
							}
							catch (Exception e)
							{throw new ApplicationException("Error while decoding select text in line no. "+pdbLineScannerVar.CurrentLineNumber.ToString(),e);}
						}
						else throw new ApplicationException("Unexpected assignment in line "+pdbLineScannerVar.CurrentLineNumber.ToString());
					}
				}
			}

			/// <summary>
			/// Returns null for an unknown number instead of throwing.
			/// </summary>
			public string GetSelTxt(int key)
			{
				if (this.SelTxtList.ContainsKey(key))
				{return (string) this.SelTxtList[key];}
				else return null;
			}

			/// <summary>
			/// The index counts positions in ascending number order, not file order; an index
			/// outside 0..SelTxtCount-1 makes SortedList throw ArgumentOutOfRangeException.
			/// </summary>
			public string GetSelTxtByIndex(int index)
			{
				return (string) SelTxtList.GetByIndex(index);
			}

			public int GetSelTxtKey(int index)
			{
				// Pairs with GetSelTxtByIndex: the same index gives the number and its text.
				return (int) SelTxtList.GetKey(index);
			}

			public bool HasSelTxt(int key)
			{
				if (SelTxtList.ContainsKey(key))
					{return true;}
				else return false;
			}

			/// <summary>
			/// Writes the group name, then one "SelTxt=&lt;number&gt;;&lt;text&gt;" line per entry
			/// in ascending number order, so a group read out of order comes out sorted and a
			/// replaced number appears only once.
			/// </summary>
			public override void WriteTo(System.IO.StreamWriter strWriter, string indentationValue, string currentIndentation)
			{
				strWriter.WriteLine(currentIndentation+IdName);
				strWriter.WriteLine(currentIndentation+"{");
				foreach (object key in SelTxtList.Keys)
				{strWriter.WriteLine(currentIndentation+indentationValue+"SelTxt="+key.ToString()+";"+(string)SelTxtList[key]);}
				strWriter.WriteLine(currentIndentation+"}");
			}

			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has begun
			/// </summary>
			protected override void LogStartOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithOpeningBraceVar,IdName+" - SelTxt : {");
			}
			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has end.
			/// </summary>
			protected override void LogEndOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithClosingBraceVar,"} "+IdName+" - started in line "+numberOfLineWithOpeningBraceVar.ToString());
			}

			protected override void SpecificValidation()
			{
				// check, if this SelTxtGroup is referenced from paramter with different types - if so issue a warning
				if (this.RelatedParameters.Count > 1)
				{
					// Joins the ParamType keys in SortedList key order, so keys "A" and "B" give
					// "A / B".
					string paramTypeString="";
					bool isFirstValue=true;
					foreach (string paramTypeValue in this.RelatedParameters.Keys)
					{
						if (isFirstValue)
						{
							paramTypeString = paramTypeValue;
							isFirstValue=false;
						}
						else paramTypeString = paramTypeString+" / "+paramTypeValue;
					}
					ValidationWarningDetected("SelTxtGroup "+LabelPath+" is referenced from parameters with different ParamTypes: "+paramTypeString);
				}
			}

			/// <summary>
			/// Returns true, if the specified segment candidate is allowed as a child segment
			/// TxtGroups do not have child segments
			/// </summary>
			/// <param name="candidate">the regarded segment</param>
			/// <returns></returns>
			protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
			{
				return false;
			}		

			public string IdName
			{
				get {return idNameVar;}
				set {idNameVar = value; labelVar= value;}
			}

			public override string LabelPath
			{
				get {return ParentSegment.LabelPath+"."+IdName;}
			} 

			/// <summary>
			/// Requires Compare to have run on this instance, since RecentTxtGroupComparisonResult
			/// is null otherwise; both parts are evaluated because &amp; does not short-circuit.
			/// </summary>
			public override bool RecentComparedSegmentsAreIdentical
			{
				get 
				{
					if (base.RecentComparedSegmentsAreIdentical & this.RecentTxtGroupComparisonResult.TxtGroupSpecificEntriesAreIdentical)
					{return true;}
					else return false;
				}
			}

			public int SelTxtCount
			{
				get {return SelTxtList.Count;}
			}	
	
			/// <summary>
			/// Returns the stored list itself, not a copy.
			/// </summary>
			public SortedList SelTxtLst
			{
				get	{return SelTxtList;}
			}
		}
	/// <summary>
	/// represents the WriteFirst segment of a PDB file
	/// </summary>
	public class PDBSegment_WriteFirst: PDBSegment
		{
			public PDBSegment_WriteFirst(PDB enclosingPDB)
			{
				enclosingPDBVar = enclosingPDB;
				labelVar="WriteFirst";
			}

			internal override void ReadSubLines(string line, PDBSegment targetSegment)
			{
				if (!targetSegment.Equals(this))
					{throw (new ApplicationException("Can not read conditioned elements within 'WriteFirst' segment!"));}
					else
					{
						try
						{
							// The whole line must parse as a pair of numbers; a parse failure is
							// rethrown with the line number.
							PDBPairOfNumbers newPDBPairOfNumbers = new PDBPairOfNumbers(line);
							// Keys are the entry count plus one, so entries get keys 1, 2, 3 in
							// reading order.
							targetSegment.AddEntry(targetSegment.EntryCount+1,newPDBPairOfNumbers);
						}
						catch(Exception e)
						{throw new ApplicationException("Could not decode expected Reference to Code and Subcode in line "+pdbLineScannerVar.CurrentLineNumber.ToString(),e);}
					}
			}

			/// <summary>
			/// writes the entries to the specified stream
			/// </summary>
			/// <param name="strWriter"></param>
			/// <param name="indentation"></param>
			protected override void WriteEntriesTo(System.IO.StreamWriter strWriter, string indentation)
			{
				foreach (object key in OrderedEntryKeyList)
				{
					PDBEntry currentEntry = GetEntry(key);
					// Only the value is written, without its numeric key, so the output holds just
					// the pairs in key order.
					strWriter.WriteLine(indentation+currentEntry.AsString);
				}
			}

			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has begun
			/// </summary>
			protected override void LogStartOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithOpeningBraceVar,"WriteFirst : { ");
			}
			/// <summary>
			/// writes Log-Information in the case, that this instance of the PDBSegment has end.
			/// </summary>
			protected override void LogEndOfSegment()
			{
				enclosingPDBVar.logWriter.Log(3,numberOfLineWithClosingBraceVar,"} WriteFirst");
			}

			/// <summary>
			/// returns false
			/// </summary>
			/// <param name="candidate"></param>
			/// <returns></returns>
			protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
			{return false;}
		}
}
