/*
 * Pairs a virtual node with the existing parent node it is to be added under; both values are
 * stored unchecked and returned exactly as given.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class AdditionRoot<TVirtualPSNode> : IVirtualPSRoot<TVirtualPSNode> 
        where TVirtualPSNode : IVirtualPSNode
	{
		private readonly IPSNode _parent;
		private readonly TVirtualPSNode _node;

		internal AdditionRoot(IPSNode parent, TVirtualPSNode node)
		{
			_parent = parent;
			_node = node;
		}

		public IPSNode Parent
		{
			get { return _parent; }
		}

		public TVirtualPSNode Node
		{
			get { return _node; }
		}
	}
}
