/*
 * Declares one check that tells whether a drag may start at a given point.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System.Drawing;

	internal interface INWLDragCell {
		bool CanBeginDrag(Point p);
	}
}
