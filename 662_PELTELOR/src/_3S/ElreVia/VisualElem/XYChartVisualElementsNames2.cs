using System.Reflection.Emit;
using System.Security.Permissions;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Colleague.LanguageModelUtility;
using _3S.ElreVia.Colleague.Refactoring;
using _3S.ElreVia.Colleague.Objects;
using _3S.ElreVia.Trace.TargetIndependent;

namespace _3S.ElreVia.VisualElem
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
