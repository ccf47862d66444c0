/*
 * Records access-state changes on tree nodes so they can be replayed, and keeps container nodes
 * informed afterwards. PerformAndRecord applies a change and fills the backup list, while UndoImpl
 * and RedoImpl replay each entry's old or new access. Every path collects the changed nodes'
 * parents in a ChildFirstUpdateSet. That set orders containers by depth and sibling position, so
 * NotifyParents evaluates children before their ancestors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.SymbolConfigObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal class PerformSetAccessStateOperation : AbstractSymbolConfigOperation
	{
		/// <summary>
		/// Filled by SetCheckStateRecursively and SetAccessState during PerformAndRecord; each
		/// entry pairs a node with its old and new access and is replayed in recorded order.
		/// </summary>
		private readonly LList<SetCheckBoxBackup> _oldStateBackup = new LList<SetCheckBoxBackup>();

		internal PerformSetAccessStateOperation(SymbolConfigEditor editor)
			: base(editor)
		{
		}

		#region Overrides of AbstractSymbolConfigOperation

		protected override void UndoImpl()
		{
			ChildFirstUpdateSet parents = new ChildFirstUpdateSet();
			foreach (SetCheckBoxBackup oldValue in _oldStateBackup)
			{
				oldValue.Node.SetAccessStateReplay(oldValue.OldAccess);
				parents.Add(oldValue.Node.InternalParent);
			}

			NotifyParents(parents);
		}

		protected override void RedoImpl()
		{
			ChildFirstUpdateSet parents = new ChildFirstUpdateSet();
			foreach (SetCheckBoxBackup oldValue in _oldStateBackup)
			{
				oldValue.Node.SetAccessStateReplay(oldValue.NewAccess);
				parents.Add(oldValue.Node.InternalParent);
			}

			NotifyParents(parents);
		}

		#endregion

		#region Internals

		internal bool WasEffective
		{
			// An operation with no recorded entries changes nothing when undone or redone.
			get { return _oldStateBackup.Count > 0; }
		}

		internal void PerformAndRecord<T>(CheckState newState, IList<T> nodesToChange) where T : AbstractSymbolConfigTreeTableNode
		{
			ChildFirstUpdateSet parents = new ChildFirstUpdateSet();
			foreach (T node in nodesToChange)
			{
				node.SetCheckStateRecursively(newState, parents, _oldStateBackup);
			}
			NotifyParents(parents);
		}

		internal void PerformAndRecord(SymbolConfigVariableTreeTableNode node, SymbolAccess newAccess)
		{
			node.SetAccessState(newAccess, _oldStateBackup);
			ChildFirstUpdateSet parents = new ChildFirstUpdateSet();
			parents.Add(node.InternalParent);
			NotifyParents(parents);
		}

		#endregion
	}


	internal class ChildFirstUpdateSet : IComparer<AbstractSymbolConfigContainerTreeTableNode>
	{
		private readonly SortedSet<AbstractSymbolConfigContainerTreeTableNode> _set;

		internal ChildFirstUpdateSet()
		{
			_set = new SortedSet<AbstractSymbolConfigContainerTreeTableNode>(this);
		}


		internal void Add(AbstractSymbolConfigContainerTreeTableNode node)
		{
			_set.Add(node);
		}

		internal int Count
		{
			get
			{
				return _set.Count;
			}
		}

		internal AbstractSymbolConfigContainerTreeTableNode PopDeepest()
		{
			// Max is the deepest node under Compare, since depth is compared ascending; among
			// equal depths it is the one furthest along its parent's children.
			AbstractSymbolConfigContainerTreeTableNode parent = _set.Max;
			_set.Remove(parent);
			return parent;
		}

		#region Implementation of IComparer<in AbstractSymbolConfigContainerTreeTableNode>

		public int Compare(AbstractSymbolConfigContainerTreeTableNode first, AbstractSymbolConfigContainerTreeTableNode second)
		{
			if (first == second)
			{
				return 0;
			}

			// For a node at depth 4 and one at depth 2 this returns a positive value, so the
			// depth-4 node sorts later and is popped first.
			int result = first.Depth.CompareTo(second.Depth);
			if (result != 0)
				return result;

			Debug.Assert(first.Depth == second.Depth, "Depth mismatch");
			Debug.Assert(!ReferenceEquals(first, second), "reference mismatch");

			// depth is the same, find first common ancestor

			while (first.InternalParent != second.InternalParent)
			{
				if (first.InternalParent is SymbolConfigRootTreeTableNode || second.InternalParent is SymbolConfigRootTreeTableNode)
				{
					// both are based in different root nodes
					break;
				}

				// Both nodes climb one level together, keeping equal depth, until they share a
				// parent; the sibling indices of those ancestors then decide the order.
				first = first.InternalParent;
				second = second.InternalParent;
				Debug.Assert(first.Depth == second.Depth, "Depth Mismatch in loop");
			}

			if (first is SymbolConfigRootTreeTableNode || second is SymbolConfigRootTreeTableNode)
			{
				return 0;
			}

			// Base on the parent, compare the index
			int firstIndex = first.InternalParent.GetIndex(first);
			int secondIndex = second.InternalParent.GetIndex(second);
			result = firstIndex.CompareTo(secondIndex);

			if (result == 0)
			{
				Debug.Assert(firstIndex == -1 && secondIndex == -1, "Different Nodes have same index with same parent!");

				result = first.CompareTo(second);
			}

			return result;
		}

		#endregion
	}
}
