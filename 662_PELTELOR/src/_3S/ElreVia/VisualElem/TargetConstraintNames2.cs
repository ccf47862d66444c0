using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
	/// Names for visualization target constraints shared between visualization targets and visu elements.
	/// </summary>
	[ReleasedClass]
	public static class TargetConstraintNames2
	{
        /// <summary>
        /// Target constraint determining that a visu target can configure a visu element's antialiasing option.
        /// </summary>
		public const string TargetvisualizationAntialiasingPerSingleElement = "TargetvisualizationAntialiasingPerSingleElement";
	}
}
