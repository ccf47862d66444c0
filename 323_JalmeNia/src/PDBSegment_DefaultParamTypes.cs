using System;

namespace JalmeNia
{
	/// <summary>
	/// The DefaultParamTypes segment of a PDB: named parameter types, each a block whose entries
	/// are the defaults of the parameters that name it ("ParamType = name").
	/// </summary>
	public class PDBSegment_DefaultParamTypes : PDBSegment
	{
		public PDBSegment_DefaultParamTypes(PDB enclosingPDB)
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = PDB.DefaultParameterTypesStr;
		}

		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			if (targetSegment.HasChildSegment(line))
			{
				throw new ApplicationException("ParamType with such a name already exists (multiply defined ?) - line no. " + pdbLineScannerVar.CurrentLineNumber);
			}

			PDBSegment_ParamType paramType = new PDBSegment_ParamType(enclosingPDBVar);
			paramType.IdName = line;
			paramType.ReadFrom(pdbLineScannerVar);
			targetSegment.AddChildSegment(line, paramType);
		}

		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			return candidate is PDBSegment_ParamType;
		}
	}

	/// <summary>
	/// The GroupsOfSelTxtGroups segment of a PDB: named groups, each a list of select text group
	/// names as its entries.
	/// </summary>
	public class PDBSegment_GroupsOfSelTxtGroups : PDBSegment
	{
		public PDBSegment_GroupsOfSelTxtGroups(PDB enclosingPDB)
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = PDB.GroupsOfSelTxtGroupsStr;
		}

		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			if (line.IndexOf('=') >= 0)
			{
				PDBAssignment assignment = new PDBAssignment(line);
				targetSegment.AddEntry(assignment.LeftSide, new PDBEntry(assignment.RightSide));
			}
			else
			{
				targetSegment.AddEntry((targetSegment.EntryCount + 1).ToString(), new PDBEntry(line));
			}
		}
	}
}
