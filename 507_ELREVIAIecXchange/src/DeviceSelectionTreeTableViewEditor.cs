using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Engine;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Cell editor that opens a device picker, only for configuration import objects.
    /// </summary>
    internal class DeviceSelectionTreeTableViewEditor : ITreeTableViewEditor
    {

        internal static Form OwnerForm { get; set; }

        private bool _currentlyEditing;

        /// <summary>
        /// Returns a placeholder when no device is set, otherwise the repository name plus type, id
        /// and version of the identification.
        /// </summary>
        internal static string GetDisplayString(IDeviceIdentification device)
        {
            if (device == null)
            {
                return "Select device...";
            }

            var deviceDescription = APEnvironment.DeviceRepository.GetDevice(device);

            return $"{deviceDescription.DeviceInfo.Name} (Type:{device.Type}, Id:{device.Id}, Version:{device.Version})";
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            if (control is SelectDeviceControl selectDeviceControl)
            {
                // Clearing the flag here lets the next BeginEdit open a new picker.
                _currentlyEditing = false;
                return selectDeviceControl.DeviceIdentification;
            }

            return null;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.", nameof(node));
            }

            // While a picker is open, further BeginEdit calls return no control, so only one
            // picker exists at a time.
            if (_currentlyEditing)
            {

                // Only one editor could be open at a time and so the call is a result from acceptance of the earlier edit.
                // This is due to focus being lost from the editor in older ELREVIA versions, and thus the call to AcceptEdit.
                return null;
            }

            // Throws if the model node is not an import object node; other import objects get no
            // editor.
            if ((view.GetModelNode(node) as IecXchangeImportObjectNode).Object is ConfigurationIecXchangeImportObject == false)
            {
                // device can only be set for Configuration
                return null;
            }

            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Label);
            bounds.Height *= 4; // for the device control to become visible


            // OwnerForm is static, so it must be set before any editing begins and is shared by
            // all instances.
            SelectDeviceControl selectDeviceControl = new SelectDeviceControl(node, nColumnIndex, OwnerForm)
            {
                Parent = view,
                BackColor = view.BackColor,
                Bounds = bounds,
                Font = view.Font,
                ForeColor = view.ForeColor
            };

            selectDeviceControl.Disposed += (sender, e) => _currentlyEditing = false;
            _currentlyEditing = true;
            return selectDeviceControl;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }
}
