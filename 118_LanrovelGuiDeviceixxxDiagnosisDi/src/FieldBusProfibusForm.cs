/*
 * Binds the designer-built diagnostic controls to a device and keeps them updated through one
 * shared parameter monitor. Initialize starts that monitor and hides the DIP switch panel when the
 * device lacks parameter 0x2343:0. When 0x231F:1 and 0x231F:2 read as different integers, it swaps
 * the diagnostic panel for a warning panel instead. It then loads the mapping table from 0x24E0:0.
 * After Initialize, the combo box switches the table between 0x24E0 and 0x24E1 and is disabled
 * while the table reloads; closing the form stops the monitor.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using LanrovelEngineering = Lanrovel.Engineering;
using IndexId = Lanrovel.Engineering.Parameter.Contracts.Model.IndexId;
using ParameterControl = Lanrovel.Gui.ParameterToolbox.ParameterControl;
using ParameterId = Lanrovel.Engineering.Parameter.Contracts.Model.ParameterId;
using ParameterResultEventArgs = Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs;

namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
    public partial class FieldBusProfibusForm : Form
    {
        #region Constants

        /// <summary>
        /// Kept as IndexId and cast to ParameterId when looked up; both sub-indices are read and
        /// compared in Initialize.
        /// </summary>
        private static readonly IndexId ParameterId231FSub1 = new IndexId(0x231F, 1);
        private static readonly IndexId ParameterId231FSub2 = new IndexId(0x231F, 2);
        private static readonly IndexId ParameterId2343Sub0 = new IndexId(0x2343, 0);

        #endregion

        #region Fields

        /// <summary>
        /// Check if form is ready.
        /// </summary>
        private bool initialized;

        #endregion

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldBusProfibusForm"/> class.
        /// </summary>
        public FieldBusProfibusForm()
        {
            // Only builds the controls; Initialize(device) must follow before they show device
            // data or the PDO selection does anything.
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="device">The device.</param>
        public void Initialize(IDevice device)
        {
            // Default view, which the 0x231F comparison below may swap.
            panelCan.Visible = true;
            panelWarning.Visible = false;

            // Every designer control that shows device data reads through this monitor;
            // FieldBusCanForm_FormClosed stops it.
            parameterMonitorComponent.Initialize(device);
            parameterMonitorComponent.Start();

            var indexParameterManager = LanrovelEngineering.SystemManager.GetService<IIndexParameterManager>();
            var parameterManager = LanrovelEngineering.SystemManager.GetService<IParameterManager>();

            // Returning here leaves the monitor running but the mapping table unset and
            // initialized false, so later combo selections are ignored.
            if (parameterManager == null)
            {
                return;
            }

            // The DIP switch panel holds both controls bound to I2343:0, so it is hidden when the
            // device has no such parameter.
            if (parameterManager.GetParameter(device, (ParameterId)ParameterId2343Sub0) == null)
            {
                panelDipSwitch.Visible = false;
            }

            var parameter231FSub1 = parameterManager.GetParameter(device, (ParameterId)ParameterId231FSub1);
            var parameter231FSub2 = parameterManager.GetParameter(device, (ParameterId)ParameterId231FSub2);

            var parameterValue1 = ((IParameterManager)indexParameterManager).Read(parameter231FSub1);
            var parameterValue2 = ((IParameterManager)indexParameterManager).Read(parameter231FSub2);

            // Both reads must exist and be error-free before comparing; e.g. values 1 and 2 show
            // the warning, while 3 and 3, or any failed read, keep the diagnostic panel.
            if (parameterValue1 != null && parameterValue2 != null && !parameterValue1.HasError && !parameterValue2.HasError && (Convert.ToInt32(parameterValue1.ParameterValue.Value, CultureInfo.InvariantCulture) != Convert.ToInt32(parameterValue2.ParameterValue.Value, CultureInfo.InvariantCulture)))
            {
                panelCan.Visible = false;
                panelWarning.Visible = true;

                // Picks which of the two workaround labels the warning panel shows.
                if (Defines.Isi510(device))
                {
                    labelWorkaroundi510.Visible = true;
                    labelWorkaroundi550.Visible = false;
                }
                else
                {
                    labelWorkaroundi510.Visible = false;
                    labelWorkaroundi550.Visible = true;
                }
            }

            // initialized is still false, so the change handler returns; the table is loaded
            // directly below with 0x24E0, the same mapping the handler uses for "RPDO1".
            cbxSelectedPdo.SelectedIndex = 0;

            fieldbusMappingTableControl.ShowOnlyMappedParameter = true;
            // Subscribed before Initialize and RefreshData so the first load also disables the
            // combo; Dispose removes both handlers.
            fieldbusMappingTableControl.ReloadDataStart += FieldbusMappingTableControlOnReloadDataStart;
            fieldbusMappingTableControl.ReloadDataFinished += FieldbusMappingTableControlOnReloadDataFinished;
            fieldbusMappingTableControl.Initialize(device, new Engineering.Parameter.Contracts.Model.IndexId(0x24E0, 0), 16, 64, true, "", PdoType.Rpdo);
            fieldbusMappingTableControl.ShowEdit = false;
            fieldbusMappingTableControl.RefreshData();

            // Set last so the combo handler acts only once the mapping table is fully set up.
            initialized = true;
        }

        private void FieldbusMappingTableControlOnReloadDataFinished(object sender, EventArgs args)
        {
            cbxSelectedPdo.Enabled = true;
        }

        /// <summary>
        /// Disabling the combo during a reload keeps a new PDO choice from being made before the
        /// current load finishes.
        /// </summary>
        private void FieldbusMappingTableControlOnReloadDataStart(object sender, EventArgs args)
        {
            cbxSelectedPdo.Enabled = false;
        }

        /// <summary>
        /// Handles the FormClosed event of the FieldBusProfibusForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosedEventArgs"/> instance containing the event data.</param>
        private void FieldBusCanForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Wired to this form's FormClosed in the designer; it stops the monitor started in
            // Initialize.
            parameterMonitorComponent.Stop();
        }

        /// <summary>
        /// Handles the ParameterResultNotified event of the parameterValueComponent_2348_001 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent_2308_000_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // A null or failed result leaves the LED as it was.
            if (e.ParameterResult == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // Only the value 2 lights green; any other value, e.g. 0 or 1, lights red.
            if (Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 2)
            {
                ledControl_2348_001.LedColor = LedColorStyle.Green;
                // LedState goes false and then true so the LED ends lit in the newly set colour.
                ledControl_2348_001.LedState = false;
                ledControl_2348_001.LedState = true;
            }
            else
            {
                ledControl_2348_001.LedColor = LedColorStyle.Red;
                ledControl_2348_001.LedState = false;
                ledControl_2348_001.LedState = true;
            }
        }

        private void cbxSelectedPdo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!initialized)
            {
                return;
            }
            // Matches the item text against literals; the items come from resources, so text
            // matching neither literal leaves the table on its current mapping.
            if (cbxSelectedPdo.SelectedItem.ToString() == "RPDO1")
            {
                // "RPDO1" maps to 0x24E0:0 and "TPDO1" to 0x24E1:0; RefreshData reloads the table
                // for the new parameter.
                fieldbusMappingTableControl.MappingParameter = new Engineering.Parameter.Contracts.Model.IndexId(0x24E0, 0);
                fieldbusMappingTableControl.RefreshData();
            }
            else if (cbxSelectedPdo.SelectedItem.ToString() == "TPDO1")
            {
                fieldbusMappingTableControl.MappingParameter = new Engineering.Parameter.Contracts.Model.IndexId(0x24E1, 0);
                fieldbusMappingTableControl.RefreshData();
            }
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent, so this block runs on an explicit
            // dispose.
            if (disposing && (components != null))
            {
                if (fieldbusMappingTableControl != null)
                {
                    // Handlers are removed before the table is disposed; setting the field to null
                    // makes a second Dispose skip this block.
                    fieldbusMappingTableControl.ReloadDataStart -= FieldbusMappingTableControlOnReloadDataStart;
                    fieldbusMappingTableControl.ReloadDataFinished -= FieldbusMappingTableControlOnReloadDataFinished;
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
