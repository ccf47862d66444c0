using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualObject
{
    /// <exclude/>
    /// <summary>
    /// Interface for the version 2 of the IVisualManagerViewSettings.
    /// </summary>
    [ReleasedInterface]
	public interface IVisualManagerViewSettings2 : IVisualManagerViewSettings
	{
		#region requiring Runtime V2.3 or higher

		/// <summary>
		/// Determines whether the plc supports the compatibility behaviour for visu version 0, ie. automatic visu downloads and visu restarting.
		/// Available since V2.3
		/// </summary>
		[Obsolete("This property is obsolete. Call only for compilerversions before 3.3.2 or for compatibility reasons")]
		bool InternalVisualization { get; set; }
		/// <summary>
		/// Determines whether the actually active config supports visualization in the plc at all
		/// </summary>
		bool SupportsVisualizationInPlc { get;  }
		/// <summary>
		/// Determines whether the actually active config supports target visualization
		/// </summary>
		bool SupportsTargetvisualization { get;  }
		#endregion
	}	
}
