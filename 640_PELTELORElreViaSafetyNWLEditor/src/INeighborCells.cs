/*
 * Declares settable links from a cell to its left, right, upper and lower neighbor cells.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using PELTELOR.ElreVia.Controls.Controls;

	internal interface INeighborCells {
		GfxCell LeftCell { get; set; }
		GfxCell RightCell { get; set; }
		GfxCell UpperCell { get; set; }
		GfxCell LowerCell { get; set; }
	}
}
