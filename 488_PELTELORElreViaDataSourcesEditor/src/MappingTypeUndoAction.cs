using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
	/// <summary>
	/// Abstract basic class for all <see cref="IUndoableAction"/> classes of the type mapping page.
	/// </summary>
	internal abstract class MappingTypeUndoAction
		: AbstractUndoAction
	{
		/// <summary>
		/// The constructor for inherited classes with initial necessary arguments.
		/// </summary>
		/// <param name="editor"><see cref="DataSourceEditor"/> that will be affected by the
		/// undo and redo methods.</param>
		internal MappingTypeUndoAction(DataSourceEditor editor)
			: base(editor)
		{

		}

		/// <summary>
		/// Every type mapping action works on the TypesMapped page.
		/// </summary>
		internal override DataSourceEditorPageType AffectedPage
		{
			get { return DataSourceEditorPageType.MappingTypes; }
		}

		#region helper methods

		/// <summary>
		/// Indicates whether the type has changed.
		/// </summary>
		/// <param name="oldMappingType"><see cref="IMappingTypeBase"/> to proof, if the new mapping
		/// type has an equal type (including structured or scalar).</param>
		/// <param name="newMappingType"><see cref="IMappingTypeBase"/> to be tested, where the structure,
		/// means where it is a scalar or a structured type.</param>
		/// <returns><see langword="true"/> if the types have changed, otherwise <see langword="false"/>.</returns>
		protected bool IsTypeChanged(ref IMappingTypeBase oldMappingType, ref IMappingTypeBase newMappingType)
		{
			// if the new text is a scalar type and the old mapping type was already a scalar type
			if ((ScalarClass.IsScalarType(newMappingType.LocalType)
				|| ScalarClass.IsScalarType(newMappingType.RemoteType))
				&& (oldMappingType is IMappingTypeScalar))
				return false;

			// if the new text is not a scalar type and the old mapping type was already a structured type
			if (!ScalarClass.IsScalarType(newMappingType.LocalType)
				&& !ScalarClass.IsScalarType(newMappingType.RemoteType)
				&& (oldMappingType is IMappingTypeStructured))
				return false;

			return true;
		}

		/// <summary>
		/// Creates an <see cref="IMappingTypeNode"/> from an IMappingTypeBase object
		/// replacing the input value only in the cases of a scalar or a structured type.
		/// </summary>
		/// <param name="model"><see cref="MappingTypesModel"/> of this node,</param>
		/// <param name="mappingType">possible <see cref="IMappingTypeBase"/> object.</param>
		/// <returns>a created <see cref="IMappingTypeNode"/> object by the input.</returns>
		protected IMappingTypeNode CreateNodeByMappingType(MappingTypesModel model, IMappingTypeBase mappingType)
		{
			if (mappingType is IMappingTypeStructured)
				return new MappingTypesNodeStructured(Editor, model, mappingType as IMappingTypeStructured);
			if (mappingType is IMappingTypeScalar)
				return new MappingTypesNodeScalar(Editor, model, mappingType as IMappingTypeScalar);

			// Any other kind of mapping type gives null.
			return null;
		}

		/// <summary>
		/// Always produces the opposite kind of the old type: structured becomes scalar, anything
		/// else becomes structured. This fits the case where IsTypeChanged reports true.
		/// newMappingType is replaced with the created type.
		/// </summary>
		protected void CreateNodes(MappingTypesModel model, IMappingTypeBase oldMappingType, IMappingTypeNode orgNode, ref IMappingTypeBase newMappingType, ref IMappingTypeNode oldNode, ref IMappingTypeNode newNode)
		{
			IMappingTypeBase tmpNewMappingType = null;

			// if the model has a structured type, create a scalar type
			if (oldMappingType is IMappingTypeStructured)
			{
				// A scalar type keeps only the local and remote type; name, naming flag and base
				// type are dropped.
				tmpNewMappingType = this.Editor.ObjectToRead.Factory.CreateMappingTypeScalar(
					newMappingType.LocalType, newMappingType.RemoteType);
			}
			else //if model has a scalar, create a structured type
			{
				// Determine if the mapping was explicitly named beforehand.
				bool mappingTypeNameSet = newMappingType is IMappingTypeStructured && ((IMappingTypeStructured)newMappingType).MappingTypeNameSet;
				var vars = this.Editor.ObjectToRead;

				// If this is a V2 object (or above) save the base type.
				if (vars.Factory is IMappingFactory2 && newMappingType is IMappingTypeStructured2)
				{
					tmpNewMappingType = ((IMappingFactory2)vars.Factory).CreateMappingTypeStructuredWithBaseType(newMappingType.Name,
						newMappingType.LocalType, newMappingType.RemoteType, newMappingType.OriginalRemoteType, MapCreateType.CreateNew,
						mappingTypeNameSet, ((IMappingTypeStructured2)newMappingType).BaseType);
				}
				else // V1 compatible implementation.
				{
					tmpNewMappingType = vars.Factory.CreateMappingTypeStructured(newMappingType.Name,
						newMappingType.LocalType, newMappingType.RemoteType, newMappingType.OriginalRemoteType, MapCreateType.CreateNew, mappingTypeNameSet);
				}
			}

			// create nodes:
			// set the new values to a node except the data type name, because
			// we have only scalar in the node
			oldNode = orgNode;
			oldNode.AssignByMapping(oldMappingType);

			// create the new node for the changed mapping type
			newNode = CreateNodeByMappingType(model, tmpNewMappingType);

			// create the new node for the undo action, setting the data type name
			// of the mapping type
			newNode.AssignByMapping(tmpNewMappingType);

			// the new mapping type, which will be added
			newMappingType = tmpNewMappingType;
		}

		/// <summary>
		/// Assumes the row index in the affected page's view equals the root index in the model,
		/// since the row at iIndex is selected afterwards.
		/// </summary>
		protected void ChangeNodes(MappingTypesModel model, int iIndex, IMappingTypeNode oldNode, IMappingTypeNode newNode)
		{
			// exchange nodes in the model
			model.RemoveRootNode(iIndex);
			model.InsertRootNode(iIndex, newNode);
			this.Editor.TreeTableView(AffectedPage).Nodes[iIndex].Selected = true;
		}

		protected void ChangeMappingTypes(IDataSourceObject dataSourceObject, IMappingTypeBase oldMappingType, IMappingTypeBase newMappingType)
		{
			// exchange mapping types in the DataSourceObject as well
			IMappingTypeBase removedType = dataSourceObject.Mapping.GetMappingTypeById(oldMappingType.Id);
			int iIndex = dataSourceObject.Mapping.GetIndexOfMappingType(removedType);
			dataSourceObject.Mapping.RemoveMappingTypeById(oldMappingType.Id);
			dataSourceObject.Mapping.InsertMappingType(iIndex, newMappingType);
		}

		#endregion
	}
}
