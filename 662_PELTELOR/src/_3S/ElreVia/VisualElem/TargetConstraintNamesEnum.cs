/*
 * Numbers the visualization target constraints from 0 to 8. Members 0 to 7 have the same names as
 * the string constants in TargetConstraintNames and TargetConstraintNames2, so ToString on them
 * returns those constraint strings.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Enumeration of the visualization target constraints.
	/// </summary>
	public enum TargetConstraintNamesEnum : int
	{
		[ReleasedEnumMember]
		RotateInteriorBy = 0,
		[ReleasedEnumMember]
		TargetFonts = 1,
		[ReleasedEnumMember]
		TargetColors = 2,
		[ReleasedEnumMember]
		SupportGradientFill = 3,
		[ReleasedEnumMember]
		SupportButtonImagePosition = 4,
		[ReleasedEnumMember]
		SupportSemiTransparentDrawing = 5,
		[ReleasedEnumMember]
		SupportRealPaintCommands = 6,
		[ReleasedEnumMember]
		TargetvisualizationAntialiasingPerSingleElement = 7,
		[ReleasedEnumMember]
		ConfigurableRoundRectRadius = 8,
	}
}
