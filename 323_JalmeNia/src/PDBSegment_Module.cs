/*
 * Reads a Module block whose body may hold only two assignments: a Type of FIF or AIF, and a
 * Classes value stored as a PDBSlotClasses entry. It rejects nested segments and conditioned
 * lines.
 */
using System;

namespace JalmeNia
{
	/// <summary>
	/// PDBSegment derivating class <Module>
	/// </summary>
	public class PDBSegment_Module : PDBSegment
	{
		#region variables 
		private string type = null;		// module type (AIF or FIF)
		#endregion

		/// <summary>
		/// Initializes a new instance of the PDBSegment_Module class.
		/// </summary>
		public PDBSegment_Module(PDB enclosingPDB) : base()
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = "Module";
		}
		#region implementation of abstract PDBSegment methods
		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			if(!targetSegment.Equals(this))
				throw new ApplicationException("Can not read conditioned entries within 'Module' segment!");
            else 
			{
				PDBAssignment assign = new PDBAssignment(line);
				// Key and value comparisons ignore letter case, but the type is stored with its
				// original casing, trimmed. A second Type line overwrites the first.
				if(assign.LeftSide.ToUpper().Equals("TYPE"))
				{
					if(assign.RightSide.ToUpper().Equals("FIF") || assign.RightSide.ToUpper().Equals("AIF"))
					{
						this.type = assign.RightSide.Trim();
						return;
					}
					else
						throw new ApplicationException("Unexpected entry for 'Type' in segment module in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
				}
				else if(assign.LeftSide.ToUpper().Equals("CLASSES"))
				{
					// The Classes value is parsed by PDBSlotClasses and stored under the left side
					// as its entry key.
					AddEntry(assign.LeftSide, new PDBSlotClasses(assign.RightSide));
					return;
				}
				else
					throw new ApplicationException("Unexpected assignment in line " + pdbLineScannerVar.CurrentLineNumber.ToString());
			}			
		}
		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			return false;
		}
		#endregion
		#region public properties
		public string Type
		{
			get{ return type;}
		}
    
		#endregion
	}
}
