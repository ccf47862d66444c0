namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	using System.Collections.Generic;

	/// <summary>
	/// Summary description for NWLSTSnippetCell.
	/// </summary>
	internal class NWLSTSnippetCell : NWLTextCell
	{
		/// <summary>The ST editor control shown over the cell while the snippet is edited, else null.</summary>
		public STSnippetControl STSnippetControl { get; set; }

		/// <summary>The positions of the network items the snippet's text covers; null where it names none.</summary>
		internal static IList<long> CellAffectedPositions(NWLSTSnippetCell cell)
		{
			return cell != null ? cell.AssociatedPositions : null;
		}
	}
}
