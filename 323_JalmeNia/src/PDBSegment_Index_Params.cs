using System;
using System.Collections;
using System.IO;

namespace JalmeNia
{
    /// <summary>
    /// The collection of all index parameter segments in a PDB instance
    /// (A segment within a PDB, and the container for the index entries.)
    /// </summary>
    public class PDBSegment_Index_Params : PDBSegment
    {
		// attributes
	    private ArrayList mainIndexList;
	    /// <summary>
	    /// Kept in parallel with mainIndexList: each distinct index is added to both at the same
	    /// time, so their counts match while the data is consistent.
	    /// </summary>
	    private ArrayList decimalMainIndexList;
		/// <summary>
		/// Filled only by determineIndexInfoList; it is empty until validation runs.
		/// </summary>
		private System.Collections.SortedList indexObjectInfoList;

		/// <summary>
		/// Creates a new PDB segment for the index parameter segments inside a PDB instance.
		/// </summary>
		/// <param name="enclosingPDB">
		/// The PDB instance this segment belongs to.
		/// </param>
		public PDBSegment_Index_Params(PDB enclosingPDB)
		{
			enclosingPDBVar = enclosingPDB;  // with this, allow access to PDB object etc.
			labelVar = "Index_Params";        // this is used in the treeview etc.
			// initialize helper objects
			mainIndexList = new ArrayList();
			decimalMainIndexList = new ArrayList();
			indexObjectInfoList = new SortedList();
        }

		public override void AddChildSegment(object key, PDBSegment segment)
		{
			// Segments of other types (such as IF) are stored in the child list as well, but the
			// index lists are not updated for them.
			base.AddChildSegment(key, segment);
			PDBSegment_Index addedIndexSegment = segment as PDBSegment_Index;
			if (addedIndexSegment != null)
			{
				// Only the first segment of an index is added to the lists; further sub indices of
				// the same index are not added again.
				if (! this.decimalMainIndexList.Contains(addedIndexSegment.IndexAsDecimal))
				{
					this.decimalMainIndexList.Add(addedIndexSegment.IndexAsDecimal);
					this.mainIndexList.Add(addedIndexSegment.Index);
				}
			}
		}


		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			// we need to call a method of the owner inside the PDB structure
			// to proceed - information is Index x
			if (isIndexSegmentStart(line))
			{
				// determine index and subindex expected in this line
				// of format I<Index>:<SubIndex> e.g. I2000:12
				string currentIndex = "";
				string currentSubIndex = "";
				try
				{
					// "I2000:12" splits into "2000" and "12"; with no colon the sub index stays
					// empty.
					string[] indexValues = line.Substring(1).Split(':');
					currentIndex = indexValues[0].Trim();
					if (indexValues.Length > 1)
					{
						currentSubIndex = indexValues[1];
						currentSubIndex = currentSubIndex.Trim();
					}
					else
					{
						currentSubIndex = "";
					}
				}
				catch (System.Exception error)
				{
					throw new System.ApplicationException("Error while determining Index and/or SubIndex in line " + this.pdbLineScannerVar.CurrentLineNumber.ToString(), error);
				}

				// create an instance of this type
				PDBSegment_Index childSegment = 
					new PDBSegment_Index(enclosingPDBVar);

				// initialize the hexadecimal values to make them sortable
				childSegment.Index = currentIndex;
				childSegment.SubIndex = currentSubIndex;

				// convert the information in deep children
				childSegment.ReadFrom(pdbLineScannerVar);

				// determine the reference key for this kind of segment
				string childSegmentIdentifier = PDBSegment_Index.IdentifierStringFrom(currentIndex, currentSubIndex);
				// The duplicate check runs after the body was read, so line numbers in the error
				// refer to the end of the segment.
				if (targetSegment.HasChildSegment(childSegmentIdentifier))
				{
					throw new System.ApplicationException("Index " + childSegment.Index + 
						" : " + childSegment.SubIndex + 
						" already exists (multiply defined?) - line " + targetSegment.CurrentLineNumber.ToString());
				}
				//append child segment to logical tree
				targetSegment.AddChildSegment(childSegmentIdentifier, childSegment);
			}
			else
			{
				throw new System.ApplicationException("Unexpected child element (Index expected) in line " + this.pdbLineScannerVar.CurrentLineNumber.ToString());
			}
		}

		/// <summary>
		/// Using this method the existence of an index segment can be verified. If there are more than
		/// one segment for various subindices only true is returned if that combination of 
		/// Index and subindex exist.
		/// The return value is always false if no such segment exist or no PDB was read at all.
		/// </summary>
		/// <param name="hexadecimalIndex">
		/// The hexadecimal index value to be queried for
		/// </param>
		/// <param name="decimalSubIndex">
		/// The decimal sub-index value to be queried for
		/// </param>
		/// <returns>
		/// true / false
		/// </returns>
		public bool HasIndexSegmentWith(string hexadecimalIndex, string decimalSubIndex)
		{
			if (PDB.IsHexString(hexadecimalIndex) && PDB.IsNumber(decimalSubIndex))
			{
				string childSegmentIdentifier = PDBSegment_Index.IdentifierStringFrom(hexadecimalIndex, decimalSubIndex);
				// Uses the padded key, so "20a"/"5" only finds a match when the stored index was
				// written with the same letter case.
				if (this.GetChildSegment(childSegmentIdentifier) is PDBSegment_Index)
					return true;
				else
					return false;
			}
			else
			{
				throw new System.ApplicationException("Input parameters (" + hexadecimalIndex + ";" + decimalSubIndex + ") are not of expected format!");
			}
		}
		/// <summary>
		/// Using this method the existence of at least one index segment can be verified.
		/// The return value is always false if there is no such segment or no PDB was read at all.
		/// </summary>
		/// <param name="hexadecimalIndex">
		/// The hexadecimal index value to be queried for
		/// </param>
		/// <returns>
		/// true / false
		/// </returns>
		public bool HasIndexSegmentWith(string hexadecimalIndex)
		{
			if (PDB.IsHexString(hexadecimalIndex))
			{
				// Exact string match: "0x2000", "02000" or a change in letter case does not match
				// "2000".
				return(this.mainIndexList.Contains(hexadecimalIndex));
			}
			else
			{
				throw new System.ApplicationException("Input parameter (" + hexadecimalIndex + ") is not a hexadecimal number!");
			}
		}
		/// <summary>
		/// Using this method the existence of at least one index segment can be verified.
		/// The return value is always false if there is no such segment or no PDB was read at all.
		/// </summary>
		/// <param name="decimalIndex">
		/// The hexadecimal index value converted to decimal to be queried for
		/// </param>
		/// <returns>
		/// true / false
		/// </returns>
		public bool HasIndexSegmentWith(int decimalIndex)
		{
			// Case and padding do not matter here, so this overload is more tolerant than the
			// string version.
			return(this.decimalMainIndexList.Contains(decimalIndex));
		}
		/// <summary>
		/// Using this method any index segment which matches both arguments can be retrieved as an object.
		/// The return value is null if there is no such segment or no PDB was read at all.
		/// For all other cases the only returned object should be of type PDBSegment_Index.
		/// </summary>
		/// <param name="hexadecimalIndex">
		/// The hexadecimal index value to be queried for
		/// </param>
		/// <param name="decimalSubIndex">
		/// The decimal sub-index value to be queried for
		/// </param>
		/// <returns>
		/// index segment / null
		/// </returns>
		public PDBSegment_Index GetIndexSegmentWith(string hexadecimalIndex, string decimalSubIndex)
		{
			if (PDB.IsHexString(hexadecimalIndex) && PDB.IsNumber(decimalSubIndex))
			{
				string childSegmentIdentifier = PDBSegment_Index.IdentifierStringFrom(hexadecimalIndex, decimalSubIndex);
				if (this.GetChildSegment(childSegmentIdentifier) is PDBSegment_Index)
					return this.GetChildSegment(childSegmentIdentifier) as PDBSegment_Index;
				else
					return null;
			}
			else
			{
				throw new System.ApplicationException("Input parameters (" + hexadecimalIndex + ";" + decimalSubIndex + ") are not of expected format!");
			}
		}
		/// <summary>
		/// Using this method any index segment which matches both arguments can be retrieved as an object.
		/// The return value is null if there is no such segment or no PDB was read at all.
		/// For all other cases the only returned object should be of type PDBSegment_Index.
		/// </summary>
		/// <param name="decimalIndex">
		/// The hexadecimal index value to be queried for
		/// </param>
		/// <param name="decimalSubIndex">
		/// The decimal sub-index value to be queried for
		/// </param>
		/// <returns>
		/// index segment / null
		/// </returns>
		public PDBSegment_Index GetIndexSegmentWith(int decimalIndex, int decimalSubIndex)
		{
			PDBSegment_Index foundSegment = null;
			// Linear scan over all children; returns the first match in child order.
			for (int counter = 0; counter < this.ChildSegmentCount; counter++)
			{
				PDBSegment_Index currentChild = this.GetChildSegmentByIndex(counter) as PDBSegment_Index;
				if (currentChild != null && currentChild.IndexAsDecimal == decimalIndex && currentChild.SubIndexAsDecimal == decimalSubIndex)
				{
					foundSegment = currentChild;
					break;
				}
			}
			return foundSegment;
		}
		/// <summary>
		/// Using this method a list of index segment which match the argument can be retrieved as an object.
		/// The return value is empty if there is no such segment or no PDB was read at all.
		/// </summary>
		/// <param name="hexadecimalIndex">
		/// The hexadecimal index value to be queried for
		/// </param>
		/// <returns>
		/// list of index segments with zero or more elements
		/// </returns>
		public ArrayList GetAllIndexSegmentsWith(string hexadecimalIndex)
		{
			if (PDB.IsHexString(hexadecimalIndex))
			{
				ArrayList foundSegments = new ArrayList();
				for (int counter = 0; counter < this.ChildSegmentCount; counter++)
				{
					PDBSegment_Index currentChild = this.GetChildSegmentByIndex(counter) as PDBSegment_Index;
					if (currentChild != null && currentChild.Index.Equals(hexadecimalIndex))
					{
						foundSegments.Add(currentChild);
					}
				}
				return foundSegments;
			}
			else
			{
				throw new System.ApplicationException("Input parameter (" + hexadecimalIndex + ") is not of expected format!");
			}
		}

		/// <summary>
		/// Using this method a list of index segment which match the argument can be retrieved as an object.
		/// The return value is empty if there is no such segment or no PDB was read at all.
		/// </summary>
		/// <param name="decimalIndex">
		/// The hexadecimal index value converted to decimal to be queried for
		/// </param>
		/// <returns>
		/// list of index segments with zero or more elements
		/// </returns>
		public ArrayList GetAllIndexSegmentsWith(int decimalIndex)
		{
			ArrayList foundSegments = new ArrayList();
			for (int counter = 0; counter < this.ChildSegmentCount; counter++)
			{
				PDBSegment_Index currentChild = this.GetChildSegmentByIndex(counter) as PDBSegment_Index;
				if (currentChild != null && currentChild.IndexAsDecimal == decimalIndex)
				{
					foundSegments.Add(currentChild);
				}
			}
			return foundSegments;
		}

		/// <summary>
		/// Our collections are sorted a bit differently to the "default" collections, so we 
		/// need own version of this to assure keeping those sorted collecions in sync with actual data.
		/// </summary>
		/// <param name="key"></param>
		public override void RemoveChildSegment(object key)
		{
			PDBSegment_Index segToBeRemoved = this.GetChildSegment(key) as PDBSegment_Index;
			// The index is removed from the lists only when it is the last segment of that index,
			// so other sub indices of the same index stay listed.
			if (segToBeRemoved != null && 
				decimalMainIndexList.Contains(segToBeRemoved.IndexAsDecimal) &&
				GetAllIndexSegmentsWith(segToBeRemoved.IndexAsDecimal).Count < 2)
			{
				// there is exactly one such segment registered, so we can delete it safely
				this.mainIndexList.Remove(segToBeRemoved.Index);
				this.decimalMainIndexList.Remove(segToBeRemoved.IndexAsDecimal);
			}
			base.RemoveChildSegment(key);
		}

		/// <summary>
		/// Validation by calling ValidateSegment actually returns true if the result is error free
		/// or only contains Hints and Warnings. This method adds some more checks.
		/// </summary>
		protected override void SpecificValidation()
		{
			/* 
			 * StructureType and Arrange validation approach:
			 * - for each index (subindex 0 included) its kind of structure has to be expected
			 * - Arrays are used "directly" for root indices (without any sub index)
			 * - Arrays are used when "local" for sub index 0, too
			 * - for indices with sub indices only, the root index can be omitted
			 * - Records has to be defined at sub-index 0 or at the root index for an index
			 * - sub-indices of one index must not have different structure types
			 */ 


			// establish different kinds of often used information
			// current segment is an Index_Params segment, so find out about possible index values
			mainIndexList.Sort();
			// Both lists are sorted so that later comparisons and the MainIndexList output have a
			// fixed order.
			decimalMainIndexList.Sort();
			// Rebuilt on every validation, so segments added or removed since the last run are
			// taken into account.
			this.determineIndexInfoList();

			string structureKind = "";
			string testString = "";
			foreach (string currentIndex in indexObjectInfoList.Keys)
			{
				IndexObjectInfo currentIndexObject = indexObjectInfoList[currentIndex] as IndexObjectInfo;
				if (currentIndexObject.HasSingleSegment)
				{
					if (currentIndexObject.HasSubIndexZeroSegment ||
						currentIndexObject.NonZeroSubIndexSegments.Count > 0)
					{
						currentIndexObject.SingleSegment.ValidationErrorDetected(
							"Not allowed constellation for index " + currentIndex + " - both exist: a 'single' segment and at least one segment specifying a sub index");
					}
					else
					{
						// Throws when neither the segment nor its ParamType has a StructureType,
						// because GetOwnOrReferencedEntry then returns null.
						testString = currentIndexObject.SingleSegment.GetOwnOrReferencedEntry("StructureType").AsString.ToUpper();
						if (!testString.Equals("ARRAY") &&
							!testString.Equals("SIMPLEVAR"))
						{
							currentIndexObject.SingleSegment.ValidationErrorDetected(
								"Index " + currentIndex +" does not define any sub index, thus it must be 'SimpleVar' or 'Array', but '" + testString + "' is not allowed");
						}
						if (testString.Equals("ARRAY"))
						{
							currentIndexObject.IsArray = true;
						}
						else
						{
							currentIndexObject.IsArray = false;
						}
					}
				}
				else if (currentIndexObject.HasSubIndexZeroSegment)
				{
					// definition defines a sub index 0 segment, so it must be "Array" or "Record"
					structureKind = "";
					// Only the own entry is checked here; an inherited StructureType from the
					// ParamType does not count as present.
					if (!currentIndexObject.SubIndexZeroSegment.HasEntry("StructureType"))
					{
						// per convention it could omitted for "Array"
						structureKind = "ARRAY";
					}
					else
					{
						if (currentIndexObject.SubIndexZeroSegment.GetEntry("StructureType").AsString.ToUpper().Equals("ARRAY"))
						{
							// per convention it could omitted for "Array" so we give a hint
							// but use the entry in TryToParseIndexValues...
							currentIndexObject.SubIndexZeroSegment.ValidationWarningDetected(
								"Index segment " + currentIndex + ":0 specifies sub index 0 - per convention it should not contain 'StructureType=Array'");
						}
						// Reads own entries first, so only an own StructureType set to Array
						// causes the warning above.
						structureKind = currentIndexObject.SubIndexZeroSegment.GetOwnOrReferencedEntry("StructureType").AsString.ToUpper();
					}
					if (!structureKind.Equals("ARRAY") &&
						!structureKind.Equals("RECORD"))
					{
						currentIndexObject.SubIndexZeroSegment.ValidationErrorDetected(
							"Index " + currentIndex +" defines sub indices, thus sub index 0 must be 'Array' or 'Record', but '" + structureKind + "' is not allowed");
					}
					else
					{
						if (structureKind.Equals("ARRAY"))
						{
							currentIndexObject.IsArray = true;
						}
						else
						{
							currentIndexObject.IsArray = false;
						}
						// now check, whether all sub index structure types match 
						testString = "";

						// Sub indices without their own StructureType are not compared, since they
						// take it from sub index 0.
						foreach (int key in currentIndexObject.NonZeroSubIndexSegments.Keys)
						{
							PDBSegment_Index subIndexSegment = currentIndexObject.NonZeroSubIndexSegments[key] as PDBSegment_Index;
							if (subIndexSegment.HasEntry("StructureType"))
							{
								testString = subIndexSegment.GetEntry("StructureType").AsString.ToUpper();
								if (structureKind != testString)
								{
									subIndexSegment.ValidationWarningDetected(
										"Warning: In index " + currentIndex +
										" sub-indices exist with different values for entry 'StructureType': \n" +
										" from sub index 0 '" + structureKind + "' is derived, but valid value for sub-index " +
										subIndexSegment.SubIndex + " is '" + testString + "'");
								}
							}
						}
					}
				}
				else
				{
					// there is no single and no sub index 0 entry, so the nonzero sub indecies must be existing
					bool isFirstElement = true;
					structureKind = "";
					testString = "";
                    foreach (int key in currentIndexObject.NonZeroSubIndexSegments.Keys)
                    {
                        PDBSegment_Index subIndexSegment = currentIndexObject.NonZeroSubIndexSegments[key] as PDBSegment_Index;
						// Includes the ParamType fallback, so every non-zero sub index must
						// resolve a StructureType.
						testString = subIndexSegment.GetOwnOrReferencedEntry("StructureType").AsString.ToUpper();
						if (isFirstElement == true)
						{
							structureKind = testString;
							if ( !structureKind.Equals("ARRAY") &&
								!structureKind.Equals("RECORD"))
							{
								subIndexSegment.ValidationErrorDetected(
									"Index " + currentIndex +" defines sub indices without sub index 0, thus sub index " +  subIndexSegment.SubIndex + " must be 'Array' or 'Record', but '" + structureKind + "' is not allowed");
							}
							else
							{
								// Stays true after an invalid first kind, so the next sub index is
								// judged again as the first one.
								isFirstElement = false;
								if (structureKind.Equals("ARRAY"))
								{
									currentIndexObject.IsArray = true;
								}
								else
								{
									currentIndexObject.IsArray = false;
								}
							}
						}
						else
						{
							if (structureKind != testString)
							{
								subIndexSegment.ValidationErrorDetected(
									"In index " + currentIndex +" sub-indices exist with different entries for StructureType: \n" +
									" previouly detected value is " + structureKind + ", but valid value " + 
									"for sub-index " + subIndexSegment.SubIndex + " is " + testString);
								// Stops after the first mismatch, so only one error is reported
								// per index.
								break;
							}
						}                        
                    }


				}
			}


			// now we evaluated the indices with their sub indices in detail and reported anything inconsistent
			// and detected the "ARRAY" indicies

			// After the individual checks passed without error, there are per convention another 
			// step required for the indices sub segments which are declared as array
			if (this.recentValidateResultVar.CountOfAllIncludedErrors == 0)
			{
				// there is no error reported so far, so the start condition for 
				// potentially stable data helds true, now we may use some auxiliary 
				// information from index info object to provide consistency check
				if (this.indexObjectInfoList.Count == mainIndexList.Count &&
					decimalMainIndexList.Count == mainIndexList.Count)
				{
					// now start to do the array sub index check
					foreach (string currentIndex in this.indexObjectInfoList.Keys)
					{
						IndexObjectInfo currentIndexObject = indexObjectInfoList[currentIndex] as IndexObjectInfo;
						// An array checked only at sub index 0 has no elements to compare and is
						// skipped.
						if (currentIndexObject.IsArray && currentIndexObject.NonZeroSubIndexSegments.Count > 0)
						{
							// for valid list objects there must not be an empty NonZeroSubIndexSegments list
							PDBSegment_Index indexSegment = null;
							// test all of them, whether they have identical values
							foreach (int status in currentIndexObject.NonZeroSubIndexSegments.Keys)
							{
								PDBSegment_Index iterationSegment = currentIndexObject.NonZeroSubIndexSegments[status] as PDBSegment_Index;
								if (indexSegment == null)
								{
									// take first one as pattern - perhaps there is a better approach to this
									indexSegment = iterationSegment;
								}
								else
								{
									// Every element is compared with the first non-zero sub index,
									// so a wrong first element shows up as errors in all others.
									iterationSegment.Compare(indexSegment, null);
									if (iterationSegment.RecentCompareResult.ComparedEntries.Different.Count > 0)
									{
										iterationSegment.ValidationErrorDetected(
											"Sub index " +
											iterationSegment.SubIndex + " and sub index " + indexSegment.SubIndex + " of array index " + currentIndex + " have different values in one or more entries");
									}
									if (iterationSegment.RecentCompareResult.ComparedEntries.Additional.Count > 0)
									{
										iterationSegment.ValidationErrorDetected(
											"Sub index " + iterationSegment.SubIndex + " contains more entries than sub index " +
											indexSegment.SubIndex + " in array index " + currentIndex);
									}
									if (iterationSegment.RecentCompareResult.ComparedEntries.Missed.Count > 0)
									{
										iterationSegment.ValidationErrorDetected(
											"Sub index " + iterationSegment.SubIndex + " contains less entries than sub index " +
											indexSegment.SubIndex + " in array index " + currentIndex);
									}
									if (iterationSegment.BitTxtCount != indexSegment.BitTxtCount)
									{
										iterationSegment.ValidationErrorDetected(
											"Sub index " +
											indexSegment.SubIndex + " and sub index " + iterationSegment.SubIndex + " of array index " + currentIndex + " have different count of BitTxt's");
									}
									if (iterationSegment.SelTxtCount != indexSegment.SelTxtCount)
									{
										iterationSegment.ValidationErrorDetected(
											"Sub index " +
											indexSegment.SubIndex + " and sub index " + iterationSegment.SubIndex + " of array index " + currentIndex + " have different count of SelTxt's");
									}
								}
							}
						}
					}
				}
				else
				{
					// data is inconsistent 
					throw new System.ApplicationException("Inconsistent data detected during segment specific validation!");
				}
			}
		}


		/// <summary>
		/// This method is the one to be called for writing the information from the
		/// current instance in PDB syntax.
		/// </summary>
		/// <param name="strWriter">
		/// The StreamWriter object to be used for writing the information to the stream/file
		/// </param>
		/// <param name="indentationValue">
		/// The (static) indentation value to be used - e.g. four blanks.
		/// </param>
		/// <param name="currentIndentation">
		/// The current indentation string - e.g. for the entries it is indentationValue + indentationValue ...
		/// </param>
		public override void WriteTo(System.IO.StreamWriter strWriter, string indentationValue, string currentIndentation)
		{
			// at least needs special treatment for 
			// "Index_Params" line

			strWriter.WriteLine(currentIndentation + "Index_Params");
			strWriter.WriteLine(currentIndentation + "{");
			// call the base method to write the child segments,
			// which are of the only expected child type Index
			this.WriteChildSegmentsTo(strWriter, indentationValue, currentIndentation + indentationValue); 
			strWriter.WriteLine(currentIndentation + "}");
		}
		protected override void LogStartOfSegment()
		{
			enclosingPDBVar.logWriter.Log(MessageType.Info, numberOfLineWithOpeningBraceVar, "Index_Params: {");
		}
		protected override void LogEndOfSegment()
		{
			enclosingPDBVar.logWriter.Log(MessageType.Info, numberOfLineWithClosingBraceVar, "} - started in line " + numberOfLineWithOpeningBraceVar.ToString());
		}
		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			// only PDBSegment_Index and PDBSegment_IF are valid child segments for Index_Params
            if (candidate is PDBSegment_Index || candidate is PDBSegment_IF)
            {
                return true;
            }
			else
			{
				return false;
			}
		}

		/// <summary>
		/// This method is used to detect index segments in a line from PDB or PDB stream...
		/// </summary>
		/// <param name="PDBLine">
		/// The line to test for Lanrovel index segments 
		/// </param>
		/// <returns>
		/// true / false
		/// </returns>
		private bool isIndexSegmentStart(string PDBLine)
		{
			// format is I22ff:003 or I2626
			if (PDBLine.StartsWith("I"))
			{
				// "I22ff:003" splits into "22ff" and "003".
				string[] lineParts = PDBLine.Substring(1).Split(':');
				string testValue = lineParts[0].Trim();
				// negative tests first

				if (lineParts.Length > 2)
				{
					return false; // more than one colon ist not valid
				}
				else if (!PDB.IsHexString(testValue))
				{
					return false; // index is not hexadecimal 
				}
				else if (lineParts.Length == 1)
				{
					return true;  // no colon detected - should be OK
				}
				else if (!PDB.IsHexString(lineParts[1].Trim()))
				{
					// The sub index is checked here as hex, but the SubIndex setter later accepts
					// only decimal, so "I2000:1A" passes this check and then fails there.
					return false;  // second part is not hexadecimal
				}
				else
				{
					return true;   // second part is hexadecimal, too. 
				}
			}
			else
			{
				return false;
			}
		}
		internal void determineIndexInfoList()
		{
			// reset the helper object - when something was read into this object before
			indexObjectInfoList = new System.Collections.SortedList();

			// check, which index and sub index values are actually represented here
			PDBSegment_Index currentIndexSegment;

			// Children that are not index segments (such as IF) are skipped here.
			foreach (object currentIndexKey in OrderedChildSegmentKeyList)
			{
				currentIndexSegment = this.GetChildSegment(currentIndexKey) as PDBSegment_Index;
				if (currentIndexSegment == null)
					continue;
				// Keys are the raw hex strings, so sorting is by text; for example "A00" sorts
				// after "2000".
				if (!indexObjectInfoList.ContainsKey(currentIndexSegment.Index))
				{
					IndexObjectInfo newInfoObject = new IndexObjectInfo();
					newInfoObject.AddIndex(currentIndexSegment);
					indexObjectInfoList.Add(currentIndexSegment.Index, newInfoObject);
				}
				else
				{
					(indexObjectInfoList[currentIndexSegment.Index] as IndexObjectInfo).AddIndex(currentIndexSegment);
				}
			}
		}

		/// <summary>
		/// returns a list containing all main index values the object holds
		/// </summary>
		public ArrayList MainIndexList
		{
			get
			{
				// make sure things are sorted
				this.mainIndexList.Sort();
				return mainIndexList;
			}
		}
		/// <summary>
		/// returns the information object containing several interpretations of the hiearchical 
		/// organization of all index child segments
		/// </summary>
		public SortedList IndexObjectInfoList
		{
			get
			{
				return indexObjectInfoList;
			}
		}
    }
}
