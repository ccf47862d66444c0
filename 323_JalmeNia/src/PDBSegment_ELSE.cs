using System;

namespace JalmeNia
{
	/// <summary>
	/// The ELSE block that follows an IF segment: its lines are read by the base segment of the IF
	/// (the real segment type), into this segment.
	/// </summary>
	public class PDBSegment_ELSE : PDBSegment
	{
		private readonly PDBSegment_IF ifSegment;
		private PDBSegment baseSegment;

		public PDBSegment_ELSE(PDB enclosingPDB, PDBSegment_IF ifSegment)
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = "ELSE";
			this.ifSegment = ifSegment;
		}

		public void AssignBaseSegment(PDBSegment baseSegment)
		{
			if (baseSegment is PDBSegment_IF)
			{
				throw new ApplicationException("BaseSegment of ELSE segment is not allowed to be an IF segment again !");
			}

			this.baseSegment = baseSegment;
		}

		/// <summary>
		/// Gets the IF segment this ELSE belongs to.
		/// </summary>
		public PDBSegment_IF IfSegment
		{
			get { return ifSegment; }
		}

		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			baseSegment.ReadSubLines(line, targetSegment);
		}

		public override string LabelPath
		{
			get { return ifSegment.LabelPath + ".ELSE"; }
		}
	}
}
