/*
 * Stores class names taken from a '|'-separated text piece, keeping the raw text in the base
 * entry, and compares two entries by their names regardless of order.
 */
using System;
using System.Collections;

namespace JalmeNia
{
	public class PDBSlotClasses : PDBEntry
	{
		public ArrayList Classes;	
		
		public PDBSlotClasses()
		{
			this.Classes = new ArrayList();
		}

		public PDBSlotClasses(string partOfLine)
		{
			this.asStringVar = partOfLine;
			this.Classes = new ArrayList();
			// Each piece is trimmed; empty pieces are kept, so "A||B" yields "A", "", "B".
			string[] lineArray= partOfLine.Split('|');
			for (int n = 0; n < lineArray.Length; n++)
			{
				this.Classes.Add(lineArray[n].Trim());
			}
		}


		/// <summary>
		/// Equal counts plus mutual containment are required; any other entry type throws.
		/// </summary>
		public override bool IsIdenticalWith(PDBEntry toCompare) 
		{
			bool boolVar = true;
			if (toCompare is PDBSlotClasses)
			{
				PDBSlotClasses otherEntry =(PDBSlotClasses) toCompare;
				if (this.Classes.Count == otherEntry.Classes.Count) 
				{
					foreach (string name in this.Classes)
					{
						if (otherEntry.Classes.Contains(name) == false)
						{
							boolVar = false;
							break;//quit foreach loop
						}
					}
					foreach (string name in otherEntry.Classes)
					{
						if (this.Classes.Contains(name) == false)
						{
							boolVar = false;
							break;//quit foreach loop
						}
					}
				}
				else boolVar = false;
				return boolVar;
			}
			else throw new System.ApplicationException("Wrong argument type for comparing PDBSlotClasses");
		}
		public override  string DisplayText
		{
			get 
			{
				string showName="Entry (SlotClasses): ";
				foreach (string name in this.Classes)
				{
					// Every name gets a trailing separator, e.g. A and B give "Entry
					// (SlotClasses): A / B / ".
					showName = showName +name +" / ";
				}
				return showName;
			}
		}
	}
}
