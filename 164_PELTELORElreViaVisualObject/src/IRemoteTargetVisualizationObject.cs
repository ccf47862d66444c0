/*
 * An object whose remote target view settings hold a start visualization name.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IRemoteTargetVisualizationObject : IObject
	{
		IRemoteTargetVisualizationViewSettings ViewSettings { get; }
	}
}
