/*
 * Shows and edits one CANopen PDO of a device: its COB-ID (activation bit, RTR bit, CAN
 * identifier), its transmission type (shown as a transfer mode plus a SYNC count), its inhibit and
 * event times, and its mapping entries. Initialize picks the communication object (0x1400/0x1800
 * range) and the mapping object (0x1600/0x1A00 range) from the one-based PDO number, subscribes to
 * the service events and starts the parameter monitor. Values from the device arrive through the
 * two ParameterResultNotified handlers, which cache cobIdValue and transmissionType and call
 * RefreshGui. RefreshGui derives what is visible and editable from the activation bit, view-only
 * mode, write protection and connection state. User edits are written back through the parameter
 * manager's Parse/Write or CreateParameterValue/Write. Stop must be called to detach from the
 * service events, and OnShow/OnHide attach and detach the mapping table's reload events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.CommonDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.GuiToolbox;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.CanOpen
{
    /// <summary>
    /// Implementation of PDO configuration for tab CAN-Open
    /// </summary>
    public class PdoConfigurationControl : UserControl
    {
        /// <summary>
        /// Device whose parameters are shown; set once in Initialize and used for every parameter
        /// lookup and state query.
        /// </summary>
        private IDevice myDevice;

        private IIndexParameterManager parameterManager;

        private IWriteAccessProtectionManager wapManager;
        /// <summary>
        /// Read once in Initialize from the application switch and never updated afterwards; while
        /// connected, it blocks editing together with wapIsActive and the activation bit.
        /// </summary>
        private bool viewOnlyModeIsActive;
        private IConnectionManager connectionManager;
        /// <summary>
        /// Cached connection state, refreshed by the connection event. Offline unlocks every edit
        /// control regardless of the activation bit, and any state other than Online gets the
        /// offline colors.
        /// </summary>
        private ConnectionState connectionState;

        /// <summary>
        /// Cached write-protection state of myDevice, refreshed by the write-protection event.
        /// </summary>
        private bool wapIsActive;

        /// <summary>
        /// True only for the duration of the RefreshGui call made from the write-protection
        /// handler, so that the enable/visibility block in RefreshGui runs.
        /// </summary>
        private bool wapStateChanged;

        internal enum PdoType
        {
            Receive,    // RxPdo
            Transmit    // TxPdo
        }

        private PdoType pdoType;
        private string pdoString;
        private int pdoIndex;

        private IIndexParameter cobIdParameter;

        /// <summary>
        /// Last COB-ID reported by the device. Bit 31 set means the PDO is deactivated, bit 30 set
        /// means RTR is not allowed, and bits 0 to 10 hold the CAN identifier; see PdoIsActivated,
        /// RtrIsAllowed and CanId.
        /// </summary>
        private uint cobIdValue;
        /// <summary>
        /// True only while RefreshGui runs from the COB-ID notification. It enables the
        /// enable/visibility block there and keeps cbxRtrAllowed_CheckedChanged from writing back a
        /// checkbox change that came from the device.
        /// </summary>
        private bool cobIdChangedByDevice;

        private IIndexParameter transmissionTypeParameter;

        /// <summary>
        /// Last transmission type (sub-index 2) reported by the device; RefreshGui maps it to a
        /// combo position and, for cyclic mode, to the SYNC count.
        /// </summary>
        private byte transmissionType;
        /// <summary>
        /// Set while RefreshGui selects the combo entry, so cbxTransferMode_SelectedIndexChanged
        /// does not write the value it was just given back to the device.
        /// </summary>
        private bool transferModeChangedProgrammatically;

        /// <summary>
        /// Pending-edit state of the CAN-ID text box: changed flag, validation result, parsed value
        /// and the last confirmed text that Cancel restores.
        /// </summary>
        private bool canIdChanged;
        private bool canIdValid;
        private uint canIdValue;
        private string oldCanIdString;

        private Font defaultFont;
        private Font editFont;
        private Color defaultForeColor;

        /// <summary>
        /// True until the first COB-ID notification has been processed. Only during that first
        /// RefreshGui are the CAN-ID text and RTR checkbox filled from the device; later device
        /// updates leave them as the user set them.
        /// </summary>
        private bool readCanIdAndRtrFirstTime = true;

        /// <summary>
        /// Set around programmatic writes to tbxCanId.Text so tbxCanId_TextChanged does not treat
        /// them as user edits.
        /// </summary>
        private bool canIdIsChangedProgrammatic;

        /// <summary>
        /// Pending-edit state of the SYNC count text box, used the same way as the CAN-ID fields.
        /// </summary>
        private bool noOfSyncsChanged;
        private bool noOfSyncsValid;
        private uint noOfSyncsValue;
        private string oldNoOfSyncsString;

        /// <summary>
        /// Set while RefreshGui writes the SYNC count so tbxNoOfSyncs_TextChanged ignores it.
        /// </summary>
        private bool noOfSyncsIsChangedProgrammatic;

        /// <summary>
        /// PDO name the mapping table was last configured for; starting empty makes the first
        /// RefreshGui configure the table.
        /// </summary>
        private string lastPdo = string.Empty;

        /// <summary>
        /// Raised with a null sender when the mapping table starts or finishes reloading,
        /// forwarding the table's own events to the owner.
        /// </summary>
        public event EventHandler ReloadDataStarted;
        public event EventHandler ReloadDataFinished;


        /// <summary>
        /// constructor
        /// </summary>
        public PdoConfigurationControl()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Initialize the control
        /// </summary>
        /// <param name="device">device</param>
        /// <param name="selectedPdoType">PDO type receive or transmit</param>
        /// <param name="selectedPdoIndex">Index of receive or transmit PDO</param>
        /// <param name="selectedPdoString">string of PDO (rpdo1..3 or Tpdo1..3)</param>
        internal void Initialize(IDevice device, PdoType selectedPdoType, int selectedPdoIndex, string selectedPdoString)
        {
            // Each required service is fetched from SystemManager; a missing one throws
            // ApplicationException and leaves the control half-initialized.
            IApplicationController applicationController = SystemManager.GetService<IApplicationController>();
            if (applicationController == null)
            {
                throw new ApplicationException("Missing service IApplicationController");
            }
            viewOnlyModeIsActive = applicationController.IsSwitchSet(ApplicationSwitches.ViewOnly);

            // The event timer label is only shown for transmit PDOs.
            if (selectedPdoType == PdoType.Transmit)
            {
                parameterDialogLabelEventTimer.Visible = true;
            }
            else
            {
                parameterDialogLabelEventTimer.Visible = false;
            }

            parameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (parameterManager == null)
            {
                throw new ApplicationException("Missing service IIndexParameterManager");
            }

            wapManager = SystemManager.GetService<IWriteAccessProtectionManager>();
            if (wapManager == null)
            {
                throw new ApplicationException("Missing service IWriteAccessProtectionManager");
            }
            // Subscribed here and removed again in Stop; without Stop the services keep a
            // reference to this control.
            wapManager.WriteAccessProtectionStateChanged += WapManagerOnWriteAccessProtectionStateChanged;

            connectionManager = SystemManager.GetService<IConnectionManager>();
            if (connectionManager == null)
            {
                throw new ApplicationException("Missing service IConnectionManager");
            }
            connectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;

            myDevice = device;

            // The same handlers are attached again in OnShow and detached in OnHide.
            fieldbusMappingTableControl.ReloadDataStart += FieldbusMappingTableControlOnReloadDataStart;
            fieldbusMappingTableControl.ReloadDataFinished += FieldbusMappingTableControlOnReloadDataFinished;


            pdoType = selectedPdoType;
            pdoIndex = selectedPdoIndex;
            pdoString = selectedPdoString;
            // The parameter id string and the index must name the same object: pdoIndex 2 gives
            // "I1401:1" and index 0x1401 sub-index 1 for the COB-ID.
            if (pdoType == PdoType.Receive)
            {
                // set channel for COB-ID parameter
                parCtrlCobId.ParameterId = "I140" + Convert.ToInt32(pdoIndex - 1).ToString() + ":1";
                cobIdParameter = parameterManager.GetIndexParameter(device, 0x1400 + pdoIndex - 1, 1);

                // The RTR checkbox is hidden for receive PDOs; bit 30 is only set or cleared for
                // transmit PDOs.
                parameterDialogLabelRtrAllowed.Visible = false;
                cbxRtrAllowed.Visible = false;

                // set channel for Transmissiontype parameter
                parCtrlTransmissionType.ParameterId = "I140" + Convert.ToInt32(pdoIndex - 1).ToString() + ":2";
                transmissionTypeParameter = parameterManager.GetIndexParameter(device, 0x1400 + pdoIndex - 1, 2);

                // Receive PDOs hide the inhibit time; transmit PDOs bind it to sub-index 3.
                parCtrlInhibitTime.Visible = false;

                parCtrlEventTime.ParameterId = "I140" + Convert.ToInt32(pdoIndex - 1).ToString() + ":5";


                // The item order is significant: cbxTransferMode_SelectedIndexChanged and
                // RefreshGui translate combo positions to transmission types by index (receive: 0,
                // 1, 254, 255).
                cbxTransferMode.Items.Add(Resource.TransferModeSynchonousACyclic);
                cbxTransferMode.Items.Add(Resource.TransferModeSynchronousCyclic);
                cbxTransferMode.Items.Add(Resource.TransferModeEventDrivenManufacturer);
                cbxTransferMode.Items.Add(Resource.TransferModeEventDrivenProfile);

                // The mapping table is bound to sub-index 0 of mapping object 0x1600 + pdoIndex -
                // 1 and loaded immediately.
                fieldbusMappingTableControl.Initialize(device, new IndexId(0x1600 + pdoIndex - 1, 0), 8, 64, Lanrovel.Gui.CommonDialogs.PdoType.RxPdo);
                fieldbusMappingTableControl.RefreshData();
            }
            else
            {
                // set channel for COB-ID parameter
                parCtrlCobId.ParameterId = "I180" + Convert.ToInt32(pdoIndex - 1).ToString() + ":1";
                cobIdParameter = parameterManager.GetIndexParameter(device, 0x1800 + pdoIndex - 1, 1);

                // set channel for Transmissiontype parameter
                parCtrlTransmissionType.ParameterId = "I180" + Convert.ToInt32(pdoIndex - 1).ToString() + ":2";
                transmissionTypeParameter = parameterManager.GetIndexParameter(device, 0x1800 + pdoIndex - 1, 2);

                parCtrlInhibitTime.ParameterId = "I180" + Convert.ToInt32(pdoIndex - 1).ToString() + ":3";


                parCtrlEventTime.ParameterId = "I180" + Convert.ToInt32(pdoIndex - 1).ToString() + ":5";

                // Transmit order maps to transmission types 0, 1, 252, 253, 254 and 255, which
                // differs from the receive positions from index 2 on.
                cbxTransferMode.Items.Add(Resource.TransferModeSynchonousACyclic);
                cbxTransferMode.Items.Add(Resource.TransferModeSynchronousCyclic);
                cbxTransferMode.Items.Add(Resource.TransferModeRtrOnlySynchronous);
                cbxTransferMode.Items.Add(Resource.TransferModeRtrOnlyEventDriven);
                cbxTransferMode.Items.Add(Resource.TransferModeEventDrivenManufacturer);
                cbxTransferMode.Items.Add(Resource.TransferModeEventDrivenProfile);

                // Transmit mapping lives at 0x1A00 + pdoIndex - 1.
                fieldbusMappingTableControl.Initialize(device, new IndexId(0x1A00 + pdoIndex - 1, 0), 8, 64, Lanrovel.Gui.CommonDialogs.PdoType.TxPdo);
                fieldbusMappingTableControl.RefreshData();
            }

            parameterDialogLabelCobId.Text = Defines.GetDisplayNameAfterColonOrComplete(myDevice, cobIdParameter.Id);
            // The value components watch the same parameters as the display controls; their
            // notifications are what update cobIdValue and transmissionType.
            parameterValueComponent_CobId.ParameterId = parCtrlCobId.ParameterId;

            parameterDialogLabelTransmissionType.Text = Defines.GetDisplayNameAfterColonOrComplete(myDevice, transmissionTypeParameter.Id);
            parameterValueComponent_TransmissionType.ParameterId = parCtrlTransmissionType.ParameterId;

            // The label text from the resources is a format string whose placeholder receives the
            // Activate button caption.
            parameterDialogLabelChangesOnlyIfDeactivated.Text = string.Format(parameterDialogLabelChangesOnlyIfDeactivated.Text, btnActivate.Text);

            // The default look is captured before any edit styling so SetCanIdFontAndForeColor and
            // SetNoOfSyncsFontAndForeColor can restore it; editFont is created here and disposed
            // in Dispose.
            defaultFont = tbxCanId.Font;
            defaultForeColor = tbxCanId.ForeColor;
            editFont = new Font(Font.FontFamily, Font.Size, FontStyle.Italic);


            parameterMonitorComponent.Initialize(device);

            // Write protection is read before the monitor starts, so the first notification
            // already sees the right state.
            wapIsActive = wapManager.IsWriteProtected(myDevice);

            parameterMonitorComponent.Start();

            // The connection state is read after Start, so the cached value is the default state
            // until this line has run.
            connectionState = connectionManager.GetConnectionState(myDevice);
        }

        /// <summary>
        /// Editing the mapping is blocked while the table reloads.
        /// </summary>
        private void FieldbusMappingTableControlOnReloadDataStart(object sender, EventArgs eventArgs)
        {
            btnEdit.Enabled = false;

            // Pass the event directly on to the parent
            if (ReloadDataStarted != null)
            {
                ReloadDataStarted(null, new EventArgs());
            }
        }

        /// <summary>
        /// Editing is re-enabled according to the table's ReadOnly state, which RefreshGui sets.
        /// </summary>
        private void FieldbusMappingTableControlOnReloadDataFinished(object sender, EventArgs eventArgs)
        {
            if (fieldbusMappingTableControl != null)
            {
                btnEdit.Enabled = !fieldbusMappingTableControl.ReadOnly;
            }

            // Pass the event directly on to the parent
            if (ReloadDataFinished != null)
            {
                ReloadDataFinished(null, new EventArgs());
            }
        }

        /// <summary>
        /// Neither cobIdChangedByDevice nor wapStateChanged is set here, so RefreshGui skips its
        /// enable/visibility block and only redoes the transfer mode, SYNC box, mapping table
        /// binding and colors.
        /// </summary>
        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            connectionState = connectionManager.GetConnectionState(myDevice);
            RefreshGui();
        }

        /// <summary>
        /// The flag brackets RefreshGui so its enable/visibility block runs with the new protection
        /// state.
        /// </summary>
        private void WapManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            wapStateChanged = true;
            wapIsActive = wapManager.IsWriteProtected(myDevice);
            RefreshGui();
            wapStateChanged = false;
        }

        /// <summary>
        /// Failed reads are ignored and the previous cobIdValue stays in effect.
        /// </summary>
        private void parameterValueComponent_CobId_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError)
            {
                return;
            }

            // The flag brackets RefreshGui, and readCanIdAndRtrFirstTime is cleared only
            // afterwards so that this first notification still fills the CAN-ID box and RTR
            // checkbox.
            cobIdValue = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value);
            cobIdChangedByDevice = true;
            RefreshGui();
            cobIdChangedByDevice = false;
            readCanIdAndRtrFirstTime = false;
        }


        private void parameterValueComponent_TransmissionType_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e.ParameterResult.HasError)
            {
                return;
            }

            // A new transmission type only re-derives the combo and SYNC box; the enable block is
            // not run.
            transmissionType = Convert.ToByte(e.ParameterResult.ParameterValue.Value);
            RefreshGui();
        }

        /// <summary>
        /// Translates the selected combo position to a transmission type and writes it. Choosing
        /// cyclic always writes 1, so the SYNC count restarts at 1. Any other unmatched index
        /// writes 0. A value the parameter manager fails to parse is not written.
        /// </summary>
        private void cbxTransferMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (transferModeChangedProgrammatically)
            {
                return;
            }

            string writeString;

            if (pdoType == PdoType.Receive)
            {
                writeString = "0";

                if (cbxTransferMode.SelectedIndex == 0)
                {
                    // Synchronous, acyclic
                    writeString = "0";
                }
                else if (cbxTransferMode.SelectedIndex == 1)
                {
                    // Synchronous, cyclic
                    writeString = "1";
                }
                else if (cbxTransferMode.SelectedIndex == 2)
                {
                    // EventTimerMode, manufacturer
                    writeString = "254";
                }
                else if (cbxTransferMode.SelectedIndex == 3)
                {
                    // EventTimerMode, profile
                    writeString = "255";
                }
            }
            else
            {
                writeString = "0";

                if (cbxTransferMode.SelectedIndex == 0)
                {
                    // Synchronous, acyclic
                    writeString = "0";
                }
                else if (cbxTransferMode.SelectedIndex == 1)
                {
                    // Synchronous, cyclic
                    writeString = "1";
                }
                else if (cbxTransferMode.SelectedIndex == 2)
                {
                    // Synchronous, RTR only
                    writeString = "252";
                }
                else if (cbxTransferMode.SelectedIndex == 3)
                {
                    // Asynchronous, RTR only
                    writeString = "253";
                }
                else if (cbxTransferMode.SelectedIndex == 4)
                {
                    // EventTimerMode, manufacturer
                    writeString = "254";
                }
                else if (cbxTransferMode.SelectedIndex == 5)
                {
                    // EventTimerMode, profile
                    writeString = "255";
                }
            }


            // The text is parsed against the parameter's definition; only a successful parse is
            // written to the device.
            IParseResult newTransmissionTypeValue = parameterManager.Parse(transmissionTypeParameter, writeString);

            if (newTransmissionTypeValue.Successful)
            {
                parameterManager.Write(newTransmissionTypeValue.Value);
            }
        }

        /// <summary>
        /// Stop the update of values
        /// </summary>
        internal void Stop()
        {
            // Stops value polling and detaches from the service events subscribed in Initialize;
            // the mapping table events are handled by OnHide.
            parameterMonitorComponent.Stop();
            wapManager.WriteAccessProtectionStateChanged -= WapManagerOnWriteAccessProtectionStateChanged;
            connectionManager.ConnectionStateChanged -= ConnectionManagerOnConnectionStateChanged;
        }

        /// <summary>
        /// Called after every device value, connection or protection change. The first block, run
        /// only for COB-ID or protection changes, sets the enable and visibility states: offline
        /// everything is editable, otherwise editing needs a deactivated PDO, no view-only mode and
        /// no write protection. The rest always runs and selects the transfer mode, updates the
        /// SYNC box, binds the mapping table and sets colors.
        /// </summary>
        private void RefreshGui()
        {
            if (cobIdChangedByDevice || wapStateChanged)
            {
                if (connectionState == ConnectionState.Offline)
                {
                    parameterDialogLabelDeactivationText.Visible = false;
                    parameterDialogLabelChangesOnlyIfDeactivated.Visible = false;
                }
                else
                {
                    // The deactivation hint is shown when the PDO is active and the user could
                    // deactivate it; otherwise the "changes only if deactivated" label is shown
                    // instead.
                    parameterDialogLabelDeactivationText.Visible = (PdoIsActivated && !viewOnlyModeIsActive && !wapIsActive);
                    parameterDialogLabelChangesOnlyIfDeactivated.Visible = !parameterDialogLabelDeactivationText.Visible;
                }

                btnDeactivate.Enabled = PdoIsActivated && !viewOnlyModeIsActive && !wapIsActive;
                btnActivate.Enabled = !PdoIsActivated && !viewOnlyModeIsActive && !wapIsActive;

                if (connectionState == ConnectionState.Offline)
                {
                    tbxCanId.Enabled = true;
                    cbxRtrAllowed.Enabled = true;
                }
                else
                {
                    tbxCanId.Enabled = !PdoIsActivated && !viewOnlyModeIsActive && !wapIsActive;
                    cbxRtrAllowed.Enabled = !PdoIsActivated && !viewOnlyModeIsActive && !wapIsActive;
                }

                // Example: cobIdValue 0x40000181 fills the box with "0x181" and clears the RTR
                // checkbox, because bit 30 is set.
                if (readCanIdAndRtrFirstTime)
                {
                    tbxCanId.Text = "0x" + CanId.ToString("X");
                    oldCanIdString = tbxCanId.Text;

                    cbxRtrAllowed.Checked = RtrIsAllowed;
                }

                if (connectionState == ConnectionState.Offline)
                {
                    cbxTransferMode.Enabled = true;
                }
                else
                {
                    cbxTransferMode.Enabled = !PdoIsActivated && !viewOnlyModeIsActive && !wapIsActive;
                }

                // In simulation mode the event and inhibit time controls keep their designer
                // default of not editable.
                if (connectionState != ConnectionState.SimulationMode)
                {
                    if (!parCtrlEventTime.IsDisposed)
                    {
                        if (connectionState == ConnectionState.Offline)
                        {
                            parCtrlEventTime.AllowEdit = true;
                        }
                        else
                        {
                            parCtrlEventTime.AllowEdit = !PdoIsActivated && !viewOnlyModeIsActive && !wapIsActive;
                        }
                    }

                    if (!parCtrlInhibitTime.IsDisposed)
                    {
                        if (connectionState == ConnectionState.Offline)
                        {
                            parCtrlInhibitTime.AllowEdit = true;
                        }
                        else
                        {
                            parCtrlInhibitTime.AllowEdit = !PdoIsActivated && !viewOnlyModeIsActive && !wapIsActive;
                        }
                    }
                }

                if (connectionState == ConnectionState.Offline)
                {
                    fieldbusMappingTableControl.ReadOnly = false;
                }
                else
                {
                    fieldbusMappingTableControl.ReadOnly = PdoIsActivated || viewOnlyModeIsActive || wapIsActive;
                }
            }


            // The edit button follows the table's ReadOnly state on every refresh, including
            // refreshes that skip the block above.
            btnEdit.Enabled = !fieldbusMappingTableControl.ReadOnly;

            transferModeChangedProgrammatically = true;

            // Reverse of the mapping in cbxTransferMode_SelectedIndexChanged. Any value not listed
            // selects cyclic: for example, transmission type 10 selects index 1 and the SYNC box
            // shows 10.
            if (pdoType == PdoType.Receive)
            {
                // RxPdo

                if (transmissionType == 0)
                {
                    cbxTransferMode.SelectedIndex = 0;
                }
                else if (transmissionType == 254)
                {
                    cbxTransferMode.SelectedIndex = 2;
                }
                else if (transmissionType == 255)
                {
                    cbxTransferMode.SelectedIndex = 3;
                }
                else
                {
                    cbxTransferMode.SelectedIndex = 1;
                }
            }
            else
            {
                // TxPdo

                if (transmissionType == 0)
                {
                    cbxTransferMode.SelectedIndex = 0;
                }
                else if (transmissionType == 252)
                {
                    cbxTransferMode.SelectedIndex = 2;
                }
                else if (transmissionType == 253)
                {
                    cbxTransferMode.SelectedIndex = 3;
                }
                else if (transmissionType == 254)
                {
                    cbxTransferMode.SelectedIndex = 4;
                }
                else if (transmissionType == 255)
                {
                    cbxTransferMode.SelectedIndex = 5;
                }
                else
                {
                    cbxTransferMode.SelectedIndex = 1;
                }
            }

            // The SYNC count row is only shown for the cyclic mode (combo index 1).
            parameterDialogLabelNoOfSync.Visible = (1 == cbxTransferMode.SelectedIndex);
            tbxNoOfSyncs.Visible = parameterDialogLabelNoOfSync.Visible;

            if (tbxNoOfSyncs.Visible)
            {
                noOfSyncsIsChangedProgrammatic = true;
                // For cyclic mode the transmission type value itself is the SYNC count that is
                // displayed.
                tbxNoOfSyncs.Text = transmissionType.ToString(CultureSettings.RegionalSettings);
                noOfSyncsIsChangedProgrammatic = false;
            }

            if (connectionState == ConnectionState.Offline)
            {
                tbxNoOfSyncs.Enabled = true;
            }
            else
            {
                tbxNoOfSyncs.Enabled = !PdoIsActivated && !viewOnlyModeIsActive && !wapIsActive && (1 == cbxTransferMode.SelectedIndex);
            }

            transferModeChangedProgrammatically = false;


            // The mapping table is re-bound only when the PDO name changes. The names match
            // "RPDO1" to "RPDO3" and "TPDO1" to "TPDO3"; any other string leaves the binding made
            // in Initialize.
            if (pdoString != lastPdo)
            {
                lastPdo = pdoString;
                switch (pdoString)
                {
                    case "RPDO1":
                        fieldbusMappingTableControl.MappingParameter = new IndexId(0x1600, 0x00);
                        fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.RxPdo;
                        fieldbusMappingTableControl.RefreshData();
                        break;
                    case "RPDO2":
                        fieldbusMappingTableControl.MappingParameter = new IndexId(0x1601, 0x00);
                        fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.RxPdo;
                        fieldbusMappingTableControl.RefreshData();
                        break;
                    case "RPDO3":
                        fieldbusMappingTableControl.MappingParameter = new IndexId(0x1602, 0x00);
                        fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.RxPdo;
                        fieldbusMappingTableControl.RefreshData();
                        break;
                    case "TPDO1":
                        fieldbusMappingTableControl.MappingParameter = new IndexId(0x1A00, 0x00);
                        fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.TxPdo;
                        fieldbusMappingTableControl.RefreshData();
                        break;
                    case "TPDO2":
                        fieldbusMappingTableControl.MappingParameter = new IndexId(0x1A01, 0x00);
                        fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.TxPdo;
                        fieldbusMappingTableControl.RefreshData();
                        break;
                    case "TPDO3":
                        fieldbusMappingTableControl.MappingParameter = new IndexId(0x1A02, 0x00);
                        fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.TxPdo;
                        fieldbusMappingTableControl.RefreshData();
                        break;
                }
            }

            // Online uses the device colors; Offline and all other states use the offline colors.
            if (ConnectionState.Online == connectionState)
            {
                tbxNoOfSyncs.BackColor = (tbxNoOfSyncs.Enabled) ? Colors.DeviceValue : Colors.DeviceReadOnlyValue;
                return;
            }

            tbxNoOfSyncs.BackColor = (tbxNoOfSyncs.Enabled) ? Colors.OfflineValue : Colors.OfflineReadOnlyValue;
        }

        /// <summary>
        /// return true if PDO is activated
        /// </summary>
        private bool PdoIsActivated
        {
            get
            {
                // Bit 31 clear means active: 0x00000181 gives true and 0x80000181 gives false.
                return (cobIdValue & 0x80000000) == 0x00000000;
            }
        }


        /// <summary>
        /// return true if RTR is allowed
        /// </summary>
        private bool RtrIsAllowed
        {
            get
            {
                // Bit 30 clear means RTR is allowed: 0x40000181 gives false.
                return (cobIdValue & 0x40000000) == 0x00000000;
            }
        }


        /// <summary>
        /// return the CAN Id of the PDO from COB-Id value
        /// </summary>
        private uint CanId
        {
            get
            {
                // The low 11 bits: 0xC0000281 gives 0x281.
                return cobIdValue & 0x000007ff;
            }
        }


        private void btnDeactivate_Click(object sender, EventArgs e)
        {
            // The COB-ID is read fresh from the device rather than taken from cobIdValue; a failed
            // read silently cancels the action.
            IParameterResult parameterResult = parameterManager.Read(cobIdParameter);
            if (parameterResult.HasError)
            {
                return;
            }

            uint cobIdValue = Convert.ToUInt32(parameterResult.ParameterValue.Value);

            // Only bit 31 is set; the CAN-ID and RTR bits are kept as read. Example: 0x00000181
            // becomes 0x80000181.
            cobIdValue = cobIdValue | 0x80000000;

            IParameterValue newParValue = parameterManager.CreateParameterValue(cobIdParameter, cobIdValue, null);

            parameterManager.Write(newParValue);
        }


        private void btnActivate_Click(object sender, EventArgs e)
        {
            // Activation also applies the CAN-ID text and RTR checkbox in one write, because while
            // connected those fields can only be edited while the PDO is deactivated.
            IParameterResult parameterResult = parameterManager.Read(cobIdParameter);
            if (parameterResult.HasError)
            {
                return;
            }

            uint cobIdValue = Convert.ToUInt32(parameterResult.ParameterValue.Value);

            // clear bit 31 (valid bit)
            cobIdValue = cobIdValue & 0x7FFFFFFF;

            uint canId;
            // The text box is expected to carry the "0x" prefix that ConfirmCanIdEdit and
            // RefreshGui write. If the hex parse fails, the CAN-ID read from the device is kept.
            if (uint.TryParse(tbxCanId.Text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out canId))
            {
                // The low 11 bits are cleared before adding the new id. Example: read 0x80000181
                // and text "0x201" gives 0x00000181, then 0x00000000, then 0x00000201.
                cobIdValue = (cobIdValue & 0xFFFFF800) + canId;
            }

            // Receive PDOs keep bit 30 as read from the device.
            if (PdoType.Transmit == pdoType)
            {
                if (cbxRtrAllowed.Checked)
                {
                    //clear bit 30 (RTR suppressed)
                    cobIdValue &= 0xBFFFFFFF;
                }
                else
                {
                    // set bit 30 (RTR suppressed)
                    cobIdValue |= 0x40000000;
                }
            }

            IParameterValue newParValue = parameterManager.CreateParameterValue(cobIdParameter, cobIdValue, null);

            parameterManager.Write(newParValue);
        }


        /// <summary>
        /// Text set before the first device read or by code is not an edit.
        /// </summary>
        private void tbxCanId_TextChanged(object sender, EventArgs e)
        {
            if (readCanIdAndRtrFirstTime || canIdIsChangedProgrammatic)
            {
                return;
            }

            canIdChanged = true;
            ValidateCanId();
            SetCanIdFontAndForeColor();
        }


        /// <summary>
        /// Accepts "0x" followed by hex digits, or plain decimal digits; the value must not exceed
        /// 0x7FF (2047). "0x" alone counts as 0. Examples: "0x7FF" and "513" are valid, "0x800" and
        /// "-5" are not, since NumberStyles.None rejects signs.
        /// </summary>
        private void ValidateCanId()
        {
            if (tbxCanId.Text.StartsWith("0x"))
            {
                if (tbxCanId.Text.Equals("0x"))
                {
                    canIdValue = 0;
                    canIdValid = true;
                    return;
                }

                if (uint.TryParse(tbxCanId.Text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out canIdValue)
                    && canIdValue <= 0x7ff)
                {
                    canIdValid = true;
                    return;
                }
            }
            else
            {
                if (uint.TryParse(tbxCanId.Text, NumberStyles.None, CultureInfo.InvariantCulture, out canIdValue)
                    && canIdValue <= 0x7ff)
                {
                    canIdValid = true;
                    return;
                }
            }

            canIdValid = false;
        }


        /// <summary>
        /// Pending edits are shown in the italic edit font, colored by validity; without a pending
        /// edit the captured default look returns.
        /// </summary>
        private void SetCanIdFontAndForeColor()
        {
            if (canIdChanged)
            {
                if (!canIdValid)
                {
                    tbxCanId.Font = editFont;
                    tbxCanId.ForeColor = Colors.EditInvalid;
                }
                else
                {
                    tbxCanId.Font = editFont;
                    tbxCanId.ForeColor = Colors.EditChanged;
                }
            }
            else
            {
                tbxCanId.Font = defaultFont;
                tbxCanId.ForeColor = defaultForeColor;
            }
        }


        /// <summary>
        /// Normalizes the text to hex, for example "513" becomes "0x201", and stores it as the
        /// value Cancel restores. Only offline is the COB-ID written immediately; while connected
        /// the new id is applied later by btnActivate_Click.
        /// </summary>
        private void ConfirmCanIdEdit()
        {
            canIdChanged = false;
            ValidateCanId();
            canIdIsChangedProgrammatic = true;
            tbxCanId.Text = "0x" + canIdValue.ToString("X");
            canIdIsChangedProgrammatic = false;
            oldCanIdString = tbxCanId.Text;
            SetCanIdFontAndForeColor();

            // if offline mode, then write to IndexParameter
            if (connectionState == ConnectionState.Offline)
            {
                IParameterResult parameterResult = parameterManager.Read(cobIdParameter);
                if (parameterResult.HasError)
                {
                    return;
                }

                // Same composition as btnActivate_Click, but bit 31 is left as read, so offline
                // edits do not change the activation state.
                uint cobIdWriteValue = Convert.ToUInt32(parameterResult.ParameterValue.Value);
                uint canId;
                if (uint.TryParse(tbxCanId.Text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out canId))
                {
                    cobIdWriteValue = (cobIdWriteValue & 0xFFFFF800) + canId;
                }

                if (PdoType.Transmit == pdoType)
                {
                    if (cbxRtrAllowed.Checked)
                    {
                        //clear bit 30 (RTR suppressed)
                        cobIdWriteValue &= 0xBFFFFFFF;
                    }
                    else
                    {
                        // set bit 30 (RTR suppressed)
                        cobIdWriteValue |= 0x40000000;
                    }
                }

                IParameterValue newParValue = parameterManager.CreateParameterValue(cobIdParameter, cobIdWriteValue, null);

                parameterManager.Write(newParValue);
            }
        }


        /// <summary>
        /// Restores the last confirmed text and marks it valid, since that text was accepted
        /// before.
        /// </summary>
        private void CancelCanIdEdit()
        {
            canIdChanged = false;
            canIdValid = true;
            canIdIsChangedProgrammatic = true;
            tbxCanId.Text = oldCanIdString;
            canIdIsChangedProgrammatic = false;
            SetCanIdFontAndForeColor();
        }

        /// <summary>
        /// Return confirms a valid entry and reverts an invalid one; PreviewKeyDown sees the key
        /// before the text box does.
        /// </summary>
        private void tbxCanId_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (canIdValid)
                {
                    ConfirmCanIdEdit();
                }
                else
                {
                    CancelCanIdEdit();
                }
            }
        }


        private void tbxCanId_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape reverts the edit; Handled stops further processing of the key.
            if (e.KeyCode == Keys.Escape)
            {
                CancelCanIdEdit();
                e.Handled = true;
            }
        }


        /// <summary>
        /// Leaving the box with an unconfirmed edit discards it.
        /// </summary>
        private void tbxCanId_Leave(object sender, EventArgs e)
        {
            if (canIdChanged)
            {
                CancelCanIdEdit();
            }
        }

        /// <summary>
        /// Only user typing marks the SYNC count as changed.
        /// </summary>
        private void tbxNoOfSyncs_TextChanged(object sender, EventArgs e)
        {
            if (noOfSyncsIsChangedProgrammatic)
            {
                return;
            }

            noOfSyncsChanged = true;
            ValidateNoOfSyncs();
            SetNoOfSyncsFontAndForeColor();
        }


        private void ValidateNoOfSyncs()
        {
            // Upper limits keep the value below the special codes RefreshGui maps to other modes:
            // transmit stops at 251 because 252 selects an RTR mode, and receive stops at 253
            // because 254 selects an event mode. Example: 252 is valid for receive but invalid for
            // transmit.
            uint maxNoOfSyncs = (pdoType == PdoType.Receive) ? 253u : 251u;

            if (uint.TryParse(tbxNoOfSyncs.Text, NumberStyles.None, CultureInfo.InvariantCulture, out noOfSyncsValue)
                && noOfSyncsValue >= 1u && noOfSyncsValue <= maxNoOfSyncs)
            {
                noOfSyncsValid = true;
                return;
            }

            noOfSyncsValid = false;
        }


        private void SetNoOfSyncsFontAndForeColor()
        {
            if (noOfSyncsChanged)
            {
                if (!noOfSyncsValid)
                {
                    tbxNoOfSyncs.Font = editFont;
                    tbxNoOfSyncs.ForeColor = Colors.EditInvalid;
                }
                else
                {
                    tbxNoOfSyncs.Font = editFont;
                    tbxNoOfSyncs.ForeColor = Colors.EditChanged;
                }
            }
            else
            {
                tbxNoOfSyncs.Font = defaultFont;
                tbxNoOfSyncs.ForeColor = defaultForeColor;
            }
        }


        /// <summary>
        /// The SYNC count is written directly as the transmission type, so 5 SYNCs means
        /// transmission type 5. Unlike the CAN-ID, it is written in every connection state.
        /// </summary>
        private void ConfirmNoOfSyncsEdit()
        {
            noOfSyncsChanged = false;
            ValidateNoOfSyncs();
            oldNoOfSyncsString = tbxNoOfSyncs.Text;
            SetNoOfSyncsFontAndForeColor();

            IParseResult newNoOfSyncsValue = parameterManager.Parse(transmissionTypeParameter, tbxNoOfSyncs.Text);

            parameterManager.Write(newNoOfSyncsValue.Value);
        }


        private void CancelNoOfSyncsEdit()
        {
            noOfSyncsChanged = false;
            noOfSyncsValid = true;
            noOfSyncsIsChangedProgrammatic = true;
            tbxNoOfSyncs.Text = oldNoOfSyncsString;
            noOfSyncsIsChangedProgrammatic = false;
            SetNoOfSyncsFontAndForeColor();
        }

        /// <summary>
        /// Same key handling as the CAN-ID box: Return confirms or reverts, Escape reverts, and
        /// leaving discards a pending edit.
        /// </summary>
        private void tbxNoOfSyncs_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (noOfSyncsValid)
                {
                    ConfirmNoOfSyncsEdit();
                }
                else
                {
                    CancelNoOfSyncsEdit();
                }
            }
        }


        private void tbxNoOfSyncs_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CancelNoOfSyncsEdit();
                e.Handled = true;
            }
        }


        private void tbxNoOfSyncs_Leave(object sender, EventArgs e)
        {
            if (noOfSyncsChanged)
            {
                CancelNoOfSyncsEdit();
            }
        }


        private void btnEdit_Click(object sender, EventArgs e)
        {
            // The dialog starts with the currently mapped parameters, skipping null table slots.
            PdoMappingForm pdoMappingForm = new PdoMappingForm();

            List<MappingEntry> existingMappingEntries = new List<MappingEntry>();
            foreach (IParameter parameter in fieldbusMappingTableControl.MappedParameters.Values)
            {
                if (parameter != null)
                {
                    existingMappingEntries.Add(MappingEntry.Create(parameter));
                }
            }

            pdoMappingForm.Initialize(myDevice, pdoType, pdoString, existingMappingEntries);

            DialogResult result = pdoMappingForm.ShowDialog();

            // Cancel leaves the device mapping untouched.
            if (DialogResult.Cancel == result)
            {
                return;
            }

            // apply new mapping entries to device

            int mappingObjectIndex = 0x1600 + pdoIndex - 1;
            if (pdoType == PdoType.Transmit)
            {
                mappingObjectIndex += 0x400;
            }

            // Sub-index 0 holds the number of mapped entries.
            IIndexParameter numberOfEntriesParameter = parameterManager.GetIndexParameter(myDevice, mappingObjectIndex, 0);

            // Switch PDO mapping off
            IParseResult numberOfEntriesValue = parameterManager.Parse(numberOfEntriesParameter, "0");

            // The count is set to 0 first, the entries are written while it is 0, and the real
            // count goes last, so the entries are never changed while they are in use.
            parameterManager.Write(numberOfEntriesValue.Value);

            // write new mapping entries

            for (int i = 1; i <= 8; i++)
            {
                // All eight entry sub-indices are written; slots beyond the new list are zeroed.
                IIndexParameter entryParameter = parameterManager.GetIndexParameter(myDevice, mappingObjectIndex, i);

                uint writeValue;
                if (i <= pdoMappingForm.MappingList.Count)
                {
                    MappingEntry entry = pdoMappingForm.MappingList[i - 1];

                    // Each entry packs index, sub-index and bit length: index 0x6040, sub-index 0,
                    // length 16 gives 0x60400010.
                    writeValue = Convert.ToUInt32((Convert.ToUInt32(entry.Index) << 16)
                        + (Convert.ToUInt32(entry.SubIndex) << 8)
                        + entry.BitLength);
                }
                else
                {
                    writeValue = 0;
                }


                IParseResult entryResult = parameterManager.Parse(entryParameter, writeValue.ToString(CultureInfo.InvariantCulture));

                parameterManager.Write(entryResult.Value);
            }

            // Write number of entries new 
            IParseResult parseResult = parameterManager.Parse(numberOfEntriesParameter, pdoMappingForm.MappingList.Count.ToString(CultureInfo.InvariantCulture));
            // Writing the count re-enables the mapping with the new entries.
            parameterManager.Write(parseResult.Value);

            pdoMappingForm.Dispose();

            // The table is reloaded so it shows what was written.
            fieldbusMappingTableControl.RefreshData();
        }

        /// <summary>
        /// Event handler for clicking on the RTR checkbox
        /// </summary>
        /// <param name="sender">parameter not used</param>
        /// <param name="e">parameter not used</param>
        private void cbxRtrAllowed_CheckedChanged(object sender, EventArgs e)
        {
            // Writes only offline, after the first device read, and not during a refresh caused by
            // the device; while connected the RTR choice is applied by btnActivate_Click.
            if (connectionState != ConnectionState.Offline)
            {
                return;
            }

            if (readCanIdAndRtrFirstTime)
            {
                return;
            }

            if (cobIdChangedByDevice)
            {
                return;
            }

            IParameterResult parameterResult = parameterManager.Read(cobIdParameter);
            if (parameterResult.HasError)
            {
                return;
            }

            // Composes the COB-ID like ConfirmCanIdEdit: the CAN-ID from the text box, bit 30 from
            // the checkbox (transmit only), and bit 31 as read.
            uint cobIdValue = Convert.ToUInt32(parameterResult.ParameterValue.Value);

            uint canId;
            if (uint.TryParse(tbxCanId.Text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out canId))
            {
                cobIdValue = (cobIdValue & 0xFFFFF800) + canId;
            }

            if (PdoType.Transmit == pdoType)
            {
                if (cbxRtrAllowed.Checked)
                {
                    // clear bit 30 (RTR suppressed)
                    cobIdValue &= 0xBFFFFFFF;
                }
                else
                {
                    // set bit 30 (RTR suppressed)
                    cobIdValue |= 0x40000000;
                }
            }

            IParameterValue newParValue = parameterManager.CreateParameterValue(cobIdParameter, cobIdValue, null);

            parameterManager.Write(newParValue);
        }

        /// <summary>
        /// Method OnShow
        /// </summary>
        public void OnShow()
        {
            // Handle FieldbusMappingTable Events
            if (fieldbusMappingTableControl != null)
            {
                // Re-attaches the reload handlers detached in OnHide and lets the table resume.
                fieldbusMappingTableControl.ReloadDataStart += FieldbusMappingTableControlOnReloadDataStart;
                fieldbusMappingTableControl.ReloadDataFinished += FieldbusMappingTableControlOnReloadDataFinished;
                fieldbusMappingTableControl.OnShow();
            }
        }

        /// <summary>
        /// Method OnHide
        /// </summary>
        public void OnHide()
        {
            // Handle FieldbusMappingTable Events
            if (fieldbusMappingTableControl != null)
            {
                // Detaches the reload handlers so a hidden control does not toggle btnEdit or
                // forward events.
                fieldbusMappingTableControl.ReloadDataStart -= FieldbusMappingTableControlOnReloadDataStart;
                fieldbusMappingTableControl.ReloadDataFinished -= FieldbusMappingTableControlOnReloadDataFinished;
                fieldbusMappingTableControl.OnHide();
            }
        }

        /// <summary>
        /// Overridden method Dispose()
        /// </summary>
        /// <param name="disposing">if true, release also the managed resources</param>
        protected override void Dispose(bool disposing)
        {
            // editFont and the mapping table are disposed together with the designer components;
            // both fields are nulled after disposal.
            if (disposing && (components != null))
            {
                if (editFont != null)
                {
                    editFont.Dispose();
                    editFont = null;
                }

                if (fieldbusMappingTableControl != null)
                {
                    fieldbusMappingTableControl.Dispose();
                    fieldbusMappingTableControl = null;
                }

                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PdoConfigurationControl));
            this.parameterDialogLabel3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelTransmissionType = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelCobId = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parCtrlEventTime = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parCtrlInhibitTime = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrlTransmissionType = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parCtrlCobId = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.btnDeactivate = new System.Windows.Forms.Button();
            this.btnActivate = new System.Windows.Forms.Button();
            this.parameterValueComponent_CobId = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterDialogLabelCanId = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelRtrAllowed = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.tbxCanId = new System.Windows.Forms.TextBox();
            this.cbxRtrAllowed = new System.Windows.Forms.CheckBox();
            this.parameterDialogLabelChangesOnlyIfDeactivated = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.cbxTransferMode = new System.Windows.Forms.ComboBox();
            this.parameterDialogLabelTransferMode = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelNoOfSync = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.tbxNoOfSyncs = new System.Windows.Forms.TextBox();
            this.parameterValueComponent_TransmissionType = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterDialogLabel5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabel6 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDeactivationText = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.fieldbusMappingTableControl = new Lanrovel.Gui.CommonDialogs.FieldbusMappingTableControl();
            this.btnEdit = new System.Windows.Forms.Button();
            this.parameterDialogLabelEventTimer = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.SuspendLayout();
            // 
            // parameterDialogLabel3
            // 
            resources.ApplyResources(this.parameterDialogLabel3, "parameterDialogLabel3");
            this.parameterDialogLabel3.Name = "parameterDialogLabel3";
            // 
            // parameterDialogLabelTransmissionType
            // 
            resources.ApplyResources(this.parameterDialogLabelTransmissionType, "parameterDialogLabelTransmissionType");
            this.parameterDialogLabelTransmissionType.Name = "parameterDialogLabelTransmissionType";
            // 
            // parameterDialogLabelCobId
            // 
            resources.ApplyResources(this.parameterDialogLabelCobId, "parameterDialogLabelCobId");
            this.parameterDialogLabelCobId.Name = "parameterDialogLabelCobId";
            // 
            // parCtrlEventTime
            // 
            this.parCtrlEventTime.AllowEdit = false;
            resources.ApplyResources(this.parCtrlEventTime, "parCtrlEventTime");
            this.parCtrlEventTime.Name = "parCtrlEventTime";
            this.parCtrlEventTime.ParameterId = null;
            this.parCtrlEventTime.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parCtrlInhibitTime
            // 
            this.parCtrlInhibitTime.AllowEdit = false;
            resources.ApplyResources(this.parCtrlInhibitTime, "parCtrlInhibitTime");
            this.parCtrlInhibitTime.Name = "parCtrlInhibitTime";
            this.parCtrlInhibitTime.ParameterId = null;
            this.parCtrlInhibitTime.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parCtrlTransmissionType
            // 
            this.parCtrlTransmissionType.AllowEdit = false;
            this.parCtrlTransmissionType.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ParameterControlLayout.ShortControl;
            resources.ApplyResources(this.parCtrlTransmissionType, "parCtrlTransmissionType");
            this.parCtrlTransmissionType.Name = "parCtrlTransmissionType";
            this.parCtrlTransmissionType.ParameterId = null;
            this.parCtrlTransmissionType.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parCtrlCobId
            // 
            this.parCtrlCobId.AllowEdit = false;
            this.parCtrlCobId.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ParameterControlLayout.Hexadecimal;
            resources.ApplyResources(this.parCtrlCobId, "parCtrlCobId");
            this.parCtrlCobId.Name = "parCtrlCobId";
            this.parCtrlCobId.ParameterId = null;
            this.parCtrlCobId.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // btnDeactivate
            // 
            resources.ApplyResources(this.btnDeactivate, "btnDeactivate");
            this.btnDeactivate.Name = "btnDeactivate";
            this.btnDeactivate.UseVisualStyleBackColor = true;
            this.btnDeactivate.Click += new System.EventHandler(this.btnDeactivate_Click);
            // 
            // btnActivate
            // 
            resources.ApplyResources(this.btnActivate, "btnActivate");
            this.btnActivate.Name = "btnActivate";
            this.btnActivate.UseVisualStyleBackColor = true;
            this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
            // 
            // parameterValueComponent_CobId
            // 
            this.parameterValueComponent_CobId.ParameterId = null;
            this.parameterValueComponent_CobId.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_CobId.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_CobId_ParameterResultNotified);
            // 
            // parameterDialogLabelCanId
            // 
            resources.ApplyResources(this.parameterDialogLabelCanId, "parameterDialogLabelCanId");
            this.parameterDialogLabelCanId.Name = "parameterDialogLabelCanId";
            // 
            // parameterDialogLabelRtrAllowed
            // 
            resources.ApplyResources(this.parameterDialogLabelRtrAllowed, "parameterDialogLabelRtrAllowed");
            this.parameterDialogLabelRtrAllowed.Name = "parameterDialogLabelRtrAllowed";
            // 
            // tbxCanId
            // 
            resources.ApplyResources(this.tbxCanId, "tbxCanId");
            this.tbxCanId.Name = "tbxCanId";
            this.tbxCanId.TextChanged += new System.EventHandler(this.tbxCanId_TextChanged);
            this.tbxCanId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbxCanId_KeyDown);
            this.tbxCanId.Leave += new System.EventHandler(this.tbxCanId_Leave);
            this.tbxCanId.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tbxCanId_PreviewKeyDown);
            // 
            // cbxRtrAllowed
            // 
            resources.ApplyResources(this.cbxRtrAllowed, "cbxRtrAllowed");
            this.cbxRtrAllowed.Name = "cbxRtrAllowed";
            this.cbxRtrAllowed.UseVisualStyleBackColor = true;
            this.cbxRtrAllowed.CheckedChanged += new System.EventHandler(this.cbxRtrAllowed_CheckedChanged);
            // 
            // parameterDialogLabelChangesOnlyIfDeactivated
            // 
            resources.ApplyResources(this.parameterDialogLabelChangesOnlyIfDeactivated, "parameterDialogLabelChangesOnlyIfDeactivated");
            this.parameterDialogLabelChangesOnlyIfDeactivated.Name = "parameterDialogLabelChangesOnlyIfDeactivated";
            // 
            // cbxTransferMode
            // 
            this.cbxTransferMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbxTransferMode, "cbxTransferMode");
            this.cbxTransferMode.FormattingEnabled = true;
            this.cbxTransferMode.Name = "cbxTransferMode";
            this.cbxTransferMode.SelectedIndexChanged += new System.EventHandler(this.cbxTransferMode_SelectedIndexChanged);
            // 
            // parameterDialogLabelTransferMode
            // 
            resources.ApplyResources(this.parameterDialogLabelTransferMode, "parameterDialogLabelTransferMode");
            this.parameterDialogLabelTransferMode.Name = "parameterDialogLabelTransferMode";
            // 
            // parameterDialogLabelNoOfSync
            // 
            resources.ApplyResources(this.parameterDialogLabelNoOfSync, "parameterDialogLabelNoOfSync");
            this.parameterDialogLabelNoOfSync.Name = "parameterDialogLabelNoOfSync";
            // 
            // tbxNoOfSyncs
            // 
            resources.ApplyResources(this.tbxNoOfSyncs, "tbxNoOfSyncs");
            this.tbxNoOfSyncs.Name = "tbxNoOfSyncs";
            this.tbxNoOfSyncs.TextChanged += new System.EventHandler(this.tbxNoOfSyncs_TextChanged);
            this.tbxNoOfSyncs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbxNoOfSyncs_KeyDown);
            this.tbxNoOfSyncs.Leave += new System.EventHandler(this.tbxNoOfSyncs_Leave);
            this.tbxNoOfSyncs.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.tbxNoOfSyncs_PreviewKeyDown);
            // 
            // parameterValueComponent_TransmissionType
            // 
            this.parameterValueComponent_TransmissionType.ParameterId = null;
            this.parameterValueComponent_TransmissionType.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_TransmissionType.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_TransmissionType_ParameterResultNotified);
            // 
            // parameterDialogLabel5
            // 
            resources.ApplyResources(this.parameterDialogLabel5, "parameterDialogLabel5");
            this.parameterDialogLabel5.Name = "parameterDialogLabel5";
            // 
            // parameterDialogLabel6
            // 
            resources.ApplyResources(this.parameterDialogLabel6, "parameterDialogLabel6");
            this.parameterDialogLabel6.Name = "parameterDialogLabel6";
            // 
            // parameterDialogLabelDeactivationText
            // 
            resources.ApplyResources(this.parameterDialogLabelDeactivationText, "parameterDialogLabelDeactivationText");
            this.parameterDialogLabelDeactivationText.Name = "parameterDialogLabelDeactivationText";
            // 
            // fieldbusMappingTableControl
            // 
            resources.ApplyResources(this.fieldbusMappingTableControl, "fieldbusMappingTableControl");
            this.fieldbusMappingTableControl.MappingParameter = null;
            this.fieldbusMappingTableControl.Name = "fieldbusMappingTableControl";
            this.fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.None;
            this.fieldbusMappingTableControl.ReadOnly = false;
            this.fieldbusMappingTableControl.ShowEdit = false;
            this.fieldbusMappingTableControl.Title = null;
            // 
            // btnEdit
            // 
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // parameterDialogLabelEventTimer
            // 
            resources.ApplyResources(this.parameterDialogLabelEventTimer, "parameterDialogLabelEventTimer");
            this.parameterDialogLabelEventTimer.Name = "parameterDialogLabelEventTimer";
            // 
            // PdoConfigurationControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.parameterDialogLabelEventTimer);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.fieldbusMappingTableControl);
            this.Controls.Add(this.parameterDialogLabelDeactivationText);
            this.Controls.Add(this.parameterDialogLabel6);
            this.Controls.Add(this.parameterDialogLabel5);
            this.Controls.Add(this.cbxTransferMode);
            this.Controls.Add(this.parameterDialogLabelChangesOnlyIfDeactivated);
            this.Controls.Add(this.cbxRtrAllowed);
            this.Controls.Add(this.tbxNoOfSyncs);
            this.Controls.Add(this.tbxCanId);
            this.Controls.Add(this.parameterDialogLabelNoOfSync);
            this.Controls.Add(this.parameterDialogLabelRtrAllowed);
            this.Controls.Add(this.parameterDialogLabelTransferMode);
            this.Controls.Add(this.parameterDialogLabelCanId);
            this.Controls.Add(this.btnActivate);
            this.Controls.Add(this.btnDeactivate);
            this.Controls.Add(this.parameterDialogLabel3);
            this.Controls.Add(this.parameterDialogLabelTransmissionType);
            this.Controls.Add(this.parameterDialogLabelCobId);
            this.Controls.Add(this.parCtrlEventTime);
            this.Controls.Add(this.parCtrlInhibitTime);
            this.Controls.Add(this.parCtrlTransmissionType);
            this.Controls.Add(this.parCtrlCobId);
            this.Name = "PdoConfigurationControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Monitor shared by all parameter controls and both value components; Initialize sets it
        /// up, Initialize starts it and Stop stops it.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlCobId;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlTransmissionType;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlInhibitTime;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlEventTime;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelCobId;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelTransmissionType;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel3;
        private System.Windows.Forms.Button btnDeactivate;
        private System.Windows.Forms.Button btnActivate;
        /// <summary>
        /// Supplies the COB-ID notifications that drive cobIdValue and the enable/visibility block
        /// in RefreshGui.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_CobId;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelCanId;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelRtrAllowed;
        private System.Windows.Forms.TextBox tbxCanId;
        private System.Windows.Forms.CheckBox cbxRtrAllowed;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelChangesOnlyIfDeactivated;
        private System.Windows.Forms.ComboBox cbxTransferMode;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelTransferMode;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelNoOfSync;
        private System.Windows.Forms.TextBox tbxNoOfSyncs;
        /// <summary>
        /// Supplies the transmission type notifications that drive the transfer mode combo and the
        /// SYNC box.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_TransmissionType;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel5;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel6;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDeactivationText;
        private Lanrovel.Gui.CommonDialogs.FieldbusMappingTableControl fieldbusMappingTableControl;
        private System.Windows.Forms.Button btnEdit;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelEventTimer;
    }
}
