using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 6 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings6 : IVisualManagerViewSettings5
	{
		#region requiring Runtime V3.3 or higher
		/// <summary>
		/// Maximum number of simultaneous visu clients
		/// </summary>
        int MaxNumOfClients { get; set; }		
		#endregion
	}
}
