/// <summary>
/// Contains interfaces to implement a property view.
/// </summary>
namespace PELTELOR.ElreVia.PropertyView2
{
	/// <summary>
	/// Interface for nodes that can preserve this expanded nodes and which can expand all nodes over project opening (with ID caching).
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IExpansionPreservableTreeTableNode
	{
		/// <summary>
		/// Set to true after recursive expansion all child nodes.
		/// Avoid expanding more then one time.
		/// </summary>
		bool Ready{get;}

		/// <summary>
		/// Gets the node name for comparing cached IDs with the nodes for recursive expansion.
		/// ID hast to be unique ( "/" separated list),
		/// </summary>
		string NodeLabel{get;}
	}
}
