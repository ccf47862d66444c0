/*
 * Models one braced block of a PDB file as a tree node holding keyed entries, plain child segments
 * and conditioned (IF) child segments. Each of the three collections is kept twice: a SortedList
 * for lookup by key and an ArrayList for insertion order. Every add and remove updates both, so
 * writing and by-index access follow file order. ReadFrom parses a block from the line scanner,
 * building IF children itself and passing every other line to the overridable ReadSubLines.
 * Validate, EvaluateReferences and Compare recurse over the children, and WriteTo emits the tree
 * back as text. Subclasses plug in through the protected virtual hooks and set enclosingPDBVar,
 * whose logWriter most methods use.
 */
using System;
using System.Collections;
using System.IO;

namespace JalmeNia
{
	/// <summary>
	/// PDBLevels (Segments) contain hierarchic information.
	/// An instance of PDBLevel represents a compound that contains several sublevels and/or entries.
	/// </summary>
	public class PDBSegment
	{
		#region public methods
		/// <summary>
		/// Brace line numbers stay -1 until ReadFrom sees the braces. enclosingPDBVar is left null
		/// here, so a subclass assigns it before anything that logs.
		/// </summary>
		public PDBSegment() 
		{
			numberOfLineWithOpeningBraceVar = -1;
			numberOfLineWithClosingBraceVar = -1;
			labelVar = "PDBSegment";
			EntryList = new SortedList();
			orderedEntryKeyList = new ArrayList();
			ChildSegmentList = new SortedList();
			orderedChildSegmentKeyList = new ArrayList();
			ConditionedChildSegmentList = new SortedList();
			orderedConditionedChildSegmentKeyList = new ArrayList();
			RecentCompareResult = new ComparisonResult_Segment();
			recentValidateResultVar = new ValidationResult();
			treeViewImageIndexVar = 1;
			isCopy = false;
		}

		/// <summary>
		/// Fills fresh result objects on both sides as mirror images: what is Additional here is
		/// Missed there, and vice versa. Equivalent is cleared by any additional or missed item, by
		/// any type mismatch, by a differing entry whose key IgnoredInEquivalenceCheck does not
		/// exempt, and by a differing child that is itself not equivalent. Children of equal type
		/// are compared recursively before they are classified.
		/// </summary>
		public virtual void Compare(PDBSegment toCompare, StreamWriter reportWriter)
		{
			if (GetType() != toCompare.GetType())
			{
				throw new ApplicationException("Comparison requires segments of same type - error in Compare() for " + LabelPath);
			}

			// Links the two segments to each other so that ComparedPDBSegment can navigate between
			// them afterwards.
			comparedPDBSegment = toCompare;
			toCompare.comparedPDBSegment = this;
			RecentCompareResult = new ComparisonResult_Segment();
			toCompare.RecentCompareResult = new ComparisonResult_Segment();

			#region compare entries

			foreach (Object key in EntryList.Keys)
			{
				PDBEntry entry1 = (PDBEntry) EntryList[key];
	
				if (toCompare.EntryList.ContainsKey(key))
				{
					// An entry type mismatch is classed Different without writing a report line.
					if (EntryList[key].GetType() != toCompare.EntryList[key].GetType())
					{
						RecentCompareResult.ComparedEntries.Different.Add(key, entry1);
						toCompare.RecentCompareResult.ComparedEntries.Different.Add(key, toCompare.EntryList[key]);
						if (IgnoredInEquivalenceCheck(key.ToString()) == false)
						{
							RecentCompareResult.Equivalent = false;
							toCompare.RecentCompareResult.Equivalent = false;
						}
					}
					else
					{
						PDBEntry entry2 = (PDBEntry) toCompare.EntryList[key];
						if (entry1.IsIdenticalWith(entry2) == false)
						{
							RecentCompareResult.ComparedEntries.Different.Add(key, entry1);
							toCompare.RecentCompareResult.ComparedEntries.Different.Add(key, entry2);
							if (reportWriter != null)
							{
								reportWriter.WriteLine(LabelPath + "#DifferentEntry: " + key.ToString() + " - ('" + entry1.AsString + "')  !=  ('" + entry2.AsString + "')");
							}
							if (IgnoredInEquivalenceCheck(key.ToString()) == false)
							{
								RecentCompareResult.Equivalent = false;
								toCompare.RecentCompareResult.Equivalent = false;
							}
						}
						else
						{
							RecentCompareResult.ComparedEntries.Identical.Add(key, entry1);
							toCompare.RecentCompareResult.ComparedEntries.Identical.Add(key, entry2);
						}
					}
				}
				else
				{
					// Entries present only here always clear equivalence on both sides, even for
					// keys that IgnoredInEquivalenceCheck would exempt.
					RecentCompareResult.ComparedEntries.Additional.Add(key, entry1);
					toCompare.RecentCompareResult.ComparedEntries.Missed.Add(key, entry1);
					if (reportWriter != null)
					{
						reportWriter.WriteLine(LabelPath + "#AdditionalEntry: " + key.ToString() + " - " + entry1.AsString);
					}
					RecentCompareResult.Equivalent = false;
					toCompare.RecentCompareResult.Equivalent = false;
				}
			}

			// This second pass only picks up keys absent here, so keys common to both sides are
			// not classified twice.
			foreach (object key in toCompare.EntryList.Keys)
			{
				PDBEntry entry2 = (PDBEntry) toCompare.EntryList[key];
				if (EntryList.ContainsKey(key) == false)
				{
					RecentCompareResult.ComparedEntries.Missed.Add(key, entry2);
					toCompare.RecentCompareResult.ComparedEntries.Additional.Add(key, entry2);
					if (reportWriter != null)
					{
						reportWriter.WriteLine(LabelPath + "#MissedEntry: " + key.ToString() + " - " + entry2.AsString);
					}
					RecentCompareResult.Equivalent = false;
					toCompare.RecentCompareResult.Equivalent = false;
				}
			}
			#endregion

			#region compare child segments

			foreach (Object key in ChildSegmentList.Keys)
			{
				PDBSegment pdbSegment1 = (PDBSegment) ChildSegmentList[key];
	
				if (toCompare.HasChildSegment(key) == true)
				{
					PDBSegment pdbSegment2 = (PDBSegment) toCompare.ChildSegmentList[key];
					if (pdbSegment1.GetType() == pdbSegment2.GetType())
					{
						pdbSegment1.Compare(pdbSegment2, reportWriter);
						// The child counts as Identical or Different according to its own
						// IdenticalCommonElements after the recursive compare.
						if (pdbSegment1.RecentComparedSegmentsAreIdentical == true)
						{
							RecentCompareResult.ComparedChildSegments.Identical.Add(key, pdbSegment1);
							toCompare.RecentCompareResult.ComparedChildSegments.Identical.Add(key, pdbSegment2);
						}
						else
						{
							RecentCompareResult.ComparedChildSegments.Different.Add(key, pdbSegment1);
							toCompare.RecentCompareResult.ComparedChildSegments.Different.Add(key, pdbSegment2);
							if (reportWriter != null)
							{
								reportWriter.WriteLine(LabelPath + "#DifferentChild: " + key.ToString());
							}
							// A different child breaks equivalence only if it is itself not
							// equivalent; for example, a child differing only in an ignored entry
							// keeps the parents equivalent.
							if (pdbSegment1.RecentCompareResult.Equivalent == false)
							{
								RecentCompareResult.Equivalent = false;
								toCompare.RecentCompareResult.Equivalent = false;
							}
						}
					}
					else
					{
						// Children of different types are not compared recursively; both are
						// marked non-equivalent directly.
						RecentCompareResult.ComparedChildSegments.Different.Add(key, pdbSegment1);
						toCompare.RecentCompareResult.ComparedChildSegments.Different.Add(key, pdbSegment2);
						if (reportWriter != null)
						{
							reportWriter.WriteLine(LabelPath + "#DifferentChild: " + key.ToString());
						}
						pdbSegment1.RecentCompareResult.Equivalent = false;
						pdbSegment2.RecentCompareResult.Equivalent = false;
						RecentCompareResult.Equivalent = false;
						toCompare.RecentCompareResult.Equivalent = false;
					}
				}
				else
				{
					RecentCompareResult.ComparedChildSegments.Additional.Add(key, pdbSegment1);
					toCompare.RecentCompareResult.ComparedChildSegments.Missed.Add(key, pdbSegment1);
					if (reportWriter != null)
					{
						reportWriter.WriteLine(LabelPath + "#AdditionalChild: " + key.ToString());
					}
					pdbSegment1.RecentCompareResult.Equivalent = false;
					toCompare.RecentCompareResult.Equivalent = false;
					RecentCompareResult.Equivalent = false;
				}
			}

			foreach (object key in toCompare.ChildSegmentList.Keys)
			{
				if (HasChildSegment(key) == false)
				{
					PDBSegment pdbSegment2 = (PDBSegment) toCompare.ChildSegmentList[key];
					RecentCompareResult.ComparedChildSegments.Missed.Add(key, pdbSegment2);
					toCompare.RecentCompareResult.ComparedChildSegments.Additional.Add(key, pdbSegment2);
					if (reportWriter != null)
					{
						reportWriter.WriteLine(LabelPath + "#MissedChild: " + key.ToString() + " - " + pdbSegment2.labelVar);
					}
					pdbSegment2.RecentCompareResult.Equivalent = false;
					toCompare.RecentCompareResult.Equivalent = false;
					RecentCompareResult.Equivalent = false;
				}
			}
			#endregion

			#region compare conditioned child segments

			// Conditioned children are keyed by their position (0, 1, 2...) as assigned in
			// ReadFrom, so they are paired by order of appearance rather than by condition.
			foreach (Object key in ConditionedChildSegmentList.Keys)
			{
				PDBSegment pdbSegment1 = (PDBSegment) ConditionedChildSegmentList[key];
	
				if (toCompare.HasConditionedChildSegment(key) == true)
				{
					PDBSegment pdbSegment2 = (PDBSegment) toCompare.ConditionedChildSegmentList[key];
					if (pdbSegment1.GetType() == pdbSegment2.GetType())
					{
						pdbSegment1.Compare(pdbSegment2, reportWriter);
						if (pdbSegment1.RecentComparedSegmentsAreIdentical == true)
						{
							RecentCompareResult.ComparedConditionedChildSegments.Identical.Add(key, pdbSegment1);
							toCompare.RecentCompareResult.ComparedConditionedChildSegments.Identical.Add(key, pdbSegment2);
						}
						else
						{
							RecentCompareResult.ComparedConditionedChildSegments.Different.Add(key, pdbSegment1);
							toCompare.RecentCompareResult.ComparedConditionedChildSegments.Different.Add(key, pdbSegment2);
							if (reportWriter != null)
							{
								reportWriter.WriteLine(LabelPath + "#DifferentChild: " + key.ToString());
							}
							if (pdbSegment1.RecentCompareResult.Equivalent == false)
							{
								RecentCompareResult.Equivalent = false;
								toCompare.RecentCompareResult.Equivalent = false;
							}
						}
					}
					else
					{
						RecentCompareResult.ComparedConditionedChildSegments.Different.Add(key, pdbSegment1);
						toCompare.RecentCompareResult.ComparedConditionedChildSegments.Different.Add(key, pdbSegment2);
						if (reportWriter != null)
						{
							reportWriter.WriteLine(LabelPath + "#DifferentChild: " + key.ToString());
						}
						pdbSegment1.RecentCompareResult.Equivalent = false;
						pdbSegment2.RecentCompareResult.Equivalent = false;
						RecentCompareResult.Equivalent = false;
						toCompare.RecentCompareResult.Equivalent = false;
					}
				}
				else
				{
					RecentCompareResult.ComparedConditionedChildSegments.Additional.Add(key, pdbSegment1);
					toCompare.RecentCompareResult.ComparedConditionedChildSegments.Missed.Add(key, pdbSegment1);
					if (reportWriter != null)
					{
						reportWriter.WriteLine(LabelPath + "#AdditionalChild: " + key.ToString());
					}
					RecentCompareResult.Equivalent = false;
					pdbSegment1.RecentCompareResult.Equivalent = false;
					toCompare.RecentCompareResult.Equivalent = false;
				}
			}

			foreach (object key in toCompare.ConditionedChildSegmentList.Keys)
			{
				if (HasConditionedChildSegment(key) == false)
				{
					PDBSegment pdbSegment2 = (PDBSegment) toCompare.ConditionedChildSegmentList[key];
					RecentCompareResult.ComparedConditionedChildSegments.Missed.Add(key, pdbSegment2);
					toCompare.RecentCompareResult.ComparedConditionedChildSegments.Additional.Add(key, pdbSegment2);
					if (reportWriter != null)
					{
						reportWriter.WriteLine(LabelPath + "#MissedChild: " + key.ToString() + " - " + pdbSegment2.labelVar);
					}
					RecentCompareResult.Equivalent = false;
					pdbSegment2.RecentCompareResult.Equivalent = false;
					toCompare.RecentCompareResult.Equivalent = false;
				}
			}
			#endregion
		}

		/// <summary>
		/// Applies the same three-way classification as Compare to two SortedLists of strings,
		/// comparing values with string.Equals. It touches no Equivalent flag, every value must be
		/// a string or the cast throws, and StringForReport prefixes each report line.
		/// </summary>
		internal static void CompareSpecificEntries(ComparisonResult_Classification FirstCompareResult, ComparisonResult_Classification SecondCompareResult, SortedList FirstList, SortedList SecondList, StreamWriter ReportWriter, string StringForReport)
		{
			foreach (object key in FirstList.Keys)
			{
				string entry1 = (string) FirstList[key];
	
				if (SecondList.ContainsKey(key) == true)
				{
					string entry2 = (string) SecondList[key];
					if (entry1.Equals(entry2) == true)
					{
						FirstCompareResult.Identical.Add(key, entry1);
						SecondCompareResult.Identical.Add(key, entry2);
					}
					else
					{
						FirstCompareResult.Different.Add(key, entry1);
						SecondCompareResult.Different.Add(key, entry2);
						if (ReportWriter != null)
						{
							ReportWriter.WriteLine(StringForReport + "#Different: " + key.ToString() + " - ('" + entry1 + "')  !=  ('" + entry2 + "')");
						}
					}
				}
				else
				{
					FirstCompareResult.Additional.Add(key, entry1);
					SecondCompareResult.Missed.Add(key, entry1);
					if (ReportWriter != null)
					{
						ReportWriter.WriteLine(StringForReport + "#Additional: " + key.ToString() + " - " + entry1);
					}
				}
			}

			foreach (object key in SecondList.Keys)
			{
				if (FirstList.ContainsKey(key) == false)
				{
					FirstCompareResult.Missed.Add(key, (string) SecondList[key]);
					SecondCompareResult.Additional.Add(key, (string) SecondList[key]);
					if (ReportWriter != null)
					{
						ReportWriter.WriteLine(StringForReport + "#Missed: " + key.ToString() + " - " + (string) SecondList[key] );
					}
				}
			}
		}

		/// <summary>
		/// The base version only recurses into plain and conditioned children; an override that
		/// does not call it stops the descent below that segment.
		/// </summary>
		public virtual void EvaluateReferences()
		{
			foreach (PDBSegment pdbSegment in ChildSegmentList.Values)
			{
				pdbSegment.EvaluateReferences();
			}
			foreach (PDBSegment pdbSegment in ConditionedChildSegmentList.Values)
			{
				pdbSegment.EvaluateReferences();
			}
		}

		/// <summary>
		/// Reads from the opening '{' up to the matching '}'. Nested IF blocks consume their own
		/// braces through their recursive ReadFrom, so a '}' reaching this loop closes this
		/// segment. ReadSubLines overrides must likewise consume any nested blocks they open.
		/// </summary>
		public virtual void ReadFrom(PDBLineScanner pdbLineScanner)
		{
			if (enclosingPDBVar.logWriter == null)
			{
				throw new ApplicationException("Reading a PDB segment from a file presupposes a LogWriter - error in " + LabelPath);
			}

			bool reading = true;
			bool eof = false;// eof of pdb stream or close brace found
			PDBSegment_IF conditionedChildSegment;

			pdbLineScannerVar = pdbLineScanner;
			string readLineValue = pdbLineScannerVar.ReadLine(true);

			if (readLineValue == null)
			{
				throw new ApplicationException("Missing line after line no. " + Convert.ToString(pdbLineScannerVar.CurrentLineNumber));
			}

			// The returned line must equal "{" exactly; any other content on that line is an
			// error.
			if (readLineValue.Equals("{") == false)
			{
				throw new ApplicationException("Error while reading expected opening brace in line " + pdbLineScannerVar.CurrentLineNumber);
			}
			numberOfLineWithOpeningBraceVar = pdbLineScannerVar.CurrentLineNumber;

			LogStartOfSegment();

			while (reading)
			{
				readLineValue = pdbLineScannerVar.ReadLine(true);  // with omittion of comment lines
				if (readLineValue == null)
				{
					throw new ApplicationException("Missing expected line after line no. " + Convert.ToString(pdbLineScannerVar.CurrentLineNumber));
				}
				

				// The eof flag ends the loop after this iteration, once the closing line number is
				// recorded and logged.
				if (readLineValue.Equals("}") == true)
				{
					eof = true;
					numberOfLineWithClosingBraceVar = pdbLineScannerVar.CurrentLineNumber;
					LogEndOfSegment();
				}
				
				
				else if (PDB.IFSegmentOpenedBy(readLineValue) == true)
				{
					// The IF child gets this segment as its base, parses its condition from the
					// opening line and reads its own block. It is then stored under the current
					// conditioned count, so keys run 0, 1, 2 in file order.
					conditionedChildSegment = new PDBSegment_IF(enclosingPDBVar, this);
					conditionedChildSegment.AssignBaseSegment(this);
					conditionedChildSegment.ParseCondition(readLineValue);
					conditionedChildSegment.ReadFrom(pdbLineScannerVar);
					AddConditionedChildSegment(ConditionedChildSegmentCount, conditionedChildSegment);
				}

				else
				{
					// All other lines go to the subclass hook. The base hook ignores them, so a
					// plain PDBSegment reads its braces but keeps no entries.
					ReadSubLines(readLineValue, this);
				}
				if (eof == true)
				{
					reading = false;
				}
			}
		}

		/// <summary>
		/// Hook for subclass-specific line parsing; TargetSegment is the segment receiving the
		/// parsed content.
		/// </summary>
		internal virtual void ReadSubLines(string Line, PDBSegment TargetSegment)
		{
		}
		
		/// <summary>
		/// Validates the plain children in insertion order and merges each child's result into this
		/// one; a child rejected by IsAllowedChildSegmentType becomes an error here. Conditioned
		/// children are not visited. One child error makes the error count non-zero, which skips
		/// SpecificValidation here and in every ancestor, because each ancestor merges that error
		/// in turn.
		/// </summary>
		public virtual ValidationResult Validate()
		{
			if (enclosingPDBVar.logWriter == null)
			{
				throw new ApplicationException("Validating a PDBSegment presupposes a LogWriter - error in " + LabelPath);
			}

			// Cleared first so that repeated Validate calls do not accumulate earlier findings.
			recentValidateResultVar.Clear();

			foreach (Object childSegmentKey in orderedChildSegmentKeyList)
			{
				PDBSegment childSegment = GetChildSegment(childSegmentKey);
				if (IsAllowedChildSegmentType(childSegment) == true)
				{
					childSegment.Validate();
					recentValidateResultVar.MergeWith(childSegment.RecentValidateResult);
				}
				else
				{
					ValidationErrorDetected("'" + labelVar + "' is not allowed to contain a child segment of type '" + childSegment.GetType().Name + "' : " + childSegment.LabelPath);
				}
			}
			// validate the segment level specific contents only, when no errors occurred on sublevels

			if (recentValidateResultVar.CountOfAllIncludedErrors == 0)
			{
				SpecificValidation();
				for (int index = 0; index < ChildSegmentCount; index++)
				{
					recentValidateResultVar.MergeWith(GetChildSegmentByIndex(index).RecentValidateResult);
				}
			}

			return RecentValidateResult;
		}

		/// <summary>
		/// The error goes into this segment's result; a parent sees it only when it merges this
		/// result during its own Validate.
		/// </summary>
		public void ValidationErrorDetected(string errorValue)
		{
			recentValidateResultVar.AddError(errorValue);
			enclosingPDBVar.logWriter.Log(LogWriter.VerbosenessEnum.Error, errorValue);
		}

		public void ValidationWarningDetected(string warningValue)
		{
			recentValidateResultVar.AddWarning(warningValue);
			enclosingPDBVar.logWriter.Log(LogWriter.VerbosenessEnum.Warning, warningValue);
		}

		/// <summary>
		/// Emits the label, "{", the entries as key=value, the child segments, the conditioned
		/// child segments and "}", each list in insertion order. With indentationValue "\t", a
		/// segment directly under the PDB starts at column 0, its entries and children at one tab,
		/// and its grandchildren's entries at two tabs.
		/// </summary>
		public virtual void WriteTo(StreamWriter strWriter, string indentationValue, string currentIndentation)
		{
			if (ParentSegment is PDB)
			{
				// avoid indentation of level and child levels
				currentIndentation = "";
			}
			strWriter.WriteLine(currentIndentation + labelVar);
			strWriter.WriteLine(currentIndentation + "{");
			WriteEntriesTo(strWriter, currentIndentation + indentationValue);
			WriteChildSegmentsTo(strWriter, indentationValue, currentIndentation + indentationValue);
			WriteConditionedChildSegmentsTo(strWriter, indentationValue, currentIndentation + indentationValue);
			strWriter.WriteLine(currentIndentation + "}");
		}		

		/// <summary>
		/// A duplicate key is logged as a warning and replaced, and the key moves to the end of the
		/// order: adding "b" again to [a, b, c] yields [a, c, b] with the new entry.
		/// </summary>
		public void AddEntry(object key, PDBEntry entry)
		{
			if (EntryList.ContainsKey(key))
			{
				enclosingPDBVar.logWriter.Log(LogWriter.VerbosenessEnum.Warning, CurrentLineNumber, "Entry with the key '" + key.ToString() + "' already exists in this segment - overwrite with new one");
				RemoveEntry(key);
			}
			EntryList.Add(key, entry);
			orderedEntryKeyList.Add(key);
		}

		public PDBEntry GetEntry(object key)
		{
			// Returns null both for an unknown key and for a stored value that is not a PDBEntry.
			return EntryList[key] as PDBEntry;
		}

		public PDBEntry GetEntryByIndex(int index)
		{
			// The index follows insertion order, not sorted key order; an index out of range
			// throws from the ArrayList.
			return EntryList[orderedEntryKeyList[index]] as PDBEntry;
		}

		public object GetEntryKey(int index)
		{
			return orderedEntryKeyList[index];
		}

		public bool HasEntry(object key)
		{
			return (EntryList.ContainsKey(key));
		}

		public void RemoveEntry(object key)
		{
			// Both lists stay in step; removing an absent key changes neither.
			OrderedEntryKeyList.Remove(key);
			EntryList.Remove(key);
		}

		/// <summary>
		/// An existing key is logged as an error and removed before the type check runs. An allowed
		/// segment is then appended and gets this segment as its parent, while a rejected one
		/// throws.
		/// </summary>
		public virtual void AddChildSegment(object key, PDBSegment segment)
		{
			if (ChildSegmentList.ContainsKey(key))
			{
				enclosingPDBVar.logWriter.Log(LogWriter.VerbosenessEnum.Error, "Child Segment with the key '" + key.ToString() + "' already exists in this segment - overwrite with '" + segment.labelVar + "'");
				RemoveChildSegment(key);
			}
			if (IsAllowedChildSegmentType(segment) == true)
			{
				ChildSegmentList.Add(key, segment);
				orderedChildSegmentKeyList.Add(key);
				segment.parentSegment = this;
			}
			else
			{
				throw new ApplicationException("It is not allowed to append an instance of type '" + segment.GetType().Name + "' as a child to an instance of type '" + GetType().Name + "'");
			}
		}

		public PDBSegment GetChildSegment(object key)
		{
			return ChildSegmentList[key] as PDBSegment;
		}

		public PDBSegment GetChildSegmentByIndex(int index)
		{
			return ChildSegmentList[orderedChildSegmentKeyList[index]] as PDBSegment;
		}

		public object GetChildSegmentKey(int index)
		{
			return orderedChildSegmentKeyList[index];
		}

		public bool HasChildSegment(object key)
		{
			return (ChildSegmentList.ContainsKey(key));
		}

		public virtual void RemoveChildSegment(object key)
		{
			orderedChildSegmentKeyList.Remove(key);
			ChildSegmentList.Remove(key);
		}

		public void AddConditionedChildSegment(object key, PDBSegment segment)
		{
			// Same duplicate and type rules as AddChildSegment, applied to the conditioned list.
			if (ConditionedChildSegmentList.ContainsKey(key))
			{
				enclosingPDBVar.logWriter.Log(LogWriter.VerbosenessEnum.Error, "Conditioned child segment with the key '" + key.ToString() + "' already exists in this segment - overwrite with '" + segment.labelVar + "'");
				RemoveConditionedChildSegment(key);
			}
			if (IsAllowedChildSegmentType(segment) == true)
			{
				ConditionedChildSegmentList.Add(key, segment);
				orderedConditionedChildSegmentKeyList.Add(key);
				segment.parentSegment = this;
			}
			else
			{
				throw new ApplicationException("It is not allowed to append an instance of type '" + segment.GetType().Name + "' as a conditioned child to an instance of type '" + GetType().Name + "'");
			}
		}

		public PDBSegment GetConditionedChildSegment(object key)
		{
			return ConditionedChildSegmentList[key] as PDBSegment;
		}

		public PDBSegment GetConditionedChildSegmentByIndex(int index)
		{
			return ConditionedChildSegmentList[orderedConditionedChildSegmentKeyList[index]] as PDBSegment;
		}

		public object GetConditionedChildSegmentKey(int index)
		{
			return orderedConditionedChildSegmentKeyList[index];
		}

		public bool HasConditionedChildSegment(object key)
		{
			return (ConditionedChildSegmentList.ContainsKey(key));
		}

		public void RemoveConditionedChildSegment(object key)
		{
			orderedConditionedChildSegmentKeyList.Remove(key);
			ConditionedChildSegmentList.Remove(key);
		}
		#endregion

		#region protected methods
		//Labels, entries or child segments intentionally not included the equivalence check
		protected virtual bool IgnoredInEquivalenceCheck(string entryKey)
		{
			// The base class exempts no key, so every differing entry breaks equivalence.
			return false;
		}

		protected virtual bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			// The base class accepts every type; this check guards both adding children and
			// Validate.
			return true;
		}

		protected virtual bool IsAllowedEntryKey(string candidate)
		{
			return true;
		}		

		protected virtual void LogStartOfSegment()
		{
			// Overridable so subclasses can word the start and end messages; both messages carry
			// the line numbers recorded by ReadFrom.
			enclosingPDBVar.logWriter.Log(LogWriter.VerbosenessEnum.Minimal, numberOfLineWithOpeningBraceVar, "Start of a new segment detected in line " + numberOfLineWithOpeningBraceVar);
		}

		protected virtual void LogEndOfSegment()
		{
			enclosingPDBVar.logWriter.Log(LogWriter.VerbosenessEnum.Minimal, numberOfLineWithClosingBraceVar, "End of segment detected in line " + (numberOfLineWithClosingBraceVar) + " (segment was started in line " + numberOfLineWithOpeningBraceVar + ")");
		}

		protected virtual void SpecificValidation()
		{
			//
			// base implementation does not perform any segment specific validation
			//
		}

		protected virtual void WriteChildSegmentsTo(StreamWriter strWriter, string indentationValue, string currentIndentation)
		{
			// Children are written in insertion order, not in sorted key order.
			foreach (Object childSegmentKey in orderedChildSegmentKeyList)
			{
				((PDBSegment) ChildSegmentList[childSegmentKey]).WriteTo(strWriter, indentationValue, currentIndentation);
			}
		}
		
		protected virtual void WriteConditionedChildSegmentsTo(StreamWriter strWriter, string indentationValue, string currentIndentation) 
		{
			foreach (Object childSegmentKey in orderedConditionedChildSegmentKeyList)
			{
				((PDBSegment) ConditionedChildSegmentList[childSegmentKey]).WriteTo(strWriter, indentationValue, currentIndentation);
			}
		}

		protected virtual void WriteEntriesTo(StreamWriter strWriter, string indentation)      
		{
			foreach (Object entryKey in orderedEntryKeyList)
			{
				PDBEntry entry = EntryList[entryKey] as PDBEntry;
				// Each entry is written as key=value, with the value taken from the entry's
				// AsString.
				strWriter.WriteLine(indentation + entryKey.ToString() + "=" + entry.AsString);
			}
		}
		#endregion

		#region properties

		public int ChildSegmentCount
		{
			get
			{
				return ChildSegmentList.Count;
			}
		}

		public ICollection ChildSegmentKeyList
		{
			get
			{
				return ChildSegmentList.Keys;
			}
		}

		public PDBSegment ComparedPDBSegment
		{
			get
			{
				return comparedPDBSegment;
			}
		}
		
		public int ConditionedChildSegmentCount
		{
			get
			{
				return ConditionedChildSegmentList.Count;
			}
		}

		public int CurrentLineNumber
		{
			get
			{
				return pdbLineScannerVar.CurrentLineNumber;
			}
		}

		public int EntryCount
		{
			get
			{
				return EntryList.Count;
			}
		}

		public bool IsCopy
		{
			// true if all references to contained PDBSegments are referred to copies
			// (avoids invalid references to processing segments in original PDB files)
			get
			{
				return isCopy;
			}
		}

		/// <summary>
		/// Walks up through the parents, and the root contributes its label twice: a root labelled
		/// "R" gives "R.R", and its child "Add" gives "R.R.Add".
		/// </summary>
		public virtual string LabelPath
		{
			get
			{
				string pathString;
				if (parentSegment != null)
				{
					pathString = parentSegment.LabelPath;
				}
				else
				{
					pathString = labelVar;
				}
				return pathString + "." + labelVar;
			}
		}

		public int NumberOfLineWithOpeningBrace
		{
			get
			{
				return numberOfLineWithOpeningBraceVar;
			}
		}

		public int NumberOfLineWithClosingBrace
		{
			get
			{
				return numberOfLineWithClosingBraceVar;
			}
		}

		public ArrayList OrderedEntryKeyList 
		{
			get
			{
				return orderedEntryKeyList;
			}
		}

		public ArrayList OrderedChildSegmentKeyList 
		{
			get
			{
				return orderedChildSegmentKeyList;
			}
		}

		public ArrayList OrderedConditionedChildSegmentKeyList 
		{
			get
			{
				return orderedConditionedChildSegmentKeyList;
			}
		}

		public PDBSegment ParentSegment 
		{
			get
			{
				return parentSegment;
			}
		}

		public virtual bool RecentComparedSegmentsAreIdentical 
		{
			get
			{
				// Reports the IdenticalCommonElements flag of the last Compare result, which is
				// reset at the start of each Compare.
				return RecentCompareResult.IdenticalCommonElements;
			}
		}

		public ValidationResult RecentValidateResult 
		{
			get
			{
				return recentValidateResultVar;
			}
		}
		#endregion

		#region attributes
		public string labelVar;
		public ComparisonResult_Segment RecentCompareResult;

		/// <summary>
		/// Assigned by subclasses; its logWriter receives the reading, validation and duplicate-key
		/// messages.
		/// </summary>
		protected PDB enclosingPDBVar;
		protected int numberOfLineWithOpeningBraceVar;
		protected int numberOfLineWithClosingBraceVar;
		protected ValidationResult recentValidateResultVar;
		// needs to be 1 for level items in level tree "level"
		protected int treeViewImageIndexVar;
		/// <summary>
		/// Kept from ReadFrom; CurrentLineNumber reads through it and therefore needs ReadFrom to
		/// have run on this segment first.
		/// </summary>
		protected PDBLineScanner pdbLineScannerVar;

		/// <summary>
		/// The counterpart from the most recent Compare, set on both sides.
		/// </summary>
		private PDBSegment comparedPDBSegment;

		private bool isCopy;
		
		private PDBSegment parentSegment;

		/// <summary>
		/// Insertion-order twins of the SortedLists below; every add and remove must update both
		/// members of a pair.
		/// </summary>
		private ArrayList orderedEntryKeyList;
		private ArrayList orderedChildSegmentKeyList;
		private ArrayList orderedConditionedChildSegmentKeyList;
		/// <summary>
		/// Keys within one SortedList must be mutually comparable, or adding a key throws.
		/// </summary>
		private SortedList EntryList;
		private SortedList ChildSegmentList;
		private SortedList ConditionedChildSegmentList;
		#endregion
	}
}
