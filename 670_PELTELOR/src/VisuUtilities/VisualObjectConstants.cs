namespace VisuUtilities
{
	/// <summary>
	/// Sizes must match the array bounds of the IEC implementations they describe, or indexing goes
	/// out of range.
	/// </summary>
	internal static class VisualObjectConstants
	{
		// Size of <SoftMotionFonts> array in implementation of <VisuFbSystemFonts>.
		internal const int TOTAL_NUMBER_OF_FONTS = 10;

		// <LocalPositionRowHandler> in <VisualObject.cs>
		internal const int INITIAL_NUMBER_OF_FONTROWS = 4;
	}
}
