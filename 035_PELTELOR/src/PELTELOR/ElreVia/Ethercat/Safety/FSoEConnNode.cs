namespace PELTELOR.ElreVia.Ethercat.Safety
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.DeviceEditorEthercat;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.Controls.Controls;
    using System.Drawing;

    /// <summary>
    /// Node representation of SafetyConnection for TreeTableModel
    /// </summary>
    internal class FSoEConnNode : ITreeTableNode
    {
        private Image _image;
        private LList<EditableComboBoxItem> _liSubDevices;

        /// <summary>
        /// Historic GUID
        /// </summary>
        internal Guid ObjectGuid { get; set; }
        /// <summary>
        /// Associated connection
        /// </summary>
        internal SafetyConnection Connection { get; private set; }

        /// <summary>
        /// Create a node
        /// </summary>
        /// <param name="image"></param>
        /// <param name="connection"></param>
        /// <param name="liSubDevices"></param>
        public FSoEConnNode(Guid objectGuid, Image image, SafetyConnection connection, LList<EditableComboBoxItem> liSubDevices)
        {
            // The sub-device list is held by reference, not copied, so every node built from the
            // same list offers the same combo box entries and sees later changes made to it.
            _image = image;
            Connection = connection;
            _liSubDevices = liSubDevices;
            ObjectGuid = objectGuid;
        }

        /// <summary>
        /// Has no children
        /// </summary>
        public int ChildCount => 0;

        /// <summary>
        /// Has no children
        /// </summary>
        public bool HasChildren => false;

        /// <summary>
        /// No parent
        /// </summary>
        public ITreeTableNode Parent => null;

        /// <summary>
        /// Has no children
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// Has no children
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        /// <summary>
        /// Get values which should be displayed
        /// </summary>
        /// <param name="nColumnIndex"></param>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                //Name/Device
                case 0:
                    return new IconLabelTreeTableViewCellData(_image, Connection.Name); //In case of sorting the images are copied too. Call GetValue the same time
                //Target connector
                case 1:
                    // When the connection's GUID matches no sub-device, selItem is null and the
                    // combo box receives a null text, so no entry is shown as selected.
                    var selItem = _liSubDevices.Find(x => x.ObjectGuid == Connection.GuidConnection);
                    return new EditableComboBoxValue(_liSubDevices, selItem?.Text); //Code should not reach this if no subdevices are available. In that case the editing is not allowed
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Return if the ComboBox is editable if there are subdevices else no edit allowed
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Column 1, the target connector, is the only column that opens an editor.
            return nColumnIndex == 1;
        }

        /// <summary>
        /// Change manual the manual link
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <param name="value"></param>
        public void SetValue(int nColumnIndex, object value)
        {
            // A null value leaves the connection untouched.
            if (value == null)
                return;
            // EditChange is raised only when the chosen sub-device differs from the current one,
            // so picking the same entry again does not mark the connection as edited. Values for
            // other columns are ignored.
            if (nColumnIndex == 1 && Connection.GuidConnection != (value as EditableComboBoxItem).ObjectGuid)
            {
                Connection.EditChange = true;
                Connection.GuidConnection = (value as EditableComboBoxItem).ObjectGuid;
            }
        }

        /// <summary>
        /// Has no children
        /// </summary>
        /// <param name="nIndex1"></param>
        /// <param name="nIndex2"></param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}
