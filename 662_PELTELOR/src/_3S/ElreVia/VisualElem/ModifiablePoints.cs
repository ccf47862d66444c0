using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Each handle is its own bit so any set of resize handles can be combined; Rotated sits far
	/// above the eight handle bits.
	/// </summary>
	[Flags]
	public enum ModifiablePoints : int
	{
		[ReleasedEnumMember]
		None = 0,
		[ReleasedEnumMember]
		TopLeft = 1,
		[ReleasedEnumMember]
		Top = 2,
		[ReleasedEnumMember]
		TopRight = 4,
		[ReleasedEnumMember]
		Right = 8,
		[ReleasedEnumMember]
		BottomRight = 16,
		[ReleasedEnumMember]
		Bottom = 32,
		[ReleasedEnumMember]
		BottomLeft = 64,
		[ReleasedEnumMember]
		Left = 128,
		/// <summary>
		/// Rotated (0x10000) is a state bit rather than a handle and does not collide with the
		/// handle bits 1 to 128.
		/// </summary>
		[ReleasedEnumMember]
		Rotated = 0x10000,
		/// <summary>The rotation center.</summary>
		CENTER = 0x100,
		// The names the element class (663, GenericVisualElem) gives the same points.
		NONE = None, TOP_LEFT = TopLeft, TOP = Top, TOP_RIGHT = TopRight, RIGHT = Right,
		BOTTOM_RIGHT = BottomRight, BOTTOM = Bottom, BOTTOM_LEFT = BottomLeft, LEFT = Left,
		// The visual editor's (661) names of the edges, and the break point of a line or polygon (a bit of its own).
		EdgeLeft = Left, EdgeTop = Top, EdgeRight = Right, EdgeBottom = Bottom,
		BreakPoint = 0x200,
	}
}
