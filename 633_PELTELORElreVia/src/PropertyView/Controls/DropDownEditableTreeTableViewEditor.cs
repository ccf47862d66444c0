/*
 * Edits a short cell through an editable combo box whose only list entry is a default label.
 * BeginEdit shows the cell's number as text, or empty text when it equals the default, and keeps
 * the value's type in Tag. AcceptEdit maps empty text or a picked list entry back to the default
 * short and converts any other typed text with that type's TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PropertyView2 = PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	public class DropDownEditableTreeTableViewEditor : PropertyView2.ITreeTableViewEditor
	{
		private readonly short _defaultValue;
		private readonly string _sDefaultValue;
		
		public DropDownEditableTreeTableViewEditor(short		iDefault,
												   string		sDefault)
		{
			_defaultValue = iDefault;

			// An empty label falls back to the resource string; a null label is kept and leaves
			// the list empty.
			if (sDefault == string.Empty)
				_sDefaultValue = PropertyControlStrings.DropDown_StyleValue;
			else
				_sDefaultValue = sDefault;			
		}

		public Control BeginEdit(PropertyView2.ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			PropertyView2.ITreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			Type type;
			short value;
			
			// Unboxing to short throws if the cell holds null or any other type.
			value = (short)node.CellValues[nColumnIndex];
			
			// create a combobox to show the node value as editable text
			ComboBox comboBox = new ComboBox();

			comboBox.BackColor = view.BackColor;
			comboBox.Bounds = node.GetBounds(nColumnIndex, PropertyView2.CellBoundsPortion.CellLabel);
			comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox.Font = view.Font;
			comboBox.ForeColor = view.ForeColor;
			// This second assignment is the one in effect: DropDown lets the user type a number.
			comboBox.DropDownStyle = ComboBoxStyle.DropDown;

			if (_sDefaultValue != null)
				comboBox.Items.Add(_sDefaultValue);
						
			if (value != _defaultValue)
			{
				comboBox.Text = value.ToString();
			}
			else
			{
				comboBox.Text = string.Empty;
			}
			
			// This is always typeof(short); AcceptEdit converts typed text with its converter, so
			// "12" gives 12 as a short.
			type = value.GetType();
			comboBox.Tag = type;
            return comboBox;
		}

		public virtual object AcceptEdit(PropertyView2.ITreeTableViewNode node, Control control)
		{
			ComboBox comboBox = ((ComboBox)control);

			// -1 means the text was typed rather than the list entry being picked.
			if(comboBox.SelectedIndex == -1)
			{
				// Empty text is how the default value is shown, so it keeps the default.
				if (control.Text.Length == 0)
					return _defaultValue;

				if (control.Tag as Type != null)
				{
					return ConvertFromString(control.Text, ((Type)control.Tag));					
				}
				
				return null;
			}
			
			// The only list entry is the default label, so picking it yields the default value.
			return _defaultValue;
		}

		public bool OneClickEdit(PropertyView2.ITreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		protected virtual object ConvertFromString(string stText, Type type)
		{
			if (stText != null)
			{
				TypeConverter converter = TypeDescriptor.GetConverter(type);
				if (converter != null && converter.CanConvertFrom(typeof(string)))
				{
					return converter.ConvertFromString(stText);
				}
			}
			return null;
		}
	}
}
