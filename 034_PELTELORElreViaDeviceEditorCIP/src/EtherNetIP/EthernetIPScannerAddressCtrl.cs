/*
 * Mirrors a connector's host parameters into the scanner address settings UI and writes them back.
 * LoadParameter reads a capability bit list (parameter 0x00000000) and uses it to show, enable or
 * disable each field. It then sets the controls from the address, configuration, option and
 * watchdog parameters. SaveParameter goes the other way and packs the radio-button and combo
 * choices into one 32-bit configuration word. Every change handler brackets the user's edit with
 * BeginEdit/EndEdit, but only while _bReloadActive is false, so values set programmatically during
 * a load are not reported as edits.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;


namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
    public partial class EthernetIPScannerAddressCtrl : ControlGroupBase, IControlGroup
    {
        /// <summary>
        /// True only for the span of LoadParameter. The event handlers test it so that control
        /// changes made while loading do not call BeginEdit/EndEdit.
        /// </summary>
        bool _bReloadActive = false;

        public EthernetIPScannerAddressCtrl()
        {
            InitializeComponent();
        }

        #region IControlGroup Member

        /// <summary>
        /// Each parameter is written only if the set contains its id, so a connector without a
        /// given id keeps it untouched. The validity flags from the address steps feed the
        /// configuration word, so those steps must run before it is built.
        /// </summary>
        public void SaveParameter(IConnector con)
        {
            bool validIP = false;
            bool validSubnet = false;
            bool validGateway = false;

            byte[] bytes;

            if (con.HostParameterSet.Contains(0x00000100))
            {
                bytes = _ipAddressCtrl.GetAddressBytes();
                foreach (byte b in bytes)
                {
                    if (b != 0)
                    {
                        validIP = true;
                        break;
                    }
                }
                
                con.HostParameterSet.GetParameter(0x00000100).Value = CIPHelper.ConvertByteArrayToString(bytes);
            }
            
            if (con.HostParameterSet.Contains(0x00000101))
            {
                bytes = _ipSubnetCtrl.GetAddressBytes();
                foreach (byte b in bytes)
                {
                    if (b != 0)
                    {
                        validSubnet = true;
                        break;
                    }
                }
                
                con.HostParameterSet.GetParameter(0x00000101).Value = CIPHelper.ConvertByteArrayToString(bytes);
            }
            
            if (con.HostParameterSet.Contains(0x00000102))
            {
                bytes = _ipGatewayCtrl.GetAddressBytes();
                foreach (byte b in bytes)
                {
                    if (b != 0)
                    {
                        validGateway = true;
                        break;
                    }
                }
                
                con.HostParameterSet.GetParameter(0x00000102).Value = CIPHelper.ConvertByteArrayToString(bytes);         
            }

            // Builds the configuration word in a 32-bit BitArray whose bit 0 becomes the least
            // significant bit of the stored integer.
            if (con.HostParameterSet.Contains(0x00000111))
            {
                int index;
                BitArray config = new BitArray(32);
                index = _comboConfig.SelectedIndex;
                // Combo index to bits: 0 sets bit 10, 2 sets bit 11, 3 sets bit 12, 4 sets bits 11
                // and 12, and 1 sets none. LoadParameter decodes the same mapping in reverse.
                switch(index)
                {
                    case 0:
                        config.Set(10, true);
                        break;
                    case 2:
                        config.Set(11, true);
                        break;
                    case 3:
                        config.Set(12, true);
                        break;
                    case 4:
                        config.Set(11, true);
                        config.Set(12, true);
                        break;
                }

                // Exactly one address-mode group is encoded. Fixed mode sets bits 0–2 per valid
                // field, BootP sets bit 3, and any other case (DHCP) sets bit 4. For example,
                // fixed mode with a nonzero IP and subnet, a zero gateway, and combo index 3 gives
                // bits 0, 1 and 12, which is 1 + 2 + 4096 = 4099.
                if (_rbFixedIP.Checked)
                {
                    if (validIP)
                    {
                        config.Set(0, true);
                    }
                    if (validSubnet)
                    {
                        config.Set(1, true);
                    }
                    if (validGateway)
                    {
                        config.Set(2, true);
                    }
                }
                else if (_rbBootP.Checked)
                {
                    config.Set(3, true);
                }
                else
                {
                    config.Set(4, true);
                }
                
                // CopyTo packs the 32 bits into one int, and the decimal string of that int is
                // what gets stored.
                int[] intVal = new int[1];
                config.CopyTo(intVal, 0);
                con.HostParameterSet.GetParameter(0x00000111).Value = intVal[0].ToString();      
            }

            // Sub-element 0 holds the auto-reestablish flag and sub-element 1 the QoS flag, both
            // written as "True"/"False". The count checks skip whichever element is missing.
            if (con.HostParameterSet.Contains(0x000007D8))
            {
                IParameter par = con.HostParameterSet.GetParameter(0x000007D8);
                if (par.SubElements.Count > 0)
                {
                    par.SubElements[0].Value = Convert.ToString(_cbAutoReestablishConnections.Checked);
                    if (par.SubElements.Count > 1)
                      par.SubElements[1].Value = Convert.ToString(_cbEnableQoS.Checked);
                }
            }

            // A disabled watchdog is saved as "0", which LoadParameter reads back as unchecked.
            if (con.HostParameterSet.Contains(0x70000001))
            {
                IParameter par = con.HostParameterSet.GetParameter(0x70000001);
                if (_cbWatchdogEnable.Checked == true)
                  par.Value = _numWatchdog.Value.ToString();
                else
                  par.Value = "0";
            }
        }

        /// <summary>
        /// Ends by syncing the fixed radio button to the opposite of the automatic one; this runs
        /// even when con is null.
        /// </summary>
        public void LoadParameter(IConnector con)
        {
            // Set first so that every Checked/Value assignment below runs its handler without
            // starting an edit. It is cleared at the very end.
            _bReloadActive = true;

            if (null != con)
            {
                string str;
                byte[] baytes;
                uint devDesc = 0xFFFFFFFF;
                BitArray devDesLst;

                // The stored list arrives with braces, which are turned into brackets before
                // conversion to a bool array.
                if (con.HostParameterSet.Contains(0x00000000))
                {
                    str = con.HostParameterSet.GetParameter(0x00000000).Value;
                    devDesLst = new BitArray(CIPHelper.ConvertStringToBoolArray(str.Replace("{", "[").Replace("}", "]")));
                }
                else
                {
                    // Without a capability parameter, all 32 bits are set except bit 8. Every
                    // feature is then offered and the panels stay visible.
                    devDesLst = new BitArray(new int[] { (int)devDesc });
                    devDesLst[8] = false;            
                }

                // The checkbox is derived from the value: 0 means disabled and any other value
                // enables the spinner. The spinner's range is 0 to 65535.
                if (con.HostParameterSet.Contains(0x70000001))
                {
                  _numWatchdog.Value = Convert.ToInt32(con.HostParameterSet.GetParameter(0x70000001).Value);
                  _cbWatchdogEnable.Checked = _numWatchdog.Value != 0;
                  _numWatchdog.Enabled = _cbWatchdogEnable.Checked;
                }

                // Capability bit 8 hides the address, Ethernet and watchdog sections together.
                if (devDesLst.Count > 8 && devDesLst[8] == true)
                {
                    _panelAddressSettings.Visible = false;
                    _panelEthernetSettings.Visible = false;
                    _grpWatchdog.Visible = false;
                }
                else
                {
                    _panelAddressSettings.Visible = true;
                    _panelEthernetSettings.Visible = true;
                    _grpWatchdog.Visible = true;
                }

                // Bit 2 allows fixed addressing. Within it, the address needs only its parameter,
                // while subnet and gateway also need bits 3 and 4. A field whose parameter or bit
                // is missing is greyed out along with its label.
                if (devDesLst[2])
                {
                    if (con.HostParameterSet.Contains(0x00000100))
                    {
                        str = con.HostParameterSet.GetParameter(0x00000100).Value;
                        if (str != null && str != String.Empty)
                        {
                            baytes = CIPHelper.ConvertStringToByteArray(str);

                            // A stored string that does not convert to exactly four bytes resets
                            // the control to 0.0.0.0. A null or empty string leaves the control as
                            // it was.
                            if (baytes != null && baytes.Length == 4)
                            {
                                _ipAddressCtrl.SetAddressBytes(baytes);
                            }
                            else
                            {
                              baytes = new byte[4];
                              _ipAddressCtrl.SetAddressBytes(baytes);
                            }
                        }
                    }
                    else
                    {
                        _lblIPAddress.Enabled = false;
                        _ipAddressCtrl.Enabled = false;
                    }
                    
                    if (con.HostParameterSet.Contains(0x00000101) && devDesLst[3])
                    {
                        str = con.HostParameterSet.GetParameter(0x00000101).Value;
                        if (str != null && str != String.Empty)
                        {
                            baytes = CIPHelper.ConvertStringToByteArray(str);

                            if (baytes != null && baytes.Length == 4)
                            {
                                _ipSubnetCtrl.SetAddressBytes(baytes);
                            }
                            else
                            {
                                baytes = new byte[4];
                                _ipSubnetCtrl.SetAddressBytes(baytes);
                            }
                        }
                    }
                    else
                    {
                        _lblSubnetMask.Enabled = false;
                        _ipSubnetCtrl.Enabled = false;
                    }

                    if (con.HostParameterSet.Contains(0x00000102) && devDesLst[4])
                    {
                        str = con.HostParameterSet.GetParameter(0x00000102).Value;
                        if (str != null && str != String.Empty)
                        {
                            baytes = CIPHelper.ConvertStringToByteArray(str);

                            if (baytes != null && baytes.Length == 4)
                            {
                                _ipGatewayCtrl.SetAddressBytes(baytes);
                            }
                            else
                            {
                                baytes = new byte[4];
                                _ipGatewayCtrl.SetAddressBytes(baytes);
                            }
                        }
                    }
                    else
                    {
                        _lblGateway.Enabled = false;
                        _ipGatewayCtrl.Enabled = false;
                    }  
                }
                else
                {
                    // Without fixed-address support, the fixed group is disabled and automatic
                    // mode is forced. Through the CheckedChanged handlers, this also clears the
                    // fixed button and checks DHCP.
                    _grpFixedIP.Enabled = false;
                    _rbAutomaticIP.Checked = true;
                }

                if (con.HostParameterSet.Contains(0x00000111))
                {
                    uint intVal = 0;
                    
                    // An unparsable word falls back to 0x410, which has bits 4 and 10 set. That
                    // selects DHCP and combo index 0.
                    if(!uint.TryParse(con.HostParameterSet.GetParameter(0x00000111).Value, out intVal))
                    {
                        intVal = 0x00000410;
                    }

                    BitArray config = new BitArray(new int[] { (int)intVal });

                    // Order matters here. Setting automatic mode makes its handler check DHCP.
                    // Setting BootP afterwards clears DHCP again through the BootP handler, so
                    // BootP (config bit 3) wins.
                    if (devDesLst[1])
                    {
                        _rbAutomaticIP.Checked = config[3];
                        _rbBootP.Checked = config[3];
                    }
                    else
                    {
                        _rbBootP.Enabled = false;
                    }

                    // The automatic button stays on if either BootP or DHCP is flagged. Assigning
                    // DHCP here overrides the DHCP that the automatic handler may have forced.
                    if (devDesLst[0])
                    {
                        _rbAutomaticIP.Checked = _rbAutomaticIP.Checked || config[4];
                        _rbDHCP.Checked = config[4];
                    }
                    else
                    {
                        _rbDHCP.Enabled = false;
                    }

                    // With neither BootP (bit 1) nor DHCP (bit 0) supported, the whole automatic
                    // group is disabled.
                    if (!devDesLst[0] && !devDesLst[1])
                    {
                        _grpAutomaticIP.Enabled = false;
                        _rbAutomaticIP.Enabled = false;
                    }

                    // The Ethernet configuration combo is used only when capability bits 5 and 6
                    // are both set. Bit 10 takes precedence over bits 11 and 12. For example, bits
                    // 11 and 12 without 10 select index 4, and no bits select index 1.
                    if (devDesLst[6] && devDesLst[5])
                    {
                        if (config[10])
                        {
                            _comboConfig.SelectedIndex = 0;
                        }
                        else if (config[12])
                        {
                            if (config[11])
                            {
                                _comboConfig.SelectedIndex = 4;
                            }
                            else
                            {
                                _comboConfig.SelectedIndex = 3;
                            }
                        }
                        else if (!config[12])
                        {
                            if (config[11])
                            {
                                _comboConfig.SelectedIndex = 2;
                            }
                            else
                            {
                                _comboConfig.SelectedIndex = 1;
                            }
                        }
                    }
                    else
                    {
                      _grpEthSettings.Enabled = false;
                    }
                }
                
                // Auto-reestablish additionally needs capability bit 7. The QoS check below does
                // not depend on it.
                if (con.HostParameterSet.Contains(0x000007D8) && devDesLst[7])
                {
                    if (con.HostParameterSet.GetParameter(0x000007D8).SubElements.Count > 0)
                    {
                        _cbAutoReestablishConnections.Enabled = true;
                        str = con.HostParameterSet.GetParameter(0x000007D8).SubElements[0].Value;
                        _cbAutoReestablishConnections.Checked = Convert.ToBoolean(str);
                    }
                    else
                    {
                        _cbAutoReestablishConnections.Enabled = false;
                    }
                }
                
                // QoS is hidden when there is no second sub-element. It is shown but disabled when
                // that element reports read-only access.
                if (con.HostParameterSet.Contains(0x000007D8))
                {
                    if (con.HostParameterSet.GetParameter(0x000007D8).SubElements.Count > 1)
                    {
                        _cbEnableQoS.Enabled = true;
                        IDataElement6 el = con.HostParameterSet.GetParameter(0x000007D8).SubElements[1] as IDataElement6;
                        if (el is IDataElement6 )
                        {
                          if (el.GetAccessRight(false) == AccessRight.Read)
                            _cbEnableQoS.Enabled = false;
                        }
                        
                        str = con.HostParameterSet.GetParameter(0x000007D8).SubElements[1].Value;
                        _cbEnableQoS.Checked = Convert.ToBoolean(str);
                    }
                    else
                    {
                      _cbEnableQoS.Visible = false;
                    }
                }
                else
                {
                  _cbEnableQoS.Visible = false;
                }
            }
            
            // Assigning this runs the fixed handler, which enables or disables the fixed panel.
            // When the value is true, it also clears automatic mode.
            _rbFixedIP.Checked = !_rbAutomaticIP.Checked;
            _bReloadActive = false;
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// The address, subnet, gateway, combo, option-checkbox and watchdog-value handlers all
        /// follow this shape. They report one edit per change unless a load is in progress.
        /// </summary>
        private void _ipSubnetCtrl_FieldChangedEvent(object sender, PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender,e);
                EndEdit();
            }
        }


        private void _ipGatewayCtrl_FieldChangedEvent(object sender, PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        private void _ipAddressCtrl_FieldChangedEvent(object sender, PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        private void _comboConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        /// <summary>
        /// The fixed and automatic buttons sit in separate group boxes and have AutoCheck off, so
        /// mutual exclusion is handled here by hand. Setting the other button triggers its own
        /// handler, so one click can produce nested BeginEdit/EndEdit pairs.
        /// </summary>
        private void _rbAutomaticIP_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
              if (!_bReloadActive)
                BeginEdit(sender, e);
              
              if (_rbAutomaticIP.Checked)
              {
                  // Entering automatic mode always checks DHCP, even during a reload.
                  // LoadParameter relies on setting BootP after this to override it.
                  _rbFixedIP.Checked = false;
                  _pnAutomaticIP.Enabled = true;
                  _rbDHCP.Checked = true;
              }
              else
              {
                _pnAutomaticIP.Enabled = false;
              }
            }
            finally
            {
              if (!_bReloadActive)
              {
                EndEdit();
              }
            }
        }

        /// <summary>
        /// BeginEdit is called before the try here, unlike in the sibling handlers. EndEdit in
        /// finally still runs whenever the reload flag is clear.
        /// </summary>
        private void _rbFixedIP_CheckedChanged(object sender, EventArgs e)
        {
          if (!_bReloadActive)
            BeginEdit(sender, e);
          try
          {
            if (_rbFixedIP.Checked)
            {
              _rbAutomaticIP.Checked = false;
              _pnFixedIP.Enabled = true;

            }
            else
            {
              _pnFixedIP.Enabled = false;
            }
          }
          finally
          {
            if (!_bReloadActive)
            {
              EndEdit();
            }
          }
        }

        /// <summary>
        /// Because AutoCheck is false on these radio buttons, clicking does not check them. Each
        /// Click handler sets Checked, which then runs the matching CheckedChanged handler.
        /// </summary>
        private void _rbFixedIP_Click(object sender, EventArgs e)
        {
          _rbFixedIP.Checked = true;
        }

        private void _rbAutomaticIP_Click(object sender, EventArgs e)
        {
          _rbAutomaticIP.Checked = true;
        }

        private void _rbBootP_Click(object sender, EventArgs e)
        {
          _rbBootP.Checked = true;
        }

        private void _rbDHCP_Click(object sender, EventArgs e)
        {
          _rbDHCP.Checked = true;
        }

        /// <summary>
        /// BootP and DHCP clear each other whenever either one becomes checked. Unchecking either
        /// leaves the other unchanged.
        /// </summary>
        private void _rbBootP_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
              if (!_bReloadActive)
                BeginEdit(sender, e);

              if (_rbBootP.Checked)
              {
                  _rbDHCP.Checked = false;
              }
            }
            finally
            {
              if (!_bReloadActive)
              {
                EndEdit();
              }
            }
        }

        private void _rbDHCP_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
              if (!_bReloadActive)
                BeginEdit(sender, e);

              if (_rbDHCP.Checked)
              {
                  _rbBootP.Checked = false;
              }
            }
            finally
            {
              if (!_bReloadActive)
              {
                EndEdit();
              }
            }
        }

        private void _cbAutoReestablishConnections_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        private void _cbEnableQoS_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        private void _numWatchdog_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        /// <summary>
        /// The spinner is enabled or disabled here only for user changes. During a load,
        /// LoadParameter sets Enabled itself.
        /// </summary>
        private void _cbWatchdogEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                if (_cbWatchdogEnable.Checked == true)
                  _numWatchdog.Enabled = true;
                else
                  _numWatchdog.Enabled = false;
                EndEdit();
            }
        }
        #endregion
    }
}
