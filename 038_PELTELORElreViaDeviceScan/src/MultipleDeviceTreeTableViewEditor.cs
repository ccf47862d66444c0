using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// Editor for the type column. Instead of an inline control it opens a modal dialog listing the
    /// matching device descriptions.
    /// </summary>
    class MultipleDeviceTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Maps each description to its display text "Name (Version)".
        /// DeviceScanNode.GetDevicesEditor fills it.
        /// </summary>
        private readonly LDictionary<IDeviceDescription, string> _dictDevices = null;
        public MultipleDeviceTreeTableViewEditor(LDictionary<IDeviceDescription, string> dictDevices)
        {
            this._dictDevices = dictDevices;
        }
        private DeviceDescriptionSelectForm _form = null;
        #region ITreeTableViewEditor Members

        /// <summary>
        /// Shows the selection dialog and ends the edit immediately.
        /// </summary>
        /// <param name="node">The node whose cell will be edited.</param>
        /// <param name="nColumnIndex">The zero-based index of the column that contains the cell that will be edited.</param>
        /// <param name="cImmediate">The character that was pressed which caused editing to begin; '\0' if another operation caused editing to begin.</param>
        /// <param name="bEditComplete"><see cref="ITreeTableView.BeginEdit"/> will automaticall end the edit if this parameter is set to <c>true</c>.</param>
        /// <returns>A placeholder control, since the selection dialog has already been shown.</returns>
        public Control BeginEdit(
            TreeTableViewNode node, int nColumnIndex, char cImmediate,
            ref Boolean bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            // A new form on every edit, so the DialogResult and the selection read in AcceptEdit
            // belong to this edit only.
            _form = new DeviceDescriptionSelectForm(_dictDevices);
            _form.ShowDialog();
            // With bEditComplete set, the view ends the edit right away. The returned Label is
            // only a placeholder.
            bEditComplete = true;
            return new Label();
        }

        /// <summary>
        /// Obtains the new value of the cell which was edited.
        /// </summary>
        /// <param name="node">The node whose cell was edited.</param>
        /// <param name="control">The control that was used to edit the value of the cell.</param>
        /// <returns>The new value of the cell which was edited.</returns>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            
            // Relies on BeginEdit having run on this instance first, because _form is only created
            // there.
            if (_form.DialogResult == DialogResult.OK) 
            {
                return _form.GetSelectedIndex;
            }
            // -1 on cancel. DeviceScanNode.SetValue ignores out-of-range indices, so cancelling
            // leaves the selection and the row unchanged.
            return -1;

        }

        /// <summary>
        /// Returns <c>true</c> if the corresponding cell can enter edit mode after one-click, otherwise <c>false</c>.
        /// </summary>
        /// <param name="node">The node whose cell will be edited.</param>
        /// <param name="nColumnIndex">The zero-based index of the column that contains the cell that will be edited.</param>
        /// <returns><c>true</c> if the corresponding cell can enter edit mode after one-click, otherwise <c>false</c>.</returns>
        public Boolean OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion
    }
}
