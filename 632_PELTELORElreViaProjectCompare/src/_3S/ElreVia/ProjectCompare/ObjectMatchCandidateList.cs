using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Candidate list implementation for <see cref="LightSVNode"/>
	/// </summary>
	internal class ObjectMatchCandidateList : IObjectMatchCandidateList2<LightSVNode>
	{
		/// <summary>
		/// the parent node of this candidate list
		/// </summary>
		internal readonly LightSVNode _parent;
		/// <summary>
		/// All nodes that are already used as matches.
		/// </summary>
		private readonly HashSet<LightSVNode> _usedDataNodes = new HashSet<LightSVNode>();

		/// <summary>
		/// creates a new instance of this class.
		/// </summary>
		/// <param name="parent">the node that acts as the parent for this candidate list</param>
		/// <param name="collapseRenames">CollapseRenames flag</param>
		public ObjectMatchCandidateList(LightSVNode parent, bool collapseRenames)
		{
			_parent = parent;
			this.CollapseRenames = collapseRenames;
		}
		/// <summary>
		/// <see cref="IObjectMatchCandidateList2{T}.CollapseRenames"/>; implements <see cref="IObjectMatchCandidateList{T}.CollapseRenames"/>
		/// </summary>
		public bool CollapseRenames { get; private set; }

		/// <summary>
		/// Explicitly implements <see cref="IEnumerable"/>.
		/// </summary>
		/// <returns>typed enumerator</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// marks a certain node as matched.
		/// </summary>
		/// <param name="node">node that was unified.</param>
		internal void MarkAsUsed(LightSVNode node)
		{
			// The set uses LightSVNode's default reference equality, so "used" refers to the
			// instance, not an equal key.
			_usedDataNodes.Add(node);
		}
		/// <summary>
		/// checks if a node is already matched.
		/// </summary>
		/// <param name="node">node to check</param>
		/// <returns>true if node is already matched, false if not</returns>
		internal bool IsUsed (LightSVNode node)
		{
			return _usedDataNodes.Contains(node);
		}

		/// <summary>
		/// checks if a given node is still available as match.
		/// </summary>
		/// <param name="node">node</param>
		/// <returns>true if still available, false if not</returns>
		private bool NodeIsStillAvailable (LightSVNode node)
		{
			if (_usedDataNodes.Contains(node))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Iterates over all nodes that are not used as match yet.
		/// </summary>
		/// <returns>typed enumerator</returns>
		public IEnumerator<LightSVNode> GetEnumerator()
		{
			// The filter runs lazily while iterating. Marking nodes as used during an enumeration
			// hides them from the rest of it, and any yielded by then are unaffected.
			return _parent.Where(NodeIsStillAvailable).GetEnumerator();
		}

		/// <summary>
		/// Returns the object match candidate for a certain guid, or throws an exception.
		/// </summary>
		LightSVNode IObjectMatchCandidateList<LightSVNode>.this[Guid guid]
		{
			get
			{
				// The parent indexer throws KeyNotFoundException for an unknown guid, so the null
				// check only guards a null stored value. A node that is already used raises the
				// same exception type.
				LightSVNode node = _parent[guid];
				if (node != null)
				{
					if (NodeIsStillAvailable(node))
					{
						return node;
					}
				}
				throw new KeyNotFoundException("Node is already taken!");
			}
		}
		/// <summary>
		/// tries to get an identical node as candidate
		/// </summary>
		/// <param name="node">node key</param>
		/// <param name="candidate">candidate value if succeeded, or null</param>
		/// <returns></returns>
		internal bool TryGetIdenticalNode(LightSVNode node, out LightSVNode candidate)
		{
			// The lookup finds the key-equal child first and only then checks it is unused. An
			// already-used identical node yields false, and no other candidate is tried.
			if (_parent.TryGetIdenticalNode(node, out candidate))
			{
				if (NodeIsStillAvailable(candidate))
				{
					return true;
				}
			}
			candidate = null;
			return false;

		}

		/// <summary>
		/// tries to get an candidate by guid term
		/// </summary>
		/// <param name="guid">guid</param>
		/// <param name="candidate">candidate if successeeded, null or not</param>
		/// <returns></returns>
		public bool TryGetValue(Guid guid, out LightSVNode candidate)
		{
			// The out value is reset to null on every failure path, including when a node is found
			// but already used.
			if (_parent.TryGetValue(guid, out candidate))
			{
				if (NodeIsStillAvailable(candidate))
				{
					return true;
				}
			}
			candidate = null;
			return false;
		}
		/// <summary>
		/// Returns the object match candidate for a certain index, or throws an exception.
		/// </summary>
		LightSVNode IObjectMatchCandidateList<LightSVNode>.this[int index]
		{
			get
			{
				LightSVNode node = _parent[index];
				if (node != null)
				{
					if (NodeIsStillAvailable(node))
					{
						return node;
					}
				}
				throw new KeyNotFoundException("Node is already taken!");
			}
		}
		/// <summary>
		/// tries to get an indexed candidate
		/// </summary>
		/// <param name="index">index to find</param>
		/// <param name="candidate">candidate if succeeded, or null</param>
		/// <returns>true if succeeded, false if not</returns>
		public bool TryGetValue(int index, out LightSVNode candidate)
		{
			if (_parent.TryGetValue(index, out candidate))
			{
				if (NodeIsStillAvailable(candidate))
				{
					return true;
				}
			}
			candidate = null;
			return false;
		}

		/// <summary>
		/// Returns all candidates that are not used as match yet and that have an index.
		/// </summary>
		public IEnumerable<LightSVNode> CandidatesWithIndices
		{
			get
			{
				return _parent.CandidatesWithIndices.Where(NodeIsStillAvailable);
			}
		}

		/// <summary>
		/// amount of candidates that are not matched yet.
		/// </summary>
		public int Count
		{
			get
			{
				// Each call sorts all children and filters them, O(n log n). Inside loops, keep
				// the value instead of reading it again.
				return _parent.Where(NodeIsStillAvailable).Count();
			}
		}

		/// <summary>
		/// Returns the amount of CandidatesWithIndices.
		/// </summary>
		public int IndexedCount
		{
			get
			{
				return _parent.CandidatesWithIndices.Where(NodeIsStillAvailable).Count();
			}
		}

		/// <summary>
		/// Returns true if the parent node has at least one child (see LightSVNode.Count).
		/// </summary>
		internal bool Any
		{
			get
			{
				// This counts all children, including ones already used, so it can be true while
				// Count is 0.
				return _parent.Count > 0;
			}
		}
	}
}
