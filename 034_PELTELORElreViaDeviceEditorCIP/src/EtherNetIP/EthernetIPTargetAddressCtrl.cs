/*
 * Edit panel that shows the connector's IP address host parameter in an IP address control and
 * writes it back. LoadParameter fills the control from the parameter's string form. SaveParameter
 * writes the control's bytes back as converted by CIPHelper. User changes made between the two are
 * reported to the base class as edits.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceObject;
namespace PELTELOR.ElreVia.DeviceEditorCIP.EthernetIP
{
    public partial class EthernetIPTargetAddressCtrl : ControlGroupBase, IControlGroup
    {
        #region Variables
        bool _bReloadActive;
        #endregion
        #region Constructors
        public EthernetIPTargetAddressCtrl()
        {
            InitializeComponent();
        }
        #endregion
        #region Events
        private void _ipAddressCtrl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            // While LoadParameter runs, field changes come from loading, not from the user, so
            // they are not reported as edits.
            if (!_bReloadActive)
            {
                BeginEdit(sender, e);
                EndEdit();
            }
        }
        #endregion
        #region Interface implementation
        public void SaveParameter(IConnector con)
        {
            // A connector without the IP address parameter is left untouched.
            if (con.HostParameterSet.Contains((long)EthernetIPParameterEnum.IPAddress))
            {
                    byte[] byteIp = _ipAddressCtrl.GetAddressBytes();
					IDataElement data = (IDataElement)con.HostParameterSet.GetParameter((long) EthernetIPParameterEnum.IPAddress);
					data.Value = CIPHelper.ConvertByteArrayToString(byteIp);
            }
        }

        public void LoadParameter(IConnector con)
        {
            _bReloadActive = true;
            if (con.HostParameterSet.Contains((long)EthernetIPParameterEnum.IPAddress))
            {
                string stIp = ((IDataElement)con.HostParameterSet.GetParameter((long)EthernetIPParameterEnum.IPAddress)).Value;
                // A null or empty stored value leaves the control showing what it had before.
                if (stIp != null && stIp != string.Empty)
                {
                    byte[] byteIPAddress = CIPHelper.ConvertStringToByteArray(stIp);
                    // A value that does not convert to exactly four bytes is shown as 0.0.0.0.
                    if (byteIPAddress != null && byteIPAddress.Length == 4)
                    {
                        _ipAddressCtrl.SetAddressBytes(byteIPAddress);
                    }
                    else
                    {
						byteIPAddress = new byte[4];
                        _ipAddressCtrl.SetAddressBytes(byteIPAddress);
                    }
                }
            }
            _bReloadActive = false;
        }
        #endregion
    }
}
