namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Creator interface for elements of type <see cref="VisualElemEnum.Frame"/>.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IFrameCreator4 : IFrameCreator3
									, IBorderedElementCreator2
									, IVisualElemCreator2
	{
		/// <summary>
		/// Sets the visualization parameter for a frame visualization.
		/// </summary>
		/// <param name="iIndex">Index of the frame visualization.</param>
		/// <param name="stParameterName">Name of the parameter to set.</param>
		/// <param name="stValue">Value for the parameter.</param>
		/// <seealso cref="IVisualizationParameter"/>
		void SetVisualizationParameter(int iIndex, string stParameterName, string stValue);
	}
}
