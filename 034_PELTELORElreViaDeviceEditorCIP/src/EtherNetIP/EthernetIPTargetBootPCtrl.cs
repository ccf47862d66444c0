/*
 * Edit panel for a connector's BootP settings: a checkbox for the BootPEnable host parameter and a
 * MAC address editor on a panel that is enabled only while the box is checked. LoadParameter
 * copies both parameters into the controls with _bReloadActive set, so the resulting change events
 * are not reported as edits. SaveParameter writes the MAC as converted by CIPHelper and the flag
 * as "TRUE" or "FALSE".
 */
using System;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceObject;
namespace PELTELOR.ElreVia.DeviceEditorCIP.EthernetIP
{
    public partial class EthernetIPTargetBootPCtrl : ControlGroupBase, IControlGroup
    {
        #region Variables
        bool _bReloadActive;
        #endregion
        #region Constructors
        public EthernetIPTargetBootPCtrl()
        {
            InitializeComponent();
        }
        #endregion
        #region Events

        void _macAddressCtrl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        void _ckBootP_CheckedChanged(object sender, EventArgs e)
        {
            // The MAC panel follows the checkbox even while loading, so the enabled state always
            // matches the checked state.
            _pnBootP.Enabled = _ckBootP.Checked;
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        void _ckStoreIP_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }
        #endregion

        #region IControlGroup Members
        public void SaveParameter(IConnector con)
        {
            // Each parameter is written only if the connector has it.
            if (con.HostParameterSet.Contains((long)EthernetIPParameterEnum.MACAddress))
            {
                byte[] byteMac = _macAddressCtrl.GetAddressBytes();
				IDataElement data = (IDataElement)con.HostParameterSet.GetParameter((long) EthernetIPParameterEnum.MACAddress);
				data.Value = CIPHelper.ConvertByteArrayToString(byteMac);
            }
            if (con.HostParameterSet.Contains((long)EthernetIPParameterEnum.BootPEnable))
            {
                IDataElement data = (IDataElement)con.HostParameterSet.GetParameter((long)EthernetIPParameterEnum.BootPEnable);
				data.Value = _ckBootP.Checked ? "TRUE" : "FALSE";
            }
        }

        public void LoadParameter(IConnector con)
        {
            _bReloadActive = true;
            if (con.HostParameterSet.Contains((long)EthernetIPParameterEnum.MACAddress))
            {
                string stMac = ((IDataElement)con.HostParameterSet.GetParameter((long)EthernetIPParameterEnum.MACAddress)).Value;
                if (stMac != null && stMac != string.Empty)
                {
					byte[] byteMac = CIPHelper.ConvertStringToByteArray(stMac);
					// Exactly six bytes fill the six MAC fields in order. Any other conversion
					// result clears all six fields to zero. A null or empty stored value leaves
					// the fields as they were.
					if (byteMac != null && byteMac.GetLength(0) == 6)
					{
					for (int i = 0; i <= 5; i++)
                    {
						_macAddressCtrl.SetValue(i, byteMac[i]);
                    }
					} 
					else
					{
						byteMac = new byte[6];
                    for (int i = 0; i <= 5; i++)
                    {
                        _macAddressCtrl.SetValue(i, byteMac[i]);
                    }
					}
                }
            }
            if (con.HostParameterSet.Contains((long)EthernetIPParameterEnum.BootPEnable))
            {
                string stBootP = ((IDataElement)con.HostParameterSet.GetParameter((long)EthernetIPParameterEnum.BootPEnable)).Value;
                if (!string.IsNullOrEmpty(stBootP))
                {
                    // Only "true", in any letter case, checks the box. Any other non-empty text
                    // unchecks it, and an empty value keeps the current state.
                    _ckBootP.Checked = stBootP.ToLowerInvariant() == "true";
                }
                // This is set explicitly because CheckedChanged, which also updates the panel,
                // fires only when Checked actually changes.
                _pnBootP.Enabled = _ckBootP.Checked;
            }
            else
            {
                // Without a BootPEnable parameter, both the checkbox and the MAC panel are
                // disabled and the checked state is kept.
                _pnBootP.Enabled = false;
                _ckBootP.Enabled = false;
            }

            _bReloadActive = false;
        }
        #endregion
    }
}
