/*
 * Shows and edits one UDP driver's fields through designer data bindings. Assigning UdpDrv rebinds
 * all fields.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;



namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    public partial class UdpDriverPage : UserControl
    {
        UdpDrv _udpDrv;
        internal UdpDrv UdpDrv 
        {
            get{return _udpDrv;}
            // Replacing the binding source's data source updates every bound control. The error
            // provider is then pointed at that source so it can show errors.
            set
            {
                _udpDrv = value;
                this.udpDrvBindingSource.DataSource = _udpDrv;
                this.errorProvider.DataSource = udpDrvBindingSource;
            }
        }

        public UdpDriverPage()
        {
            InitializeComponent();
        }

       


    }
}
