using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 4 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings4 : IVisualManagerViewSettings3
	{
		#region requiring Device Config V3.2 or higher 
		/// <summary>
		/// Determines whether the file transfer is triggered 
		/// </summary>
		bool TransferFilesToPlc { get; set; }		//Available since V3.2
		#endregion
	}
}
