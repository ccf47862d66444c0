/*
 * Shows one MRP instance as a row of a tree table and lets two of its cells be edited.
 * MRPConfigInstanceViewNode turns each column index into a display value from its MRPInstanceItem
 * and device, using instanceConfig data when it is set and otherwise the link's port data.
 * SetValue writes a domain (column 3) or a role (column 5) back to the item and raises a model
 * change so the row repaints. MRPRoleEditor offers a drop-down of roles for the role cell, and its
 * AcceptEdit returns an MRP_Role, the type SetValue's column 5 branch casts to.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace _3S.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// represents the instance attributes
    /// </summary>
    internal class MRPConfigInstanceViewNode : AbstractTreeNode, ITreeTableNode2
    {
        /// <summary>
        /// Controller told about role changes through ChangeIndication; the domain selector editor
        /// also reads its viewModel to list the domains.
        /// </summary>
        internal MRPConfigController configController;
        /// <summary>
        /// Instance data behind every column; SetValue writes its domainItem and role.
        /// </summary>
        internal MRPInstanceItem instanceItem;

        /// <summary>
        /// Bitmap drawn beside the device name in column 1; it stays null until Icon is assigned.
        /// </summary>
        private Bitmap _iconIntern = null;
        internal PNDevice SlaveConfig { get; set; }

        /// <summary>
        /// The icon is converted to a bitmap once, when it is assigned, not on every paint.
        /// </summary>
        public Icon Icon { set { _iconIntern = value.ToBitmap(); } }

        public MRPConfigInstanceViewNode(MRPConfigController configController, MRPInstanceItem instanceItem, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.configController = configController;
            this.instanceItem = instanceItem;
            // SlaveConfig is copied from the item only here, so a later change to
            // instanceItem.device is not seen unless SlaveConfig is set again.
            this.SlaveConfig = instanceItem.device;
        }
        public override object GetValue(int nColumnIndex)
        {
            // Any exception, such as a null link or port when instanceConfig is null, turns the
            // cell into an empty string instead of failing the paint.
            try
            {
                PNDevice slaveConfig = SlaveConfig;

                switch (nColumnIndex)
                {
                    case 0:
                        // The index is right-aligned to width 3, so 7 becomes "  7".
                        return String.Format("{0,3}", instanceItem.index.ToString());
                    case 1:
                        {
                            string name = SlaveConfig.deviceName;
                            return new IconLabelTreeTableViewCellData(_iconIntern, name);
                        }
                    case 2:
                        return FormatUtil.DecodeStationname(SlaveConfig.StationName);
                    case 3:
                        // The domain name is shown only once a config exists, even though it is
                        // read from domainItem.
                        if (instanceItem.instanceConfig != null)
                        {
                            return FormatUtil.DecodeStationname(instanceItem.domainItem.name);
                        }
                        return string.Empty;
                    case 4:
                        // The instance number comes from the config when there is one, otherwise
                        // from the link.
                        if (instanceItem.instanceConfig != null)
                        {
                            return instanceItem.instanceConfig.instanceNr;
                        }
                        return instanceItem.link.instanceNr;
                    case 5:
                        {
                            return instanceItem.role;
                        }
                    case 6:
                        UInt16 portNr;
                        UInt16 portSlot;
                        // A config holds only a port number, so the slot is taken as 0; without a
                        // config, number and slot come from the link's first port.
                        if (instanceItem.instanceConfig != null)
                        {
                            portNr = instanceItem.instanceConfig.Port1;
                            portSlot = 0;
                        }
                        else
                        {
                            portNr = instanceItem.link.port1.portData.PortNr;
                            portSlot = instanceItem.link.port1.portData.Slot;
                        }
                        // Port 1 gives "port-001" (8 characters); when the device uses
                        // 14-character port names, slot 2 gives "port-001-00002".
                        string value = String.Format("port-{0:000}", portNr);
                        if (SlaveConfig.portNameLen == 14)
                            value = String.Format("port-{0:000}-{1:00000}", portNr, portSlot);
                        // The peer is looked up with the same number and slot, so a config-based
                        // row always searches slot 0.
                        PeerPortConfig peerPort = FindPeer(slaveConfig, portNr, portSlot);
                        if (peerPort != null)
                        {
                            string peerStation = FormatUtil.DecodeStationname(peerPort.StationName);
                            // The peer's name length picks the 8- or 14-character form; any other
                            // length leaves the value without a peer suffix.
                            if (peerPort.peerPortNameLen == 8)
                            {
                                value += "    (" + peerStation + String.Format(".port-{0:000})", peerPort.portNr);
                            }
                            else if (peerPort.peerPortNameLen == 14)
                            {
                                value += "    (" + peerStation + String.Format(".port-{0:000}-{1:00000})", peerPort.portNr, peerPort.peerSlot);
                            }
                        }
                        return value;
                    case 7:
                        UInt16 portNr2;
                        UInt16 portSlot2;
                        // Column 7 follows the same steps as column 6, but for the second port.
                        if (instanceItem.instanceConfig != null)
                        {
                            portNr2 = instanceItem.instanceConfig.Port2;
                            portSlot2 = 0;
                        }
                        else
                        {
                            portNr2 = instanceItem.link.port2.portData.PortNr;
                            portSlot2 = instanceItem.link.port2.portData.Slot;
                        }
                        string value2 = String.Format("port-{0:000}", portNr2);
                        if (SlaveConfig.portNameLen == 14)
                            value2 = String.Format("port-{0:000}-{1:00000}", portNr2, portSlot2);
                        PeerPortConfig peerPort2 = FindPeer(slaveConfig, portNr2, portSlot2);
                        if (peerPort2 != null)
                        {
                            string peerStation = FormatUtil.DecodeStationname(peerPort2.StationName);
                            if (peerPort2.peerPortNameLen == 8)
                            {
                                value2 += "   (" + peerStation + String.Format(".port-{0:000})", peerPort2.portNr);
                            }
                            else if (peerPort2.peerPortNameLen == 14)
                            {
                                value2 += "    (" + peerStation + String.Format(".port-{0:000}-{1:00000})", peerPort2.portNr, peerPort2.peerSlot);
                            }
                        }
                        return value2;
                    default:
                        return string.Empty;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Scans every port of every PDev for a matching number and slot; when several match, the
        /// last one wins, and null means no match or no peer.
        /// </summary>
        private static PeerPortConfig FindPeer(PNDevice slaveConfig, ushort portNr, ushort portSlot)
        {
            PeerPortConfig peerPort = null;
            foreach (PDevConfig pdev in slaveConfig.pdevs)
            {
                foreach (PortData port in pdev.ports)
                {
                    if ((port.PortNr == portNr) && (port.Slot == portSlot))
                    {
                        peerPort = port.peerPort;
                    }
                }
            }
            return peerPort;
        }

        public override void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 3:
                    if (value is MRPDomainItem)
                    {
                        instanceItem.domainItem = (MRPDomainItem)value;
                        // The first domain assigned to an item that has a link but no config
                        // creates that config, after which GetValue reads the config values.
                        if (instanceItem.instanceConfig == null && instanceItem.link!=null)
                        {
                            MRPConfigController.InitInstanceConfig(instanceItem);
                        }
                        // Raising the change with the parent and this row's index lets the view
                        // repaint just this row.
                        _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
                    }
                    break;
                case 5:
                    // The value is cast directly, so anything other than an MRP_Role throws here.
                    // Unlike column 3, a role change also calls ChangeIndication on the
                    // controller.
                    instanceItem.role = (MRP_Role)value;
                    _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
                    configController.ChangeIndication();
                    break;
            }
        }

        public override bool IsEditable(int nColumnIndex)
        {
            // These columns must match the cases SetValue handles.
            return (nColumnIndex == 3 ||
                    nColumnIndex == 5 ) ;
        }

        public string GetToolTipText(int nColumnIndex)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Editor-Control for the MRP role
    /// </summary>
    internal class MRPRoleEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Create ComboBox which is displayed as the node is edited
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <param name="cImmediate"></param>
        /// <param name="bEditComplete">Sets to true if the edit operation is completed</param>
        /// <returns></returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            // Without a view the model node cannot be resolved, so no editor is shown.
            if (node.View == null)
            {
                return null;
            }
            MRPConfigInstanceViewNode model = node.View.GetModelNode(node) as MRPConfigInstanceViewNode;
            if (model != null)
            {
                TreeTableView v = node.View;

                // DataGridView oder TreeView / Excel like editing
                ComboBox comboBox = new ComboBox();
                comboBox.BackColor = v.BackColor;
                // The combo box covers only the text part of the cell.
                comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                comboBox.Font = v.Font;
                comboBox.ForeColor = v.ForeColor;
                comboBox.IntegralHeight = true;
                comboBox.Sorted = false;

                List<KeyValuePair<MRP_Role, string>> roles = new List<KeyValuePair<MRP_Role, string>>();
                // Off always comes first, followed by the roles the controller reports for the
                // device; if GetRoles also returns Off, it appears twice.
                roles.Add(new KeyValuePair<MRP_Role, string>(MRP_Role.Off, MRP_Role.Off.ToString()));
                foreach(MRP_Role item in MRPConfigController.GetRoles(model.SlaveConfig))
                {
                    roles.Add(new KeyValuePair<MRP_Role, string>(item, item.ToString()));
                }

                comboBox.DataSource = roles;
                comboBox.DisplayMember = "Value";
                comboBox.ValueMember = "Key";
                // Gives the combo box, which has no form yet, its own binding context so the
                // DataSource binding and SelectedValue work before it is shown.
                comboBox.BindingContext = new BindingContext();

                // Preselects the current role by matching it against each entry's Key.
                comboBox.SelectedValue = model.instanceItem.role;
                return comboBox;
            }
            return null;
        }

        /// <summary>
        /// Get changed node data from the editor control
        /// </summary>
        /// <param name="node"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public Object AcceptEdit(TreeTableViewNode node, Control control)
        {
            MRPConfigInstanceViewNode model = node.View.GetModelNode(node) as MRPConfigInstanceViewNode;
            // Returns null when the node is not an instance row or the control is not a combo box.
            if ((model != null) && (control is ComboBox))
            {
                ComboBox comboBox = control as ComboBox;
                MRP_Role role = (MRP_Role)comboBox.SelectedValue;
                return role;
            }
            return null;
        }

        /// <summary>
        /// Indicates if the control starts a new edit session with one mouse click
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nColumnIndex"></param>
        /// <returns></returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // One click on the cell opens the editor.
            return true;
        }
    }
}
