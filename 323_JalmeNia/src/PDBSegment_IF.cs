using System;
using System.IO;

namespace JalmeNia
{
	/// <summary>
	/// One conditioned segment (IF...) of several in a PDB object.
	/// Contains entries and further conditioned segments
	/// (Generic object)
	/// </summary>
	public class PDBSegment_IF : PDBSegment
	{
		//attributes
		/// <summary>
		/// first expression part in the parsed condition
		/// </summary>
		public string FirstExpression;
		/// <summary>
		/// the operator (=, !=) of the parsed condition
		/// </summary>
		public string Operator;
		/// <summary>
		/// the second expression part of the parsed condition
		/// </summary>
		public string SecondExpression;
	    /// <summary>
	    /// Stays null unless ReadFrom finds the keyword ELSE on the line right after the closing
	    /// brace.
	    /// </summary>
	    private PDBSegment_ELSE elseSegmentVar;
		private PDBSegment parentSegment;
		/// <summary>
		/// Must be set through AssignBaseSegment before ReadFrom, because plain entry lines are
		/// passed to this segment's ReadSubLines.
		/// </summary>
		private PDBSegment baseSegment;

		/// <summary>
		/// creates a new PDB segment for IF inside a PDB instance
		/// </summary>
		/// <param name="enclosingPDB">
		/// The PDB object this segment belongs to.
		/// </param>
		public PDBSegment_IF(PDB enclosingPDB, PDBSegment parentSegment) : base()
		{
			enclosingPDBVar = enclosingPDB; // with this, allow access to PDB object etc.
			labelVar = "IF";       // this is used in the treeview etc.
	        elseSegmentVar = null;		    // no ELSE segment for this instance now
			baseSegment = null;        // will allow right decoding of segment types
			this.parentSegment = parentSegment; // will be used to assess parent class specific entries
		}

		/// <summary>
		/// This method is used to allow creation of IF segments at deeper levels and 
		/// resolving of index sub segments at these levels, too.
		/// </summary>
		/// <param name="baseSegment"></param>
		public void AssignBaseSegment(PDBSegment baseSegment)
		{
			// Nested IF segments inherit the base segment of their parent, so an IF base would
			// make every plain line parse as IF content instead of the real segment type.
			if (baseSegment is PDBSegment_IF)
			{
				throw new System.ApplicationException("BaseSegment of IF segment is not allowed to be an IF segment again !");
			}
			else
			{
				this.baseSegment = baseSegment;
			}
		}

		/// <summary>
		/// This method is used to recursively have the references to other segments evaluated 
		/// from all known segments and references therein.
		/// </summary>
		public override void EvaluateReferences()
		{
			base.EvaluateReferences();
			if (elseSegmentVar != null)
			{
				elseSegmentVar.EvaluateReferences();
			}
		}

		/// <summary>
		/// this method is used for reading the typical conditional segment:
		/// could be called recursively again if IF is allowed as sub segment
		/// </summary>
		/// <param name="pdbLineScanner">
		/// A reference to the line scanner of the current PDB itself.
		/// </param>
		public override void ReadFrom(PDBLineScanner pdbLineScanner)
		{
			// Kept so that nested segments and the ELSE lookahead share one scanner position.
			pdbLineScannerVar = pdbLineScanner;
			// for internal use
			bool isInside = true;
			bool isClosed = false;

			// the first line read is expected to be starting brace
			string currentPDBLine = pdbLineScannerVar.ReadLine(true);
			if (currentPDBLine == null)
			{
				throw new System.ApplicationException("Missing line after line no. " + Convert.ToString(pdbLineScannerVar.CurrentLineNumber));
			}
			else if (!currentPDBLine.Equals("{"))
			{
				throw new System.ApplicationException("Error while reading opening bracket in IF segment in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
			}
			else
			{
				// register the line no. where the segment starts
				numberOfLineWithOpeningBraceVar = pdbLineScannerVar.CurrentLineNumber;
				LogStartOfSegment();
			}

			while (isInside)
			{
				// Lines are consumed until the matching closing brace; nested IF segments read
				// their own braces, so only this level's brace ends the loop.
				currentPDBLine = pdbLineScannerVar.ReadLine(true);
				if (currentPDBLine == null)
				{
					throw new System.ApplicationException("Could not read expected line no. " + Convert.ToString(pdbLineScannerVar.CurrentLineNumber + 1));
				}
				else
				{
					if (currentPDBLine.Equals("}"))
					{
						isClosed = true;
						// register the line no. where the segment ends
						numberOfLineWithClosingBraceVar = pdbLineScannerVar.CurrentLineNumber;
						LogEndOfSegment();
					}
					else if (PDB.IFSegmentOpenedBy(currentPDBLine))
					{
						//decode the condition of the IF segment
						// create an instance of IF segment
						PDBSegment_IF childSegment;

						// The child gets the same base segment, so index or menu lines inside
						// nested conditions are decoded like those at top level.
						childSegment = new PDBSegment_IF(enclosingPDBVar, this);
						childSegment.AssignBaseSegment(this.baseSegment);
						childSegment.ParseCondition(currentPDBLine);

						// convert the information in deep children
						childSegment.ReadFrom(pdbLineScannerVar);
						//append child segment to logical tree
						this.AddConditionedChildSegment(this.ConditionedChildSegmentCount, childSegment);
					}
					else
					{
						// we assume that each entry is set only once so no need for a multiple value store
						this.baseSegment.ReadSubLines(currentPDBLine, this);
					}
					// The closing brace is handled in the same pass that reads it, so the loop
					// ends without reading past it.
					if (isClosed)
					{
						// stop the loop
						isInside = false;
					}
				}
			}
			// note that an IF segment can be followed by one single ELSE segment
	        currentPDBLine = pdbLineScannerVar.ReadLine(true);
			// One line of lookahead: an end of file here is an error even though the IF itself was
			// complete.
			if (currentPDBLine == null)
			{
				throw new System.ApplicationException("Could not read expected line no. " + Convert.ToString(pdbLineScannerVar.CurrentLineNumber + 1));
			}
			else if (currentPDBLine.Equals("ELSE"))
	        {
	            // Only a single ELSE is supported; a second ELSE line would reach the base segment
	            // as an ordinary line.
	            elseSegmentVar = new PDBSegment_ELSE(enclosingPDBVar, this);
				elseSegmentVar.AssignBaseSegment(this.baseSegment);

	            elseSegmentVar.ReadFrom(pdbLineScannerVar);
	        }
			else 
			{
				// revert lineCount
				pdbLineScannerVar.DecrementReaderLinePosition();
			}
		}
		protected override void LogStartOfSegment()
		{
			enclosingPDBVar.logWriter.Log(MessageType.Info, numberOfLineWithOpeningBraceVar, "Start of a new IF segment detected");
		}
		protected override void LogEndOfSegment()
		{
			enclosingPDBVar.logWriter.Log(MessageType.Info, numberOfLineWithClosingBraceVar, "End of IF segment detected (segment was started in line " + numberOfLineWithOpeningBraceVar.ToString() + ")");
			// Image index 1 is set only when the closing brace was seen, so the tree marks fully
			// read IF segments.
			treeViewImageIndexVar = 1;
		}
		protected override void WriteEntriesTo(System.IO.StreamWriter strWriter, string indentation)
		{
			// Entries are written in their recorded order, not sorted, so a read and write round
			// trip keeps the layout.
			foreach (object key in this.OrderedEntryKeyList)
			{
				string helpKey = key.ToString().ToUpper();
				// modify output, if it is an "Slot.xClasses"  entry
				if (helpKey.StartsWith("SLOTS.") && helpKey.EndsWith("CLASSES"))
				{
					// despite describtion in fb2cdvi.pdf an additional pair of " must be used in written PDB
					strWriter.WriteLine(indentation + key.ToString() + "=\"" + GetEntry(key).AsString + "\"");
				}
				else
				{
					strWriter.WriteLine(indentation + key.ToString() + "=" + GetEntry(key).AsString);
				}
			}
		}

		/// <summary>
		/// this method is used to parse the condition of the IF segment
		/// </summary>
		/// <param name="line">
		/// The line from the PDB file/stream which contains the instruction
		/// </param>
		public void ParseCondition(string line)
		{
			// expected format e.g.
			// IF ($RefPointNcmImpulse == TRUE)
			labelVar = line.Trim();
			// Takes everything after the first "IF", so "IF ($A == 1)" becomes "($A == 1)".
			line = line.Substring(line.IndexOf("IF") + 2).Trim();
			if (line.StartsWith("(") && line.EndsWith(")"))
			{
				// Removes only the outer parentheses; inner ones stay in the expressions.
				line = line.Substring(1, line.Length - 2).Trim();
				// split into elements
				int positionOfEqual = line.IndexOf("==");
				int positionOfNotEqual = line.IndexOf("!=");

				if (positionOfEqual > -1)
				{
					// found "==" operator
					Operator = "==";
					FirstExpression = line.Substring(0, positionOfEqual).Trim();
					SecondExpression = line.Substring(positionOfEqual + 2).Trim();
				}
                // Checked after "==", so a line containing both operators ends up split at "!=". A
                // condition with neither leaves all three fields unchanged, without an exception.
                if (positionOfNotEqual > -1)
                {
                    // found "!=" operator
                    Operator = "!=";
                    FirstExpression = line.Substring(0, positionOfNotEqual).Trim();
                    SecondExpression = line.Substring(positionOfNotEqual + 2).Trim();
                }
			}
            else
            {
                // Also thrown when the parentheses are missing, for example "IF $A == 1".
                throw new System.ApplicationException("Error while decoding condition of IF segment");
            }
		}
		/// <summary>
		/// the ELSE segment attached to this IF segment (could be null if not existing)
		/// </summary>
	    public PDBSegment_ELSE ElseSegment
	    {
	        get { return elseSegmentVar; }
	    }
    }
}
