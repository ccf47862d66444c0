#region Using directives
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Enum VisualElementType
	/// <summary>Basic kinds of visual elements.</summary>
	[TypeGuid("{BF9949CB-F504-4EC1-8BAC-E8E0E3359DEC}")]
	public enum VisualElementType
	{
		/// <summary>Rectangle element</summary>
		[ReleasedEnumMember]
		Rectangle,
		/// <summary>Polygon element</summary>
		[ReleasedEnumMember]
		Polygon,
		/// <summary>Frame element</summary>
		[ReleasedEnumMember]
		Frame,
		/// <summary>Pie element</summary>
		[ReleasedEnumMember]
		Pie,
		// The names the element model (663) of another version gives the kinds above.
		[ReleasedEnumMember]
		Rect = Rectangle,
		[ReleasedEnumMember]
		Nested = Frame,
		// Another version's names (665's profile switch updaters).
		ntRectangle = Rectangle,
		ntPolygon = Polygon,
		ntFrame = Frame,
		ntPie = Pie,
	}
	#endregion
}
