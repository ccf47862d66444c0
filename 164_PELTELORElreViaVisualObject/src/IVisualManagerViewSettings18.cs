using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 18 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings18 : IVisualManagerViewSettings17
	{
        #region requiring Runtime V3.5.7 or higher
        /// <summary>
        /// Whether to use responsive visualization size for web or hmi visualization.
        /// Available since V3.5.7
        /// </summary>
		bool ResponsiveVisualizationSize { get; set; }
        #endregion
	}
}
