using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Interface representing an entry in the visualization instantiation storage
	/// </summary>
	[ReleasedInterface]
	public interface IVisualizationClientInstantiationExplicitEntry : IVisualizationClientInstantiationEntryBase		
	{
		/// <summary>
		/// Represents the unique id of the entry. This id is automatically assigned when creating the entry
		/// </summary>
		long Id { get; }
	}
}
