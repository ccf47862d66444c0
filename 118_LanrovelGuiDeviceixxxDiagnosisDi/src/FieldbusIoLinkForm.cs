/*
 * Shows a device's fieldbus mapping in a table and lets the user switch between two mapping
 * parameters with a drop-down. Initialize must be called once after construction. It starts the
 * parameter monitor, wires the table's reload events and loads the first mapping. Closing the form
 * stops the monitor again. While the table reloads, the drop-down is disabled so the selection
 * cannot change mid-reload.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
    public partial class FieldbusIoLinkForm : Form
    {
        #region Member

        /// <summary>
        /// Stays false until Initialize finishes, so selection changes made during setup do not
        /// trigger a reload.
        /// </summary>
        private bool initialized;

        #endregion

        #region Constructor

        public FieldbusIoLinkForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes the diagnostic dialog with the passed device.
        /// </summary>
        /// <param name="device">The device whose fieldbus mapping is shown.</param>
        public void Initialize(IDevice device)
        {
            this.parameterMonitorComponent.Initialize(device);
            this.parameterMonitorComponent.Start();

            // Runs before initialized is set, so the SelectedIndexChanged handler returns early
            // and the first load happens only through RefreshData below.
            this.cbxSelectedPdo.SelectedIndex = 0;
       
            this.fieldbusMappingTableControl.ShowOnlyMappedParameter = true;
            // Subscribed before the first RefreshData so the drop-down is already disabled during
            // that initial reload.
            this.fieldbusMappingTableControl.ReloadDataStart += this.fieldbusMappingTableControl_ReloadDataStart;
            this.fieldbusMappingTableControl.ReloadDataFinished += this.fieldbusMappingTableControl_ReloadDataFinished;

            this.fieldbusMappingTableControl.Initialize(
                device,
                new IndexId(9440, 0),
                12,
                64,
                true,
                string.Empty,
                PdoType.Io);
            this.fieldbusMappingTableControl.ShowEdit = false;

            this.fieldbusMappingTableControl.RefreshData();

            this.initialized = true;
        }

        #endregion

        private void fieldbusMappingTableControl_ReloadDataFinished(object sender, EventArgs eventArgs)
        {
            this.cbxSelectedPdo.Enabled = true;
        }

        private void fieldbusMappingTableControl_ReloadDataStart(object sender, EventArgs eventArgs)
        {
            this.cbxSelectedPdo.Enabled = false;
        }

        private void FieldbusEtherCatForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops the monitor started in Initialize.
            this.parameterMonitorComponent.Stop();
        }

        private void cbxSelectedPdo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.initialized == false)
            {
                return;
            }

            // Compares the displayed item text. RPDO selects 9440, the same parameter passed to
            // Initialize, and TPDO selects 9441. Any other text leaves the current mapping and
            // table unchanged.
            if (this.cbxSelectedPdo.SelectedItem.ToString() == "RPDO")
            {
                this.fieldbusMappingTableControl.MappingParameter = new IndexId(9440, 0);
                this.fieldbusMappingTableControl.RefreshData();
            }
            else if (this.cbxSelectedPdo.SelectedItem.ToString() == "TPDO")
            {
                this.fieldbusMappingTableControl.MappingParameter = new IndexId(9441, 0);
                this.fieldbusMappingTableControl.RefreshData();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Unhooks the reload handlers before disposing the table, so the table no longer
                // holds references to this form's handlers.
                if (this.fieldbusMappingTableControl != null)
                {
                    this.fieldbusMappingTableControl.ReloadDataStart -= this.fieldbusMappingTableControl_ReloadDataStart;
                    this.fieldbusMappingTableControl.ReloadDataFinished -= this.fieldbusMappingTableControl_ReloadDataFinished;
                    this.fieldbusMappingTableControl.Dispose();
                    this.fieldbusMappingTableControl = null;
                }
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
