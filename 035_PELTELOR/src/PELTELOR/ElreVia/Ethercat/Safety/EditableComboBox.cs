using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat.Safety
{
    /// <summary>
    /// This class represents an item of an editable combo box.
    /// </summary>
    internal class EditableComboBoxItem
    {
        /// <summary>
        /// In the slave choice list, the entry with Guid.Empty and empty text stands for "not
        /// paired".
        /// </summary>
        private readonly string _value;
        private readonly Guid _objectGuid;

        public EditableComboBoxItem(Guid objectGuid, string value)
        {
            _value = value;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// Returns the value of the item.
        /// </summary>
        internal string Text { get { return _value; } }

        /// <summary>
        /// Returns the Guid of the object to which the item is associated.
        /// </summary>
        internal Guid ObjectGuid { get { return _objectGuid; } }

        /// <summary>
        /// ComboBox shows items through ToString, so this controls the displayed name.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// This class represents the value of a cell that is connected to an editable 
    /// combo box editor.
    /// </summary>
    internal class EditableComboBoxValue
    {
        private readonly string _value;
        private readonly LList<EditableComboBoxItem> _items;

        internal EditableComboBoxValue(LList<EditableComboBoxItem> items, string value)
        {
            _items = items;
            _value = value;
        }

        /// <summary>
        /// Gets the allowed values.
        /// </summary>
        internal LList<EditableComboBoxItem> Items { get { return _items; } }

        /// <summary>
        /// Gets the value to display in the cell.
        /// </summary>
        internal string Text { get { return _value; } }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// This class is a editor for a TreeTableView column that lets the user edit an EditableComboBoxValue. 
    /// You may inherit from this class to implement your own editable combo box editor.
    /// </summary>
    public class ComboBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Opens a drop-down list for a cell that must hold an EditableComboBoxValue.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            EditableComboBoxValue value = node.CellValues[nColumnIndex] as EditableComboBoxValue;
            var combo = new ComboBox();

            // With no items the combo box is returned unconfigured, at default bounds and style.
            if ((value != null) && (value.Items != null) && (value.Items.Count > 0))
            {
                combo.BackColor = view.BackColor;
                combo.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
                // DropDownList allows picking only listed items, never free text.
                combo.DropDownStyle = ComboBoxStyle.DropDownList;
                combo.Font = view.Font;
                combo.ForeColor = view.ForeColor;
                combo.IntegralHeight = true;
                // Unsorted keeps the list order, with the empty "not paired" entry first.
                combo.Sorted = false;

                foreach (EditableComboBoxItem item in value.Items)
                    combo.Items.Add(item);

                // On a DropDownList, setting Text selects the item with matching text, so the
                // current pairing appears preselected.
                if (value.Text != null)
                    combo.Text = value.Text;
            }

            return combo;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox combo = (ComboBox)control;
            // Returns the chosen EditableComboBoxItem, or null when nothing is selected.
            if (combo.SelectedIndex < 0)
                return null;

            return combo.Items[combo.SelectedIndex];
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // A single click opens the editor.
            return true;
        }

        /// <summary>
        /// Converts a value to a string.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <returns>The text to display or <c>null</c> if the value cannot be converted.</returns>
        protected virtual string ConvertToString(object value)
        {
            EditableComboBoxValue comboValue = value as EditableComboBoxValue;
            if (comboValue != null)
                return comboValue.Text;

            return null;
        }

        /// <summary>
        /// Coverts a string to a value.
        /// </summary>
        /// <param name="stText">The text that the user has entered.</param>
        /// <param name="type">The type of the value.</param>
        /// <returns>The value that represents the text.</returns>
        protected virtual object ConvertFromString(string stText, Type type)
        {
            if (stText != null)
                return stText;

            return null;
        }
    }
}
