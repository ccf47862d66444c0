/*
 * Holds the name of the start visualization as a settable string.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", "3.5.1.0", "3.5.1.10")]
	public interface IRemoteTargetVisualizationViewSettings
	{
		string StartVisu { get; set; }
	}
}
