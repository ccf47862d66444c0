using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
	/// <summary>
	/// Provides functionality for editing a cell using combo box control.
	/// </summary>
	public class ComboBoxTreeTableViewEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// Initiates the editing of a cell.
		/// </summary>
		///
		/// <param name="node">The associated node.</param>
		/// <param name="nColumnIndex">The zero-based index of the edited cell.</param>
		/// <param name="cImmediate">Either the immediate edit trigger character or <b>NUL</b> character.</param>
		/// <param name="bEditComplete">Ignored; to be set to indicate the edit end caused by the Escape key pressed
		/// to end editing with value cancellation.</param>
		///
		/// <returns>Control that will appear instead of the cell while it is edited.</returns>
		///
		/// <exception cref="ArgumentNullException"><paramref name="node"/> is <b>null</b>.</exception>
		/// <exception cref="ArgumentException">The <paramref name="node"/>'s view is <b>null</b>.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="nColumnIndex"/> is negative or does not
		/// identify existing column.</exception>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if(node == null) throw new ArgumentNullException("node");

			var view = node.View;
			if(view == null) throw new ArgumentException("The node is not associated with a view.");

			// The cell value is expected to be an EditableComboBoxValue; any other value makes
			// this null and the next line throws.
			var editableComboBox = node.CellValues[nColumnIndex] as EditableComboBoxValue;
			var control = new ComboBox();
			// With no items, an unconfigured empty combo box is returned, so nothing can be
			// selected and AcceptEdit returns null.
			if(editableComboBox.Items != null && editableComboBox.Items.Count > 0)
			{
				control.BackColor = view.BackColor;
				control.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
				// DropDownList allows only listed items. Setting Text selects the item whose text
				// matches.
				control.DropDownStyle = ComboBoxStyle.DropDownList;
				control.Font = view.Font;
				control.ForeColor = view.ForeColor;
				control.IntegralHeight = true;
				// Items keep the order the model built; the combo box does not sort them.
				control.Sorted = false;

				// Every item must be an IecTypeComboBoxItem, or the cast in the loop throws.
				foreach(IecTypeComboBoxItem item in editableComboBox.Items)
				{
					control.Items.Add(item);
				}
				if(editableComboBox.Text != null)
				{
					control.Text = editableComboBox.Text;
				}
			}

			return control;
		}

		/// <summary>
		/// Accepts the editing of a cell by applying the edited value.
		/// </summary>
		///
		/// <param name="node">The node.</param>
		/// <param name="control">The control that currently appears instead of the cell while it is edited.</param>
		///
		/// <returns>The new cell value, <b>null</b> in case of no new value.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			var comboBox = (ComboBox)control;
			// With no selection, null is returned, which means no new value.
			if(comboBox.SelectedIndex < 0)
			{
				return null;
			}
			return comboBox.Items[comboBox.SelectedIndex];
		}

		/// <summary>
		/// Gets a value indicating whether a cell can be edited by using single click on it.
		/// </summary>
		///
		/// <param name="node">The node.</param>
		/// <param name="nColumnIndex">The zero-based index of a cell to be edited.</param>
		///
		/// <returns>A <b>true</b> to indicate that the cell can be edited by using single click on it; <b>false</b>
		/// to indicate that double click is required.</returns>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}

		protected virtual string ConvertToString(object value)
		{
			if(value is EditableComboBoxValue editableComboBox)
			{
				return editableComboBox.Text;
			}
			return null;
		}

		protected virtual object ConvertFromString(string stText, Type type)
		{
			if(stText != null)
			{
				return stText;
			}
			return null;
		}
	}
}
