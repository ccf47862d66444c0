using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.RemoteAlarms
{
    /// <summary>
    /// An editor that allows for a selection and deselection of entries.
    /// It uses a dropdown-list, filled with the choices offered by the model node.
    /// </summary>
    /// <remarks>
    /// It also allows to set the selection status to "nothing selected", which sets the node's
    /// value to an empty string.
    /// </remarks>
    internal class GenericSelectionTreeTableViewEditor : ITreeTableViewEditor
    {
        internal LList<string> Items { get; set; }


        #region ITreeTableViewEditor Members

        /// <summary>
        /// @copydoc ITreeTableViewEditor::BeginEdit.
        /// </summary>
        /// <returns>An editing control of type <see cref="System.Windows.Forms.ComboBox" />.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new System.ArgumentException("The node is not associated with a view.");
            }

            // The cast assumes the cell holds a string or null.
            string strOldValue = (string)node.CellValues[nColumnIndex];

            ComboBox ctrlEdit = new ComboBox();
            ctrlEdit.BackColor = view.BackColor;
            ctrlEdit.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.EditControl);
            ctrlEdit.DropDownStyle = ComboBoxStyle.DropDownList;
            ctrlEdit.Font = view.Font;
            ctrlEdit.ForeColor = view.ForeColor;
            ctrlEdit.IntegralHeight = true;
            ctrlEdit.Sorted = false;
            // The first entry is always empty, so the user can choose "nothing selected" and set
            // the value to an empty string.
            ctrlEdit.Items.Add(string.Empty);
            AbstractRemoteAlarmsTreeTableNode modelNode = node.View.GetModelNode(node) as AbstractRemoteAlarmsTreeTableNode;

            if (modelNode != null)
            {
                LList<string> choice = modelNode.GetChoice();
                // A current value that is no longer among the allowed choices is still listed,
                // just after the empty entry, so opening the editor does not lose it. An empty old
                // value is covered by the first entry.
                if (!string.IsNullOrEmpty(strOldValue) && !choice.Contains(strOldValue))
                {
                    ctrlEdit.Items.Add(strOldValue);
                }
                foreach (var s in choice)
                {
                    ctrlEdit.Items.Add(s);
                }
            }
            // If the old value is not in the list, for example when the model node is not an
            // alarms node, no item is selected.
            ctrlEdit.SelectedItem = strOldValue;

            return ctrlEdit;
        }

        /// @copydoc ITreeTableViewEditor::AcceptEdit
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The selected item is returned as it is; the empty entry gives an empty string and no
            // selection gives null.
            return ((ComboBox)control).SelectedItem;
        }


        /// @copydoc ITreeTableViewEditor::OneClickEdit
        /// @retval false Always.
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion

        #region Generic to string conversion

        /// <summary>
        /// Converts an object to its string representation using a <see cref="TypeConverter" /> instance obtained using
        /// <see cref="TypeDescriptor.GetConverter" />.
        /// </summary>
        /// <param name="value">The object to convert.</param>
        /// <returns>
        /// The string representation of <paramref name="value" />, or <code>null</code> if no <see cref="TypeConverter" />
        /// can be obtained.
        /// </returns>
        protected virtual string ConvertToString(object value)
        {
            if (value != null)
            {
                // TypeDescriptor supplies a converter for most types, so the result falls back to
                // null mainly when the value is null or the converter cannot produce a string.
                TypeConverter converter = TypeDescriptor.GetConverter(value);

                if (converter != null && converter.CanConvertTo(typeof(string)))
                {
                    return converter.ConvertToString(value);
                }
            }
            return null;
        }
        #endregion
    }
}
