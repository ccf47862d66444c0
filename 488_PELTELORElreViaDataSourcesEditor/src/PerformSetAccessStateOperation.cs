/*
 * Replays access-state changes on browse tree nodes for undo and redo. PerformAndRecord applies a
 * change and appends each affected node's old and new access to a backup list. Undo walks that
 * list backwards with the old values, and Redo walks it forwards with the new ones. After each
 * pass the parents of changed nodes are re-evaluated deepest first.
 */
using System.Windows.Forms;

using PELTELOR.ElreVia.DataSourcesEditor.Browse;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Records changes in <see cref="BrowseVariableTreeTableNode.AccessState"/>.
	/// </summary>
	internal class PerformSetAccessStateOperation : AbstractBrowseOperation
	{
		public override object Undo()
		{
			// Always do children first !!!
			ChildFirstUpdateSet notifiedParents = new ChildFirstUpdateSet();
			// Reverse order means a node recorded more than once ends with the old value from its
			// earliest entry.
			for (int i = this._oldStateBackup.Count - 1; i >= 0; i--)
			{
				SetCheckBoxBackup node = this._oldStateBackup[i];
				node.Node.SetAccessStateReplay(node.OldAccess);
				notifiedParents.Add(node.Node.InternalParent);
			}
			NotifyParents(notifiedParents);
			return null;
		}

		public override object Redo()
		{
			// Always do children first !!!
			ChildFirstUpdateSet notifiedParents = new ChildFirstUpdateSet();
			foreach (SetCheckBoxBackup node in this._oldStateBackup)
			{
				node.Node.SetAccessStateReplay(node.NewAccess);
				notifiedParents.Add(node.Node.InternalParent);
			}
			NotifyParents(notifiedParents);
			return null;
		}

		/// <summary>
		/// False when recording changed nothing, for example when the list of nodes to change was
		/// empty.
		/// </summary>
		internal bool WasEffective
		{
			get { return this._oldStateBackup.Count > 0; }
		}

		internal void PerformAndRecord(CheckState newState, LList<AbstractBrowseTreeTableNode> nodesToChange)
		{
			ChildFirstUpdateSet notifiedParents = new ChildFirstUpdateSet();
			foreach (AbstractBrowseTreeTableNode node in nodesToChange)
			{
				node.SetCheckStateRecursively(newState, notifiedParents, _oldStateBackup);
			}
			NotifyParents(notifiedParents);
		}

		internal void PerformAndRecord(BrowseVariableTreeTableNode node, BrowseAccess newAccess)
		{
			node.SetAccessState(newAccess, this._oldStateBackup);

			ChildFirstUpdateSet notifiedParents = new ChildFirstUpdateSet();
			notifiedParents.Add(node.InternalParent);
			NotifyParents(notifiedParents);
		}

		/// <summary>
		/// Popping the deepest node first lets each parent evaluate only after its changed
		/// children. EvaluateChangedChildren receives the set and may add more nodes, so the loop
		/// runs until the set is empty.
		/// </summary>
		static void NotifyParents(ChildFirstUpdateSet notifiedParents)
		{
			while (notifiedParents.Count > 0)
			{
				notifiedParents.PopDeepest().EvaluateChangedChildren(notifiedParents);
			}
		}

		readonly LList<SetCheckBoxBackup> _oldStateBackup = new LList<SetCheckBoxBackup>();
	}
}
