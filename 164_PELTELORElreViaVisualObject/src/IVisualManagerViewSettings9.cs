using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 9 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings9 : IVisualManagerViewSettings8
	{
		#region requiring Runtime V3.4 or higher
		/// <summary>
		/// Whether to use the touch extensions. This consists of automatically calling 
		/// touch press/drag/release events (if defined as hotkeys) and the corresponding 
		/// virtual keyboards and numpads.
		/// Available since Runtime V3.4
		/// </summary>
		bool TouchHandlingActive { get;set; }
		#endregion
	}
}
