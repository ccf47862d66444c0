using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Extends <see cref="INetwork3"/> with visitor support.
	/// </summary>
	[ReleasedInterface]
	public interface INetwork4 : INetwork3
	{
		/// <summary>
		/// Visits this network and all the items it contains.
		/// </summary>
		void Accept(INWLItemVisitor visitor);			// Calls the visitor for all objects belonging to this node
	}
}
