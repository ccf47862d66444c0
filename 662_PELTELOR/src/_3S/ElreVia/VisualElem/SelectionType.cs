/*
 * Distinguishes rectangle selection from polygon selection; zero, the default value, means
 * rectangle.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	public enum SelectionType : int
	{
		[ReleasedEnumMember]
		RECT_SELECTION = 0,
		[ReleasedEnumMember]
		POLYGON_SELECTION = 1
	}
}
