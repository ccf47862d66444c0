/*
 * Edits a cell by choosing from a fixed list of IconComboBoxItem entries in a non-editable
 * IconComboBox. The node overload of BeginEdit reads the cell value, bounds and view colors and
 * hands them to the value overload. That overload fills the combo and preselects an entry through
 * GetIndexToSelect. AcceptEdit returns the Tag of the chosen item, not the item itself.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

using PropertyView2 = PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
	public class IconComboBoxTreeTableViewEditor : PropertyView2.ITreeTableViewEditor
	{
		/// <summary>
		/// Shared by every combo this editor creates; AddRange puts the same item objects into each
		/// one.
		/// </summary>
		IconComboBoxItem[] _items;

		public IconComboBoxTreeTableViewEditor(IEnumerable<IconComboBoxItem> comboBoxItems)
		{
			if (comboBoxItems == null)
				throw new ArgumentNullException("comboBoxItems");

			_items = Fun.ToArr<IconComboBoxItem>(comboBoxItems);
		}
		
		protected IconComboBoxItem[] Items
		{
			get { return _items; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("Items");
				_items = value;
			}
		}

		public virtual Control BeginEdit(object value, System.Drawing.Rectangle bounds, System.Drawing.Color backColor, System.Drawing.Color foreColor, System.Drawing.Font font, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			IconComboBox iconComboBox = new IconComboBox { DropDownStyle = ComboBoxStyle.DropDownList	};
			iconComboBox.Items.AddRange(_items);
			iconComboBox.BackColor = backColor;
			iconComboBox.Bounds = bounds;
			iconComboBox.Font = font;
			iconComboBox.ForeColor = foreColor;
			iconComboBox.IntegralHeight = true;
			// A value that is not found gives -1, which leaves nothing selected.
			iconComboBox.SelectedIndex = GetIndexToSelect(value);
			return iconComboBox;
		}

		public virtual Control BeginEdit(PropertyView2.ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			PropertyView2.ITreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");
			return BeginEdit(node.CellValues[nColumnIndex], node.GetBounds(nColumnIndex, PropertyView2.CellBoundsPortion.CellLabel), view.BackColor, view.ForeColor, view.Font, nColumnIndex, cImmediate, ref bEditComplete);
		}
		

		/// <summary>
		/// Returns null when the control is not an IconComboBox or when nothing is selected.
		/// </summary>
		public object AcceptEdit(PropertyView2.ITreeTableViewNode node, Control control)
		{
			object value = null;

			if (control is IconComboBox)
			{
				IconComboBox iconComboBox = (IconComboBox)control;
				if (iconComboBox.SelectedItem is IconComboBoxItem)
					value = ((IconComboBoxItem)iconComboBox.SelectedItem).Tag;
			}
			return value;
		}

		public bool OneClickEdit(PropertyView2.ITreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Compares the value with the items themselves through Equals, while AcceptEdit returns an
		/// item's Tag. A cell holding a Tag value therefore matches only if an item's equality
		/// accepts it; subclasses can override this lookup.
		/// </summary>
		public virtual int GetIndexToSelect(object value)
		{
			return Array.IndexOf(_items, value);
		}
	}
}
