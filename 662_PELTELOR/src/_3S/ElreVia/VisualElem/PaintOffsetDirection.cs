using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Directions are single bits, so Top and Left may be combined, e.g. 1 | 2 = 3, even without
	/// the Flags attribute.
	/// </summary>
	public enum PaintOffsetDirection : uint
	{
		[ReleasedEnumMember]
		None = 0,
		[ReleasedEnumMember]
		Top = 1,
		[ReleasedEnumMember]
		Left = 2,
		[ReleasedEnumMember]
		Right = 4,
		[ReleasedEnumMember]
		Bottom = 8,
		// The visual editor's (661) names: no offset, and the corner of the top and right offsets.
		Neither = None,
		TopRightCorner = Top | Right
	}
}
