/*
 * Copies the configured variables of one POU node from the editor's type model onto the matching
 * node of a base model, as an undoable step. The constructor builds two empty signatures named
 * like the editor node. PerformAndRecord fills one from the editor node and one from the base
 * node's current state, then applies the first. Undo reapplies the base node's earlier variables
 * and redo the copied ones, each node found again by symbol id and type name.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{

	internal class SynchronizeTypeTreeNodeAction : AbstractSymbolConfigOperation
	{
		private readonly SymbolConfigTypeEditorModel _editorModel;
		private readonly SymbolConfigTypeTreeModel _baseModel;
		private readonly string _symbolId;
		private readonly string _fullQualifiedTypeName;

		private readonly ISymbolConfigSignature _configuredVariables;
		private readonly ISymbolConfigSignature _backupVariables;

		public SynchronizeTypeTreeNodeAction(
			SymbolConfigTypeEditorModel editorModel, 
			SymbolConfigTypeTreeModel _baseModel, 
			string symbolId, string fullQualifiedTypeName) 
			: base(editorModel.SymbolConfigEditor)
		{
			_editorModel = editorModel;
			this._baseModel = _baseModel;
			_symbolId = symbolId;
			_fullQualifiedTypeName = fullQualifiedTypeName;

			ISymbolConfigObject symObj = (ISymbolConfigObject) _baseModel.MetaObject.Object;

			SymbolConfigPouTreeTableNode node = _editorModel.GetPouNode(_symbolId, _fullQualifiedTypeName);
			_configuredVariables = symObj.CreateSignature(
				node.Signature.Name, node.Signature.LibraryId, node.Signature.SignatureGuid);
			_backupVariables = symObj.CreateSignature(
				node.Signature.Name, node.Signature.LibraryId, node.Signature.SignatureGuid);
		}

		#region Internals

		internal void PerformAndRecord()
		{
			SymbolConfigPouTreeTableNode currentNode = _editorModel.GetPouNode(_symbolId, _fullQualifiedTypeName);
			if (currentNode == null)
			{
				// If either node is missing, nothing is recorded and both signatures stay empty.
				return;
			}

			SymbolConfigPouTreeTableNode backupNode = _baseModel.GetPouNode(_symbolId, _fullQualifiedTypeName);
			if (backupNode == null)
			{
				return;
			}

			ISymbolConfigSignature sig = currentNode.Signature;
			// Both lists are filled against the current node's signature.
			currentNode.WriteConfiguredChildrenToList(sig, _configuredVariables.Variables);
			backupNode.WriteConfiguredChildrenToList(sig, _backupVariables.Variables);

			UpdateNode(backupNode, _configuredVariables);
		}

		#endregion

		#region Overrides UndoableAction

		protected override void UndoImpl()
		{
			SymbolConfigPouTreeTableNode foundNode = _baseModel.GetPouNode(_symbolId, _fullQualifiedTypeName);
			// Nodes are looked up again rather than kept, so undo is skipped when the base model
			// no longer holds the node.
			if (foundNode != null)
			{
				UpdateNode(foundNode, _backupVariables);
			}
		}

		protected override void RedoImpl()
		{
			SymbolConfigPouTreeTableNode foundNode = _baseModel.GetPouNode(_symbolId, _fullQualifiedTypeName);
			if (foundNode != null)
			{
				UpdateNode(foundNode, _configuredVariables);
			}
		}

		private static void UpdateNode(SymbolConfigPouTreeTableNode treeNode, ISymbolConfigSignature templateSignature)
		{
			// Every signature replacement here runs these three calls in this order, matching
			// UpdateLibraryIdsAction.
			treeNode.PrepareForUpdate(SignatureType.FromObject);
			treeNode.UpdateSignature(SignatureType.FromObject, templateSignature);
			treeNode.AfterUpdateSignature();
		}

		#endregion
	}
}
