using System;

namespace JalmeNia
{
    /// <summary>
    /// One set of parameter definitions, which result in an CANopen index
    /// (Generic object found in a PDB.)
    /// </summary>
    public class PDBSegment_Index : PDBParameter
	{
		// attributes
		private string index;
		/// <summary>
		/// An empty string means the segment covers the whole index and not a single sub index.
		/// </summary>
		private string subIndex;
		public PDBSegment_ParamType referencedDefaultParamTypeVar;
		public PDBSegment_TxtGroup referencedSelTxtGroupVar;

		/// <summary>
		/// Creates a new PDB segment for a local parameter inside a PDB instance.
		/// </summary>
		/// <param name="enclosingPDB">
		/// the PDB object this segment belongs to
		/// </param>
		public PDBSegment_Index(PDB enclosingPDB)
		{
			enclosingPDBVar = enclosingPDB;  // with this, allow access to PDB object etc.
			labelVar = "Index";        // this is used in the treeview etc.
			// set the index and subindex values
			this.index = "";
			this.subIndex = "";
		}
		/// <summary>
		/// This method is used to recursively have the references to other segments evaluated 
		/// from all known segments and references therein.
		/// </summary>
		public override void EvaluateReferences()
		{
			// try to get reference to a default param type instance
			PDBEntry foundEntry = this.GetEntry(ParameterTypeStr);
			// Every index must name a ParamType that is already read, so DefaultParamTypes has to
			// be filled before references are evaluated.
			if (foundEntry != null)
			{
				string refDefaultParamType = foundEntry.AsString;
				if (enclosingPDBVar.DefaultParamTypes.HasChildSegment(refDefaultParamType))
				{
					this.referencedDefaultParamTypeVar = (PDBSegment_ParamType) enclosingPDBVar.DefaultParamTypes.GetChildSegment(refDefaultParamType);
					// keep track on relation
					this.referencedDefaultParamTypeVar.AddRelatedParameter(this);
				}
				else
				{
					// for valid PDB a DefaultParamType must exist  
					throw new System.ApplicationException("Error in index " + this.Index+ " : " + this.SubIndex + " : could not find the DefaultParamType");
				}
			}
			else
			{
				throw new System.ApplicationException("Error in index " + this.Index + ":" + this.SubIndex + " : no entry 'ParamType' found");
			}

			// try to get reference to selektive text group
			foundEntry = this.GetEntry(SelTxtRefStr);
			if (foundEntry != null)
			{
				string refSelTxtGroup = foundEntry.AsString;
				// SelTxtGroups may be null; the reference then stays unresolved and only a warning
				// is logged.
				if (enclosingPDBVar.SelTxtGroups != null && enclosingPDBVar.SelTxtGroups.HasChildSegment(refSelTxtGroup))
				{
					this.referencedSelTxtGroupVar = (PDBSegment_TxtGroup) enclosingPDBVar.SelTxtGroups.GetChildSegment(refSelTxtGroup);
					// keep track on relation
					this.referencedSelTxtGroupVar.AddRelatedParameter(this);
				}
				// for valid PDB a TxtGroup must exist, but for backward compatibility
				// a message in the log window is more suitable atm
				if (referencedSelTxtGroupVar == null)
				{
					enclosingPDBVar.logWriter.Log(MessageType.Warning, "Index" + Index + ":" + SubIndex + " : could not create reference to a SelektTextGroup");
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
			// I<Index>:<SubIndex> line
			strWriter.WriteLine(currentIndentation + "I" + this.Index.PadLeft(4, '0') + ":" + this.SubIndex);
			strWriter.WriteLine(currentIndentation + "{");
			// call the base method to write the entries and child segments
			// in additional increased indentation, which gets passed to all 
			// sub elements
			this.WriteEntriesTo(strWriter, currentIndentation + indentationValue); 
			strWriter.WriteLine(currentIndentation + "}");
		}

		/// <summary>
		/// This method returns true, if there is in this object
		/// either an entry under the given key or 
		/// there is an related object holding such an entry and 
		/// this object has no explicite entry with the given key.
		/// There is no default value available for Index Segments...
		/// </summary>
		/// <param name="key">
		/// Something to search for in this object.
		/// </param>
		/// <returns>
		/// true when either an entry is found, otherwise false
		/// </returns>
		public override bool HasOwnOrReferencedEntry(object key)
		{
			// A local entry takes precedence, and only a ParamType resolved by EvaluateReferences
			// gives a fallback; before that, only own entries count.
			if (this.HasEntry(key))
				return true;
			else if(referencedDefaultParamTypeVar != null)
				return referencedDefaultParamTypeVar.HasEntry(key);           // could return true or false
			else
				return false;
		}

		/// <summary>
		/// This method returns the entry for the given key.
		/// Should the current object hold an explicite entry get it,
		/// otherwise the default value of a related object is returned.
		/// </summary>
		/// <param name="key">
		/// The key for accessing the data.
		/// </param>
		/// <returns>
		/// The entry found under the respective key.
		/// Could be null in case there is nothing found.
		/// </returns>
		public override PDBEntry GetOwnOrReferencedEntry(object key)
		{
			PDBEntry returnValue;
			// try to get explicite entry first
			returnValue = this.GetEntry(key);
			if (returnValue == null && referencedDefaultParamTypeVar != null)
			{
				returnValue = referencedDefaultParamTypeVar.GetEntry(key);
			}
			return returnValue;
		}

		/// <summary>
		/// This function produces an identifier string from a hexadecimal index value
		/// and a decimal value of a subindex.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="subIndex"></param>
		/// <returns></returns>
		public static string IdentifierStringFrom(string index, string subIndex)
		{
			// The padding keeps string order equal to numeric order, for example ("20A","5") gives
			// "I020A_005", which sorts before "I2000_000". An empty sub index pads to "000", so
			// "I2000" and "I2000:0" share one key.
			if (PDB.IsHexString(index))
			{
				// pad with '0' becomes important for sorting...
				return("I" + index.PadLeft(4, '0') + "_" + subIndex.PadLeft(3,'0'));
			}
			else
			{
				throw new System.ApplicationException("'" + index + "' is not a hexadecimal number!");
			}
		}
		protected override void LogStartOfSegment()
		{
			string segmentIdentifier = "I" + this.Index.PadLeft(4, '0');
			if (!this.SubIndex.Equals(""))
				segmentIdentifier = segmentIdentifier + ":" + this.SubIndex;
			segmentIdentifier = segmentIdentifier + " {";
			enclosingPDBVar.logWriter.Log(MessageType.Info, numberOfLineWithOpeningBraceVar, segmentIdentifier);
		}
		protected override void LogEndOfSegment()
		{
			string segmentIdentifier = "} I" + this.Index.PadLeft(4, '0');
			if (!this.SubIndex.Equals(""))
				segmentIdentifier = segmentIdentifier + ":" + this.SubIndex;
			if (ChildSegmentCount > 0)
				segmentIdentifier = segmentIdentifier + " / " + ChildSegmentCount.ToString() + 
					" child segment(s) ";
			if (ConditionedChildSegmentCount > 0)
				segmentIdentifier = segmentIdentifier + " / " + ConditionedChildSegmentCount.ToString() +
					" conditioned child segment(s)";
			if (EntryCount > 0)
				segmentIdentifier = segmentIdentifier + " / " + EntryCount.ToString() +
					" entries";
			enclosingPDBVar.logWriter.Log(MessageType.Info, numberOfLineWithClosingBraceVar, segmentIdentifier);
		}
		/// <summary>
		/// During base validation this method checks, that relevant texts "Text[x]" are defined at all
		/// for all array elements.
		/// </summary>
		protected override void CheckTxtList()
		{
			// only for base indices we expect a structure type of simple variable, array or record
			if (!DefinesSubIndex)
			{
				if (HasOwnOrReferencedEntry(StructureTypeStr))
				{
					// it has a structure type entry, so we can check some things concerning the 
					// contained texts
					if (GetOwnOrReferencedEntry(StructureTypeStr).AsString.ToUpper().Equals("ARRAY"))
					{
						// Now, if it is an array, we have to check whether for each element Text[x] exists...
						try
						{
							// A missing ArrayElementCount throws on AsString; the catch turns
							// that, or a non-numeric count, into one validation error.
							int elementCount = Convert.ToInt32(GetOwnOrReferencedEntry(ArrayElementCountStr).AsString);
							for (int counter = 1; counter <= elementCount; counter++)
							{
								bool foundText = false;
								if (this.HasText(counter))
								{
									foundText = true;
								}
								// it is valid to encode all entries as Text[0], too
								if (foundText == false && this.HasText(0))
								{
									foundText = true;
								}
								if (foundText == false)
								{
									this.ValidationErrorDetected("Index segment " +
										this.Index + ":" + this.SubIndex + " does not contain expected entry 'Text[" + counter.ToString() + "]'");
								}
							}
						}
						catch 
						{
							this.ValidationErrorDetected("Error while checking Text entries in " + this.LabelPath);
						}
					}
					// beside array there is also record possible, which do not need such entries as Text[1], Text[2]...
				}
				else
				{
					// for simple variables at least Text[0] must exist !
					if (!this.HasText(0))
					{
						this.ValidationErrorDetected("Index segment " +
							this.Index + " does not contain expected entry 'Text[0]=...'");
					}
					else
					{
						if (this.GetText(0).Trim().Equals(""))
						{
							this.ValidationWarningDetected("Index segment " +
								this.Index + " contains empty string as value for 'Text[0]'");
						}
					}
				}




			}
			else
			{
				// A sub index segment only needs its own Text[n]; a missing one is a warning, not
				// an error.
				if (!this.HasText(SubIndexAsDecimal))
				{
					this.ValidationWarningDetected("Index segment " +
						this.Index + ":" + this.SubIndex + " does not contain expected entry 'Text[" + this.SubIndex + "]=...'");
				}
				else
				{
					if (this.GetText(SubIndexAsDecimal).Trim().Equals(""))
					{
						this.ValidationWarningDetected("Index segment " +
							this.Index + ":" + this.SubIndex + " contains empty string as value for 'Text[" + this.SubIndex + "]'");
					}

				}
			}

		}

		/// <summary>
		/// The index of this index segment as a hexadecimal string
		/// </summary>
		public string Index
		{
			get
			{
				return index;
			}
			set
			{
				// Index is assigned before SubIndex while reading, so this label usually has no
				// sub index part yet, and SubIndex later rebuilds it.
				string helpString = value.Trim();
				// this property accepts only hexadecimal numbers
				if (PDB.IsHexString(helpString))
				{
					// the label is used in the treeview of the main form
					index = helpString;
					helpString = "I" + helpString;
					if (!this.SubIndex.Equals(""))
					{
						helpString = helpString + " : " + this.SubIndex;
					}
					labelVar = helpString;
				}
				else
				{
					throw new System.ApplicationException("String '" + value + "' cannot be assigned as new Index because it is not a hexadecimal number!");
				}
			}
		}
		/// <summary>
		/// The index of this index segment as a decimal value
		/// </summary>
		public int IndexAsDecimal
		{
			get
			{
				// Returns 0 for an unset index, so an empty index and index 0 cannot be told
				// apart.
				if (this.Index.Equals(""))
					return 0;
				else
					return PDB.ConvertHexadecimalStringToInteger(this.Index);
			}
		}
		/// <summary>
		/// The subindex of this index segment as a string version of
		/// a decimal value
		/// </summary>
		public string SubIndex
		{
			get
			{
				return subIndex;
			}
			set
			{
				string helpString = value.Trim();
				// this property accepts empty string (if no subindex is specified) or 
				// decimal numbers as input
				if (helpString.Equals("") || PDB.IsNumber(helpString))
				{
					// the label is used in the treeview of the main form
					if (!helpString.Equals(""))
					{
						labelVar = "I" + this.Index + " : " + helpString;
					}
					else
					{
						labelVar = "I" + this.Index;
					}
					subIndex = helpString;
				}
				else
				{
					throw new System.ApplicationException("Value (" + value + ") cannot be assigned as new SubIndex because it is not a decimal number!");
				}
			}
		}
		/// <summary>
		/// The subindex of this index segment as a decimal value
		/// </summary>
		public int SubIndexAsDecimal
		{
			get
			{
				if (!this.SubIndex.Equals(""))
					return Convert.ToInt32(this.SubIndex);
				else
					return 0;
			}
		}
		/// <summary>
		/// Returns true, if this index instance defines an sub index ("x:y")
		/// </summary>
		public bool DefinesSubIndex
		{
			get
			{
				// Uses the field directly; "0" counts as defining a sub index, while an empty
				// string does not.
				if (this.subIndex.Equals(""))
					return false;
				else
					return true;
			}
		}

		/// <summary>
		/// Returns true, if this index segment references
		/// a selektive text group
		/// </summary>
		public bool HasSelTxtRef
		{
			get
			{
				if (this.HasEntry(SelTxtRefStr))
					return true;
				else
					return false;
			}
			
		}

		/// <summary>
		/// returns the referenced default parameter type instance - if available
		/// </summary>
		public PDBSegment_ParamType ReferencedDefaultParamType
		{
			get { return referencedDefaultParamTypeVar; }
		}
		/// <summary>
		/// returns the referenced selecktive text group instance - if available
		/// </summary>
		public PDBSegment_TxtGroup ReferencedSelTxtGroup
		{
			get { return referencedSelTxtGroupVar; }
		}
	}
}
