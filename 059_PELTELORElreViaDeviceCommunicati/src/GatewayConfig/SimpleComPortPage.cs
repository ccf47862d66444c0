/*
 * Lets a ComPortDrv be edited on a page: assigning ComPort points the shared binding source at it,
 * so the bound controls and the error provider follow that object.
 */
using System.Windows.Forms;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{    
    public partial class SimpleComPortPage : UserControl
    {
        ComPortDrv _comPort;
        internal ComPortDrv ComPort
        {
            get { return _comPort; }
            set
            {
                _comPort = value;
                this.cmpBlkDrvSimpleComBindingSource.DataSource = _comPort;
            }
        }

        public SimpleComPortPage()
        {
            InitializeComponent();
            // Needs the binding source from InitializeComponent; binding CheckState suits the
            // three-state check box.
            this.enableAutoAddressingCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.cmpBlkDrvSimpleComBindingSource, "EnableAutoAddressing", false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.errorProvider.DataSource = this.cmpBlkDrvSimpleComBindingSource;
        }
    }
}
