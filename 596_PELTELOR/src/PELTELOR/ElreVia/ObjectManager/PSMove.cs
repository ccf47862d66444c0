/*
 * Change record for a move that keeps the node's parent and index before and after the move,
 * alongside the affected node.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class PSMove : AbstractPSChange, IPSMove, IPSMove2
	{
		private readonly IPSNode _oldParentNode;
		private readonly int _nOldIndex;
		private readonly IPSNode _newParentNode;
		private readonly int _nNewIndex;

		/// <summary>
		/// Neither parent is checked for null and neither index for range, so a record holds
		/// whatever positions the caller passed.
		/// </summary>
		internal PSMove(IPSNode affectedNode, IPSNode oldParentNode, int nOldIndex,
			IPSNode newParentNode, int nNewIndex)
			: base(affectedNode)
		{
			_oldParentNode = oldParentNode;
			_nOldIndex = nOldIndex;
			_newParentNode = newParentNode;
			_nNewIndex = nNewIndex;
		}

		public override PSChangeAction Action
		{
			get { return PSChangeAction.Move; }
		}

		public IPSNode OldParentNode
		{
			get { return _oldParentNode; }
		}

		public int OldIndex
		{
			get { return _nOldIndex; }
		}

		public IPSNode NewParentNode
		{
			get { return _newParentNode; }
		}

		public int NewIndex
		{
			get { return _nNewIndex; }
		}
	}
}
