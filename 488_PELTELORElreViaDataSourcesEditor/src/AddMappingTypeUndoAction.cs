/*
 * Undoes and redoes adding a mapping type described by an editor node. The constructor copies the
 * node's names because the first DoRedo empties that node after building the mapping type and a
 * replacement node from them; later redos re-add that same mapping type. Redo swaps the
 * replacement node in at the original node's index and adds the empty node, and undo removes the
 * type by id and reverses both. DoUndo relies on _lId, _iIndex and _newNode, which only DoRedo
 * sets.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Undo action for the creation of new mapping types
	/// Information about the base mapping type is also stored and can be restored.
	/// </summary>
	internal class AddMappingTypeUndoAction : MappingTypeUndoAction
	{
		private IMappingTypeNode _node;
		private IMappingTypeNode _emptyNode; // node to be added to the model, optional
		private IMappingTypeNode _newNode;

		private IMappingTypeBase _newMappingType;
		private int _iIndex = -1;

		private string _stLocalName;
		private string _stMappingTypeName;
		private string _stRemoteName;
		private string _stOriginalRemoteName;
		private string _stBaseTypeName;

		private long _lId;

		internal AddMappingTypeUndoAction(DataSourceEditor editor, IMappingTypeNode node, IMappingTypeNode emptyNode)
			: base(editor)
		{
			_node = node;
			_emptyNode = emptyNode;
			_stLocalName = node.LocalName;
			_stMappingTypeName = node.MappingType;
			_stRemoteName = node.RemoteName;
			_stOriginalRemoteName = node.OriginalRemoteName;
			_stBaseTypeName = node.BaseTypeName;
		}

		protected override object DoUndo(IDataSourceObject dataSourceObject)
		{
			MappingTypesModel model = (Editor.TreeTableView(AffectedPage).Model as MappingTypesModel);
			dataSourceObject.Mapping.RemoveMappingTypeById(_lId);
			ChangeNodes(model, _iIndex, _newNode, _node);
			model.RemoveRootNode(_emptyNode);
			return null;
		}

		protected override object DoRedo(IDataSourceObject dataSourceObject)
		{
			MappingTypesModel model = (Editor.TreeTableView(AffectedPage).Model as MappingTypesModel);
			IMappingTypeBase mappingType = null;
			if(_newMappingType == null)
			{
				// A local name "INT" or a remote name "STRING(80)" gives a scalar type; the check
				// is case-sensitive, so "int" falls through to a structured type.
				if((!string.IsNullOrEmpty(_stLocalName) && ScalarClass.IsScalarType(_stLocalName)) ||
					(!string.IsNullOrEmpty(_stRemoteName) && ScalarClass.IsScalarType(_stRemoteName)))
				{
					mappingType = dataSourceObject.Factory.CreateMappingTypeScalar(_stLocalName, _stRemoteName);
				}
				else
				{
					if (dataSourceObject.Factory is IMappingFactory2)
					{
						mappingType = (dataSourceObject.Factory as IMappingFactory2).
							CreateMappingTypeStructuredWithBaseType(_stMappingTypeName, _stLocalName, _stRemoteName, _stOriginalRemoteName, MapCreateType.CreateNew, true, _stBaseTypeName);
					}
					else
					{
						mappingType = dataSourceObject.Factory.CreateMappingTypeStructured(_stMappingTypeName, _stLocalName, _stRemoteName, _stOriginalRemoteName, MapCreateType.CreateNew, true);
					}
				}
				_newMappingType = mappingType;
				_newNode = CreateNodeByMappingType(model, mappingType);
				_newNode.AssignByMapping(mappingType);
				// The index is taken while _node still sits in the model and before it is emptied;
				// ChangeNodes uses it in both directions.
				_iIndex = model.Sentinel.GetIndex(_node);
				_node.MakeEmpty();
			}
			else
			{
				mappingType = _newMappingType;
			}
			// Kept for DoUndo, which removes the type from the mapping by this id.
			_lId = mappingType.Id;
			dataSourceObject.Mapping.AddMappingType(mappingType);

			ChangeNodes(model, _iIndex, _node, _newNode);
			model.AddEmptyNode(_emptyNode);
			return mappingType;
		}
	}
}
