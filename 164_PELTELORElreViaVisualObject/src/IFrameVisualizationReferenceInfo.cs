/*
 * Names a referenced visualization and exposes the parameter assignments made for it, both
 * read-only through this interface.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IFrameVisualizationReferenceInfo
	{
		string VisualizationReference { get; }
		IEnumerable<IFrameParameterAssignmentInfo> VisualizationParameters { get; }
	}
}
