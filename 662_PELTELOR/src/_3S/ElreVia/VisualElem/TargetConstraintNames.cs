using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Names for visualization target constraints shared between visualization targets and visu elements.
	/// </summary>
	[ReleasedClass]
	public static class TargetConstraintNames
	{
        /// <summary>
        /// The value an 'RotateInteriorBy' constaint must have to indicates that the visualization TARGET supports
        /// moving the symbol interior.
        /// </summary>
		public const string RotateInteriorBy = "RotateInteriorBy";
		/// <summary>
		/// Target constraint determining that a visu target can distinguish different fonts.
		/// </summary>
		public const string TargetFonts = "TargetFonts";
		/// <summary>
		/// Target constraint determining that a visu target can distinguish different colors.
		/// </summary>
		public const string TargetColors = "TargetColors";
		/// <summary>
		/// Target constraint determining that a visu target can use a gradient brush.
		/// </summary>
		public const string SupportGradientFill = "SupportGradientFill";
		/// <summary>
		/// Target constraint determining that a visu target can configure a button's image position. 
		/// </summary>
		public const string SupportButtonImagePosition = "SupportButtonImagePosition";
		/// <summary>
		/// Target constraint determining that a visu target can draw semi transparently (=alpha values) 
		/// </summary>
		public const string SupportSemiTransparentDrawing = "SupportSemiTransparentDrawing";
		/// <summary>
		/// Target constraint determining that a Target supports drawing commands.
		/// </summary>
		public const string SupportRealPaintCommands = "SupportRealPaintCommands";
	}
}
