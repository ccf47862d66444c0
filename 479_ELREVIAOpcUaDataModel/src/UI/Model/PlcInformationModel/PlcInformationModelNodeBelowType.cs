/*
 * Abstract base for PLC information model nodes that sit below a type and refer to a type member.
 * Equality is based on the member's Id. It also builds the IEC type selection offered by combo box
 * cells from every type node that shares a UA node id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using ELREVIA.OpcUaDataModel.UI.Presenter;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
	internal abstract class PlcInformationModelNodeBelowType : PlcInformationModelNode, IEquatable<PlcInformationModelNodeBelowType>
	{
		protected PlcInformationModelNodeBelowType(OpcUADataModelPresenter presenter) : base(presenter)
		{
		}

		internal PlcModelTypeMemberNode TypeMemberNode { get; set; }

		/// <summary>
		/// Two nodes are equal when their TypeMemberNode ids match, whatever their concrete class
		/// or other state.
		/// </summary>
		public bool Equals(PlcInformationModelNodeBelowType other)
		{
			return (other != null) && (TypeMemberNode.Id == other.TypeMemberNode.Id);
		}

		/// <summary>
		/// Adds one item per type node registered for the current type's UA node id. Each name is
		/// decorated with the member's dimensionality when member info is given.
		/// </summary>
		protected EditableComboBoxValue SelectionForUserDefType(PlcModelTypeNode currentTypeNode,
													  PlcModelTypeMemberNode maybeMemberInfo)
		{
			var items = new List<IecTypeComboBoxItem>();

			foreach (var typeNode in PlcModel.AllTypeNodesForUaNodeId(currentTypeNode.TypeNodeId))
			{
				var name = Application.PlcInformationModelViewService.Instance.DecorateAsIecType(typeNode.Name, maybeMemberInfo?.Dimensionality);
				items.Add(new IecTypeComboBoxItem(typeNode.Id, name));
			}
			// Prefers the item whose id matches the current type, then the first item, then a
			// placeholder with id -1 and empty text when the list is empty.
			var selectedItem = items.FirstOrDefault(i => null != currentTypeNode && i.PlcModelTypeId == currentTypeNode.Id) ??
							   items.FirstOrDefault() ?? 
							   new IecTypeComboBoxItem(-1, string.Empty);
			// When bit 0 of ErrorState is set, the shown selection is replaced by an error text
			// item with id -1, while the list of choices stays the same.
			if(1 == ((int)ErrorState & 1))
			{
				selectedItem = new IecTypeComboBoxItem(-1, Strings.TypeNotFound_Error);
			}
			// Always marked as default, so ComboBoxTreeTableViewRenderer draws this value in
			// regular weight.
			return new EditableComboBoxValue(items, selectedItem, true);
		}
	}
}
