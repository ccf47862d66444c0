using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Wrapper for a ComboBox
    /// </summary>         
    class StandardPropertyTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// The items are copied, so later changes to the caller's list do not affect this editor.
        /// </summary>
        readonly List<string> _items = new List<string>();
        readonly int _iSelectedIndex = -1;

        internal StandardPropertyTreeTableViewEditor(List<string> items, int iSelectedIndex)
        {
            _items.Capacity = items.Count;
            foreach (string item in items)
                _items.Add(item);
            // -1 leaves the drop-down with no selection. Any other value must be a valid index
            // into the items.
            _iSelectedIndex = iSelectedIndex;
        }

        #region + ITreeTableViewEditor interface implementation + +

        /// <summary>
        /// Returns a control to used for editing the specified cell.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="nColumnIndex">Index of column being edited, or -1 to edit
        /// the whole node in single-column mode.</param>
        /// <param name="cImmediate">The character pressed, or '\0' if editing started by special action
        /// like F2.</param>
        /// <param name="bEditComplete">Set to true if editing an immediate action, and
        /// other return values are irrelevant.</param>
        /// <returns>A control to used for editing the specified cell or null if this node doesn't
        /// support editing this cell.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }
            TreeTableView view = node.View;
            if (view == null)
            {
                throw new System.ArgumentException("The node is not associated with a view.");
            }

            // create and setup drop down list
            ComboBox cb = new ComboBox();
            cb.BackColor = view.BackColor;
            cb.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.Font = view.Font;
            cb.ForeColor = view.ForeColor;
            cb.IntegralHeight = true;
            foreach (string item in _items)
                cb.Items.Add(item);
            // A SelectedIndex outside -1 to item count minus 1 makes the combo box throw.
            cb.SelectedIndex = _iSelectedIndex;

            return cb;
        }

        /// <summary>
        /// Stores the value selected in the control into the cell.
        /// The value may be discarded on return if the node
        /// instance supports a more appropriate validation.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="control">The control used for editing. This is predetermined by the
        /// node supplying BeginEdit(), but cannot be fixed because the tree table view supports
        /// virtual tree tables with heterogeneous content.</param>
        /// <returns>value to be stored in cell.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox cb = (ComboBox)control;
            // The index is returned, not the text. The caller has to map it back through the same
            // filtered list.
            return cb.SelectedIndex;
        }

        /// <summary>
        /// If this returns true check clicks instead of double-clicks for editing, and if
        /// BeginEdit() is called before the mouse button is released. If the node doesn't
        /// need any changes, an editor can be returned but isn't used for editing.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="nColumnIndex">Index of column being edited.</param>
        /// <returns>True for drop-down sub-editors where the drop-down selection can be
        /// done in the same operation.</returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // A click alone does not start editing. The drop-down opens only through the normal
            // edit start.
            return false;
        }


        #endregion

    }
}
