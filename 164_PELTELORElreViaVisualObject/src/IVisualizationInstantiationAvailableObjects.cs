using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provides all objects related to the explicit visualization client instantiation settings
	/// </summary>
	[ReleasedInterface]
	public interface IVisualizationInstantiationAvailableObjects	
	{
		/// <summary>
		/// Provides the currently available entries
		/// </summary>
		ICollection<IVisualizationClientInstantiationAvailableEntry> AvailableEntries { get; }
		/// <summary>
		/// Provides the currently available clients which can refer to visualizations
		/// </summary>
		ICollection<IVisualizationClientsReference> CurrentlyAvailableClients { get; }
	}
}
