using System;

namespace JalmeNia
{
    /// <summary>
    /// Again a possibly deprecated PDB segment.
    /// This collects MenuItems on the "Menu" level of PDB.
    /// (This class is possibly not in use anymore...)
    /// </summary>
    public class PDBSegment_Menue : PDBSegment
    {

		/// <summary>
		/// Creates a new PDB segment for a menue inside a PDB instance
		/// </summary>
		/// <param name="enclosingPDB">
		/// The PDB the new segment will belong to.
		/// </param>
		public PDBSegment_Menue(PDB enclosingPDB)
		{
			enclosingPDBVar = enclosingPDB;  // with this, allow access to PDB object etc.
			labelVar = "Menue";        // this is used in the treeview etc.
		}
		/// <summary>
		/// this method is typically called as a child of
		/// ReadFrom
		/// could be called recursively, too
		/// </summary>
		/// <param name="line">
		/// The line to decode
		/// </param>
		/// <param name="targetSegment">
		/// The segment to add the parsed segments to
		/// </param>
		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			// we need to call a method of the owner inside the PDB structure
			// to proceed - information is Item 
			if (!line.Equals("Item"))
			{
				throw new System.ApplicationException("Unexpected element found (MenuItem expected) in line " + this.pdbLineScannerVar.CurrentLineNumber.ToString());
			}
			else
			{
				// create an instance of this type
				PDBSegment_MenueItem childSegment = 
					new PDBSegment_MenueItem(enclosingPDBVar);
				// convert the informatio in deep children
				childSegment.ReadFrom(pdbLineScannerVar);
				//append child segment to logical tree
				targetSegment.AddChildSegment(childSegment.Name, childSegment);
			}
		}
		protected override void LogStartOfSegment()
		{
			enclosingPDBVar.logWriter.Log(MessageType.Info, numberOfLineWithOpeningBraceVar, "Menue : {");
		}
		protected override void LogEndOfSegment()
		{
			enclosingPDBVar.logWriter.Log(MessageType.Info, numberOfLineWithClosingBraceVar, "} Menue - started in line " + numberOfLineWithOpeningBraceVar.ToString());
		}
		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			// only PDBSegment_MenueItem and PDBSegment_IF are valid child segments for Menue
            if (candidate is PDBSegment_MenueItem || candidate is PDBSegment_IF)
            {
                return true;
            }
			else
			{
				return false;
			}
		}

	    public override string LabelPath
		{
			get
			{
				// Menue is a special case, because in ParamList the Menues head the MenuItem segment,
				// so an extra segment called  "Menue" is inserted in the LabelPath

				if (this.ParentSegment is PDB)
				{
					// this allows to retain the LabelPath concept for now
					return this.ParentSegment.LabelPath + ".Menue";
				}
				else
				{
					// this state could only be reached if target version of PDB Lines something
					// a bit different to Lanrovel4
					return this.ParentSegment.LabelPath;
				}
			}
		}
    }
}
