/*
 * Bit masks for scaling modes and selection painting. Each is a distinct bit, so several can be
 * OR-combined into one int.
 */
namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
	internal static class ScalingFlags
	{
		public const int SCALING_FLAG_FIXED			= 0x0001;
		public const int SCALING_FLAG_ISOTROPIC		= 0x0002;
		public const int SCALING_FLAG_ANISOTROPIC	= 0x0004;
		public const int SCALING_FLAG_CLIPPED		= 0x0008;
	}

	internal static class SelectionFlags
	{
		/// <summary>
		/// For example, an element that is selected, first selected and paints its points gives
		/// 0x0001 | 0x0002 | 0x0004 = 0x0007.
		/// </summary>
		public const int SELECTION_FLAG_SELECTED		= 0x0001;
		public const int SELECTION_FLAG_FIRST_SELECTED 	= 0x0002;
		public const int SELECTION_FLAG_PAINT_POINTS 	= 0x0004;
		public const int SELECTION_FLAG_PAINT_CENTER 	= 0x0008;
		public const int SELECTION_FLAG_PAINT_GroupBOX_MOVE 	= 0x0010;
		public const int SELECTION_FLAG_PAINT_ROTATION_GRIP 	= 0x0020; 
		public const int SELECTION_FLAG_PAINT_ROTATED 	= 0x0040; 
		public const int SELECTION_FLAG_USE_SELECTION_FRAME 	= 0x0080; 
	}
}
