/*
 * Pairs a read-only parameter name with a value that callers can set.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IFrameParameterAssignmentInfo
	{
		string Parameter { get; }
		string Value { get; set; }
	}
}
