/*
 * Builds a list of nodes sorted so that shallower levels come first and siblings follow their
 * index. The constructor wraps each node with its level, index and input position, links each
 * wrapper to its parent's wrapper when that parent is also in the input, then sorts; the indexer,
 * Count, RemoveAt and ToArrayList read the sorted list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class SortedPSNodeListAdapter
    {
        #region Constructors

        public SortedPSNodeListAdapter(IEnumerable<IPSNode> nodes)
            : this((IEnumerable) nodes)
        {
        }

		/// <summary>
		/// A null input leaves the list empty instead of throwing; elements are cast to IPSNode, so
		/// a non-node element throws InvalidCastException.
		/// </summary>
		public SortedPSNodeListAdapter(IEnumerable nodes)
		{
			if (nodes == null)
				return;

			int ii = 0;

			LDictionary<Guid, PSNodeAndPosition> guidDict = new LDictionary<Guid, PSNodeAndPosition>();
            foreach (IPSNode node in nodes)
			{
                PSNodeAndPosition newItem = new PSNodeAndPosition(node, ii++);
				_list.Add(newItem);
				// If two nodes share a guid, the later one replaces the earlier here, so children
				// link to it.
				guidDict[node.ObjectGuid] = newItem;
			}

			foreach (PSNodeAndPosition pnp in _list)
			{
				if (pnp.Node.ParentNode != null)
				{
					PSNodeAndPosition parentPNP;
					guidDict.TryGetValue(pnp.Node.ParentNode.ObjectGuid, out parentPNP);
					// A parent outside the input leaves Parent null, which sorts that node before
					// same-level nodes whose parent is present.
					if (parentPNP != null)
						pnp.Parent = parentPNP;
				}
			}

			_list.Sort();
		}

		#endregion

		#region Methods

		public ArrayList ToArrayList()
		{
			ArrayList list = new ArrayList();
			foreach (PSNodeAndPosition pnp in _list)
				list.Add(pnp.Node);
			return list;
		}

		#endregion

		#region Properties		


		public int Count
		{
			get { return _list.Count; }
		}

		public IPSNode this [int index]
		{
            get { return _list[index].Node; }
		}

		#endregion

		#region Remove

		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		#endregion

		private readonly LList<PSNodeAndPosition> _list = new LList<PSNodeAndPosition>();

		private class PSNodeAndPosition : IComparable<PSNodeAndPosition>
		{
			public IPSNode Node { get; private set; }
			public int Index { get; private set; }
			public int Level { get; private set; }
			public int Position { get; private set; }
			public PSNodeAndPosition Parent { get; set; }

			public PSNodeAndPosition(IPSNode node, int position)
			{
				Node = node;
				Index = node.Index;
				Level = node.GetLevel();
				Position = position;
			}

			/// <summary>
			/// Example: siblings at one level with indexes 3 and 1 give Index - other.Index = 2, so
			/// index 1 sorts first; negative indexes precede non-negative ones and keep input order
			/// among themselves.
			/// </summary>
			public int CompareTo(PSNodeAndPosition other)
			{
				if (this == other)
					return 0;
				if (Level != other.Level)
					return Level - other.Level;
				Guid thisParentGuid = Node.ParentNode != null ? Node.ParentNode.ObjectGuid : Guid.Empty;
				Guid otherParentGuid = other.Node.ParentNode != null ? other.Node.ParentNode.ObjectGuid : Guid.Empty;
				if (thisParentGuid == otherParentGuid)
				{
					if (Index < 0 && other.Index < 0)
						return Position - other.Position;
					if (Index < 0)
						return -1;
					if (other.Index < 0)
						return 1;
					return Index - other.Index;
				}
				// Nodes with different parents at one level are ordered by comparing their parent
				// wrappers recursively; a full tie returns 0.
				if (Parent != null && other.Parent != null)
				{
					int nParentComparison = Parent.CompareTo(other.Parent);
					if (nParentComparison != 0)
						return nParentComparison;
				}
				else
				{
					if (Parent == null && other.Parent != null)
						return -1;
					if (Parent != null && other.Parent == null)
						return 1;
				}
				return 0;
			}
        }
    }
}
