using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 16 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings16 : IVisualManagerViewSettings15
	{
		#region requiring Runtime V3.5.5 or higher
		/// <summary>
		/// Whether to use Touch Scrollbars for any scrollbar display in hmi.
		/// Available since V3.5.5
		/// </summary>
		bool TouchScrollbarsActive { get; set; }
		#endregion
	}
}
