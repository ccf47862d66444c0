using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// This interface defines the safety state of a NWL object.
	/// </summary>
	[ReleasedInterface]
	public interface ISafetyNWLItem
	{
		/// <summary>
		/// Safety state of the item, set independently of the modification state.
		/// </summary>
		bool Safe { get; set; }
	}
}
