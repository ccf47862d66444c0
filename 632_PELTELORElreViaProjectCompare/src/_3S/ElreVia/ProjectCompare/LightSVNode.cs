using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// A <see cref="LightSVNode"/> is an internal <see cref="IEnumerable{LightSVNode}"/> that is created for faster iteration of single project structures.
	/// </summary>
	internal class LightSVNode : IEnumerable<LightSVNode>, IComparable<LightSVNode>, IObjectMatchCandidate
	{
		/// <summary>
		/// zero length array of <see cref="LightSVNode"/>
		/// </summary>
		private static IList<LightSVNode> EMPTY = new LightSVNode[0];
		/// <summary>
		/// FOR INTERNAL USE ONLY!
		/// </summary>
		private readonly IMetaObjectStub _mos;
		/// <summary>
		/// a cached objectGuid taken from MetaObjectStub
		/// </summary>
		private readonly Guid _objectGuid;
		/// <summary>
		/// Cached <see cref="IMetaObjectStub.Index"/>
		/// </summary>
		private readonly int _index;
		/// <summary>
		/// Cached name taken from the IMetaObjectStub
		/// </summary>
		private readonly string _stName;
		/// <summary>
		/// Cached localized name taken from the object
		/// </summary>
		private readonly string _stLocalizedName;
		/// <summary>
		/// true if this node is a folder
		/// </summary>
		private readonly bool _isFolder;
		/// <summary>
		/// an ordered dictionary where <see cref="SVNodeByKeyComparer"/> is used for comparison while requesting child nodes by key.
		/// This value is null if no children items are registered!
		/// </summary>
		private LDictionary<LightSVNode, LightSVNode> _children;
		/// <summary>
		/// a mapping from object guid to the according <see cref="LightSVNode"/>.
		/// This value is null if no children items are registered!!
		/// </summary>
		private LDictionary<Guid, LightSVNode> _childrenByGuid;
		/// <summary>
		/// a mapping from index to the according <see cref="LightSVNode"/>, if existing.
		/// This value is null if no children items are registered!
		/// </summary>
		private LDictionary<int, LightSVNode> _orderedChildren;

		/// <summary>
		/// Cached information for sorting/comparision
		/// </summary>
		private readonly ElreviaObjectComparerKey _typeId;
		/// <summary>
		/// cached hash for faster comparision/sorting in <see cref="SVNodeByKeyComparer"/>
		/// </summary>
		private readonly int _cachedHash;
		/// <summary>
		/// cached value for faster iteration over embedded object types
		/// </summary>
		private readonly IList<Type> _embeddedObjectTypes;

		/// <summary>
		/// Empty <see cref="LightSVNode"/>
		/// </summary>
		internal LightSVNode()
		{
			// The empty node has no stub, so ProjectHandle, ObjectType and MetaObjectStub would
			// throw on it; its index stays 0 and its type key keeps its default value.
			_objectGuid = new Guid();
			_stName = string.Empty;
		}

		/// <summary>
		/// Creates a new <see cref="LightSVNode"/> for a <see cref="IMetaObjectStub"/>
		/// </summary>
		/// <param name="nProjectHandle">FOR INTERNAL USE ONLY!</param>
		/// <param name="objectGuid">unique object identifier</param>
		/// <param name="bIsFolder">indicates if it is a folder</param>
		internal LightSVNode(int nProjectHandle, Guid objectGuid, bool bIsFolder)
		{
			_mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			Debug.Assert(_mos != null);

			_objectGuid = objectGuid;
			_stName = _mos.Name;
			_isFolder = bIsFolder;

			_typeId = new ElreviaObjectComparerKey(_mos.ObjectType, _mos.EmbeddedObjectTypes);
			// Combines type key, name and guid as 13*13*type + 13*name + guid; the arithmetic is
			// unchecked by default, so overflow wraps silently. Equals in SVNodeByKeyComparer
			// rejects early on a hash mismatch, so this formula must keep using exactly the fields
			// that Equals compares.
			_cachedHash = ((_typeId.GetHashCode()*13*13) + (_stName.GetHashCode()*13) + _objectGuid.GetHashCode());


			_index = _mos.Index;
			// An empty array is kept as is and no wrapper is allocated; a non-empty array is
			// wrapped read-only so callers cannot change the stub's array through
			// EmbeddedObjectTypes.
			if (_mos.EmbeddedObjectTypes.Length == 0)
			{
				_embeddedObjectTypes = _mos.EmbeddedObjectTypes;
			}
			else
			{
				_embeddedObjectTypes = new System.Collections.ObjectModel.ReadOnlyCollection<Type>(_mos.EmbeddedObjectTypes);
			}

			// The localized name is read only for types that implement IHasLocalizedDisplayName;
			// for all other types it stays null, and GetChildLocalizedNameMatch never matches a
			// null name.
			if (typeof(IHasLocalizedDisplayName).IsAssignableFrom(_mos.ObjectType))
			{
				IHasLocalizedDisplayName dat = (IHasLocalizedDisplayName)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object;
				_stLocalizedName = dat.LocalizedDisplayName;
			}
		}

		/// <summary>
		/// Unique object identifier.
		/// </summary>
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// adds a child to the known children of this node
		/// </summary>
		/// <param name="node">child node</param>
		internal void AddChild (LightSVNode node)
		{
			if (_childrenByGuid == null)
			{
				_childrenByGuid = new LDictionary<Guid, LightSVNode>();
			}
			// The indexer overwrites, so a repeated guid replaces the earlier entry here, while
			// the Add calls below throw on a duplicate index or a duplicate key.
			_childrenByGuid[node._objectGuid] = node;
			// A negative index means the child has no position; such a child can be found by guid
			// and by key, but never by index.
			if (node._index >= 0)
			{
				if (_orderedChildren == null)
				{
					_orderedChildren = new LDictionary<int, LightSVNode>();
				}
				// Add throws when two children share one non-negative index, so indices must be
				// unique among the siblings of one parent.
				_orderedChildren.Add(node._index, node);
			}

			if (_children == null)
			{
				_children = new LDictionary<LightSVNode, LightSVNode>(SVNodeByKeyComparer.INSTANCE);
			}
			// The key here is name, type key and guid under SVNodeByKeyComparer, so the index
			// plays no part in an identical-node lookup.
			_children.Add(node, node);
		}

		/// <summary>
		/// gets an identical node (as there is no rename, no change in name nor index) in the given candidate list CANDIDATES, or null if no such node is available.
		/// </summary>
		/// <param name="availableCandidates">available candidates range</param>
		/// <param name="leftChild">searched node</param>
		/// <returns></returns>
		internal static LightSVNode GetChildIdentityMatch(ObjectMatchCandidateList availableCandidates, LightSVNode leftChild)
		{
			LightSVNode child;
			// An identical node has the same name, type key and guid; its index is not compared.
			if (availableCandidates.TryGetIdenticalNode(leftChild, out child))
			{
				if (MatchIsAllowed(leftChild, child))
				{
					return child;
				}
			}
			return null;
		}

		/// <summary>
		/// gets the child with the corresponding index (actually the index has to be a valid index). This method uses the <see cref="LightSVNode.Index"/> of the leftChild
		/// to request a corresponding node in the candidates list CANDIDATES.
		/// </summary>
		/// <param name="availableCandidates">available candidates range</param>
		/// <param name="leftChild">searched node</param>
		/// <returns></returns>
		internal static LightSVNode GetChildIndexMatch(ObjectMatchCandidateList availableCandidates, LightSVNode leftChild)
		{
			LightSVNode child;
			// A negative index is never looked up, so children without a position cannot match by
			// index.
			if ((leftChild._index >= 0) && availableCandidates.TryGetValue(leftChild._index, out child))
			{
				if (child._typeId.Equals(leftChild._typeId))
				{
					// Unless renames are collapsed, a candidate at the same index with a different
					// name is rejected and left to later match steps.
					if (availableCandidates.CollapseRenames || (leftChild._stName == child._stName))
					{
						if (MatchIsAllowed(leftChild, child))
						{
							return child;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// gets the child with the corresponding <see cref="LightSVNode.ObjectGuid"/> of the leftChild from the CANDIDATES candidate range.
		/// </summary>
		/// <param name="availableCandidates">available candidates range</param>
		/// <param name="leftChild">searched node</param>
		/// <returns></returns>
		internal static LightSVNode GetChildGuidMatch(ObjectMatchCandidateList availableCandidates, LightSVNode leftChild)
		{
			LightSVNode child;
			// Guid.Empty is never looked up, because LightSVNode.TryGetValue returns false for it.
			if (availableCandidates.TryGetValue(leftChild.ObjectGuid, out child))
			{
				if (child._typeId.Equals(leftChild._typeId))
				{
					if (availableCandidates.CollapseRenames || (leftChild._stName == child._stName))
					{
						if (MatchIsAllowed(leftChild, child))
						{
							return child;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// gets the child with the corresponding <see cref="IHasLocalizedDisplayName.LocalizedDisplayName"/> value of the leftChild from the CANDIDATES candidate range.
		/// </summary>
		/// <param name="availableCandidates">available candidates range</param>
		/// <param name="leftChild">searched node</param>
		/// <returns></returns>
		internal static LightSVNode GetChildLocalizedNameMatch(ObjectMatchCandidateList availableCandidates, LightSVNode leftChild)
		{
			// A linear scan in the sorted child order, skipping used candidates; the first allowed
			// candidate wins, so among equal localized names the folder or lowest index is chosen
			// first.
			foreach (LightSVNode candidate in availableCandidates)
			{
				if ((leftChild._stLocalizedName != null) && (candidate._stLocalizedName == leftChild._stLocalizedName))
				{
					if (candidate._typeId.Equals(leftChild._typeId))
					{
						if (MatchIsAllowed(leftChild, candidate))
						{
							return candidate;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// gets the child with the corresponding name of the leftChild from the CANDIDATES candidate range.
		/// </summary>
		/// <param name="availableCandidates">available candidates range</param>
		/// <param name="leftChild">searched node</param>
		/// <returns></returns>
		internal static LightSVNode GetChildNameMatch(ObjectMatchCandidateList availableCandidates, LightSVNode leftChild)
		{
			// A linear scan in the same order as the localized-name scan. The name comparison is
			// ordinal and case-sensitive, and the first allowed candidate wins.
			foreach (LightSVNode candidate in availableCandidates)
			{
				if (candidate._stName == leftChild._stName)
				{
					if (candidate._typeId.Equals(leftChild._typeId))
					{
						if (MatchIsAllowed(leftChild, candidate))
						{
							return candidate;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// checks if there is a match allowed by any object matcher
		/// </summary>
		/// <param name="left">left node</param>
		/// <param name="right">right node</param>
		/// <returns></returns>
		private static bool MatchIsAllowed (LightSVNode left, LightSVNode right)
		{
			// Every registered matcher can veto a match; with no matchers registered every match
			// is allowed.
			foreach (IObjectMatcher matcher in APEnvironment.ObjectMatchers)
			{
				if (!matcher.IsMatchAllowed(left, right))
				{
					return false;
				}
			}
			return true;
		}

		#region IEnumerable<LightSVNode> Members

		/// <summary>
		/// retrieves an <see cref="IEnumerator{LightSVNode}"/> for all children.
		/// <para/>
		/// This enumerator is sorted by sorting order, so it can be used to create "identical" trees in linear time!
		/// </summary>
		/// <returns></returns>
		public IEnumerator<LightSVNode> GetEnumerator()
		{
			if (_children == null)
			{
				return EMPTY.GetEnumerator();
			}
			// Each call builds and sorts a new set, O(n log n) per enumeration. CompareTo ends on
			// the guid, so it returns 0 only for equal guids; the set would drop a child whose
			// guid repeats.
			return new SortedSet<LightSVNode>(_children.Values).GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Compares two <see cref="LightSVNode"/>s
		/// </summary>
		/// <param name="other">other</param>
		/// <returns>comparison value in accordance to comparison conventions</returns>
		public int CompareTo (LightSVNode other)
		{
			int result;
			// Folders sort before non-folders; then indexed children sort before unindexed ones in
			// ascending index order; then by ordinal name, type key and guid.
			if (this._isFolder == other._isFolder)
			{
				result = 0;
			}
			else if (this._isFolder)
			{
				result = -1;
			}
			else
			{
				result = 1;
			}

			if (result == 0)
			{
				// With both indices non-negative, 2 before 5; a node with index 0 sorts before one
				// with index -1.
				if ((this._index >= 0) && (other._index >= 0))
				{
					result = this._index.CompareTo(other._index);
				}
				else if (this._index >= 0)
				{
					result = -1;
				}
				else if (other._index >= 0)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
			}

			if (result == 0)
			{
				result = StringComparer.Ordinal.Compare(this._stName, other._stName);
			}

			if (result == 0)
			{
				result = this._typeId.CompareTo(other._typeId);
			}
			if (result == 0)
			{
				result = this._objectGuid.CompareTo(other.ObjectGuid);
			}
			return result;
		}

		/// <summary>
		/// comparison method for a more deterministic sorting of differences, that is based on <see cref="LightSVNode"/> leafs.
		/// </summary>
		/// <param name="a">first difference</param>
		/// <param name="b">second difference</param>
		/// <param name="leftParent">parent of <see cref="ProjectDiffViewNode.LeftObjectGuid"/></param>
		/// <param name="rightParent">parent of <see cref="ProjectDiffViewNode.RightObjectGuid"/></param>
		/// <returns>comparison result according to the conventions</returns>
		internal static int CompareByLightNodes(ProjectDiffViewNode a, ProjectDiffViewNode b, LightSVNode leftParent, LightSVNode rightParent)
		{
			LightSVNode nodeA;
			// A node is looked up first by its left guid under leftParent and then by its right
			// guid under rightParent; an empty guid always fails.
			if (!leftParent.TryGetValue(a.LeftObjectGuid, out nodeA))
			{
				if (!rightParent.TryGetValue(a.RightObjectGuid, out nodeA))
				{
					// When either difference has no node, the order falls back to hash codes,
					// which is only stable within one run.
					return a.GetHashCode().CompareTo(b.GetHashCode());
				}
			}
			LightSVNode nodeB;
			if (!leftParent.TryGetValue(b.LeftObjectGuid, out nodeB))
			{
				if (!rightParent.TryGetValue(b.RightObjectGuid, out nodeB))
				{
					return a.GetHashCode().CompareTo(b.GetHashCode());
				}
			}
			// If the two nodes come from different parents, the indices that CompareTo compares
			// come from different projects.
			return nodeA.CompareTo(nodeB);
		}

		/// <summary>
		/// tries to get a node by its key
		/// </summary>
		/// <param name="node">key</param>
		/// <param name="value">value</param>
		/// <returns>true if found, false if not</returns>
		internal bool TryGetIdenticalNode(LightSVNode node, out LightSVNode value)
		{
			if (_children == null)
			{
				value = null;
				return false;
			}
			return _children.TryGetValue(node, out value);
		}

		/// <summary>
		/// tries to get a node by its <see cref="LightSVNode.ObjectGuid"/>
		/// </summary>
		/// <param name="guid">object guid</param>
		/// <param name="value">found node or null</param>
		/// <returns>true if found, false if not.</returns>
		internal bool TryGetValue(Guid guid, out LightSVNode value)
		{
			// Guid.Empty is treated as no object and never found, even if a child was registered
			// with it.
			if ((_childrenByGuid == null) || (guid == Guid.Empty))
			{
				value = null;
				return false;
			}
			return _childrenByGuid.TryGetValue(guid, out value);
		}

		/// <summary>
		/// description for <see cref="IMetaObjectStub.ProjectHandle"/>
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				return _mos.ProjectHandle;
			}
		}
		/// <summary>
		/// description for <see cref="IMetaObjectStub.ObjectType"/>
		/// </summary>
		public Type ObjectType
		{
			get
			{
				return _mos.ObjectType;
			}
		}
		/// <summary>
		/// description for <see cref="IMetaObjectStub.EmbeddedObjectTypes"/>
		/// </summary>
		public IList<Type> EmbeddedObjectTypes
		{
			get
			{
				return _embeddedObjectTypes;
			}
		}
		/// <summary>
		/// object index
		/// </summary>
		public int Index
		{
			get
			{
				return _index;
			}
		}
		/// <summary>
		/// FOR INTERNAL USE ONLY!
		/// </summary>
		public IMetaObjectStub MetaObjectStub
		{
			get { return _mos; }
		}

		#region IObjectMatchCandidateList Members

		/// <summary>
		/// Returns an object with a certain guid.
		/// </summary>
		public LightSVNode this[Guid guid]
		{
			get
			{
				if (_childrenByGuid == null)
				{
					// When there are no children, this throws KeyNotFoundException, as the
					// dictionary lookup below does for an unknown guid.
					throw new KeyNotFoundException();
				}
				return _childrenByGuid[guid];
			}
		}

		/// <summary>
		/// The children of this node that have an _index.
		/// </summary>
		public LightSVNode this[int index]
		{
			get
			{
				if (_orderedChildren == null)
				{
					throw new KeyNotFoundException();
				}
				return _orderedChildren[index];
			}
		}

		/// <summary>
		/// Attempts to locate a child by its index.
		/// </summary>
		public bool TryGetValue (int index, out LightSVNode candidate)
		{
			if (_orderedChildren == null)
			{
				candidate = null;
				return false;
			}
			return _orderedChildren.TryGetValue(index, out candidate);
		}

		/// <summary>
		/// All the children of this node that have an index.
		/// </summary>
		public IEnumerable<LightSVNode> CandidatesWithIndices
		{
			get
			{
				if (_orderedChildren == null)
				{
					return EMPTY;
				}
				return _orderedChildren.Values;
			}
		}

		/// <summary>
		/// amount of children
		/// </summary>
		public int Count
		{
			get
			{
				return _childrenByGuid == null ? 0 : _childrenByGuid.Count;
			}
		}

		/// <summary>
		/// amount of indexed children
		/// </summary>
		public int IndexedCount
		{
			get
			{
				return _orderedChildren == null ? 0 : _orderedChildren.Count;
			}
		}
		#endregion

		/// <summary>
		/// indicates if this node is a folder
		/// </summary>
		public bool IsFolder
		{
			get
			{
				return _isFolder;
			}
		}

		#region nested type

		/// <summary>
		/// A special <see cref="IComparer{LightSVNode}"/> and <see cref="IEqualityComparer{LightSVNode}"/> only for use in <see cref="LightSVNode"/>, if extracted from the same single project!
		/// </summary>
		private sealed class SVNodeByKeyComparer : IComparer<LightSVNode>, IEqualityComparer<LightSVNode>
		{
			/// <summary>
			/// singleton comparer instance
			/// </summary>
			internal static readonly SVNodeByKeyComparer INSTANCE = new SVNodeByKeyComparer();

			#region IEqualityComparer<LightSVNode> Members

			/// <summary>
			/// Implements <see cref="IComparer{LightSVNode}"/>
			/// </summary>
			/// <param name="x">node x</param>
			/// <param name="y">node y</param>
			/// <returns>comparison result according to common conventions</returns>
			public int Compare(LightSVNode x, LightSVNode y)
			{
				// The check uses reference equality, not key equality. Null sorts first.
				if (x == y)
				{
					return 0;
				}
				if (x == null)
				{
					return -1;
				}
				if (y == null)
				{
					return 1;
				}

				// This order does not look at the folder flag or the index, unlike CompareTo; it
				// only has to agree with Equals.
				int result = StringComparer.Ordinal.Compare(x._stName, y._stName);
				if (result == 0)
				{
					result = x._typeId.CompareTo(y._typeId);
				}
				if (result == 0)
				{
					result = x.ObjectGuid.CompareTo(y.ObjectGuid);
				}
				return result;
			}

			/// <summary>
			/// Implements <see cref="IEqualityComparer{LightSVNode}"/>
			/// </summary>
			/// <param name="x">node x</param>
			/// <param name="y">node y</param>
			/// <returns>true if equal, false if not</returns>
			public bool Equals(LightSVNode x, LightSVNode y)
			{
				if (x == y)
				{
					return true;
				}
				if ((x == null) || (y == null))
				{
					return false;
				}

				// Cheap reject: the cached hash covers name, type key and guid, so unequal hashes
				// mean unequal keys.
				if (x._cachedHash != y._cachedHash)
				{
					return false;
				}
				if (x._stName != y._stName)
				{
					return false;
				}
				if (!x._typeId.Equals(y._typeId))
				{
					return false;
				}
				if (x._objectGuid != y._objectGuid)
				{
					return false;
				}
				return true;
			}

			/// <summary>
			/// Implements <see cref="IEqualityComparer{LightSVNode}"/>, returns a chached hash from the node
			/// </summary>
			/// <param name="obj">node</param>
			/// <returns>node.<see cref="LightSVNode._cachedHash"/></returns>
			public int GetHashCode(LightSVNode obj)
			{
				return obj._cachedHash;
			}
			#endregion
		}
		#endregion
	}
}
