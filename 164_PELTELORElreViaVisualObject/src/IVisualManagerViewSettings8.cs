using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 8 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings8 : IVisualManagerViewSettings7
	{
		#region requiring Runtime V3.4 or higher
		/// <summary>
		/// Identifies which dialog should be instantiated to input numerical values. 
		/// Available since Runtime V3.4
		/// </summary>
		string NumpadDialog { get; set; }

		/// <summary>
		/// Identifies which dialog should be instantiated to input textual values. 
		/// Available since Runtime V3.4
		/// </summary>
		string KeypadDialog { get; set; }

		/// <summary>
		/// Identifies which dialog should be instantiated to input numerical values with limits. 
		/// Available since Runtime V3.4
		/// </summary>
		string InputWithLimitsDialog { get; set; }

		/// <summary>
		/// Identifies whether to use input with limits for default numpad or keypad. 
		/// Otherwise new synatxes must be used for add-/remove-visualization if this up to 
		/// now (including 3.3) behaviour is needed.
		/// Available since Runtime V3.4
		/// </summary>
		bool UseInputWithLimits { get; set; }
		#endregion
	}
}
