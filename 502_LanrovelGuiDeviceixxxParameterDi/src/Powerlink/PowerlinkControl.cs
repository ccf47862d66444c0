/*
 * Binds a Powerlink parameter page to one device on top of the designer-built layout. Initialize
 * fetches the write-access and parameter services, adds a custom-words control, fills labels from
 * device display names, hides sections whose parameters are missing, and loads the fieldbus
 * mapping table before setting the initialized flag. After that, the PDO combo box switches the
 * table between two mapping parameters, and the table's reload events lock the combo box. Panel
 * expansion and show/hide start or stop the custom-words monitoring, and a value component drives
 * the diagnosis LED.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.FieldbusCustomWords;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.GuiToolbox;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Powerlink
{
    public partial class PowerlinkControl : ParameterDialogBase
    {
        private IApplicationLogic ApplicationLogic { get; set; }

        private IWriteAccessProtectionManager WriteAccessProtectionManager { get; set; }

        private IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Created in Initialize, so OnShow, OnHide and expandablePanel_ExpandedChanged assume
        /// Initialize has already run.
        /// </summary>
        private FieldbusCustomWordsControl fieldbusCustomWordsControl;

        /// <summary>
        /// Stays false until Initialize has loaded the mapping table, so selection changes raised
        /// during setup are ignored.
        /// </summary>
        private bool initialized;

        public PowerlinkControl()
        {
            InitializeComponent();
        }

        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            base.Initialize(device, description, container);

            // Custom words
            fieldbusCustomWordsControl = new FieldbusCustomWordsControl();
            // Receives ParameterDialogContainer, which base.Initialize on the line above sets up
            // from the container argument.
            fieldbusCustomWordsControl.Initialize(device, ParameterDialogContainer);
            panelContainerFieldbusCustomWords.Controls.Add(fieldbusCustomWordsControl);
            fieldbusCustomWordsControl.Dock = DockStyle.Top;

            pictureBoxInfo0x23C1Sub4.Image = Lanrovel.Common.Resources.Icons_16x16.ic_info_16x16;

            // Both services stay null when SystemManager is not initialized, yet the next lines
            // use ParameterManager and WriteAccessProtectionManager directly.
            if (SystemManager.IsInitialized)
            {
                WriteAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
                ParameterManager = SystemManager.GetService<IParameterManager>();
            }

            // Raises SelectedIndexChanged, which returns early because initialized is still false,
            // so the table keeps the mapping parameter set further down.
            cbxSelectedPdo.SelectedIndex = 0;
            // Index 9155 is 0x23C3; if the device lacks parameter 0x23C3:0, the panel holding both
            // controls bound to I23C3:0 is hidden.
            if(ParameterManager.GetParameter(device, new IndexId(9155, 0)) == null)
            {
                panel0x23C3Sub0.Visible = false;
            }

            // Hook up event to update on parameter access change
            WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

            expandablePanelDataMapping.IsExpanded = false;
            expandablePanelFieldbusCustomWords.IsExpanded = false;

            // Data mapping labels
            lblStartForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 6)) + ", ";
            // The first three labels end in ", " and the last does not, so the four display names
            // of 0x2631 subindices 6 to 9 read as one list.
            lblStartReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 7)) + ", ";
            lblRunForwardCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 8)) + ", ";
            lblRunReverseCCW.Text = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9777, 9));

            // Diagnosis
            ledControl_23C9Sub1.LabelText = Defines.GetDisplayNameAfterColonOrComplete(device, new IndexId(9161, 1));

            // Fieldbus mapping table
            fieldbusMappingTableControl.ShowOnlyMappedParameter = true;
            fieldbusMappingTableControl.ReloadDataStart += FieldbusMappingTableControlOnReloadDataStart;
            fieldbusMappingTableControl.ReloadDataFinished += FieldbusMappingTableControlOnReloadDataFinished;
            // Starts on mapping parameter 9440:0 (0x24E0, the same one RPDO1 selects) with no PDO
            // type applied.
            fieldbusMappingTableControl.Initialize(device, new IndexId(9440, 0), 16, 256, true, "", Gui.CommonDialogs.PdoType.None);
            fieldbusMappingTableControl.ShowEdit = false;
            fieldbusMappingTableControl.RefreshData();
            
            // Alarm suppression panel
            InitializeAlarmSuppressionPanel(device);

            // Set only after every control above is ready, which lets
            // cbxSelectedPdo_SelectedIndexChanged act from now on.
            initialized = true;

            // Initialize collapsed state of panels
            expandablePanelFaultReaction.IsExpanded = false;
            expandablePanelDataMapping.IsExpanded = false;
            expandablePanelFieldbusCustomWords.IsExpanded = false;
            expandablePanelDiagnosis.IsExpanded = false;
        }

        private void InitializeAlarmSuppressionPanel(IDevice device)
        {
            // The panel is shown only when parameter 0x285C:1 exists and the device's error list
            // is non-null and holds at least one entry; otherwise it is hidden.
            var alarmSuppressionParameter = SystemManager.GetService<IParameterManager>().GetParameter(device, new IndexId(0x285C, 1));

            var errorListRetriever = new ErrorListRetriever(device);
            var errorList = errorListRetriever.GetErrorList();
            bool errorListHasContent = errorList != null && errorList.Any();
            
            if (alarmSuppressionParameter != null && errorListHasContent)
            {
                expandablePanelAlarmSuppression.IsExpanded = false;
                AlarmSuppressionControl.Initialize(device, errorList);
             }
            else 
            {
                expandablePanelAlarmSuppression.Hide();
            }
        }

        /// <summary>
        /// The combo box stays disabled from ReloadDataStart until ReloadDataFinished, so the PDO
        /// cannot be switched while the table is reloading.
        /// </summary>
        void FieldbusMappingTableControlOnReloadDataStart(object sender, EventArgs eventArgs)
        {
            cbxSelectedPdo.Enabled = false;
        }

        void FieldbusMappingTableControlOnReloadDataFinished(object sender, EventArgs eventArgs)
        {
            cbxSelectedPdo.Enabled = true;
        }

        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
        }

        /// <summary>
        /// Reapplies the custom-words panel's current expansion state, restarting its monitor if
        /// the panel was left expanded.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();

            // Refresh the state of expandedable panels to update the parameter monitoring
            expandablePanel_ExpandedChanged(null, new EventArgs());
        }
        
        public override void OnHide()
        {
            base.OnHide();

            // Stops the custom-words monitor whatever the panel state; OnShow starts it again if
            // needed.
            fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
        }
        
        /// <summary>
        /// Handles ExpandedChanged for both the data-mapping and custom-words panels, but only the
        /// custom-words panel's state decides whether monitoring runs.
        /// </summary>
        private void expandablePanel_ExpandedChanged(object sender, EventArgs e)
        {
            // Start only needed monitoring when panel is expanded
            if (expandablePanelFieldbusCustomWords.IsExpanded)
            {
                fieldbusCustomWordsControl.ParameterMonitorComponent.Start();
            }
            else
            {
                fieldbusCustomWordsControl.ParameterMonitorComponent.Stop();
            }
        }

        private void cbxSelectedPdo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!initialized)
            {
                return;
            }

            // Compares the item text, which comes from resources; any text other than "RPDO1" or
            // "TPDO1" leaves the table unchanged.
            if (cbxSelectedPdo.SelectedItem.ToString() == "RPDO1")
            {
                fieldbusMappingTableControl.MappingParameter = new IndexId(0x24E0, 0);
                fieldbusMappingTableControl.AppliedPdoType = Gui.CommonDialogs.PdoType.RPdo;
                fieldbusMappingTableControl.RefreshData();
            }
            else if (cbxSelectedPdo.SelectedItem.ToString() == "TPDO1")
            {
                fieldbusMappingTableControl.MappingParameter = new IndexId(0x24E1, 0);
                fieldbusMappingTableControl.AppliedPdoType = Gui.CommonDialogs.PdoType.TPdo;

                fieldbusMappingTableControl.RefreshData();
            }
        }

        private void parameterValueComponent0x23C9Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Missing event data, a missing result, or a null value leaves the LED in its last
            // state; results with an error are skipped the same way.
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null) { return; }
            if (e.ParameterResult.HasError) { return; }

            // Any nonzero value lights the LED. For example, 3 turns it on and 0 turns it off.
            var parameterValue = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);

            if (parameterValue == 0)
            {
                ledControl_23C9Sub1.LedState = false;
            }
            else
            {
                ledControl_23C9Sub1.LedState = true;
            }
        }
    }
}
