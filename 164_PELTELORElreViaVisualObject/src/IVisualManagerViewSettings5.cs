using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 5 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings5 : IVisualManagerViewSettings4
	{
		#region requiring Runtime V3.3 or higher
		/// <summary>
		/// Reference (project handle and object guid) to the visualization style setup.
		/// </summary>
		string VisualizationStyle { get; set; }			//Available since V3.3
		#endregion
	}
}
