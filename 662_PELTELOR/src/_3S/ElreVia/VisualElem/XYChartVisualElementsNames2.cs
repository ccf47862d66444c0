using System.Reflection.Emit;
using System.Security.Permissions;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// An XYChart visu element definition (name only).
	/// </summary>
	[ReleasedClass]
	public static class XYChartVisualElementsNames2
	{
		/// <summary>
		/// XYChart function block name
		/// </summary>
		/// <seealso cref="Constants.TYPENAME_VISU_FB_ELEMENT_XYCHART"/>
		public const string FB_NAME = "VisuFbElemXYChart";
	}
}
