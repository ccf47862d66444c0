namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	using System;
	using System.Collections.Generic;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Safety.NWLObject;

	/// <summary>
	/// Summary description for NWLSTSnippetCell.
	/// </summary>
	internal class NWLSTSnippetCell : NWLTextCell
	{
		public NWLSTSnippetCell()
		{
		}

		/// <summary>The ST snippet cell of a box of the object; new ids of the snippet's items come from the generator.</summary>
		public NWLSTSnippetCell(Guid guidObject, IBoxTreeBox box, IUniqueIdGenerator idGenerator)
		{
			ObjectGuid = guidObject;
			Box = box;
			IdGenerator = idGenerator;
		}

		public Guid ObjectGuid { get; private set; }

		public IBoxTreeBox Box { get; private set; }

		public IUniqueIdGenerator IdGenerator { get; private set; }

		/// <summary>The ST editor control shown over the cell while the snippet is edited, else null.</summary>
		public STSnippetControl STSnippetControl { get; set; }

		/// <summary>The positions of the network items the snippet's text covers; null where it names none.</summary>
		internal static IList<long> CellAffectedPositions(NWLSTSnippetCell cell)
		{
			return cell != null ? cell.AssociatedPositions : null;
		}
	}
}
