/*
 * Shows live device parameters next to a fieldbus mapping table and lets the user switch the table
 * between two mapping parameters through a combo box. Initialize hands the device to the shared
 * parameter monitor and starts it, then sets up the table. The selection handler does nothing
 * until Initialize has finished. While the table reloads, its events keep the combo box disabled.
 * Closing the form stops the monitor, and Dispose detaches from the table before disposing it.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Toolbox;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
    public partial class FieldbusEtherCatForm : Form
    {
        #region Fields

        /// <summary>
        /// Stays false until Initialize ends, so setting SelectedIndex to 0 there does not refresh
        /// a table that is not yet initialized.
        /// </summary>
        private bool initialized;

        #endregion

        #region Constructor

        public FieldbusEtherCatForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public void Initialize(IDevice device)
        {
            parameterMonitorComponent.Initialize(device);
            parameterMonitorComponent.Start();

            // Set combobox selected index
            this.cbxSelectedPdo.SelectedIndex = 0;

            //FieldbusMappingTable
            this.fieldbusMappingTableControl.ShowOnlyMappedParameter = true;
            // Subscribed before Initialize and RefreshData so that the first reload also locks the
            // combo box.
            this.fieldbusMappingTableControl.ReloadDataStart += this.fieldbusMappingTableControl_ReloadDataStart;
            this.fieldbusMappingTableControl.ReloadDataFinished += this.fieldbusMappingTableControl_ReloadDataFinished;
            // The table starts on mapping parameter 9440, the same one the selection handler picks
            // for "RPDO1".
            this.fieldbusMappingTableControl.Initialize(device, new IndexId(9440, 0), 16, 64, true, "", PdoType.Rmpdo);
            this.fieldbusMappingTableControl.ShowEdit = false;
            this.fieldbusMappingTableControl.RefreshData();
            this.initialized = true;
        }

        private void fieldbusMappingTableControl_ReloadDataStart(object sender, EventArgs e)
        {
            // Blocks a new selection while a reload is still running.
            this.cbxSelectedPdo.Enabled = false;
        }

        private void fieldbusMappingTableControl_ReloadDataFinished(object sender, EventArgs e)
        {
            this.cbxSelectedPdo.Enabled = true;
        }

        private void FieldbusEtherCatForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Pairs with the Start call in Initialize.
            parameterMonitorComponent.Stop();
        }

        /// <summary>
        /// Event for selecting RPDO or TPDO in the dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxSelectedPdo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.initialized) { return; }
            // Matches on the item's text, so an item other than "RPDO1" or "TPDO1" leaves the
            // table unchanged.
            if ((this.cbxSelectedPdo.SelectedItem.ToString() == "RPDO1"))
            {
                this.fieldbusMappingTableControl.MappingParameter = new IndexId(9440, 0);
                this.fieldbusMappingTableControl.RefreshData();
            }
            else
            {
                if ((this.cbxSelectedPdo.SelectedItem.ToString() == "TPDO1"))
                {
                    this.fieldbusMappingTableControl.MappingParameter = new IndexId(9441, 0);
                    this.fieldbusMappingTableControl.RefreshData();
                }
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (fieldbusMappingTableControl != null)
                {
                    // Handlers are removed before disposal so the table keeps no references to
                    // this form.
                    fieldbusMappingTableControl.ReloadDataStart -= this.fieldbusMappingTableControl_ReloadDataStart;
                    fieldbusMappingTableControl.ReloadDataFinished -= this.fieldbusMappingTableControl_ReloadDataFinished;
                    fieldbusMappingTableControl.Dispose();
                    fieldbusMappingTableControl = null;
                }

                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
