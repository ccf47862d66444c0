/*
 * Builds and navigates a two-column tree-table model that shows the differences between a left and
 * a right tree supplied by a content provider. UpdateContents resets the counters, clears the
 * roots and recurses through CreateDiffTree. For each parent node, CreateDiffTree picks a
 * strategy: position by position for nodes with replaceable children, a DiffEngine sequence
 * comparison for list nodes, or a pairwise compare followed by leftover additions and deletions
 * otherwise. Every strategy builds GenericDiffViewNode rows, attaches them through AddNode and
 * increments the shared addition, deletion and change counters. Afterwards, callers step through
 * rows with GetNextDiff and GetPreviousDiff, search them by attribute and query accept state
 * across all roots.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace _3S.ElreVia.ProjectCompare
{
	internal class GenericDiffViewModel: DefaultTreeTableModel
	{
		#region " private fields "

		/// <summary>
		/// Reset at the start of UpdateContents and incremented while rows are built; they are read
		/// through the count properties below.
		/// </summary>
		int _nAdditionsCount;
		int _nDeletionsCount;
		int _nChangesCount;

		/// <summary>
		/// Source of the two trees, and of the viewer's whitespace and comment settings used by the
		/// list comparison.
		/// </summary>
		readonly IDiffGenericContentProvider _contentProvider;
		#endregion

		#region " constructor "

		/// <summary>
		///	Builds up a model for diff view display. Will display a tree of changes made to the two trees 
		/// returned by calling GetLeftTree() and GetRightTree() on the given IDiffGenericContentProvider.
		/// </summary>
		internal GenericDiffViewModel(IDiffGenericContentProvider contentProvider)
		{
			Debug.Assert(contentProvider != null, "contentProvider != null");

			_contentProvider = contentProvider;
			// Runs while the single-column flag is still false, so a new model starts with two
			// columns.
			SynchronizeColumns();
		}

		/// <summary>
		/// Makes sure that the number of columns is right (display an indent column and one column each for
		/// the contents to compare.
		/// </summary>
		private void SynchronizeColumns()
		{
			// # of columns = 2 (old && new) + indent
			if (ColumnCount == 0)
			{
				// The first column is created once and never removed; only the second column is
				// toggled.
				AddColumn(string.Empty, HorizontalAlignment.Left, GenericDiffViewNodeRenderer.NoIndent, NoopTreeTableViewEditor.Singleton, false);
			}

			// Single-column mode drops the second column and two-column mode re-adds it; the count
			// checks make repeated calls change nothing.
			if (SingleColumnDisplay)
			{
				if (ColumnCount == 2)
				{
					RemoveColumn(ColumnCount - 1);
				}
			}
			else
			{
				if (ColumnCount == 1)
				{
					AddColumn(string.Empty, HorizontalAlignment.Left, GenericDiffViewNodeRenderer.Indent, NoopTreeTableViewEditor.Singleton, false);
				}
			}
		}

		private bool _bSingleColumn;

		internal bool SingleColumnDisplay
		{
			get
			{
				return _bSingleColumn;
			}
			set
			{
				// Columns are resynchronised only when the flag actually changes.
				if (value != _bSingleColumn)
				{
					_bSingleColumn = value;
					SynchronizeColumns();
				}
			}
		}
		#endregion

		#region " internal properties "

		/// <summary>
		/// Recreates the model from the given projects.
		/// </summary>
		internal void UpdateContents()
		{
			// Counters and roots must be reset first; otherwise a second call would add to the
			// previous totals and rows.
			_nAdditionsCount = 0;
			_nDeletionsCount = 0;
			_nChangesCount = 0;

			ClearRootNodes();

			IDiffGenericNode leftTree, rightTree;
			// A provider that can return both trees from one call is used instead of two separate
			// calls.
			if (_contentProvider is IDiffGenericContentProviderCombinedTreeCall combinedTreeProvider)
			{
				KeyValuePair<IDiffGenericNode, IDiffGenericNode> trees = combinedTreeProvider.GetTrees();
				leftTree = trees.Key;
				rightTree = trees.Value;
			}
			else
			{
				leftTree = _contentProvider.GetLeftTree();
				rightTree = _contentProvider.GetRightTree();
			}

			// A null parent makes the children of the two root nodes the top-level rows; the roots
			// themselves get no row.
			CreateDiffTree(null, leftTree, rightTree, null);
			// A null parent with index -1 reports that the whole structure changed.
			RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
		}

		internal int AdditionsCount
		{
			get
			{
				return _nAdditionsCount;
			}
		}

		internal int DeletionsCount
		{
			get
			{
				return _nDeletionsCount;
			}
		}

		internal int ChangesCount
		{
			get
			{
				return _nChangesCount;
			}
		}
		#endregion

		#region " private methods "

		/// <summary>
		/// Chooses the strategy from the left node's type only, so the right node is expected to be
		/// of the matching kind. When the override state is set, it is applied to the rows these
		/// strategies create.
		/// </summary>
		private void CreateDiffTree(GenericDiffViewNode parentNode, IDiffGenericNode left, IDiffGenericNode right, DiffState? overrideState)
		{
			Debug.Assert(left != null && right != null);

			IList<IDiffGenericNode> leftChildren = left.ChildNodes;
			IList<IDiffGenericNode> rightChildren = right.ChildNodes;

			Debug.Assert(leftChildren != null);
			Debug.Assert(rightChildren != null);

			if (left is IDiffGenericNodeWithReplacableChildren)
			{
				CreateFixedListDiffTree(parentNode, leftChildren, rightChildren, overrideState);
			}
			else if (left is IDiffGenericListNode || left is IDiffGenericListComparisonChildrenNode)
			{
				// The virtual-index flag is set only for list nodes; comparison-children nodes use
				// the same engine alignment without it.
				CreateOpposingDiffTree(parentNode, leftChildren, rightChildren, left is IDiffGenericListNode, left is IDiffGenericListComparisonDisableOpposeChanges, overrideState);
			}
			else
			{
				CreateSimpleDiffTree(parentNode, leftChildren, rightChildren, overrideState);
			}
		}

		/// <summary>
		/// Compares two IDiffGenericNode lists. Each node in the list is a parent node, so the lists depict lists of first-generation child nodes.
		/// Nodes can be added, deleted, or replaced, but no reordering will be attempted.
		/// </summary>
		private void CreateFixedListDiffTree(GenericDiffViewNode parentNode, IList<IDiffGenericNode> leftNodes, IList<IDiffGenericNode> rightNodes, DiffState? overrideState)
		{
			Debug.Assert(leftNodes != null, "leftNodes != null");
			Debug.Assert(rightNodes != null, "rightNodes != null");

			// Example: three left nodes and one right node compare index 0, then turn indices 1
			// and 2 into added rows, since left-only nodes count as additions.
			for (int nIndex = 0; nIndex < Math.Max(leftNodes.Count, rightNodes.Count); nIndex++)
			{
				if (nIndex < leftNodes.Count && nIndex < rightNodes.Count)
				{
					// both nodes exist
					GenericDiffViewNode node;
					if (leftNodes[nIndex].EqualsFlat(rightNodes[nIndex]))
					{
						node = new GenericDiffViewNode(this, parentNode, leftNodes[nIndex], rightNodes[nIndex], EffectiveDiffState(DiffState.Equal, overrideState), IndexInParent(parentNode));
						// Passing a null override lets the children of an equal pair show their
						// own states again, even below a changed ancestor.
						CreateDiffTree(node, leftNodes[nIndex], rightNodes[nIndex], null);
						AddNode(parentNode, node);
					}
					else
					{
						node = new GenericDiffViewNode(this, parentNode, leftNodes[nIndex], rightNodes[nIndex], EffectiveDiffState(DiffState.ContentDifferent, overrideState), IndexInParent(parentNode));
						// Children of a changed pair are all shown as content-different, whatever
						// they compare as.
						CreateDiffTree(node, leftNodes[nIndex], rightNodes[nIndex], DiffState.ContentDifferent);
						_nChangesCount++;
						AddNode(parentNode, node);
					}
				}
				else if (nIndex < leftNodes.Count && nIndex >= rightNodes.Count)
				{
					// node added
					GenericDiffViewNode node = new GenericDiffViewNode(this, parentNode, leftNodes[nIndex], null, EffectiveDiffState(DiffState.Added, overrideState), IndexInParent(parentNode));
					MarkAndAddSubtree(node, leftNodes[nIndex], DiffState.Added, overrideState);
					AddNode(parentNode, node);
					_nAdditionsCount++;
				}
				else if (nIndex >= leftNodes.Count && nIndex < rightNodes.Count)
				{
					// node deleted
					GenericDiffViewNode node = new GenericDiffViewNode(this, parentNode, null, rightNodes[nIndex], EffectiveDiffState(DiffState.Deleted, overrideState), IndexInParent(parentNode));
					MarkAndAddSubtree(node, rightNodes[nIndex], DiffState.Deleted, overrideState);
					AddNode(parentNode, node);
					_nDeletionsCount++;
				}
				else
				{
					Debug.Fail("Unexpected");
				}
			}
		}

		private class OpposingNodeComparer : IDiffComparer
		{
			/// <summary>
			/// Stateless, so one shared instance serves every comparison.
			/// </summary>
			internal static readonly OpposingNodeComparer Singleton = new OpposingNodeComparer();

			/// <summary>
			/// The whitespace, comment and property flags are not used. Two nulls are equal and one
			/// null is not; otherwise EqualsFlat decides.
			/// </summary>
			public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
			{
				IDiffGenericNode leftNode = leftItem as IDiffGenericNode;
				IDiffGenericNode rightNode = rightItem as IDiffGenericNode;

				if (leftNode == null && rightNode == null)
				{
					return true;
				}

				if (leftNode == null || rightNode == null)
				{
					return false;
				}

				return leftNode.EqualsFlat(rightNode);
			}

			public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
			{
				IDiffGenericNode node = item as IDiffGenericNode;
				if (node == null)
				{
					return 0;
				}
				// Hashes the node's string form, so nodes that EqualsFlat treats as equal must
				// produce the same GetString for the hash to agree with Equals.
				return node.GetString().GetHashCode();
			}
		}


		/// <summary>
		/// Compares two IDiffGenericNode lists. Each node in the list is a parent node, so
		/// the lists depict lists of first-generation child nodes.
		/// Nodes can be added, deleted, or replaced, but no reordering will be attempted.
		/// </summary>
		private void CreateOpposingDiffTree(GenericDiffViewNode parentNode, IList<IDiffGenericNode> leftNodes, IList<IDiffGenericNode> rightNodes, bool isListComparison, bool disableOpposeChanges, DiffState? overrideState)
		{
			Debug.Assert(leftNodes != null, "leftNodes != null");
			Debug.Assert(rightNodes != null, "rightNodes != null");

			// compare both sets of items using the DiffEngine
			DiffEngine engine = new DiffEngine();
			// The viewer's whitespace and comment settings are passed through. The final argument
			// is false when the left node is marked with
			// IDiffGenericListComparisonDisableOpposeChanges.
			IDiffItem[] diffItems = engine.Compare(
				SaveCastToNonGenericList(leftNodes),
				SaveCastToNonGenericList(rightNodes),
				OpposingNodeComparer.Singleton,
				_contentProvider.ParentViewer.IgnoreWhitespace,
				_contentProvider.ParentViewer.IgnoreComments,
				false,
				!disableOpposeChanges
				);


			// create tree structure from diff items
			int virtualIndex = 0;

			foreach (IDiffItem diffItem in diffItems)
			{
				if (isListComparison)
				{
					// List comparisons require list-member nodes so that each side can receive its
					// virtual index.
					Debug.Assert(diffItem.LeftItem == null || diffItem.LeftItem is IDiffGenericListMemberNode, "diffItem.LeftItem == null || diffItem.LeftItem is IDiffGenericListMemberNode");
					Debug.Assert(diffItem.RightItem == null || diffItem.RightItem is IDiffGenericListMemberNode, "diffItem.RightItem == null || diffItem.RightItem is IDiffGenericListMemberNode");
					IDiffGenericListMemberNode leftMemberNode = (IDiffGenericListMemberNode)diffItem.LeftItem;
					IDiffGenericListMemberNode rightMemberNode = (IDiffGenericListMemberNode)diffItem.RightItem;
					if (leftMemberNode != null)
					{
						leftMemberNode.VirtualIndex = virtualIndex;
					}
					if (rightMemberNode != null)
					{
						rightMemberNode.VirtualIndex = virtualIndex;
					}
				}

				virtualIndex++;
				IDiffGenericNode leftNode = (IDiffGenericNode)diffItem.LeftItem;
				IDiffGenericNode rightNode = (IDiffGenericNode)diffItem.RightItem;

				// Engine states become rows in CreateNode, which also updates the counters.
				CreateNode(parentNode, overrideState, leftNode, rightNode, diffItem.DiffState);
			}
		}

		private void CreateNode(GenericDiffViewNode parentNode, DiffState? overrideState, IDiffGenericNode left, IDiffGenericNode right, DiffState diffState)
		{
			// Each flag is true only when exactly one side is present.
			bool leftIsNull = left == null && right != null;
			bool rightIsNull = left != null && right == null;
			if (diffState == DiffState.Replaced)
			{
				// Fix type because it was apparently a mistake to add "Replaced" type in diff engine
				if (leftIsNull)
				{
					diffState = DiffState.Deleted;
				}
				else if (rightIsNull)
				{
					diffState = DiffState.Added;
				}
			}
			GenericDiffViewNode node;
			// Added rows expand the left subtree and Deleted rows the right one, matching the side
			// that exists.
			switch (diffState)
			{
				case DiffState.Equal:
				// A Replaced state that remains here means both sides exist; it recurses like
				// Equal but counts as one change.
				case DiffState.Replaced:
					node = new GenericDiffViewNode(this, parentNode, left, right, EffectiveDiffState(diffState, overrideState), IndexInParent(parentNode));
					CreateDiffTree(node, left, right, overrideState);
					AddNode(parentNode, node);
					if (diffState == DiffState.Replaced)
					{
						_nChangesCount++;
					}
					break;

				case DiffState.Added:
					node = new GenericDiffViewNode(this, parentNode, left, right, EffectiveDiffState(diffState, overrideState), IndexInParent(parentNode));
					MarkAndAddSubtree(node, left, DiffState.Added, overrideState);
					AddNode(parentNode, node);
					_nAdditionsCount++;
					break;

				case DiffState.Deleted:
					node = new GenericDiffViewNode(this, parentNode, left, right, EffectiveDiffState(diffState, overrideState), IndexInParent(parentNode));
					MarkAndAddSubtree(node, right, DiffState.Deleted, overrideState);
					AddNode(parentNode, node);
					_nDeletionsCount++;
					break;

				default:
					Debug.Fail("Unexpected DiffState: " + diffState);
					break;
			}
		}

		/// <summary>
		/// An override always wins. For example, an Equal pair under a content-different parent in
		/// a fixed list displays as content-different.
		/// </summary>
		private static DiffState EffectiveDiffState(DiffState diffState, DiffState? overrideDiffState)
		{
			if (overrideDiffState != null)
			{
				return overrideDiffState.Value;
			}
			return diffState;
		}

		/// <summary>
		/// A list that already implements IList is returned unchanged; otherwise its items are
		/// copied in order into a new ArrayList.
		/// </summary>
		private IList SaveCastToNonGenericList<T>(IList<T> list)
		{
			Debug.Assert(list != null, "list != null");

			IList nonGenericList = list as IList;
			if (nonGenericList != null)
			{
				return nonGenericList;
			}

			ArrayList result = new ArrayList(list.Count);

			foreach (T item in list)
			{
				result.Add(item);
			}

			return result;
		}

		/// <summary>
		/// Compares two IDiffGenericNode lists without any comparison being undertaken.
		/// Instead of comparing nodes, only those nodes are added to the resulting tree structure
		/// which are in the same position in both lists:
		/// 
		/// <ul>
		///		<li>if nodes at position X are equal, this node is added to the result list as an
		///		equal node.</li>
		///		<li>if nodes at position X differ, this node is added to the result list as a
		///		VirtualMergeNode containing the left and right node.</li>
		///		<li>if one list has more nodes than the other (say because one project has a node
		///		added that the other one has not) the additional node is added to the parent node
		///		as either an added node (if it was added in the left project) or as a deleted node
		///		(if it was added in the right project). This node is added at the end of the list.</li>
		///	</ul>
		/// </summary>
		private void CreateSimpleDiffTree(GenericDiffViewNode parentNode, IList<IDiffGenericNode> leftNodes, IList<IDiffGenericNode> rightNodes, DiffState? overrideState)
		{
			Debug.Assert(leftNodes != null, "leftNodes != null");
			Debug.Assert(rightNodes != null, "rightNodes != null");
			GenericDiffViewNode node;

			// compare all nodes that exist in both lists
			for (int i = 0; i < Math.Min(leftNodes.Count, rightNodes.Count); i++)
			{
				IDiffGenericNode leftChild = leftNodes[i];
				IDiffGenericNode rightChild = rightNodes[i];

				AddNode(leftChild, rightChild, parentNode, overrideState);
			}

			// add rest of added nodes
			for (int i = Math.Min(leftNodes.Count, rightNodes.Count); i < leftNodes.Count; i++)
			{
				node = new GenericDiffViewNode(this, parentNode, leftNodes[i], null, EffectiveDiffState(DiffState.Added, overrideState), IndexInParent(parentNode));
				MarkAndAddSubtree(node, leftNodes[i], DiffState.Added, overrideState);
				_nAdditionsCount++;
				AddNode(parentNode, node);
			}

			// add rest of deleted nodes
			for (int i = Math.Min(leftNodes.Count, rightNodes.Count); i < rightNodes.Count; i++)
			{
				node = new GenericDiffViewNode(this, parentNode, null, rightNodes[i], EffectiveDiffState(DiffState.Deleted, overrideState), IndexInParent(parentNode));
				MarkAndAddSubtree(node, rightNodes[i], DiffState.Deleted, overrideState);
				_nDeletionsCount++;
				AddNode(parentNode, node);
			}
		}

		/// <summary>
		/// Pairs two nodes at the same position. Equal nodes get one row unless they are marked
		/// show-only-if-different. Unequal nodes become one replaced row when both are leaves or
		/// both are marked oppose-despite-changes. Otherwise they split into an added left row and
		/// a deleted right row, each with its full subtree.
		/// </summary>
		private void AddNode(IDiffGenericNode leftNode, IDiffGenericNode rightNode, GenericDiffViewNode parentNode, DiffState? overrideState)
		{
			GenericDiffViewNode node;

			if (leftNode.EqualsFlat(rightNode))
			{
				if (leftNode is IDiffGenericNodeShowOnlyIfDifferent)
				{
					// ignore nodes marked as ShowOnlyIfDifferent
					return;
				}
				else
				{
					node = new GenericDiffViewNode(this, parentNode, leftNode, rightNode, EffectiveDiffState(DiffState.Equal, overrideState), IndexInParent(parentNode));
					CreateDiffTree(node, leftNode, rightNode, overrideState);
					AddNode(parentNode, node);
				}
			}
			else
			{
				bool leftNodeHasChildren = leftNode.ChildNodes.Count > 0;
				bool rightNodeHasChildren = rightNode.ChildNodes.Count > 0;

				bool bOpposeNode = !leftNodeHasChildren && !rightNodeHasChildren;
				bOpposeNode |= (leftNode is IDiffGenericNodeOpposeDespiteChanges && rightNode is IDiffGenericNodeOpposeDespiteChanges);

				bool bCreateChildSubTree = leftNodeHasChildren || rightNodeHasChildren;

				if (bOpposeNode)
				{
					node = new GenericDiffViewNode(this, parentNode, leftNode, rightNode, EffectiveDiffState(DiffState.Replaced, overrideState), IndexInParent(parentNode));
					AddNode(parentNode, node);
					if (bCreateChildSubTree)
					{
						// Opposed nodes that have children still get those children compared
						// beneath the replaced row.
						CreateDiffTree(node, leftNode, rightNode, overrideState);
					}
					_nChangesCount++;
				}
				else
				{
					node = new GenericDiffViewNode(this, parentNode, leftNode, null, EffectiveDiffState(DiffState.Added, overrideState), IndexInParent(parentNode));
					MarkAndAddSubtree(node, leftNode, DiffState.Added, overrideState);
					AddNode(parentNode, node);

					// Built after the added row was attached, so IndexInParent returns the next
					// free slot.
					node = new GenericDiffViewNode(this, parentNode, null, rightNode, EffectiveDiffState(DiffState.Deleted, overrideState), IndexInParent(parentNode));
					MarkAndAddSubtree(node, rightNode, DiffState.Deleted, overrideState);
					AddNode(parentNode, node);

					_nAdditionsCount++;
					_nDeletionsCount++;
				}
			}
		}

		private void AddNode(GenericDiffViewNode optParentNode, GenericDiffViewNode node)
		{
			Debug.Assert(node != null, "node != null");

			if (optParentNode == null)
			{
				AddRootNode(node);
			}
			else
			{
				optParentNode.AddChildNode(node);
			}
		}

		/// <summary>
		/// Returns the index a row will have once appended: the parent's current child count, or
		/// the sentinel's for a root row.
		/// </summary>
		private int IndexInParent(GenericDiffViewNode optParentNode)
		{
			if (optParentNode == null)
			{
				return Sentinel.ChildCount;
			}
			return optParentNode.ChildCount;
		}

		/// <summary>
		/// Creates one row per descendant of the given node, depth first. Each row carries the
		/// child on the side that matches the state and null on the other, and each descendant is
		/// counted according to the state.
		/// </summary>
		private void MarkAndAddSubtree(GenericDiffViewNode parentNode, IDiffGenericNode node, DiffState diffState, DiffState? overrideState)
		{
			foreach (IDiffGenericNode child in node.ChildNodes)
			{
				GenericDiffViewNode subNode = new GenericDiffViewNode(
					this,
					parentNode,
					Common.IsAdded(diffState) ? child : null,
					Common.IsDeleted(diffState) ? child : null,
					EffectiveDiffState(diffState, overrideState), 
					parentNode != null ? parentNode.ChildCount : Sentinel.ChildCount);
				// The child's own subtree is filled before the child is attached.
				MarkAndAddSubtree(subNode, child, diffState, overrideState);

				if (parentNode == null)
				{
					AddRootNode(subNode);
				}
				else
				{
					parentNode.AddChildNode(subNode);
				}

				if (Common.IsAdded(diffState))
				{
					_nAdditionsCount++;
				}
				else if (Common.IsDeleted(diffState))
				{
					_nDeletionsCount++;
				}
				else if (Common.IsContentDifferent(diffState))
				{
					_nChangesCount++;
				}
			}
		}
		#endregion

		/// <summary>
		/// Searches all rows depth first for reference equality with either side; returns null when
		/// no row holds the node.
		/// </summary>
		internal GenericDiffViewNode GetNode(IDiffGenericNode node)
		{
			return GetNode(Sentinel, node);
		}

		private GenericDiffViewNode GetNode(ITreeTableNode root, IDiffGenericNode node)
		{
			Debug.Assert(root != null, "root != null");
			Debug.Assert(node != null, "node != null");

			for (int i = 0; i < root.ChildCount; ++i)
			{
				GenericDiffViewNode child = (GenericDiffViewNode)root.GetChild(i);
				if (child.LeftNode == node || child.RightNode == node)
				{
					return child;
				}
				child = GetNode(child, node);
				if (child != null)
				{
					return child;
				}
			}

			return null;
		}

		#region " search features "

		/// <summary>
		/// Collects, in depth-first order, the rows whose left or right node has the attribute; a
		/// row is added once even if both sides match.
		/// </summary>
		public IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute)
		{
			List<IDiffGenericNodePair> resultNodes = new List<IDiffGenericNodePair>();

			FindNodes(Sentinel, stAttribute, ref resultNodes);

			return resultNodes.ToArray();
		}

		private void FindNodes(ITreeTableNode root, string stAttribute, ref List<IDiffGenericNodePair> resultNodes)
		{
			for (int i = 0; i < root.ChildCount; ++i)
			{
				GenericDiffViewNode child = (GenericDiffViewNode)root.GetChild(i);
				IDiffGenericNodeWithAttribute leftNode = child.LeftNode as IDiffGenericNodeWithAttribute;
				IDiffGenericNodeWithAttribute rightNode = child.RightNode as IDiffGenericNodeWithAttribute;

				if ((leftNode != null && leftNode.HasAttribute(stAttribute)) ||
					(rightNode != null && rightNode.HasAttribute(stAttribute)))
				{
					resultNodes.Add(new DiffGenericNodePair(child));
				}

				FindNodes(child, stAttribute, ref resultNodes);
			}
		}

		/// <summary>
		/// Walks forward in display order, skipping rows whose state is equal, and returns null
		/// past the last row.
		/// </summary>
		internal GenericDiffViewNode GetNextDiff(GenericDiffViewNode currentNode)
		{
			if (currentNode == null)
			{
				throw new ArgumentNullException("currentNode");
			}

			do
			{
				currentNode = GetNextNode(currentNode);
			} while (currentNode != null && Common.IsEqual(currentNode.DiffState));

			return currentNode;
		}

		/// <summary>
		/// Pre-order step: the first child, else the next sibling, else the next sibling of the
		/// nearest ancestor that has one.
		/// </summary>
		private GenericDiffViewNode GetNextNode(GenericDiffViewNode currentNode)
		{
			Debug.Assert(currentNode != null);

			if (currentNode.ChildCount > 0)
			{
				return (GenericDiffViewNode)currentNode.GetChild(0);
			}

			GenericDiffViewNode sibling = GetNextSiblingNode(currentNode);
			if (sibling != null)
			{
				return sibling;
			}
			while (currentNode.Parent != null)
			{
				sibling = GetNextSiblingNode((GenericDiffViewNode)currentNode.Parent);
				if (sibling != null)
				{
					return sibling;
				}
				currentNode = (GenericDiffViewNode)currentNode.Parent;
			}
			return null;
		}

		private GenericDiffViewNode GetNextSiblingNode(GenericDiffViewNode currentNode)
		{
			Debug.Assert(currentNode != null);

			// Relies on the stored index matching the row's real position, which AddChildNode and
			// SwapChildren keep up to date.
			int indexInParent = currentNode.IndexInParent + 1;
			// Root rows have no parent, so their siblings are read from the sentinel.
			if (currentNode.Parent == null)
			{
				if (indexInParent < Sentinel.ChildCount)
				{
					return (GenericDiffViewNode)Sentinel.GetChild(indexInParent);
				}
				return null;
			}
			if (indexInParent < currentNode.Parent.ChildCount)
			{
				return (GenericDiffViewNode)currentNode.Parent.GetChild(indexInParent);
			}
			return null;
		}

		internal GenericDiffViewNode GetPreviousDiff(GenericDiffViewNode currentNode)
		{
			if (currentNode == null)
			{
				throw new ArgumentNullException("currentNode");
			}

			do
			{
				currentNode = GetPreviousNode(currentNode);
			} while (currentNode != null && Common.IsEqual(currentNode.DiffState));

			return currentNode;
		}

		/// <summary>
		/// Reverse pre-order step: the deepest last descendant of the previous sibling, else that
		/// sibling, else the parent, which is null for a root row.
		/// </summary>
		internal GenericDiffViewNode GetPreviousNode(GenericDiffViewNode currentNode)
		{
			Debug.Assert(currentNode != null);

			GenericDiffViewNode sibling = GetPreviousSiblingNode(currentNode);
			if (sibling != null && sibling.ChildCount > 0)
			{
				currentNode = (GenericDiffViewNode)sibling.GetChild(sibling.ChildCount - 1);
				while (currentNode.ChildCount > 0)
				{
					currentNode = (GenericDiffViewNode)currentNode.GetChild(currentNode.ChildCount - 1);
				}
				return currentNode;
			}

			if (sibling != null)
			{
				return sibling;
			}

			return (GenericDiffViewNode)currentNode.Parent;
		}

		/// <summary>
		/// Enumerated lazily from the sentinel, so it reflects the roots at the time of iteration.
		/// </summary>
		internal IEnumerable<GenericDiffViewNode> RootNodes
		{
			get
			{
				for (int i = 0; i < Sentinel.ChildCount; ++i)
				{
					GenericDiffViewNode node = (GenericDiffViewNode)Sentinel.GetChild(i);
					yield return node;
				}
			}
		}

		private GenericDiffViewNode GetPreviousSiblingNode(GenericDiffViewNode currentNode)
		{
			Debug.Assert(currentNode != null);

			int indexInParent = currentNode.IndexInParent - 1;
			if (currentNode.Parent == null)
			{
				if (indexInParent >= 0)
				{
					return (GenericDiffViewNode)Sentinel.GetChild(indexInParent);
				}
				return null;
			}
			if (indexInParent >= 0)
			{
				return (GenericDiffViewNode)currentNode.Parent.GetChild(indexInParent);
			}
			return null;
		}

		/// <summary>
		/// True only when every non-equal row in every root subtree has an accept state other than
		/// None; an empty model returns true.
		/// </summary>
		internal bool IsEverythingAccepted()
		{
			foreach (GenericDiffViewNode child in RootNodes)
			{
				if (!child.IsEverythingAccepted())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Sums, over all root subtrees, the accepted rows whose state shares a flag with the given
		/// state.
		/// </summary>
		internal int GetAcceptionCount(DiffState state)
		{
			int nAccepted = 0;
			foreach (GenericDiffViewNode child in RootNodes)
			{
				nAccepted += child.GetAcceptedDiffStateCount(state);
			}
			return nAccepted;
		}
		#endregion
	}
}
