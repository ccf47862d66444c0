/*
 * Records an edit of one mapping instance node so it can be undone and redone. The first Redo
 * takes two snapshots of the live instance. Each later call writes one snapshot into the node,
 * copies the node back into the live mapping, raises a change event and, for member instances,
 * updates the top-level nodes. Redo must run before Undo, because Undo reads both snapshots.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;
using System;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	class ModifyMappingInstanceUndoAction : MappingInstanceUndoAction
	{
		IMappingNode _node;
		IMappingInstanceBase _oldMappingInstance;
		IMappingInstanceBase _newMappingInstance;

		internal ModifyMappingInstanceUndoAction(DataSourceEditor editor, IMappingInstancesProvider provider,
			IMappingNode node)
			: base(editor, provider)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			this._node = node;
		}

		protected override object DoUndo(IDataSourceObject dataSourceObject)
		{
			// The live instance is looked up again by the node's MappingId in the provider's
			// mapping on every call.
			IMappingInstanceBase mappingInstance = this.Provider.Mapping.GetMappingById(this._node.MappingId);

			VariablesTreeBuildingInfo varInfo = null;
			// Tree-building info is passed only when the mapping type name differs between the
			// snapshots, so AssignByMapping gets the mapping and all types only for a type change;
			// otherwise it gets null.
			if (((IMappingInstanceBase)this._oldMappingInstance).MappingTypeName != this._newMappingInstance.MappingTypeName)
			{
				varInfo = new VariablesTreeBuildingInfo(Provider.Mapping, Provider.AllMappingTypes);
			}

			((IMappingInstanceNode)_node).AssignByMapping(this._oldMappingInstance, varInfo);

			// The node is updated first, and then it is copied into the live instance.
			UndoHelper.FillMappingByNode(this._node, mappingInstance);

			this.Editor.TreeTableView(AffectedPage).Model.RaiseChanged(new TreeTableModelEventArgs(null,
				-1, this._node));
			if (mappingInstance is IMappingInstanceMember)
				this.Editor.UpdateTopLevelNodes(mappingInstance as IMappingInstanceMember, false, true, string.Empty);

			return mappingInstance;
		}

		protected override object DoRedo(IDataSourceObject dataSourceObject)
		{
			IMappingInstanceBase mappingInstance = this.Provider.Mapping.GetMappingById(this._node.MappingId);

			// Snapshots are taken only on the first Redo. The old one is a plain clone of the
			// instance. The new one is a clone that then takes the node's edited values.
			if (this._oldMappingInstance == null)
				this._oldMappingInstance = ((ICloneable)(mappingInstance)).Clone() as IMappingInstanceBase;
			if (this._newMappingInstance == null)
			{
				this._newMappingInstance = ((ICloneable)(mappingInstance)).Clone() as IMappingInstanceBase;
				UndoHelper.FillMappingByNode(this._node, this._newMappingInstance);
			}

			VariablesTreeBuildingInfo varInfo = null;
			if (((IMappingInstanceBase)this._oldMappingInstance).MappingTypeName != this._newMappingInstance.MappingTypeName)
			{
				varInfo = new VariablesTreeBuildingInfo(Provider.Mapping, Provider.AllMappingTypes);
			}

			((IMappingInstanceNode)_node).AssignByMapping(this._newMappingInstance, varInfo);

			UndoHelper.FillMappingByNode(this._node, mappingInstance);

			this.Editor.TreeTableView(AffectedPage).SetEditPositionOffset(null, 0, 0, true);
			this.Editor.TreeTableView(AffectedPage).Model.RaiseChanged(new TreeTableModelEventArgs(null,
				-1, this._node));

			if (mappingInstance is IMappingInstanceMember)
				this.Editor.UpdateTopLevelNodes(mappingInstance as IMappingInstanceMember, false, true, string.Empty);

			return mappingInstance;
		}
	}
}
