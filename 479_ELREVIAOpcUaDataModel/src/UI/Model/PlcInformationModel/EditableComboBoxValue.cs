/*
 * Holds the item list for a combo box cell together with the selected item and a default flag.
 * Text is the selected item's ToString, which the combo box renderer and editor display.
 */
using System.Collections.Generic;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
	internal class EditableComboBoxValue
	{
		private readonly IecTypeComboBoxItem			_value;

		/// <summary>
		/// ComboBoxTreeTableViewRenderer draws the cell bold only when this is false.
		/// </summary>
		internal bool IsDefaultValue { get; private set; }
		internal EditableComboBoxValue(List<IecTypeComboBoxItem> items, IecTypeComboBoxItem value, bool isDefaultValue)
		{
			Items = items;
			_value = value;
			IsDefaultValue = isDefaultValue;
		}

		internal List<IecTypeComboBoxItem> Items { get; private set; }
		
		internal string Text
		{ 
			get { return _value.ToString(); }
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
