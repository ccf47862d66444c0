/*
 * Edits a single node ID held as text in host parameter 256 of a connector. LoadParameter fills
 * the numeric box with _bReloadActive set, so its change handler stays silent. SaveParameter
 * writes the box's value back, and a user change raises OnSettingsChanged through the base class's
 * BeginEdit and EndEdit.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    public partial class DeviceNetScannerAddressCtrl : PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ControlGroupBase, Ctrl.IControlGroup
    {

        private bool _bReloadActive;

        public DeviceNetScannerAddressCtrl()
        {
            InitializeComponent();
        }

        public void SaveParameter(IConnector con)
        {
            if (con != null )
            {
                if (con.HostParameterSet.Contains(256L))
                {
                    IParameter nodeIdParameter = con.HostParameterSet.GetParameter(256L);
                    if (nodeIdParameter != null)
                        nodeIdParameter.Value = _numNodeID.Value.ToString();
                }
            }
        }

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
                            // A failed TryParse sets value to 0, so unparsable text shows 0. A
                            // number above the control's maximum of 63, such as 100, makes the
                            // assignment throw, and the catch then shows 1.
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
            }
            _bReloadActive = false;

        }

        #region Events

        private void _numNodeAddress_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                // Begin followed directly by End brings the edit count back to zero, so the event
                // fires at once with the numeric box as sender.
                BeginEdit(sender, e);
                EndEdit();
            }
        }


        #endregion
    }
}
