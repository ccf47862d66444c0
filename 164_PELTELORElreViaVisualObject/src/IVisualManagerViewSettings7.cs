using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 7 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings7 : IVisualManagerViewSettings6
	{
		#region requiring Device V3.3.0.1 (and a device that supports it) or higher
		/// <summary>
		/// Identifies the language model language to use. A specific language can be stated, or the value might be 
		/// "$DEFAULT".
		/// Available since model version 0.5, RT V_3.4, Config V_3.3, Device V_3.3.0.1 (V_3.4.0.1 not possible!) if the target runs any of these versions.
		/// </summary>
		string Language { get; set; }	
		#endregion
	}
}
