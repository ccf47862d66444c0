/*
 * Splits a cell into two halves and tells which half a mouse point falls in, defaulting to the
 * right half.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	internal static class HierarchicalPropertiesColumnHelper
	{
		internal static bool DetermineSplitCellBounds(Rectangle cell, Point mousePos, out Rectangle bounds)
		{
			Rectangle left, right;
			SplitCellBounds(cell, out left, out right);
			var leftBounds = left.Contains(mousePos);
			bounds = leftBounds ? left : right;
			return leftBounds;
		}

		internal static void SplitCellBounds(Rectangle cell, out Rectangle left, out Rectangle right)
		{
			left = new Rectangle(cell.Location, new Size(cell.Width/2, cell.Height));
			// The right half starts one pixel after the left. For a cell 101 wide, the left half
			// is 50 wide and the right half is 50 wide.
			right = new Rectangle(left.Right + 1, left.Y, cell.Width - left.Width - 1, left.Height);
		}
	}
}
