/*
 * Immutable record of one virtual-node addition: the real node created, the virtual node it came
 * from, any exception thrown while adding, and the exceptions collected from event handlers.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class AdditionResult<TVirtualPSNode> : IVirtualPSNodeAdditionResult<TVirtualPSNode> 
        where TVirtualPSNode : IVirtualPSNode
	{
		private readonly IPSNode _realNode;
		private readonly TVirtualPSNode _virtualNode;
		private readonly Exception _additionException;
		private readonly ICollection<Exception> _eventExceptions;

		/// <summary>
		/// No argument is checked here, so any reference may arrive as null and is returned
		/// unchanged by the getters.
		/// </summary>
		internal AdditionResult(IPSNode realNode, TVirtualPSNode virtualNode, 
			Exception additionException, ICollection<Exception> eventExceptions)
		{
			_realNode = realNode;
			_virtualNode = virtualNode;
			_additionException = additionException;
			_eventExceptions = eventExceptions;
		}

		public IPSNode RealNode
		{
			get { return _realNode; }
		}

		public TVirtualPSNode VirtualNode
		{
			get { return _virtualNode; }
		}

		public Exception ExceptionDuringAddition
		{
			get { return _additionException; }
		}

		public ICollection<Exception> ExceptionsDuringEvents
		{
			get { return _eventExceptions; }
		}
	}
}
