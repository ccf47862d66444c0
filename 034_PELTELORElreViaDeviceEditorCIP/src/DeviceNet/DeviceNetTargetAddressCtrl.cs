/*
 * Edits four DeviceNet settings: node ID, UCMM flag, message group and fragmentation timeout. They
 * are stored as text in the connector's host parameters 256, 261, 262 and 263. LoadParameter
 * copies each present parameter into its control, and SaveParameter writes the controls back,
 * skipping any parameter the set lacks. Loading sets _bReloadActive so the change handlers stay
 * silent, while a user change in any control raises OnSettingsChanged once through BeginEdit and
 * EndEdit.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    public partial class DeviceNetTargetAddressCtrl : PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ControlGroupBase, Ctrl.IControlGroup
    {


        /// <summary>
        /// True only while LoadParameter runs; every change handler checks it so that values pushed
        /// in by loading are not reported as user edits.
        /// </summary>
        private bool _bReloadActive;

        public DeviceNetTargetAddressCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writes only into parameters the set contains and returns as non-null; a null connector
        /// writes nothing.
        /// </summary>
        public void SaveParameter(IConnector con)
        {
            if (con != null)
            {
                if (con.HostParameterSet.Contains(256L))
                {
                    IParameter nodeIdParameter = con.HostParameterSet.GetParameter(256L);
                    if (nodeIdParameter != null)
                        nodeIdParameter.Value = _numNodeID.Value.ToString();
                }

                // The UCMM flag is stored as the upper-case text TRUE or FALSE; loading accepts
                // any casing.
                if (con.HostParameterSet.Contains(261L))
                {
                    IParameter ucmmParameter = con.HostParameterSet.GetParameter(261L);
                    if (ucmmParameter != null)
                        ucmmParameter.Value = _chkUCMM.Checked ? "TRUE" : "FALSE";
                }

                // The message group is left untouched when no combo item is selected. Combo index
                // maps to the stored value as 0 to 0, 1 to 1 and 2 to 3, so the third entry stores
                // 3, not 2; any other index also stores 3.
                if (_cmbMessageGroup.SelectedItem != null && con.HostParameterSet.Contains(262L))
                {
                    IParameter messageGroupParameter = con.HostParameterSet.GetParameter(262L);
                    if (messageGroupParameter != null)
                    {
                        int iValue = 0;
                        switch (_cmbMessageGroup.SelectedIndex)
                        {
                            case 0:
                                iValue = 0;
                                break;
                            case 1:
                                iValue = 1;
                                break;
                            case 2:
                                iValue = 3;
                                break;
                            default:
                                iValue = 3;
                                break;
                        }
                        messageGroupParameter.Value = iValue.ToString();
                    }
                }

                // The timeout is stored as the control's decimal value in text, so 1600 becomes
                // "1600".
                if (con.HostParameterSet.Contains(263L))
                {
                    IParameter fragTimeoutParameter = con.HostParameterSet.GetParameter(263L);
                    if (fragTimeoutParameter != null)
                        fragTimeoutParameter.Value = _numFragTimeout.Value.ToString();
                }
            }
        }

        /// <summary>
        /// A control whose parameter is missing or null keeps its current value.
        /// </summary>
        public void LoadParameter(IConnector con)
        {
            _bReloadActive = true;
            if (con != null)
            {
                if (con.HostParameterSet.Contains(256L))
                {
                    IParameter nodeIdParameter = con.HostParameterSet.GetParameter(256L);
                    if (nodeIdParameter != null)
                    {
                        try
                        {
                            // A failed TryParse sets value to 0 rather than keeping 1. A number
                            // the control rejects as out of range, such as 70 against the maximum
                            // of 63, throws, and the catch sets 1.
                            ushort value = 1;
                            ushort.TryParse(nodeIdParameter.Value, out value);
                            _numNodeID.Value = value;
                        }
                        catch
                        {
                            _numNodeID.Value = 1;
                        }
                    }
                }
                if (con.HostParameterSet.Contains(261L))
                {
                    IParameter ucmmParameter = con.HostParameterSet.GetParameter(261L);
                    if (ucmmParameter != null)
                        _chkUCMM.Checked = ucmmParameter.Value.Equals("true", StringComparison.CurrentCultureIgnoreCase);
                }
                if (con.HostParameterSet.Contains(262L))
                {
                    IParameter messageGroupParameter = con.HostParameterSet.GetParameter(262L);
                    if (messageGroupParameter != null)
                    {
                        try
                        {
                            // Reverses the save mapping: 0 selects index 0, 1 selects index 1 and
                            // 3 selects index 2. Any other byte, and text that byte.Parse rejects
                            // such as "300" or "x", also selects index 2.
                            byte b = byte.Parse(messageGroupParameter.Value);
                            switch (b)
                            {
                                case 0:
                                    _cmbMessageGroup.SelectedIndex = 0;
                                    break;
                                case 1:
                                    _cmbMessageGroup.SelectedIndex = 1;
                                    break;
                                case 3:
                                    _cmbMessageGroup.SelectedIndex = 2;
                                    break;
                                default:
                                    _cmbMessageGroup.SelectedIndex = 2;
                                    break;
                            }
                        }
                        catch
                        {
                            _cmbMessageGroup.SelectedIndex = 2;
                        }
                    }
                }

                if (con.HostParameterSet.Contains(263L))
                {
                    IParameter fragTimeoutParameter = con.HostParameterSet.GetParameter(263L);
                    if (fragTimeoutParameter != null)
                    {
                        UInt16 iValue;
                        // Unparsable or out-of-range text falls back to 1600, the same value the designer sets.
                        if (UInt16.TryParse(fragTimeoutParameter.Value, out iValue)
                            && iValue >= _numFragTimeout.Minimum && iValue <= _numFragTimeout.Maximum)
                            _numFragTimeout.Value = iValue;
                        else
                            _numFragTimeout.Value = 1600;
                    }

                }            
            }
            _bReloadActive = false;

        }

        #region Events

        private void _numNodeAddress_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }

        private void _chkUCMM_CheckedChanged(object sender, EventArgs e)
        {
            // The combo's enabled state follows the checkbox outside the guard, so it is also
            // updated while loading.
            _cmbMessageGroup.Enabled = _chkUCMM.Checked;
            if (!_bReloadActive)
            {
                // The paired BeginEdit and EndEdit raise OnSettingsChanged once, right away, with
                // the checkbox as sender.
                BeginEdit(sender, e);
                 EndEdit();
            }
        }

        private void _cmbMessageGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();    
            }
        }

        private void _numFragTimeout_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                // As with the other handlers, a user change to the timeout raises
                // OnSettingsChanged at once, with the numeric box as sender.
                BeginEdit(sender, e);
                EndEdit();
            }
        }
        #endregion
    }
}
