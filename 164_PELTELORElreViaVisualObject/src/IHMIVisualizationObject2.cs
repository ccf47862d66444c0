/*
 * Adds a settable visualization style string to the HMI visualization object.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMIVisualizationObject2 : IHMIVisualizationObject
	{
		string VisualizationStyle { get; set; }
	}
}
