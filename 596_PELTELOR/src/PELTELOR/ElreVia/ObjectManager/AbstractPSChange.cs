/*
 * Base for the change records below: it holds the node a change touched and rejects null for it,
 * while each subclass supplies only its Action kind.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal abstract class AbstractPSChange : IPSChange
	{
		private readonly IPSNode _affectedNode;

		private protected AbstractPSChange(IPSNode affectedNode)
		{
			if (affectedNode == null)
				throw new ArgumentNullException("affectedNode");
			_affectedNode = affectedNode;
		}

		public IPSNode AffectedNode
		{
			get { return _affectedNode; }
		}

		public abstract PSChangeAction Action { get; }
	}
}
