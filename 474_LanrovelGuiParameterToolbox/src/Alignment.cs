namespace Lanrovel.Gui.ParameterToolbox
{
	/// <summary>
	/// The alignment of the label in relation to the parameter control.
	/// </summary>
	public enum Alignment
	{
		/// <summary>
		/// Enum order defines the underlying values, so append new alignments instead of inserting
		/// them.
		/// </summary>
		Bottom,
		Left,
		Right,
		Top,
		TopLeft,
		RightTop
	}
}
