/*
 * Leaf row showing a type member's variable type. Column 0 holds the fixed name, column 1 holds an
 * editable IEC type combo box, and column 2 holds a link to the variable type. Choosing a combo
 * box entry runs an undoable action through the presenter, and clicking the link navigates to the
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaDataModel.UI.Presenter;
using ELREVIA.OpcUaDataModel.UI.Actions;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
	internal class PlcInformationModelVariableTypeNode : PlcInformationModelNodeBelowType, ILinkLabelControlContentProvider, IEquatable<PlcInformationModelVariableTypeNode>
	{
		internal PlcInformationModelVariableTypeNode(OpcUADataModelPresenter presenter) : base(presenter)
		{
			// With this false, ComboBoxTreeTableViewRenderer draws this row's combo text in gray
			// unless an error state turns it red.
			IsOptionalEnabled = false;
			Name = Strings.PlcModelElement_HasVariableType;
		}

		/// <summary>
		/// Columns 0 and 3 are read-only, column 2 is editable, and column 1 is editable only when
		/// at least one type node exists for the variable type's UA node id. Other indices are
		/// read-only.
		/// </summary>
		public override bool IsEditable(int nColumnIndex)
		{
			if(3 == nColumnIndex)
			{
				return false;
			}
			if(0 == nColumnIndex)
			{
				return false;
			}
			if(1 == nColumnIndex)
			{
				var derivedType = TypeMemberNode.GetVariableType(PlcModel);
				return PlcModel.AllTypeNodesForUaNodeId(derivedType.TypeNodeId).Any();
			}
			return 2 == nColumnIndex;
		}
		
		/// <summary>
		/// Column 2 and any other index return the node itself, letting a renderer that checks for
		/// ILinkLabelControlContentProvider take its text from GetStringTokens.
		/// </summary>
		public override object GetValue(int nColumnIndex)
		{
			if(0 == nColumnIndex)
			{
				return Name;
			}
			else if(1 == nColumnIndex)
			{
				return CreateIecTypeSelectionComboBox();
			}
			else if(3 == nColumnIndex)
			{
				return true;
			}
			else
			{
				return this;
			}
		}

		/// <summary>
		/// Only column 1 builds an action. For any other column the action stays null.
		/// </summary>
		public override void SetValue(int nColumnIndex, object value)
		{
			IUndoableAction undoableAction = null;
			if(1 == nColumnIndex)
			{
				// Expects the IecTypeComboBoxItem that ComboBoxTreeTableViewEditor.AcceptEdit
				// takes from the item list; its PlcModelTypeId becomes the new type association.
				var iecType = (IecTypeComboBoxItem)value;
				undoableAction = ChangeIecVariableTypeAssociationAction.CreateAction(_presenter, this, Parent as PlcInformationModelTypeNode, Model as PlcInformationModelTreeTableModel, TypeMemberNode.VariableTypeNodeId, iecType.PlcModelTypeId);
			}
			_presenter.ExecuteUndoableAction(undoableAction);
		}

		private EditableComboBoxValue CreateIecTypeSelectionComboBox()
		{
			var currentTypeNode = TypeMemberNode.GetVariableType(PlcModel);
			return SelectionForUserDefType(currentTypeNode, null);
		}

		public override bool AcceptsDrop(PlcInformationModelNode dropNode)
		{
			return false;
		}

		public bool Equals(PlcInformationModelVariableTypeNode other)
		{
			return base.Equals(other);
		}
		public override bool Equals(object obj)
		{
			return Equals(obj as PlcInformationModelVariableTypeNode);
		}
		/// <summary>
		/// Derived from TypeMemberNode.Id, the same field the base Equals compares, so equal nodes
		/// hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return -2133644237 + TypeMemberNode.Id.GetHashCode();
		}
		/// <summary>
		/// Always empty, so this row has no children to expand.
		/// </summary>
		protected override IList<PlcInformationModelNode> Children => Array.Empty<PlcInformationModelNode>();

		/// <summary>
		/// Yields a single link token whose text is UaType; link label renderers display only the
		/// first token.
		/// </summary>
		public IEnumerable<AttributedString> GetStringTokens()
		{
			yield return AttributedString.CreateLinkLabelString(UaType);
		}

		/// <summary>
		/// Navigates to the variable type's UA node id. Nothing happens while no member node is
		/// set.
		/// </summary>
		public void LinkLabelClicked(AttributedString attributedString)
		{
			if(null != TypeMemberNode)
			{
				this._presenter.NavigateTo(TypeMemberNode.GetVariableType(PlcModel).TypeNodeId);
			}
		}
	}
}
