/*
 * Extends the visualization reference information with a read-only integer element id.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IFrameVisualizationReferenceInfo2 : IFrameVisualizationReferenceInfo
	{
		int ElementId { get; }
	}
}
