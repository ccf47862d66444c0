/*
 * Windows Forms diagnosis page that shows read-only monitored parameters of one device and a
 * thermometer, with a logbook option that is enabled only while the device is connected.
 * Initialize is called after construction. It sets help and the description, binds the parameter
 * monitor to the device, hides the IO terminal and field bus sections, subscribes to connection
 * state changes, and sets the initial button state. Showing and hiding the page starts and stops
 * the monitor, and Dispose removes the subscription. Choosing the logbook option opens a modal
 * LogbookForm.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.AddIn.DeviceIPC.Logbook;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Gui.DiagnosisControl;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.DeviceIPC
{
    /// <summary>
    /// The user control for the diagnostic handler.
    /// </summary>
    [HelpContextType(HelpTargetContext.Device)]
    [HelpDialogReferenceName("HI_00000001")]
    public class DiagnosisControl : DiagnosisMainControl
    {
        #region definitions

        /// <summary>
        /// Set in Initialize and compared by reference in the connection handler to filter events
        /// for other devices.
        /// </summary>
        private IDevice context;

        #endregion

        /// <summary>
        /// Creates a new DiagnosisControl object.
        /// </summary>
        public DiagnosisControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the instance of this usercontrol.
        /// </summary>
        public override Control AddInControl
        {
            get { return this; }
        }

        /// <summary>
        /// Monitoring runs only while the page is visible, starting here and stopping in
        /// OnHideAddInControl.
        /// </summary>
        public override void OnShowAddInControl()
        {
            this.parameterMonitorComponent1.Start();
            base.OnShowAddInControl();
        }

        public override void OnHideAddInControl()
        {
            this.parameterMonitorComponent1.Stop();
            base.OnHideAddInControl();
        }

        /// <summary>
        /// Initializes this DiagnosisControl.
        /// </summary>
        /// <param name="addInControlDescription"></param>
        /// <param name="device"></param>
        public void Initialize(IAddInControlDescription addInControlDescription, IDevice device)
        {
            // Definitions
            var helpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();
            // The help provider is resolved per device, so help depends on the device passed in.
            this.HelpProvider = helpProviderFactory.GetDeviceHelpProvider(device);

            base.AddInControlDescription = addInControlDescription;

            // Every parameter and thermometer control created by InitializeComponent reads through
            // this monitor, so this call binds all of them to the device.
            this.parameterMonitorComponent1.Initialize(device);
            this.context = device;

            this.IOTerminalVisible = false;
            this.FieldBusDiagnosisVisible = false;

            var connectionManager = SystemManager.GetService<IConnectionManager>();
            // The service holds this handler until Dispose removes it; without that removal a
            // disposed control would keep receiving events.
            connectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;

            // Sets the logbook state for the current connection, since a change event may never
            // arrive if the device is already connected.
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            var connectionManager = SystemManager.GetService<IConnectionManager>();
            // Any state other than Connected disables the logbook option.
            if(connectionManager.GetConnectionState(this.context) == ConnectionState.Connected)
            {
                this.LogbookEnabled = true;
                return;
            }

            this.LogbookEnabled = false;
        }

        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // Events for other devices are ignored; the handler runs for every device the manager
            // reports.
            if (deviceEventArgs.Device == this.context)
            {
                this.UpdateButtons();
            }
        }

        private void OnLogbookClick()
        {
            LogbookForm f = new LogbookForm();
            f.Initialize(this.parameterMonitorComponent1.Device);
            // ShowDialog blocks until the logbook form closes, with this control as its owner.
            f.ShowDialog(this);
        }
        
        protected override void OnDiagnosisOptionButtonClick(DiagnosisOption option)
        {
            // Other diagnosis options are ignored by this control.
            if (option == DiagnosisOption.Logbook)
            {                
                this.OnLogbookClick();
            }
        }

        #region Dispose

        /// <summary>
        /// Cleans up all resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only for explicit disposal, not from a finalizer.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                var connectionManager = SystemManager.GetService<IConnectionManager>();
                // Unsubscribes the same handler added in Initialize.
                connectionManager.ConnectionStateChanged -= this.ConnectionManagerOnConnectionStateChanged;
            }

            base.Dispose(disposing);
        }
        #endregion


        #region UserControl Entwurfsansicht

        private Lanrovel.Gui.ParameterToolbox.ThermometerControl thermometerControl1;

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion
        /// <summary>
        /// Shared monitor for all the parameter controls; created with the components container, so
        /// disposing that container disposes the monitor.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent1;
        private Panel panel1;
        private ParameterControl parameterControl8;
        private ParameterControl parameterControl7;
        private ParameterControl parameterControl6;
        private Label label3;
        private ParameterControl parameterControl5;
        private ParameterControl parameterControl4;
        private ParameterControl parameterControl3;
        private Label label2;
        private Label label1;
        private ParameterControl parameterControl2;
        private ParameterControl parameterControl1;
        private ParameterControl parameterControl9;
        private ParameterControl parameterControl16;

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode kann nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagnosisControl));
            this.parameterMonitorComponent1 = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.parameterControl16 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label3 = new System.Windows.Forms.Label();
            this.thermometerControl1 = new Lanrovel.Gui.ParameterToolbox.ThermometerControl();
            this.parameterControl5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.parameterControl2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.parameterControl16);
            this.panel1.Controls.Add(this.parameterControl9);
            this.panel1.Controls.Add(this.parameterControl8);
            this.panel1.Controls.Add(this.parameterControl7);
            this.panel1.Controls.Add(this.parameterControl6);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.thermometerControl1);
            this.panel1.Controls.Add(this.parameterControl5);
            this.panel1.Controls.Add(this.parameterControl4);
            this.panel1.Controls.Add(this.parameterControl3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.parameterControl2);
            this.panel1.Controls.Add(this.parameterControl1);
            this.panel1.Name = "panel1";
            // 
            // parameterControl16
            // 
            this.parameterControl16.AllowEdit = false;
            resources.ApplyResources(this.parameterControl16, "parameterControl16");
            this.parameterControl16.Name = "parameterControl16";
            this.parameterControl16.ParameterId = "C42";
            this.parameterControl16.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // parameterControl9
            // 
            this.parameterControl9.AllowEdit = false;
            this.parameterControl9.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl9, "parameterControl9");
            this.parameterControl9.Name = "parameterControl9";
            this.parameterControl9.ParameterId = "C90";
            this.parameterControl9.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // parameterControl8
            // 
            this.parameterControl8.AllowEdit = false;
            this.parameterControl8.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl8, "parameterControl8");
            this.parameterControl8.Name = "parameterControl8";
            this.parameterControl8.ParameterId = "C92";
            this.parameterControl8.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // parameterControl7
            // 
            this.parameterControl7.AllowEdit = false;
            this.parameterControl7.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl7, "parameterControl7");
            this.parameterControl7.Name = "parameterControl7";
            this.parameterControl7.ParameterId = "C91";
            this.parameterControl7.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // parameterControl6
            // 
            this.parameterControl6.AllowEdit = false;
            resources.ApplyResources(this.parameterControl6, "parameterControl6");
            this.parameterControl6.Name = "parameterControl6";
            this.parameterControl6.ParameterId = "C41";
            this.parameterControl6.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // thermometerControl1
            // 
            resources.ApplyResources(this.thermometerControl1, "thermometerControl1");
            this.thermometerControl1.Name = "thermometerControl1";
            this.thermometerControl1.ParameterId = "C30";
            this.thermometerControl1.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // parameterControl5
            // 
            this.parameterControl5.AllowEdit = false;
            this.parameterControl5.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl5, "parameterControl5");
            this.parameterControl5.Name = "parameterControl5";
            this.parameterControl5.ParameterId = "C624";
            this.parameterControl5.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // parameterControl4
            // 
            this.parameterControl4.AllowEdit = false;
            this.parameterControl4.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl4, "parameterControl4");
            this.parameterControl4.Name = "parameterControl4";
            this.parameterControl4.ParameterId = "C622";
            this.parameterControl4.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // parameterControl3
            // 
            this.parameterControl3.AllowEdit = false;
            this.parameterControl3.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl3, "parameterControl3");
            this.parameterControl3.Name = "parameterControl3";
            this.parameterControl3.ParameterId = "C620";
            this.parameterControl3.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // parameterControl2
            // 
            this.parameterControl2.AllowEdit = false;
            this.parameterControl2.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl2, "parameterControl2");
            this.parameterControl2.Name = "parameterControl2";
            this.parameterControl2.ParameterId = "C4";
            this.parameterControl2.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // parameterControl1
            // 
            this.parameterControl1.AllowEdit = false;
            this.parameterControl1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl1, "parameterControl1");
            this.parameterControl1.Name = "parameterControl1";
            this.parameterControl1.ParameterId = "C3";
            this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent1;
            // 
            // DiagnosisControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "DiagnosisControl";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
