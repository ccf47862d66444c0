using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    //! <exclude/>
    /// <summary>
    /// Interface for the version 15 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings15 : IVisualManagerViewSettings14
	{
		#region requiring Runtime V3.5.4 or higher
		/// <summary>
		/// Use background for modal dialogs. The actual background visualization has to be declared as VisuBackground.
		/// Available since V3.5.4
		/// </summary>
		bool UseBackgroundForModalDialog { get; set; }

		/// <summary>
		/// Duration of the open and close animations of all dialogs. Only the animation type has to be set in the corresponding IVisualDisplay.
		/// Available since V3.5.4
		/// </summary>
		int AnimationDuration { get; set; }
		#endregion
	}
}
