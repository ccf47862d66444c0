using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Name definitions for some special input events.
	/// </summary>
	[ReleasedClass]
	public static class SpecialInputEventNames
	{
		/// <summary>
		/// General input packets to hold just key events information.
		/// </summary>
		/// <remarks>
		/// This pseudo input packet shall be used for KeyDown and KeyUp events.
		///
		/// For keyboard simulation within OnlineExpressionVisuTarget API target specific constraints must be used, so see the visutarget package
		/// 'ELREVIA/Package/Targetspecific/Api/...' for more information.
		/// </remarks>
		public const string KeyEvent = "KeyEvent";
	}
}
