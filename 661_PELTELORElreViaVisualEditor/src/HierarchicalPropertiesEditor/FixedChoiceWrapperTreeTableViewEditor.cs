using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// provides access to a singleton of class FixedChoiceWrapperTreeTableViewEditor
    /// </summary>
    class FixedChoiceWrapperTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// One instance is shared process-wide. Each call to GetSingletonEditor replaces its items,
        /// and the state of a single edit is kept in the fields below.
        /// </summary>
        private static FixedChoiceWrapperTreeTableViewEditor _editor;
        private List<string> _items;
        private FixedChoiceTreeTableViewEditor _fixedChoiceEditor;
        private int _editedColumn;
        private object _oldCellValue;

        private FixedChoiceWrapperTreeTableViewEditor(List<string> items)
        {
            UpdateItems(items);
            _editedColumn = 0;
        }

        /// <summary>
        /// Get singleton of FixedChoiceWrapperTreeTableViewEditor
        /// </summary>
        /// <param name="items">Contains the strings displayed in combobox</param>
        /// <returns>Returns singleton of FixedChoiceWrapperTreeTableViewEditor</returns>
        internal static ITreeTableViewEditor GetSingletonEditor(List<string> items)
        {
            if(_editor == null)
            {
                _editor = new FixedChoiceWrapperTreeTableViewEditor(items);
            }
            else
            {
                _editor.UpdateItems(items);
            }

            return _editor;
        }

        private void UpdateItems(List<string> newItems)
        {
            _items = newItems;
            // The inner editor is rebuilt so it always shows the latest item list.
            _fixedChoiceEditor = new FixedChoiceTreeTableViewEditor(newItems);
        }

        /// <summary>
        /// Stores the value selected in the control into the cell.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="control">The control used for editing.</param>
        /// <returns>value to be stored in cell.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            //Unsubscription for cancellation indication
            node.View.AfterEditCancelled -= OnAfterEditCancelled;

            _fixedChoiceEditor.AcceptEdit(node, control);

            //replace index by value of selected item in list
            node.CellValues[_editedColumn] = ((ComboBox)control).SelectedItem.ToString();

            return node.CellValues[_editedColumn];
        }

        /// <summary>
        /// Called to start editing, phase 2.
        /// </summary>
        /// <param name="node">The node being edited.</param>
        /// <param name="nColumnIndex">Index of column being edited.</param>
        /// <param name="cImmediate">The character pressed, or '\0' if editing started by special action
        /// like F2.</param>
        /// <param name="bEditComplete">Set to 'true' if editing an immediate action is all that's needed, and
        /// other return values are irrelevant, or remains false otherwise.</param>
        /// <returns>A control to be used for editing the specified cell, or null if
        /// this node doesn't support editing this cell.</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            //Save edited column
            _editedColumn = nColumnIndex;

            //Save attribute's old value (so it can be restored if the user quits the editing with Escape)
            _oldCellValue = node.CellValues[nColumnIndex];

            //Subscription for cancellation indication
            node.View.AfterEditCancelled += OnAfterEditCancelled;

            //The attribute's value may be empty if its value is not available (because it is encrypted, or the node doesn't contain a value but just a flat).
            //When the user clicks into such an empty cell, the value is replaced with an integer value (e.g. in the case of a combo box).
            //In order to prevent a combo box with an invalid entry the situation is checked and prevented.
            string value = node.CellValues[nColumnIndex] as string;
            if (value != null && _items.Count > 0)
            {
                //Replace string by int
                node.CellValues[nColumnIndex] = Math.Max(0, _items.IndexOf(value));

                //Create combobox
                return _fixedChoiceEditor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            }

            //Unsubscription for cancellation indication
            node.View.AfterEditCancelled -= OnAfterEditCancelled;

            // A null return means this cell is not edited, so the cancel handler is unsubscribed
            // first so it cannot restore a stale value later.
            return null;
        }

        /// <summary>
        /// After edit cancellation.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Event arguments.</param>
        public void OnAfterEditCancelled(object sender, TreeTableViewEditEventArgs e)
        {
            //Restore old value
            e.Node.CellValues[e.ColumnIndex] = _oldCellValue;

            // The handler removes itself so a later cancel in another cell does not restore this
            // edit's value.
            TreeTableView ttv = (TreeTableView)sender;

            //Unsubscription
            ttv.AfterEditCancelled -= OnAfterEditCancelled;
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
            return _fixedChoiceEditor.OneClickEdit(node, nColumnIndex);
        }
    }
}
