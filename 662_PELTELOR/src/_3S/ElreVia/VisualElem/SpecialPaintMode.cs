using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Normal is zero, so a mode with no bits set paints only the regular commands; the others are
	/// separate bits that may be combined.
	/// </summary>
	[Flags]
	public enum SpecialPaintMode : int
	{
		[ReleasedEnumMember]
		Normal = 0,
		[ReleasedEnumMember]
		BeforePaintCommands = 1,
		[ReleasedEnumMember]
		AfterPaintCommands = 2,
		[ReleasedEnumMember]
		InsteadPaintCommands = 4,
		/// <summary>Painted after all visual elements (the table's overlay).</summary>
		PaintAfterVisualElems = 8,
		// The name the element class (663, GenericVisualElem) gives Normal.
		None = Normal,
		// The visual editor's (661) names: painting before and after the element's commands, or instead of them.
		Before = BeforePaintCommands, After = AfterPaintCommands, Simulate = InsteadPaintCommands,
    }
}
