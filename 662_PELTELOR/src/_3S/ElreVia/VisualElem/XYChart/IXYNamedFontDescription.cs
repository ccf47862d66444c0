using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.XYChart;

namespace PELTELOR.ElreVia.VisualElem.XYChart
{
	/// <summary>
	/// XY-Chart named Font description with unique functionalities - screw different behaviors in case of target and elrevia visualization.
	/// </summary>
	[ReleasedInterface]
	public interface IXYNamedFontDescription : INamedFontDescription
	{
		/// <summary>
		/// Clone this interface.
		/// </summary>
		/// <returns>Returns an clone of this. The Name must be unique else the clone cannot bee added to the parent XY-Chart element!</returns>
		IXYNamedFontDescription CloneInterface();
	}
}
