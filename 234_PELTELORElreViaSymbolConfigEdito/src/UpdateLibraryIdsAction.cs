/*
 * Undoable step that moves each POU node's object signature onto the library id reported by the
 * compiler, keeping its variables. The constructor snapshots every node's old library id by list
 * position. RedoImpl rebuilds signatures from the compiler's id and guid, and UndoImpl from the
 * snapshot. Both then notify the parent containers, children first.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	internal class UpdateLibraryIdsAction : AbstractSymbolConfigOperation
	{
		private readonly List<SymbolConfigPouTreeTableNode> _nodes;
		private readonly List<string> _oldLibraryNamespaces;

		internal UpdateLibraryIdsAction(SymbolConfigEditor editor, List<SymbolConfigPouTreeTableNode> allNodes)
			: base(editor)
		{
			// The caller's list itself is kept, and the snapshot is matched to it by index, so its
			// order and size must not change afterwards.
			_nodes = allNodes;
			_oldLibraryNamespaces = new List<string>(allNodes.Count);
			foreach (SymbolConfigPouTreeTableNode node in allNodes)
			{
				_oldLibraryNamespaces.Add(node.SignatureFromObject != null ? node.SignatureFromObject.LibraryId : null);
			}
		}

		#region Overrides of AbstractSymbolConfigOperation

		protected override void RedoImpl()
		{
			ISymbolConfigObject symObj = SymbolConfigEditor.GetSymbolConfigObject(true);
			if (symObj == null)
				return;

			ChildFirstUpdateSet notifiedParents = new ChildFirstUpdateSet();

			foreach (SymbolConfigPouTreeTableNode node in _nodes)
			{
				// Nodes lacking either signature are skipped on both redo and undo.
				if (node.SignatureFromCompiler == null || node.SignatureFromObject == null)
					continue;

				// Redo also drops the node from the model's NodesWithChangedLibraryPath.
				node.Model.NodesWithChangedLibraryPath.Remove(node);

				var newSignature = symObj.CreateSignature(node.Name, node.SignatureFromCompiler.LibraryId, node.SignatureFromCompiler.SignatureGuid);
				foreach (ISymbolConfigVariable variable in node.SignatureFromObject.Variables)
				{
					newSignature.Variables.Add(variable);
				}

				node.PrepareForUpdate(SignatureType.FromObject);
				node.UpdateSignature(SignatureType.FromObject, newSignature);
				node.AfterUpdateSignature();
				notifiedParents.Add(node.InternalParent);
			}

			NotifyParents(notifiedParents);
		}

		protected override void UndoImpl()
		{
			ISymbolConfigObject symObj = SymbolConfigEditor.GetSymbolConfigObject(true);
			if (symObj == null)
				return;

			ChildFirstUpdateSet notifiedParents = new ChildFirstUpdateSet();

			for (int i = 0; i < _nodes.Count; i++)
			{
				SymbolConfigPouTreeTableNode node = _nodes[i];
				if (node.SignatureFromCompiler == null || node.SignatureFromObject == null)
					continue;
				// Undo keeps the compiler's signature guid and only restores the saved library id,
				// which may be null.
				var newSignature = symObj.CreateSignature(node.Name, _oldLibraryNamespaces[i], node.SignatureFromCompiler.SignatureGuid);
				foreach (ISymbolConfigVariable variable in node.SignatureFromObject.Variables)
				{
					newSignature.Variables.Add(variable);
				}

				node.PrepareForUpdate(SignatureType.FromObject);
				node.UpdateSignature(SignatureType.FromObject, newSignature);
				node.AfterUpdateSignature();
				notifiedParents.Add(node.InternalParent);
			}

			NotifyParents(notifiedParents);
		}

		#endregion
	}
}
