/*
 * Supplies the cell editor for combo-box columns in the task groups tree table, along with the
 * value types it edits. ComboBoxTreeTableViewEditor reads an EditableComboBoxValue from the cell,
 * fills a drop-down list with its CoreItem entries and preselects the current one. AcceptEdit then
 * returns the chosen CoreItem, or null when nothing is selected. EditableComboBoxValue pairs the
 * offered items with the current item and reports whether that item's core number is among them,
 * while CoreItem couples a core number with its display text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;

using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
	public class ComboBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		#region ITreeTableViewEditor Members
		/// <summary>
		/// Builds the editing control for the cell at nColumnIndex, whose value is expected to be
		/// an EditableComboBoxValue; cImmediate and bEditComplete are left untouched.
		/// </summary>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (null == node)
			{
				throw new ArgumentNullException("node");
			}

			// create editor for cell content
			TreeTableView view = node.View;
			if (view == null)
			{
				throw new ArgumentException("The node is not associated with a view.");
			}

			var editable = node.CellValues[nColumnIndex] as EditableComboBoxValue;

			ComboBox comboBox = new ComboBox();
			// Only a non-empty item list gets styled, positioned and filled; otherwise a bare,
			// unpositioned ComboBox is returned.
			if(editable.Items != null && editable.Items.Count > 0) 
			{
				comboBox.BackColor = view.BackColor;
				comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.AfterLabel);
				// DropDownList keeps the user to the offered items, so AcceptEdit can only return
				// one of them or null.
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBox.Font = view.Font;
				comboBox.ForeColor = view.ForeColor;
				comboBox.IntegralHeight = true;
				comboBox.Sorted = false;

				foreach (var item in editable.Items)
				{
					comboBox.Items.Add(item);
				}

				// With DropDownList style, assigning Text selects the item whose display text
				// matches, if any, so the current CoreItem appears preselected.
				if (editable.Text != null)
				{
					comboBox.Text = editable.Text;
				}
			}

			return comboBox;
		}

		/// <summary>
		/// Returns the chosen CoreItem itself rather than an EditableComboBoxValue; a SelectedIndex
		/// of -1, meaning nothing chosen, yields null.
		/// </summary>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			var comboBox = (ComboBox)control;
			if (comboBox.SelectedIndex < 0)
			{
				return null;
			}

			return comboBox.Items[comboBox.SelectedIndex];
		}

		/// <summary>
		/// Editing never starts on a single click.
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
		#endregion

		#region conversion

		/// <summary>
		/// Converts the specified value to a string.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <returns>The string representing the value.</returns>
		protected virtual string ConvertToString(object value)
		{
            // Any value other than an EditableComboBoxValue converts to null.
            EditableComboBoxValue editable = value as EditableComboBoxValue;
			if (editable != null)
			{
				return editable.Text;
			}

			return null;
		}

		/// <summary>
		/// Converts the specified string to a value.
		/// </summary>
		/// <param name="stText">The string to convert.</param>
		/// <param name="type">The data type of the value.</param>
		/// <returns>The converted value.</returns>
		protected virtual object ConvertFromString(string stText, Type type)
		{
			// Passes the text through unchanged; the type argument plays no part.
			if (stText != null)
			{
				return stText;
			}

			return null;
		}
		#endregion	
	}

    /// <summary>
    /// Couples the offered CoreItems with the currently assigned item and a default flag; the combo
    /// renderer draws the text bold when IsDefaultValue is false and marks it invalid when Valid is
    /// false.
    /// </summary>
    class EditableComboBoxValue
    {
        private CoreItem _value = null;
        private List<CoreItem> _items = null;

        internal bool IsDefaultValue { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditableComboBoxValue" /> class.
        /// </summary>
        /// <param name="value">The value.</param>
        internal EditableComboBoxValue(List<CoreItem> items, CoreItem value, bool isDefaultValue)
        {
            _items = items;
            _value = value;
            IsDefaultValue = isDefaultValue;
        }

        /// <summary>
        /// Scans _items in order and stops at the first entry with the same Core number as the
        /// current value; a null item list gives false. Example: items with cores 0 and 1 and a
        /// current core of 2 give false.
        /// </summary>
        internal bool Valid
        {
            get
            {
                bool valid = false;
                if (_items != null)
                {
                    int index = 0;
                    while (valid == false && index < _items.Count)
                    {
                        valid = _items[index].Core == _value.Core;
                        if (!valid)
                        {
                            index++;
                        }
                    }
                }

                return valid;
            }
        }

        internal List<CoreItem> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Display string of the current CoreItem, which is also what the combo box matches
        /// against.
        /// </summary>
        internal string Text
        {
            get { return _value.ToString(); }
        }

        public override string ToString()
        {
            return this.Text;
        }
    }

    /// <summary>
    /// Immutable pair of a core number and its display text; Valid compares items by Core, and
    /// ToString supplies the text shown in lists.
    /// </summary>
    public sealed class CoreItem
    {
        private int _nCore = -1;
        private string _stDisplay = string.Empty;

        public CoreItem(int nCore, string stDisplay) 
        {
            _nCore = nCore;
            _stDisplay = stDisplay;
        }

        public int Core
        {
            get { return _nCore; }
        }

        public override string ToString()
        {
            return _stDisplay;
        }
    }
}
