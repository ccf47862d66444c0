/*
 * Combo box entry that pairs a PLC model type id with its display name. ToString returns the name,
 * so ComboBox and EditableComboBoxValue.Text both show the name.
 */
using System.Collections.Generic;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
	internal class IecTypeComboBoxItem
	{
		internal int PlcModelTypeId { get; }
		private readonly string _name;
		public IecTypeComboBoxItem(int id, string name)
		{
			PlcModelTypeId = id;
			_name = name;
		}

		public override string ToString()
		{
			return _name;
		}

		/// <summary>
		/// Items are equal only when both the id and the name match, so an id of -1 with different
		/// texts gives distinct items.
		/// </summary>
		public override bool Equals(object obj)
		{
			var item = obj as IecTypeComboBoxItem;
			return item != null &&
				   PlcModelTypeId == item.PlcModelTypeId &&
				   _name == item._name;
		}

		/// <summary>
		/// Combines the same two fields that Equals compares, keeping hashing consistent with
		/// equality.
		/// </summary>
		public override int GetHashCode()
		{
			var hashCode = 321773176;
			hashCode = hashCode * -1521134295 + PlcModelTypeId.GetHashCode();
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(_name);
			return hashCode;
		}
	}
}
