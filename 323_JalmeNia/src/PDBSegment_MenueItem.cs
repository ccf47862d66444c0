/*
 * Parses one Item block of a PDB menu line by line and writes it back, in standard or reduced
 * form. It stores the item's name, display text, function references, range and ALL flag, plus
 * references to Code or Index parameters. The base PDBSegment passes each body line to
 * ReadSubLines, which must see Name first and then takes the other attributes in any order. A
 * nested Menue block goes to a new PDBSegment_Menue that reads from the same line scanner.
 * Reference lines are added to whatever target segment the caller passes, so conditioned children
 * can collect them. SpecificValidation later resolves those references against the PDB's Params
 * and IndexParameters segments.
 */
using System;
using System.IO;

namespace JalmeNia
{
	/// <summary>
	/// PDBSegment derivated class for the <Item> segment
	/// </summary>
	public class PDBSegment_MenueItem : PDBSegment
	{
		/// <summary>
		/// Counts, across all instances, the items whose name starts and ends with three hyphens.
		/// It is only ever incremented, so the count keeps growing over every item read while the
		/// type is loaded.
		/// </summary>
		static internal int HyphenatedMenueItemCounter;
		#region variables 
		int posOfSemicolon;
		/// <summary>
		/// Reset at the start of each ReadSubLines call and set by whichever branch consumes the
		/// line; if it is still false after every branch, the line is rejected.
		/// </summary>
		bool lineParsed = false;
		bool all = false;
		/// <summary>
		/// -1 means no numbered ALL line was read. An 'ALL;n' line stores n here but leaves all
		/// false, and writeToStandard emits references or sub-segments only while this stays -1.
		/// </summary>
		int allNumber = -1;
		PDBPairOfNumbers infoFunct = null;
		PDBPairOfNumbers menueFunct = null;
		/// <summary>
		/// Null until a Range line is read; a second Range line is rejected rather than overwriting
		/// it.
		/// </summary>
		PDBPairOfNumbers range = null;
		string name = null;
		string text = null; 

		#endregion

		#region constants for line content
		const string ALL = "ALL";
		const string INFOFUNCT = "InfoFunct";
		const string ITEM = "Item";
		const string MENUE = "Menue";
		const string MENUEFUNCT = "MenueFunct";
		const string NAME = "Name";
		const string RANGE = "Range";
		const string TEXT = "Text";
		#endregion

		/// <summary>
		/// Initializes a new instance of the MenueItem - PDBSegment class.
		/// </summary>
		/// <param name="enclosingPDB">The enclosing PDB object</param>
		public PDBSegment_MenueItem(PDB enclosingPDB) : base()
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = "MenueItem";

			// fill with default values
			name = null;
			text = null;
			allNumber = -1;
		}
		#region implementation of abstract PDBSegment methods
		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			// Every branch below returns as soon as it consumes the line, so later branches see
			// only lines that no earlier one matched.
			lineParsed = false;

			// Name assignment atomic expected
			if(Name == null)
			{
				// Name must be the first body line: while name is still null, any other line
				// (Text, a reference, ALL) is an error.
				if(!line.StartsWith(NAME))			// no assignment
					throw new ApplicationException("Unexpected line ('Name' attribute of a MenuItem expected instead) in line " + pdbLineScannerVar.CurrentLineNumber.ToString());

				PDBAssignment assignment = new PDBAssignment(line);
				if(assignment.LeftSide == null || assignment.RightSide == null)
					throw new ApplicationException("Assignment expected - but not found in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
				if(!assignment.LeftSide.Equals(NAME))	// wrong attribute
					throw new ApplicationException("Wrong assignment (incorrect attribute?) in line " + pdbLineScannerVar.CurrentLineNumber.ToString());

				name = PDB.Corrigendum.Correct(assignment.RightSide);
				// Separator-like names are made distinct by appending spaces. The first such item
				// keeps its name, the second gets one trailing space, the third two. For example,
				// '---' read three times yields '---', '--- ' and '---  '.
				if (name.StartsWith("---") && name.EndsWith("---"))
				{
					HyphenatedMenueItemCounter++;
					if (1 < HyphenatedMenueItemCounter)
					{
						name += new String(' ',HyphenatedMenueItemCounter - 1);
					}
				}
				enclosingPDBVar.logWriter.Log(3, " '" + Name + "'");
				lineParsed = true;
				return;
			}
			// Text assignment atomic expected
			if(!lineParsed)
			{
				// Unlike the branches below, Text is not checked against targetSegment, so a Text
				// line is stored on this item even when the caller targets a conditioned child.
				if(line.StartsWith(TEXT))
				{
					PDBAssignment assignment = new PDBAssignment(line);
					if(assignment.LeftSide == null || assignment.RightSide == null)
						throw new ApplicationException("Assignment expected - but not found in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
					if(!assignment.LeftSide.Equals(TEXT))	// wrong attribute
						throw new ApplicationException("Wrong assignment (incorrect attribute?) in line " + pdbLineScannerVar.CurrentLineNumber.ToString());

					text = PDB.Corrigendum.Correct(assignment.RightSide);
					lineParsed = true;

					return;
				}					
			}

			// 'MenuFunction' assignment atomic expected
			if(!lineParsed)
			{
				// This test must come before the Menue branch. 'MenueFunct=...' also starts with
				// 'Menue', so otherwise it would reach that branch and fail its exact-match check.
				if(line.StartsWith(MENUEFUNCT))
				{
					if(targetSegment.Equals(this))
					{
						PDBAssignment assignment = new PDBAssignment(line);
						if(assignment.LeftSide == null || assignment.RightSide == null)
							throw new ApplicationException("Could not identify an correct assignment in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
						if(!assignment.LeftSide.Equals(MENUEFUNCT))
							throw new ApplicationException("Could not identify correct 'MenuFunct' left from '=' in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
						if(MenueFunction != null)
							throw new ApplicationException("'MenuFunct' already assigned to this MenuItem - defined again in line " + pdbLineScannerVar.CurrentLineNumber.ToString());

						// A right side that fails PDB.IsPDBPairOfNumbers gives 'Unexpected
						// assignment'. One that passes but still fails in the constructor is
						// wrapped with the line number and the inner exception.
						if(PDB.IsPDBPairOfNumbers(assignment.RightSide))
						{
							try
							{
								menueFunct = new PDBPairOfNumbers(assignment.RightSide);
								lineParsed = true;
								return;
							}
							catch(Exception exc)
							{
								throw new ApplicationException("Error while decoding 'MenuFunct' in line " + pdbLineScannerVar.CurrentLineNumber.ToString(), exc);
							}
						}
						else
						{
							throw new ApplicationException("Unexpected assignment in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
						}
					}
					else
					{
						throw new ApplicationException("Can not read a conditioned 'MenuFunct' - entry in a MenuItem");
					}
				}
			}
			//'All' atomic expected - with or without number
			if(!lineParsed)
			{
				// Accepts 'ALL' alone, which sets all, or 'ALL;n', which stores n in allNumber.
				// For example, 'ALL ; 5' trims to 'ALL' and '5' and stores 5. 'ALL5' has no
				// semicolon and 'ALLX;5' has the wrong left side, so both throw.
				if(line.StartsWith(ALL))
				{
					if(targetSegment.Equals(this))
					{
						if(line.Equals(ALL))	// alone - without number
						{
							all = true;
							lineParsed = true;
							return;
						}
						else
						{
							// with number
							posOfSemicolon = line.IndexOf(";");
							if(posOfSemicolon == -1)
								throw new ApplicationException("Error while reading MenuItem with 'ALL' (missing character ';') in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
							string textLeftFromSemicolon = line.Substring(0, posOfSemicolon).Trim();
							string textRightFromSemicolon = line.Substring(posOfSemicolon + 1).Trim();
							if(!textLeftFromSemicolon.Equals(ALL))
								throw new ApplicationException("Error while reading MenuItem with 'ALL' (wrong left side from ';') in line " + pdbLineScannerVar.CurrentLineNumber.ToString());

							try
							{
								// A non-numeric or out-of-range value makes Convert.ToInt32 throw;
								// its message is appended to the rethrown error instead of being
								// kept as an inner exception.
								allNumber = Convert.ToInt32(textRightFromSemicolon);
								lineParsed = true;
								return;
							}
							catch (Exception exc)
							{
								throw new ApplicationException("Error while decoding right side from ';' in line " + pdbLineScannerVar.CurrentLineNumber.ToString() + "\n\n" + exc.Message);
							}

						}
					}
					else
					{
						throw new ApplicationException("Can not read a conditioned 'All' - entry in a MenuItem");
					}
				}
			}
			//'Range' atomic expected - (with pair of numbers right from '=')
			if(!lineParsed)
			{
				if(line.StartsWith(RANGE))
				{
					if(targetSegment.Equals(this))
					{
						// Range and InfoFunct follow the same pattern: an exact left side, no
						// second assignment, and decoding errors wrapped with the line number.
						PDBAssignment assignment = new PDBAssignment(line);
						if(assignment.LeftSide == null || assignment.RightSide == null)
							throw new ApplicationException("Could not identify an correct assignment in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
						if(!assignment.LeftSide.Equals(RANGE))
							throw new ApplicationException("Could not identify correct 'Range' left from '=' in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
						if(Range != null)
							throw new ApplicationException("'Range' already assigned to this MenuItem - defined again in line " + pdbLineScannerVar.CurrentLineNumber.ToString());

						try
						{
							range = new PDBPairOfNumbers(assignment.RightSide); 
							lineParsed = true;
							return;
						}
						catch(Exception exc)
						{
							throw new ApplicationException("Could not decode the part right from '=' in line " + pdbLineScannerVar.CurrentLineNumber.ToString(), exc);
						}
					}
					else
					{
						throw new ApplicationException("Can not read a conditioned 'Range' - entry in a MenuItem");
					}
				}
			}
			//'InfoFunct' atomic expected - (with pair of numbers right from '=')
			if(!lineParsed)
			{
				if(line.StartsWith(INFOFUNCT))
				{
					if(targetSegment.Equals(this))
					{
						PDBAssignment assignment = new PDBAssignment(line);
						if(assignment.LeftSide == null || assignment.RightSide == null)
							throw new ApplicationException("Could not identify an correct assignment in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
						if(!assignment.LeftSide.Equals(INFOFUNCT))
							throw new ApplicationException("Could not identify correct 'InfoFunct' left from '=' in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
						if(InfoFunction != null)
							throw new ApplicationException("'InfoFunct' already assigned to this MenuItem - defined again in line " + pdbLineScannerVar.CurrentLineNumber.ToString());

						try
						{
							infoFunct = new PDBPairOfNumbers(assignment.RightSide); 
							lineParsed = true;
							return;
						}
						catch(Exception exc)
						{
							throw new ApplicationException("Could not decode the part right from '=' in line " + pdbLineScannerVar.CurrentLineNumber.ToString(), exc);
						}
					}
					else
					{
						throw new ApplicationException("Can not read a conditioned 'InfoFunct' - entry in a MenuItem");
					}
				}
			}
			// 'Menue' segment expected
			if(!lineParsed)
			{
				if(line.StartsWith(MENUE))
				{
					if(targetSegment.Equals(this))
					{
						// Only a bare 'Menue' line opens a sub-menu, and at most one is allowed.
						// The new PDBSegment_Menue consumes its whole block from the shared
						// scanner before it is registered as a child under the key 'Menue'.
						if(!line.Equals(MENUE))
							throw new ApplicationException("Unexpected line in MenuItem - line no. " + pdbLineScannerVar.CurrentLineNumber.ToString());
						if(Menue != null)
							throw new ApplicationException("Sub menu element already exists - defined again in line " + pdbLineScannerVar.CurrentLineNumber.ToString());

						PDBSegment_Menue newMenue = new PDBSegment_Menue(enclosingPDBVar);
						newMenue.ReadFrom(pdbLineScannerVar);
						AddChildSegment(MENUE, newMenue);
						lineParsed = true;
						return;
					}
					else
					{
						throw new ApplicationException("Can not read a conditioned 'Menu' - segment in a MenuItem");
					}						
				}
			}
			// pair of numbers expected - entry in this MenuItem
			if(!lineParsed)
			{
				// Any remaining line that is a pair of numbers is a Code reference, keyed through
				// PDBSegment_Code.IdentifierStringFrom. A repeated key removes the earlier entry
				// after a level-2 log message, so the last occurrence wins.
				if(PDB.IsPDBPairOfNumbers(line))
				{
					PDBPairOfNumbers newMenueEntry = new PDBPairOfNumbers(line);
					string entryIdString = PDBSegment_Code.IdentifierStringFrom(newMenueEntry.FirstNumber, newMenueEntry.SecondNumber);
					if(targetSegment.HasEntry(entryIdString))
					{
						enclosingPDBVar.logWriter.Log(2, pdbLineScannerVar.CurrentLineNumber, "Menue reference to Code " + newMenueEntry.FirstNumber.ToString() + " / SubCode " + newMenueEntry.SecondNumber.ToString() + " already added before - replace with new one");
						targetSegment.RemoveEntry(entryIdString);
					}
					targetSegment.AddEntry(entryIdString, newMenueEntry);
					lineParsed = true;
					return;
				}
			}
			if (!lineParsed)
			{
				// Hexadecimal string number pair expexted - entry in this MenuItem
				if(PDB.IsPDBHexStringNumberPair(line))
				{
					PDBHexStringNumberPair newMenueEntry = new PDBHexStringNumberPair(line);
					string entryIdString = PDBSegment_Index.IdentifierStringFrom(newMenueEntry.HexString, newMenueEntry.Number.ToString());
					if(targetSegment.HasEntry(entryIdString))
					{
						enclosingPDBVar.logWriter.Log(2, pdbLineScannerVar.CurrentLineNumber, "Menue reference to Index " + newMenueEntry.HexString + " / SubIndex(dec) " + newMenueEntry.Number.ToString() + " already added before - replace with new one");
						targetSegment.RemoveEntry(entryIdString);
					}
					targetSegment.AddEntry(entryIdString, newMenueEntry);
					lineParsed = true;
					return;
				}
			}
			if (!lineParsed)
			{
				// Reached only when no branch matched; the message quotes the whole line.
				throw new ApplicationException("Unexpected line '" + line + "' in segment MenuItem : line no. " + pdbLineScannerVar.CurrentLineNumber.ToString());
			}
		}

		/// <summary>
		/// Writes the content of the segment to a stream writer.
		/// </summary>
		/// <param name="strWriter">StreamWriter object</param>
		/// <param name="indentationValue">Indentation as text</param>
		/// <param name="currentIndentation">Indentation of the current line as text</param>
		public override void WriteTo(StreamWriter strWriter, string indentationValue, string currentIndentation)
		{
			// choose type of writing
			if(enclosingPDBVar.ReducedWriting)
			{
				// Reduced writing may emit nothing at all for this item, while standard writing
				// always emits a complete Item block.
				writeToReduced(strWriter, indentationValue, currentIndentation);
			}
			else
			{
				writeToStandard(strWriter, indentationValue, currentIndentation);
			}
		}
		protected override void LogStartOfSegment()
		{
			enclosingPDBVar.logWriter.Log(3, numberOfLineWithOpeningBraceVar, "Item : {");
		}
		protected override void LogEndOfSegment()
		{
			enclosingPDBVar.logWriter.Log(3, numberOfLineWithClosingBraceVar, "} '" + Name + "'- started in line " + numberOfLineWithOpeningBraceVar.ToString());

			treeViewImageIndexVar = 1;
		}
		protected override void WriteEntriesTo(StreamWriter strWriter, string indentation)
		{
			// Writes each stored reference in OrderedEntryKeyList order, one per line in its
			// AsString form, all at the same indentation.
			foreach (object entryKey in this.OrderedEntryKeyList )
			{
				PDBEntry newMenueEntry = GetEntry(entryKey);
				strWriter.WriteLine(indentation + newMenueEntry.AsString );
			}
		}
		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			// Only a sub-menu or an IF block may be nested in an item.
			if(candidate is PDBSegment_Menue || candidate is PDBSegment_IF)
				return true;
			else
				return false;
		}
		/// <summary>
		/// Reference checks are skipped entirely for module PDBs.
		/// </summary>
		protected override void SpecificValidation()
		{
			// if pdb entry -> check if correct referencing
			if(enclosingPDBVar != null && !enclosingPDBVar.IsModule)
			{
				bool allReferenceParametersValid = true;
				// If Params or IndexParameters failed its own validation, references are not
				// resolved against them. Each entry is then reported as an unchecked-reference
				// warning instead of an error.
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
					for(int i = 0; i < EntryCount; i++)
					{
						PDBEntry aMenueItemEntry = GetEntryByIndex(i);
						if(aMenueItemEntry is PDBPairOfNumbers)
						{
							PDBPairOfNumbers refereningEntry = aMenueItemEntry as PDBPairOfNumbers;
							string referenceName = PDBSegment_Code.IdentifierStringFrom(refereningEntry.FirstNumber, refereningEntry.SecondNumber);
							// A Code reference is unresolved when Params is absent or does not
							// cover the identifier built from Code and SubCode.
							if(enclosingPDBVar.Params == null || !enclosingPDBVar.Params.CoversCodeParameterWithIdString(referenceName))
								ValidationErrorDetected("Unresolved reference in " + LabelPath + " - PDB does not define Code " + refereningEntry.FirstNumber.ToString() + ", SubCode " + refereningEntry.SecondNumber.ToString());
						}
						else if (aMenueItemEntry is PDBHexStringNumberPair)
						{
							PDBHexStringNumberPair refereningEntry = aMenueItemEntry as PDBHexStringNumberPair;
							bool referenceDefined = false;
							// An Index reference resolves only if its hex string is a key of
							// IndexObjectInfoList and that object covers the sub-index. A missing
							// IndexParameters segment also counts as unresolved.
							if(enclosingPDBVar.IndexParameters != null && enclosingPDBVar.IndexParameters.IndexObjectInfoList.Contains(refereningEntry.HexString))
							{
								referenceDefined = (enclosingPDBVar.IndexParameters.IndexObjectInfoList[refereningEntry.HexString] as IndexObjectInfo).CoversSubIndex((int)refereningEntry.Number);
							}
							if(referenceDefined == false)
							{
								ValidationErrorDetected("Unresolved reference in " + LabelPath + " - PDB does not define Index " + refereningEntry.HexString + ", SubIndex " + refereningEntry.Number.ToString());
							}
						}
					}
				}
				else
				{
					for(int i = 0; i < EntryCount; i++)
					{
						PDBEntry aMenueItemEntry = GetEntryByIndex(i);
						ValidationWarningDetected(LabelPath + ": unchecked reference to '" + aMenueItemEntry.AsString + "' (because Params or/and Index_Params segment not are valid)");
					}
				}
			}
		}
		#endregion
		#region private methods
		/// <summary>
		/// Emits only items marked ALL or named 'PARAMETERSATZVERWALTUNG' in any letter case; all
		/// other items produce no output. Child segments are never written in this form.
		/// </summary>
		private void writeToReduced(StreamWriter StrWriter, string IndentationString, string CurrentIndentation)
		{
			if (All || this.Name.ToUpper().Equals("PARAMETERSATZVERWALTUNG"))
			{
				StrWriter.WriteLine(CurrentIndentation + ITEM);
				StrWriter.WriteLine(CurrentIndentation + "{");
				StrWriter.WriteLine(CurrentIndentation + IndentationString + NAME + "=" + Name);
				// An empty or missing Text is written as a copy of Name, so the Text line is
				// always present.
				if (string.IsNullOrEmpty(Text))
				{
					StrWriter.WriteLine(CurrentIndentation + IndentationString + TEXT + "=" + Name);
				}
				else
				{
					StrWriter.WriteLine(CurrentIndentation + IndentationString + TEXT + "=" + Text);
				}
				if(All)
				{
					StrWriter.WriteLine(CurrentIndentation + IndentationString + ALL);
				}
				else
				{
					// References are written only for the named item, and only when it has no ALL
					// line.
					if (this.HasParameterReferences && this.Name.ToUpper().Equals("PARAMETERSATZVERWALTUNG"))
						{
							WriteEntriesTo(StrWriter, CurrentIndentation + IndentationString);
						}
				}
				
				StrWriter.WriteLine(CurrentIndentation + "}");
			}
		}
		/// <summary>
		/// Exactly one body form follows Name and Text, tried in this order: ALL, MenueFunct,
		/// InfoFunct, Range, then references or sub-segments. For example, an item with both
		/// MenueFunct and Range writes only MenueFunct.
		/// </summary>
		private void writeToStandard(StreamWriter StrWriter, string IndentationString, string CurrentIndentation)
		{
			StrWriter.WriteLine(CurrentIndentation + ITEM);
			StrWriter.WriteLine(CurrentIndentation + "{");
			StrWriter.WriteLine(CurrentIndentation + IndentationString + NAME + "=" + Name);
			if (string.IsNullOrEmpty(Text))
			{
				StrWriter.WriteLine(CurrentIndentation + IndentationString + TEXT + "=" + Name);
			}
			else
			{
				StrWriter.WriteLine(CurrentIndentation + IndentationString + TEXT + "=" + Text);
			}
			if(All)
			{
				StrWriter.WriteLine(CurrentIndentation + IndentationString + ALL);
			}
			else
				if(MenueFunction != null)
			{
				StrWriter.WriteLine(CurrentIndentation + IndentationString + MENUEFUNCT + "=" + MenueFunction.AsString);
			}
			else
				if(infoFunct != null)
			{
				StrWriter.WriteLine(CurrentIndentation + IndentationString + INFOFUNCT + "=" + InfoFunction.AsString);
			}
			else
				if(Range != null)
			{
				StrWriter.WriteLine(CurrentIndentation + IndentationString + RANGE + "=" + Range.AsString);
			}
			else
				if(AllNumber == -1)
			{
				// Reached only when no numbered ALL line was read, so an 'ALL;n' item gets just
				// Name and Text. Reference entries take precedence: child segments such as the
				// sub-menu are written only when the item holds no references.
				if(HasParameterReferences)
				{
					WriteEntriesTo(StrWriter, CurrentIndentation + IndentationString);
				}
				else
				{
					WriteChildSegmentsTo(StrWriter, IndentationString, CurrentIndentation + IndentationString);
				}
			}
			StrWriter.WriteLine(CurrentIndentation + "}");
		}
		#endregion

		#region public properties
			/// <summary>
			/// Indicates if this menu item hinderits and shows all items from outside (of the device)
			/// </summary>
		public bool All
		{
			get{ return all;}
		}
		public int AllNumber
		{
			get{ return allNumber;}
		}
		public bool HasParameterReferences
		{
			get
			{
				// True as soon as any entry is stored; entries are added only by the two reference
				// branches of ReadSubLines.
				if(EntryCount > 0)
					return true;
				else
					return false;
			}
		}
		public bool HasSubMenue
		{
			get
			{
				if(HasChildSegment(MENUE))
					return true;
				else
					return false;
			}
		}
		public string Name
		{
			get{ return name;}
		}
		public string Text
		{
			get{ return text;}
		}
		public PDBPairOfNumbers InfoFunction
		{
			get{ return infoFunct;}
		}
		public PDBPairOfNumbers MenueFunction
		{
			get{ return menueFunct;}
		}
		public PDBPairOfNumbers Range
		{
			get{ return range;}
		}
		public PDBSegment_Menue Menue
		{
			get
			{
				// Returns the child stored under 'Menue', the same key ReadSubLines registers the
				// sub-menu with.
				return (PDBSegment_Menue) GetChildSegment(MENUE);
			}
		}
		
		public override string LabelPath
		{
			get
			{
				// Builds a dotted path from the parent's path and this item's Name, so it needs a
				// parent segment.
				return this.ParentSegment.LabelPath + "." + Name;
			}
		}
		#endregion
	}
}
