using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 3 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings3 : IVisualManagerViewSettings2
	{
		#region requiring Device 3.0.1 (and a device that supports it) or higher
		/// <summary>
		/// Whether to use the current visu in a project globally for all visus [true], or for individual visu display [false].
		/// requiring Device 3.0.1 (and a device that supports it) or higher
		/// </summary>
		bool UseCurrentVisuGlobally { get; set; }					//Available since V3.0
		#endregion
	}
}
