/*
 * Lets the user add or edit one EtherNet/IP connection of a CIP device, either by picking a
 * connection the device's EDS data defines from a tree or by defining a generic connection with
 * its own path or tag. A caller sets IsOnline, calls SetForm with the item (null for a new one),
 * the device and the configured connections, shows the dialog, and after OK reads the result with
 * GetForm. SetForm fills the tree through Refill, OnLoad picks the connection kind, and
 * UpdateControls rebuilds every editor from selectedconnection while _bUpdate is set. Event
 * handlers write user edits back into selectedconnection, and ValidateInput sets error marks on
 * errorProvider1, which the OK button checks before closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Collections;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ControlsContrib.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using PELTELOR.ElreVia.DeviceEditorCIP.Parameters;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    //EtherNetIPConnectionForm contains the dialog used for manipulating connections for EtherNet/IP devices.
    [AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/_enic_dlg_target_new_connection.htm")]
    public partial class EthernetIPConnectionForm : Form, IEditorPageAppearance3
    {
        /// <summary>
        /// Each read builds a new empty list, so no control is excluded and anything a caller adds
        /// to the returned list is not kept.
        /// </summary>
        public System.Collections.Generic.IList<System.Windows.Forms.Control> OnlineModeExcludeList => new System.Collections.Generic.List<Control>();

        /// <summary>
        /// Read only inside SetForm. When it is true at that moment, all five group boxes are
        /// disabled, so it has to be set before SetForm runs for the dialog to open read-only.
        /// </summary>
        public bool IsOnline { get; set; }

        //Connections that are listed in the EDS file for this device
        private List<EthernetIpConnection> _connectionsInEds = new List<EthernetIpConnection>();

        //The connection that is currently selected in the dialog
        private EthernetIpConnection selectedconnection = new EthernetIpConnection(null);

        //Tags that are already used in this configuration
        private HashSet<string> _htTagsUsed = new HashSet<string>();

        // the connection that was selected to edit when dialog was opened. Null when a new connection is added.
        private EthernetIpConnection _itemInConfig;

        //The model including the different connection definitions from the EDS
        private EthernetIPConnectionSelectModel _model;

        //Flag used to indicate if we are in edit or new connection mode
        private bool _bEditMode;

        //Flag indicating we are within an update of the controls.
        //Changes during this update which are reset while filling the controls, will not result in setting properties.
        private bool _bUpdate;

        //The device comprising the connection
        private CIPDeviceBase _device;

        //Connections that are already listed in the resource we are editing
        private List<EthernetIpConnection> _connectionsInConfig = new List<EthernetIpConnection>();

        //Constructor
        public EthernetIPConnectionForm()
        {
            if (DesignMode == true)
                return;

            // Builds the controls and attaches every event handler. The auto-path radio and the
            // three path element check boxes are set to checked before their handlers are
            // attached, so those starting states run no handler.
            InitializeComponent();
        }

        /// <summary>
        /// Returns the largest allowed target inhibit time in microseconds, read from two boolean
        /// host parameters of the device's connector, 519 and 520. The result is uint.MaxValue when
        /// 519 exists and is false, or when 520 is missing or true. Only when 519 is missing or
        /// true and 520 exists and is false does it return 255000. Callers divide by 1000, which
        /// gives a control limit of 255 or about 4294967. It dereferences _device, so it can only
        /// run after SetForm.
        /// </summary>
        private uint GetMaxTargetInhibitTimeUs()
        {
            CIPParameterSet ccp = new CIPParameterSet(_device.Connector.HostParameterSet as DeviceObject.IParameterSet2);
            BooleanParameter t2oEnable = ccp.ReadBool(519);
            if ( t2oEnable.Exists && !t2oEnable.BooleanValue)
                return uint.MaxValue;
            BooleanParameter legacy = ccp.ReadBool(520);
            if (!legacy.Exists || legacy.BooleanValue)
                return uint.MaxValue;
            else
                return 255000u;
        }

        /// <summary>
        /// Must run before the dialog is shown. Stores the device, appends every element of
        /// connectionsInConfig to _connectionsInConfig (each element must be an
        /// EthernetIpConnection, or the foreach cast throws), records the edited item, loads the
        /// EDS connection list and the tags already in use, then prepares selectedconnection for
        /// edit or new mode and builds the tree.
        /// </summary>
        public void SetForm(EthernetIpConnection item, CIPDeviceBase device, ArrayList connectionsInConfig)
        {
            _device = device;
            foreach (EthernetIpConnection connection in connectionsInConfig)
                _connectionsInConfig.Add(connection);

            _itemInConfig = item;
            // Generic devices and devices without a connection manager keep the empty list, so
            // Refill adds no EDS rows and OnLoad falls back to the generic panel.
            if (!device.IsGenericDevice && device.EDSFile.ConnectionManager != null)
                _connectionsInEds = device.EDSFile.ConnectionManager.Connections;

            // The set holds the text of every symbolic tag used by the other configured
            // connections. The edited item's own tag is skipped through Equals, so
            // ValidateConnectionPath does not flag it as a duplicate. Example: tags "A" and "B"
            // are configured and "A" is being edited, so the set ends as {"B"}.
            _htTagsUsed.Clear();
            foreach (EthernetIpConnection connection in _connectionsInConfig)
                if (connection.ConnectionPath.IsSymbolANSI && (item == null || !connection.ConnectionPath.Equals(item.ConnectionPath)))
                    _htTagsUsed.Add(connection.ConnectionPath.ToString());

            //If we are editing a connection, fill the controls according to connection settings
            if (item != null)
            {
                // Edit mode fills selectedconnection from the item through Clone. The dialog then
                // works on selectedconnection, and the caller gets the result through GetForm.
                // _bUpdate is raised around this first UpdateControls, so handlers that check it
                // do not write control values back while the controls are filled.
                _bEditMode = true;
                _bUpdate = true;
                this.selectedconnection.Clone(item);
                this.Text = Strings.EditConnection;
                EnableDisableControls(true);
                UpdateControls();
                _bUpdate = false;
            }
            //else fill the controls with default values
            else
            {
                _bEditMode = false;
                // New mode starts from GenericConnection() on the default instance and disables
                // the main editors. They are enabled again once OnLoad selects a tree row or the
                // generic radio and UpdateControls runs.
                this.selectedconnection.GenericConnection();
                this.Text = Strings.NewConnection;
                EnableDisableControls(false);
            }
            // Runs after the mode branch because Refill reads _bEditMode and
            // selectedconnection.IsGenericConnection to decide which rows to add.
            Refill();

            // Disables all editing group boxes when the dialog is opened while online, leaving
            // only OK and Cancel usable.
            if (IsOnline)
                EnableDisableGroupBoxes(false);
        }

        /// <summary>
        /// Chooses the starting connection kind once the form loads. In new mode it selects the
        /// first tree row and the default radio when rows exist, otherwise the generic radio, and
        /// shows the kind selector. In edit mode it shows only what fits the edited connection and
        /// hides the kind selector. It ends by tying the error provider to the OK button and
        /// running UpdateControls.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //If we are in new connection mode, call a default ConnectionSelectDialog
            if (!_bEditMode)
            {
                //If there are already non-generic connections in the device, use _rbDefaultConnection
                if (_parametersTree.VisibleRowCount > 0)
                {
                    try
                    {
                        // Selecting the row fires _parametersTree_SelectionChanged, which replaces
                        // selectedconnection with that row's connection and refreshes the
                        // controls. Checking the default radio then runs
                        // _rbDefaultConnection_CheckedChanged. Any exception from these steps is
                        // ignored, and the dialog opens with whatever state was reached.
                        _parametersTree.Nodes[0].Selected = true;
                        _rbDefaultConnection.Checked = true;
                    }
                    catch
                    {
                        // ignored
                    }
                }
                //If not, use generic connection panel
                else if (_parametersTree.VisibleRowCount == 0)
                    _rbGenericConnection.Checked = true;

                // The user should be able to select the connection type.
                _pnConnectionType.Visible = true;
            }
            //else show value entered
            else
            {
                // Select the correct radio button and show the correct panel
                if (_itemInConfig != null && this._itemInConfig.IsGenericConnection)
                {
                    // For an edited generic connection, the path radio follows the stored path
                    // type: tag for a symbolic path, manual path otherwise. Checking a radio that
                    // was not already checked runs its handler, which refreshes the controls.
                    _pnGenericConnection.Visible = true;
                    if (this.selectedconnection.ConnectionPath.IsSymbolANSI)
                        this._rbConnectionTag.Checked = true;
                    else
                        this._rbManualTypePath.Checked = true;
                }
                else
                {
                    // For an edited EDS connection, Refill added only that connection, so row 0 is
                    // it. Selecting it refills a fresh selectedconnection from it. The tree and
                    // the generic panel are hidden because nothing else can be chosen.
                    _parametersTree.Nodes[0].Selected = true;
                    _parametersTree.Visible = false;
                    _pnGenericConnection.Visible = false;
                }

                // Fill in the path textBox
                this._tbGenericConnectionPath.Text = _itemInConfig?.ConnectionPath?.ToString() ?? string.Empty;

                // The user should NOT be able to select the connection type.
                _pnDefaultConnection.Visible = false;
                // The connection kind cannot change while editing, so the default panel and the
                // kind radios stay hidden.
                _pnConnectionType.Visible = false;

                this.selectedconnection.Direction = this.selectedconnection.EdsConnectionDirection;
            }
            // set the error provider to the base of the form
            errorProvider1.SetAssociatedControl(_btOK);
            // Final refresh after all radio changes, so every control shows the chosen connection
            // and the error marks are recomputed.
            UpdateControls();
        }

        //Enable or disable certain controls, depending wether we are in default or generic connection mode
        private void EnableDisableControls(bool bEnable)
        {
            // Toggles 14 editors. It is called with false for a new connection and with true after
            // a tree selection or in edit mode. UpdateControls enables most of these itself, but
            // the two inhibit time boxes are switched on again only here or by the trigger type
            // handler.
            _comboConfig2Size.Enabled = bEnable;
            _comboTOSize.Enabled = bEnable;
            _comboModeScanner.Enabled = bEnable;
            _comboModeTarget.Enabled = bEnable;
            _comboOTSize.Enabled = bEnable;
            _comboTriggerType.Enabled = bEnable;
            _comboTypeScanner.Enabled = bEnable;
            _comboTypeTarget.Enabled = bEnable;
            _numRPI.Enabled = bEnable;
            _comboTimeOutMultiplier.Enabled = bEnable;
            _numTransmissionInhibitTarget.Enabled = bEnable;
            _numTransmissionInhibitScanner.Enabled = bEnable;
            _comboRealTimeFormatScanner.Enabled = bEnable;
            _comboRealTimeFormatTarget.Enabled = bEnable;
        }

        private void EnableDisableGroupBoxes(bool bEnable)
        {
            // Disabling the group boxes makes every editor inside them inert. It is only called
            // with false, from SetForm when IsOnline is set.
            _grpGenericParams.Enabled = bEnable;
            _grpOTParams.Enabled = bEnable;
            _grpTOParams.Enabled = bEnable;
            _grpConnection.Enabled = bEnable;
            _grpPathSettings.Enabled = bEnable;
        }

        /// <summary>
        /// Generic mode lists all four real-time formats in a fixed order, so the index matches the
        /// format: RUN_IDLE_32BIT 0, PURE_DATA 1, HEARTBEAT 2, IDLE_WITH_ZERO_LENGTH_PACKET 3. Any
        /// other format leaves nothing selected, because UpdateControls cleared the list first.
        /// Selecting an index raises SelectedIndexChanged, whose handler writes the format back to
        /// the connection.
        /// </summary>
        private void SetRealTimeFormatGeneric(ExtendedComboBox realTimeFormat, RealTimeFormatType realTimeType)
        {
            realTimeFormat.Items.Add(Strings.RealTimeFormat32BitRunIdle);
            realTimeFormat.Items.Add(Strings.RealTimeFormatPureData);
            realTimeFormat.Items.Add(Strings.RealTimeFormatHeartbeat);
            realTimeFormat.Items.Add(Strings.RealTimeFormatZeroLength);
            switch (realTimeType)
            {
                case RealTimeFormatType.RUN_IDLE_32BIT:
                    realTimeFormat.SelectedIndex = 0;
                    break;
                case RealTimeFormatType.PURE_DATA:
                    realTimeFormat.SelectedIndex = 1;
                    break;
                case RealTimeFormatType.HEARTBEAT:
                    realTimeFormat.SelectedIndex = 2;
                    break;
                case RealTimeFormatType.IDLE_WITH_ZERO_LENGTH_PACKET:
                    realTimeFormat.SelectedIndex = 3;
                    break;
            }
            realTimeFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            realTimeFormat.ReadOnly = false;
        }

        /// <summary>
        /// EDS mode shows only the one format fixed by the EDS entry, as a single read-only item
        /// selected at index 0.
        /// </summary>
        private void SetRealTimeFormatEDS(ExtendedComboBox realTimeFormat, RealTimeFormatType realTimeType)
        {
            switch (realTimeType)
            {
                case RealTimeFormatType.RUN_IDLE_32BIT:
                    realTimeFormat.Items.Add(Strings.RealTimeFormat32BitRunIdle);
                    break;
                case RealTimeFormatType.PURE_DATA:
                    realTimeFormat.Items.Add(Strings.RealTimeFormatPureData);
                    break;
                case RealTimeFormatType.HEARTBEAT:
                    realTimeFormat.Items.Add(Strings.RealTimeFormatHeartbeat);
                    break;
                case RealTimeFormatType.IDLE_WITH_ZERO_LENGTH_PACKET:
                    realTimeFormat.Items.Add(Strings.RealTimeFormatZeroLength);
                    break;
            }
            realTimeFormat.DropDownStyle = ComboBoxStyle.Simple;
            realTimeFormat.SelectedIndex = 0;
            realTimeFormat.ReadOnly = true;
        }

        /// <summary>
        /// Selects the item for the connection type by assigning its display text. When that text
        /// is not in the list, the selection stays negative and the first item is taken instead.
        /// Example: only Multicast is listed and the stored type is POINT2POINT, so Multicast is
        /// selected, and the mode handler, which ignores _bUpdate, writes MULTICAST back.
        /// Afterwards the box is editable with two or more items, read-only with one, and disabled
        /// with none.
        /// </summary>
        private void SetConnectionType(ExtendedComboBox connectionTypeComboBox, ConnectionType connectionType)
        {
            if (connectionTypeComboBox.Items.Count > 0)
            {
                //fill in the target to Originator (T2O) connection type
                switch (connectionType)
                {
                    case ConnectionType.NULL:
                        connectionTypeComboBox.Text = Strings.TransmissionModeNull;
                        break;
                    case ConnectionType.MULTICAST:
                        connectionTypeComboBox.Text = Strings.TransmissionModeMulticast;
                        break;
                    case ConnectionType.POINT2POINT:
                        connectionTypeComboBox.Text = Strings.TransmissionModePoint2Point;
                        break;
                }
                if (connectionTypeComboBox.SelectedIndex < 0)
                {
                    connectionTypeComboBox.SelectedIndex = 0;
                }
            }

            connectionTypeComboBox.Enabled = true;
            if (connectionTypeComboBox.Items.Count > 1)
                connectionTypeComboBox.ReadOnly = false;
            else if (connectionTypeComboBox.Items.Count == 1)
                connectionTypeComboBox.ReadOnly = true;
            else
                connectionTypeComboBox.Enabled = false;
        }

        /// <summary>
        /// Maps the priority to its display text and selects it. It returns false without changing
        /// the selection when the list does not offer that text. An enum value outside the four
        /// known ones throws ArgumentOutOfRangeException.
        /// </summary>
        private bool SetPriority(ExtendedComboBox priorityComboBox, ConnectionPriority priority)
        {
            string priorityString;
            switch (priority)
            {
                case ConnectionPriority.LOW_PRIORITY:
                    priorityString = Strings.PriorityLow;
                    break;
                case ConnectionPriority.HIGH_PRIORITY:
                    priorityString = Strings.PriorityHigh;
                    break;
                case ConnectionPriority.SCHEDULED:
                    priorityString = Strings.PriorityScheduled;
                    break;
                case ConnectionPriority.URGENT:
                    priorityString = Strings.PriorityUrgent;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(priority), priority, null);
            }

            if (priorityComboBox.Items.Contains(priorityString))
            {
                priorityComboBox.Text = priorityString;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works like SetConnectionType for fixed or variable size: it selects by text, falls back
        /// to the first item, then enables or locks the box by item count.
        /// </summary>
        private void SetTransmissionType(ExtendedComboBox transmissionTypeComboBox, TransmissionType transmissionType)
        {
            if (transmissionTypeComboBox.Items.Count > 0)
            {
                switch (transmissionType)
                {
                    case TransmissionType.FIXED:
                        transmissionTypeComboBox.Text = Strings.TransmissionTypeFixed;
                        break;
                    case TransmissionType.VARIABLE:
                        transmissionTypeComboBox.Text = Strings.TransmissionTypeVariable;
                        break;
                }
                if (transmissionTypeComboBox.SelectedIndex < 0)
                {
                    transmissionTypeComboBox.SelectedIndex = 0;
                }
            }

            transmissionTypeComboBox.Enabled = true;
            if (transmissionTypeComboBox.Items.Count > 1)
                transmissionTypeComboBox.ReadOnly = false;
            else if (transmissionTypeComboBox.Items.Count == 1)
                transmissionTypeComboBox.ReadOnly = true;
            else
                transmissionTypeComboBox.Enabled = false;
        }

        //Update the controls according to the values set in the connection object
        private void UpdateControls()
        {
            // Rebuilds every editor from selectedconnection. _bUpdate stays set meanwhile, which
            // stops the RPI, heartbeat, inhibit, path radio, check box and path-leave handlers
            // from writing back. The combo box handlers do not check it, so each item this method
            // selects is written straight into selectedconnection. It calls
            // GetMaxTargetInhibitTimeUs, so SetForm must have run. It ends with ValidateInput.
            _bUpdate = true;
            //Reset controls
            _comboTransportType.Items.Clear();
            // Clearing a list drops its selection to -1, so every list below is refilled and
            // reselected from the connection.
            _comboTriggerType.Items.Clear();
            _comboTOSize.Items.Clear();
            _comboOTSize.Items.Clear();
            _comboConfig1Size.Items.Clear();
            _comboConfig2Size.Items.Clear();
            _comboTimeOutMultiplier.Items.Clear();
            _comboTypeTarget.Items.Clear();
            _comboModeTarget.Items.Clear();
            _comboRealTimeFormatTarget.Items.Clear();
            _comboModeScanner.Items.Clear();
            _comboTypeScanner.Items.Clear();
            _comboRealTimeFormatScanner.Items.Clear();

            // The RPI and inhibit limits are first reset to wide defaults before the connection's
            // own limits are applied. uint.MaxValue / 1000 gives 4294967.295.
            _numRPI.Minimum = 1;
            _numRPI.Increment = 1;
            _numRPI.Maximum = (decimal)uint.MaxValue / 1000;

            _numTransmissionInhibitTarget.Minimum = 0;
            _numTransmissionInhibitTarget.Increment = 1;
            // The target inhibit limit is 255 or about 4294967, depending on
            // GetMaxTargetInhibitTimeUs.
            _numTransmissionInhibitTarget.Maximum = (decimal)GetMaxTargetInhibitTimeUs() / 1000;

            _numTransmissionInhibitScanner.Minimum = 0;
            _numTransmissionInhibitScanner.Increment = 1;
            _numTransmissionInhibitScanner.Maximum = (decimal)uint.MaxValue / 1000;

            // In edit mode the radio matching the connection kind is checked, and its
            // CheckedChanged handler runs only if the state actually changes. In new mode the
            // default radio is enabled only when the tree has rows; otherwise the generic radio is
            // forced on.
            if (_bEditMode)
            {
                if (this.selectedconnection.IsGenericConnection)
                    _rbGenericConnection.Checked = true;
                else
                    _rbDefaultConnection.Checked = true;
            }
            else
            {
                if (_parametersTree.GetNodeCount(false) > 0)
                    _rbDefaultConnection.Enabled = true;
                else
                {
                    _rbDefaultConnection.Enabled = false;
                    _rbGenericConnection.Checked = true;
                }
            }

            // path
            if (this.selectedconnection.IsGenericConnection)
            {
                // Generic path sub-modes: auto-generate enables the class, instance and attribute
                // panel and makes the path box read-only, because the path is built from those
                // fields. Manual path and tag make the box editable, and tag also changes the
                // label. The flag passed to ToString is false only in tag mode.
                if(this._rbAutoGeneratePath.Checked)
                {
                    this._pnAutomicPath.Enabled = true;
                    this._tbGenericConnectionPath.ReadOnly = true;
                    this._lblGenericConnectionPath.Text = Strings.ConnectionPath;
                }
                else if (this._rbManualTypePath.Checked)
                {
                    this._pnAutomicPath.Enabled = false;
                    this._tbGenericConnectionPath.ReadOnly = false;
                    this._lblGenericConnectionPath.Text = Strings.ConnectionPath;
                }
                else if (this._rbConnectionTag.Checked)
                {
                    this._pnAutomicPath.Enabled = false;
                    this._tbGenericConnectionPath.ReadOnly = false;
                    this._lblGenericConnectionPath.Text = Strings.ConnectionTag;
                }
                this._tbGenericConnectionPath.Text = this.selectedconnection.ConnectionPath.ToString(!this._rbConnectionTag.Checked);
            }
            else
            {
                // For an EDS connection, the path box is editable only when the stored path is a
                // symbolic tag.
                if (this.selectedconnection.ConnectionPath.IsSymbolANSI)
                {
                    this._tbGenericConnectionPath.ReadOnly = false;
                    this._lblGenericConnectionPath.Text = Strings.ConnectionTag;
                }
                else
                {
                    this._tbGenericConnectionPath.ReadOnly = true;
                    this._lblGenericConnectionPath.Text = Strings.ConnectionPath;
                }
                this._tbGenericConnectionPath.Text = this.selectedconnection.ConnectionPath.ToString();
            }

            // timing params
            if (selectedconnection.ProductionTriggerType == TransmissionTriggerType.CHANGEOFSTATE)
            {
                _numRPI.Minimum = 0;
            }

            // Anything in the trigger and RPI setup that throws, such as a value outside a
            // NumericUpDown's bounds, jumps to the catch, which puts the RPI at its minimum. A
            // throw from the heartbeat multiplier also skips the RPI assignment.
            try
            {
                _numRPI.Enabled = true;
                // Trigger choices are listed in the order Cyclic, CoS, Application, each only if
                // the connection supports it.
                if (this.selectedconnection.SupportsTriggerCyclic)
                    _comboTriggerType.Items.Add(Strings.TransmissionTriggerTypeCyclic);
                if (this.selectedconnection.SupportsTriggerCoS)
                    _comboTriggerType.Items.Add(Strings.TransmissionTriggerTypeCos);
                if (this.selectedconnection.SupportsTriggerApplication)
                    _comboTriggerType.Items.Add(Strings.TransmissionTriggerTypeApplication);

                if (_comboTriggerType.Items.Count > 0)
                {
                    _comboTriggerType.Enabled = true;

                    if (_comboTriggerType.Items.Count > 1)
                        _comboTriggerType.ReadOnly = false;
                    else
                        _comboTriggerType.ReadOnly = true;

                    // Assigning Text selects the matching item and raises SelectedIndexChanged.
                    // _comboTriggerTypeTarget_SelectedIndexChanged then stores the trigger type,
                    // toggles the inhibit boxes and sets an RPI minimum, which the lines after
                    // this block replace with MinRpi. Text with no matching item falls back to the
                    // first listed trigger.
                    switch (this.selectedconnection.ProductionTriggerType)
                    {
                        case TransmissionTriggerType.CYCLIC:
                            this._comboTriggerType.Text = Strings.TransmissionTriggerTypeCyclic;
                            break;
                        case TransmissionTriggerType.CHANGEOFSTATE:
                            this._comboTriggerType.Text = Strings.TransmissionTriggerTypeCos;
                            break;
                        case TransmissionTriggerType.APPLICATION:
                            this._comboTriggerType.Text = Strings.TransmissionTriggerTypeApplication;
                            break;
                    }
                    if (this._comboTriggerType.SelectedIndex < 0)
                    {
                        this._comboTriggerType.SelectedIndex = 0;
                    }
                }
                else
                {
                    // With no supported trigger, the trigger box and both inhibit boxes are
                    // disabled. SetInhibitTime later sees them disabled and zeroes both inhibit
                    // times.
                    _comboTriggerType.Enabled = false;
                    _numTransmissionInhibitTarget.Enabled = false;
                    _numTransmissionInhibitScanner.Enabled = false;
                }
                // The connection's own RPI limits replace the defaults. Setting a bound also pulls
                // the current value into range, without writing it back because _bUpdate is set.
                _numRPI.Minimum = (decimal)selectedconnection.MinRpi;
                _numRPI.Maximum = (decimal)selectedconnection.MaxRpi;
                _numHeartbeatMultiplier.Value = (decimal)selectedconnection.HeartbeatMultiplier;

                if (!_bEditMode)
                {
                    // New mode proposes an RPI from the EDS values: the mean of both directions
                    // when both are valid, otherwise whichever is valid, otherwise the stored Rpi.
                    // Example: ToRpi 10 and OtRpi 20 give 15. Edit mode always shows the stored
                    // Rpi.
                    if (selectedconnection.OtRpiValid && selectedconnection.ToRpiValid)
                    {
                        _numRPI.Value = (selectedconnection.ToRpi + selectedconnection.OtRpi) / 2;
                    }
                    else if (selectedconnection.OtRpiValid)
                    {
                        _numRPI.Value = selectedconnection.OtRpi;
                    }
                    else if (selectedconnection.ToRpiValid)
                    {
                        _numRPI.Value = selectedconnection.ToRpi;
                    }
                    else
                    {
                        _numRPI.Value = selectedconnection.Rpi;
                    }
                }
                else
                {
                    _numRPI.Value = selectedconnection.Rpi;
                }
            }
            catch
            {
                _numRPI.Value = _numRPI.Minimum;
            }
            // _numRPI_ValueChanged ignores changes while _bUpdate is set, so the value actually
            // shown, possibly clamped or reset, is copied back here. The cast drops any fraction.
            selectedconnection.Rpi = (uint)_numRPI.Value;

            // Neither inhibit limit may exceed the RPI. Example: RPI 10 with the 255 target cap
            // gives a target maximum of 10, while RPI 300 gives 255.
            _numTransmissionInhibitTarget.Maximum = Math.Min(_numRPI.Value, (decimal)GetMaxTargetInhibitTimeUs() / 1000);
            _numTransmissionInhibitScanner.Maximum = Math.Min(_numRPI.Value, (decimal)uint.MaxValue / 1000);

            //size
            _comboTOSize.DropDownStyle = ComboBoxStyle.Simple;
            // The TO size starts as an editable text box. An enum size parameter turns it into a
            // drop-down of "name (value)" entries in EnumtypeList order, widened when an entry
            // measures wider, with the entry equal to ToSize selected. Without an enum, new mode
            // shows the parameter's default text and edit mode shows ToSize. Setting the text
            // raises TextChanged, whose handler validates it and stores ToSize.
            _comboTOSize.Enabled = true;
            this._comboTOSize.ReadOnly = false;

            if (selectedconnection.ToSizeParameter != null)
            {
                if (selectedconnection.ToSizeParameter.IsEnumType)
                {
                    this._comboTOSize.DropDownStyle = ComboBoxStyle.DropDownList;
                    int maxWidth = this._comboTOSize.DropDownWidth;
                    foreach (EnumType enumType in selectedconnection.ToSizeParameter.EnumtypeList)
                    {
                        // Items are added in EnumtypeList order. ValidateTOSize relies on this
                        // when it maps SelectedIndex back to an enum entry.
                        int pos = this._comboTOSize.Items.Add(enumType.EnumString + " (" + enumType.EnumValue + ")");
                        int temp = TextRenderer.MeasureText(_comboTOSize.Items[pos].ToString(), this._comboTOSize.Font).Width;
                        if (temp > maxWidth)
                        {
                            maxWidth = temp;
                        }

                        if (enumType.EnumValue == selectedconnection.ToSize)
                        {
                            this._comboTOSize.SelectedIndex = pos;
                        }
                    }
                    this._comboTOSize.DropDownWidth = maxWidth;
                }
                else if (!_bEditMode)
                {
                    this._comboTOSize.Text = selectedconnection.ToSizeParameter.stDefault;
                }
                else
                {
                    this._comboTOSize.Text = selectedconnection.ToSize.ToString();
                }
            }
            else
            {
                this._comboTOSize.Text = selectedconnection.ToSize.ToString();
            }

            _comboOTSize.DropDownStyle = ComboBoxStyle.Simple;
            _comboOTSize.Enabled = true;

            // The OT size is editable only for the NULL and REDUNDANTOWNER application types, and
            // is filled like the TO size. Any other type shows a read-only 0.
            if (selectedconnection.ApplicationType == ApplicationType.NULL ||
                selectedconnection.ApplicationType == ApplicationType.REDUNDANTOWNER)
            {
                this._comboOTSize.ReadOnly = false;

                if (selectedconnection.OtSizeParameter != null)
                {
                    if (selectedconnection.OtSizeParameter.IsEnumType)
                    {
                        this._comboOTSize.DropDownStyle = ComboBoxStyle.DropDownList;
                        int maxWidth = this._comboOTSize.DropDownWidth;
                        int temp = 0;
                        foreach (EnumType enumType in selectedconnection.OtSizeParameter.EnumtypeList)
                        {
                            int pos = this._comboOTSize.Items.Add(enumType.EnumString + " (" + enumType.EnumValue + ")");
                            temp = TextRenderer.MeasureText(_comboOTSize.Items[pos].ToString(), this._comboOTSize.Font).Width;
                            if (temp > maxWidth)
                            {
                                maxWidth = temp;
                            }

                            if (enumType.EnumValue == selectedconnection.OtSize)
                            {
                                this._comboOTSize.SelectedIndex = pos;
                            }
                        }
                        this._comboOTSize.DropDownWidth = maxWidth;
                    }
                    else if (!_bEditMode)
                    {
                        this._comboOTSize.Text = selectedconnection.OtSizeParameter.stDefault;
                    }
                    else
                    {
                        this._comboOTSize.Text = selectedconnection.OtSize.ToString();
                    }
                }
                else
                {
                    this._comboOTSize.Text = selectedconnection.OtSize.ToString();
                }
            }
            else
            {
                this._comboOTSize.Text = "0";
                this._comboOTSize.ReadOnly = true;
            }

            //config size

            _comboConfig1Size.DropDownStyle = ComboBoxStyle.Simple;
            // Config sizes: generic connections get free-text fields holding ProxyConfigSize and
            // TargetConfigSize. EDS connections get a single item, either the enum entry matching
            // the current size or the bare number when there is no enum or no entry matches. The
            // field stays read-only unless a size parameter exists.
            _comboConfig1Size.Enabled = true;
            _comboConfig2Size.DropDownStyle = ComboBoxStyle.Simple;
            _comboConfig2Size.Enabled = true;
            if (_rbGenericConnection.Checked)
            {
                _comboConfig1Size.ReadOnly = false;
                _comboConfig1Size.Text = selectedconnection.ProxyConfigSize.ToString();
                _comboConfig2Size.ReadOnly = false;
                _comboConfig2Size.Text = selectedconnection.TargetConfigSize.ToString();
            }
            else
            {
                _comboConfig1Size.ReadOnly = true;
                if (selectedconnection.ProxyConfigParameterSize != null)
                {
                    _comboConfig1Size.ReadOnly = false;
                }
                if (selectedconnection.ProxyConfigParameterSize != null &&
                    selectedconnection.ProxyConfigParameterSize.IsEnumType)
                {
                    foreach (EnumType enumType in selectedconnection.ProxyConfigParameterSize.EnumtypeList)
                    {
                        if (enumType.EnumValue == selectedconnection.ProxyConfigSize)
                        {
                            _comboConfig1Size.Items.Add(enumType.EnumString + " (" + enumType.EnumValue + ")");
                            _comboConfig1Size.SelectedIndex = 0;
                        }
                    }
                    // No enum entry matched the stored size, so the plain number is shown instead.
                    // Example: enum values 0 and 10 with a stored size of 4 give the single item
                    // "4".
                    if (_comboConfig1Size.SelectedIndex.Equals(-1))
                    {
                        _comboConfig1Size.Items.Add(selectedconnection.ProxyConfigSize.ToString());
                        _comboConfig1Size.SelectedIndex = 0;
                    }
                }
                else
                {
                    _comboConfig1Size.Items.Add(selectedconnection.ProxyConfigSize.ToString());
                    _comboConfig1Size.SelectedIndex = 0;
                }

                _comboConfig2Size.ReadOnly = true;
                if (selectedconnection.TargetConfigParameterSize != null)
                {
                    _comboConfig2Size.ReadOnly = false;
                }
                if (selectedconnection.TargetConfigParameterSize != null &&
                    selectedconnection.TargetConfigParameterSize.IsEnumType)
                {
                    foreach (EnumType enumType in selectedconnection.TargetConfigParameterSize.EnumtypeList)
                    {
                        if (enumType.EnumValue == selectedconnection.TargetConfigSize)
                        {
                            _comboConfig2Size.Items.Add(enumType.EnumString + " (" + enumType.EnumValue + ")");
                            _comboConfig2Size.SelectedIndex = 0;
                        }
                    }
                    if (_comboConfig2Size.SelectedIndex.Equals(-1))
                    {
                        _comboConfig2Size.Items.Add(this.selectedconnection.TargetConfigSize.ToString());
                        _comboConfig2Size.SelectedIndex = 0;
                    }
                }
                else
                {
                    _comboConfig2Size.Items.Add(selectedconnection.TargetConfigSize.ToString());
                    _comboConfig2Size.SelectedIndex = 0;
                }
            }

            //Target connection params
            if (this.selectedconnection.ToMulticastSupported)
                this._comboModeTarget.Items.Add(Strings.TransmissionModeMulticast);
            if (this.selectedconnection.ToPoint2PointSupported)
                this._comboModeTarget.Items.Add(Strings.TransmissionModePoint2Point);
            if (this.selectedconnection.ToNullSupported)
                this._comboModeTarget.Items.Add(Strings.TransmissionModeNull);
            // Target-side modes come from the To support flags in the order Multicast,
            // Point2Point, Null. Then the stored To connection type is selected, or the first
            // listed mode if it is absent.
            SetConnectionType(_comboModeTarget, this.selectedconnection.ToNetworkConnectionParameters.ConnectionType);

            if (this.selectedconnection.ToFixedSizeSupported)
                this._comboTypeTarget.Items.Add(Strings.TransmissionTypeFixed);
            if (this.selectedconnection.ToVariableSizeSupported)
                this._comboTypeTarget.Items.Add(Strings.TransmissionTypeVariable);
            SetTransmissionType(_comboTypeTarget, this.selectedconnection.ToNetworkConnectionParameters.SizeType);

            //target connection priority
            RefreshToPriority();

            //Scanner connection params
            if (this.selectedconnection.OtMulticastSupported)
                this._comboModeScanner.Items.Add(Strings.TransmissionModeMulticast);
            if (selectedconnection.OtPoint2PointSupported)
                this._comboModeScanner.Items.Add(Strings.TransmissionModePoint2Point);
            if (selectedconnection.OtNullSupported)
                this._comboModeScanner.Items.Add(Strings.TransmissionModeNull);
            // Scanner-side modes are filled the same way, using the Ot support flags and
            // OtNetworkConnectionParameters.
            SetConnectionType(_comboModeScanner, this.selectedconnection.OtNetworkConnectionParameters.ConnectionType);

            if (selectedconnection.OtFixedSizeSupported)
                this._comboTypeScanner.Items.Add(Strings.TransmissionTypeFixed);
            if (this.selectedconnection.OtVariableSizeSupported)
                this._comboTypeScanner.Items.Add(Strings.TransmissionTypeVariable);
            SetTransmissionType(_comboTypeScanner, this.selectedconnection.OtNetworkConnectionParameters.SizeType);

            //scanner connection priority
            RefreshOtPriority();

            //Inhibit Time
            SetInhibitTime();

            //Transport Type
            _comboTransportType.Enabled = true;
            // Generic connections offer every ApplicationType value by display text, with the
            // current one selected. EDS connections show only their own type, read-only. Selecting
            // an item runs _comboTransportType_SelectedIndexChanged, which for input-only or
            // listen-only forces the OT size to 0 and disables it, overriding the size setup done
            // above.
            if (_rbGenericConnection.Checked)
            {
                foreach (ApplicationType application in Enum.GetValues(typeof(ApplicationType)))
                {
                    _comboTransportType.Items.Add(application.GetDisplayString());
                    if (selectedconnection.ApplicationType == application)
                        _comboTransportType.SelectedItem = application.GetDisplayString();
                }
                this._comboTransportType.DropDownStyle = ComboBoxStyle.DropDownList;
                this._comboTransportType.ReadOnly = false;
            }
            else
            {
                _comboTransportType.Items.Add(selectedconnection.ApplicationType.GetDisplayString());
                this._comboTransportType.SelectedIndex = 0;
                this._comboTransportType.DropDownStyle = ComboBoxStyle.Simple;
                this._comboTransportType.ReadOnly = true;
            }
            //Real time format
            _comboRealTimeFormatTarget.Enabled = true;
            _comboRealTimeFormatScanner.Enabled = true;
            // Generic connections edit the stored OT and TO real-time formats with all four
            // choices. EDS connections show the fixed EDS formats instead.
            if (_rbGenericConnection.Checked)
            {
                RealTimeFormatType connectionType = this.selectedconnection.OtRealTimeFormat;
                SetRealTimeFormatGeneric(_comboRealTimeFormatScanner, connectionType);

                connectionType = this.selectedconnection.ToRealTimeFormat;
                SetRealTimeFormatGeneric(_comboRealTimeFormatTarget, connectionType);
            }
            else
            {
                RealTimeFormatType connectionType;

                connectionType = this.selectedconnection.OtRealTimeFormatEds;
                SetRealTimeFormatEDS(_comboRealTimeFormatScanner, connectionType);

                connectionType = this.selectedconnection.ToRealTimeFormatEds;
                SetRealTimeFormatEDS(_comboRealTimeFormatTarget, connectionType);
            }

            //Timout multiplier
            for (int i = 4; i <= 512; i *= 2)
            {
                this._comboTimeOutMultiplier.Items.Add(i);
            }
            // The list holds eight values, 4, 8, 16, 32, 64, 128, 256 and 512, and
            // TimeoutMultiplier is stored as an index into it: 0 selects 4, and 3 selects 32. A
            // stored value above 7 makes this assignment throw.
            this._comboTimeOutMultiplier.SelectedIndex = selectedconnection.TimeoutMultiplier;
            this._comboTimeOutMultiplier.Enabled = true;

            // Recomputes every error mark against the values just shown.
            ValidateInput();

            this._bUpdate = false;
        }

        /// <summary>
        /// Lists the OT priorities the connection supports, in the order Scheduled, Low, High,
        /// Urgent. A single item is shown read-only. The stored priority is selected when listed,
        /// otherwise Scheduled. If neither is listed, nothing is selected and the stored priority
        /// stays as it was. Example: only High is supported and Low is stored, which gives no
        /// selection.
        /// </summary>
        private void RefreshOtPriority()
        {
            _comboPriorityScanner.Items.Clear();
            if (selectedconnection.OtScheduledPrioritySupported)
                _comboPriorityScanner.Items.Add(Strings.PriorityScheduled);
            if (selectedconnection.OtLowPrioritySupported)
                _comboPriorityScanner.Items.Add(Strings.PriorityLow);
            if (selectedconnection.OtHighPrioritySupported)
                _comboPriorityScanner.Items.Add(Strings.PriorityHigh);
            if (selectedconnection.OtUrgentPrioritySupported)
                _comboPriorityScanner.Items.Add(Strings.PriorityUrgent);

            // if no valid priority is defined in the EDS-file, standard values shall be used. 
            // see ODVA Test: HD14340
            if (_comboPriorityScanner.Items.Count == 0)
            {
                _comboPriorityScanner.Items.Add(Strings.PriorityScheduled);
                _comboPriorityScanner.Items.Add(Strings.PriorityLow);
                _comboPriorityScanner.Items.Add(Strings.PriorityHigh);
                _comboPriorityScanner.Items.Add(Strings.PriorityUrgent);
            }

            _comboPriorityScanner.DropDownStyle = (_comboPriorityScanner.Items.Count == 1 ? ComboBoxStyle.Simple : ComboBoxStyle.DropDownList);
            _comboPriorityScanner.ReadOnly = _comboPriorityScanner.DropDownStyle == ComboBoxStyle.Simple;
            if (!SetPriority(_comboPriorityScanner, selectedconnection.OtNetworkConnectionParameters.Priority))
            {
                SetPriority(_comboPriorityScanner, ConnectionPriority.SCHEDULED);
            }
        }

        /// <summary>
        /// Works like RefreshOtPriority for the target side, using the To support flags and
        /// ToNetworkConnectionParameters.
        /// </summary>
        private void RefreshToPriority()
        {
            _comboPriorityTarget.Items.Clear();
            if (selectedconnection.ToScheduledPrioritySupported)
                _comboPriorityTarget.Items.Add(Strings.PriorityScheduled);
            if (selectedconnection.ToLowPrioritySupported)
                _comboPriorityTarget.Items.Add(Strings.PriorityLow);
            if (selectedconnection.ToHighPrioritySupported)
                _comboPriorityTarget.Items.Add(Strings.PriorityHigh);
            if (selectedconnection.ToUrgentPrioritySupported)
                _comboPriorityTarget.Items.Add(Strings.PriorityUrgent);

            // if no valid priority is defined in the EDS-file, standard values shall be used. 
            // see ODVA Test: HD14340
            if (_comboPriorityTarget.Items.Count == 0)
            {
                _comboPriorityTarget.Items.Add(Strings.PriorityScheduled);
                _comboPriorityTarget.Items.Add(Strings.PriorityLow);
                _comboPriorityTarget.Items.Add(Strings.PriorityHigh);
                _comboPriorityTarget.Items.Add(Strings.PriorityUrgent);
            }

            _comboPriorityTarget.DropDownStyle = (_comboPriorityTarget.Items.Count == 1 ? ComboBoxStyle.Simple : ComboBoxStyle.DropDownList);
            _comboPriorityTarget.ReadOnly = _comboPriorityTarget.DropDownStyle == ComboBoxStyle.Simple;
            if (!SetPriority(_comboPriorityTarget, selectedconnection.ToNetworkConnectionParameters.Priority))
            {
                SetPriority(_comboPriorityTarget, ConnectionPriority.SCHEDULED);
            }
        }

        /// <summary>
        /// Loads both inhibit times into their boxes. A disabled box, as with a cyclic trigger or
        /// no trigger, is set to 0, and the stored time is zeroed too. A stored time above the box
        /// maximum throws, and the catch shows the maximum instead. The stored value is left
        /// unchanged because ValueChanged is ignored under _bUpdate. Example: a stored 50 with RPI
        /// 20 shows 20 but keeps 50.
        /// </summary>
        private void SetInhibitTime()
        {
            //T>O
            try
            {
                if (_numTransmissionInhibitTarget.Enabled)
                {
                    _numTransmissionInhibitTarget.Value = this.selectedconnection.TransmissionInhibitTarget;
                }
                else
                {
                    _numTransmissionInhibitTarget.Value = 0;
                    this.selectedconnection.TransmissionInhibitTarget = 0;
                }
            }
            catch
            {
                _numTransmissionInhibitTarget.Value = _numTransmissionInhibitTarget.Maximum;
            }
            //O>T
            try
            {
                if (_numTransmissionInhibitScanner.Enabled)
                    _numTransmissionInhibitScanner.Value = this.selectedconnection.TransmissionInhibitScanner;
                else
                {
                    _numTransmissionInhibitScanner.Value = 0;
                    this.selectedconnection.TransmissionInhibitScanner = 0;
                }
            }
            catch
            {
                _numTransmissionInhibitScanner.Value = _numTransmissionInhibitScanner.Maximum;
            }
        }

        //Get selected connection object from form
        public EthernetIpConnection GetForm()
        {
            // Returns the instance the dialog edited, so it holds every change made before OK.
            return this.selectedconnection;
        }

        //Refill content in connectionList view
        private void Refill()
        {
            //Fill _parametersTree with connections from EDS
            _model = new EthernetIPConnectionSelectModel(_parametersTree, false, false);
            // A new model replaces the previous one on every call. Editing an EDS connection shows
            // only that connection. New connections and edited generic ones list the EDS
            // connections that ShouldHideConnection does not filter out.
            _parametersTree.Model = _model;

            //If we are editing a connection that exists and wasn't created on a generic device, just add that connection to the tree view.
            //If the connection is generic and we try to edit it, open it as a new connection
            if (_bEditMode && !selectedconnection.IsGenericConnection)
            {
                _model.AddConnection(this.selectedconnection);
            }
            else
            {
                foreach (EthernetIpConnection connection in _connectionsInEds.Where(
                    connection => !ShouldHideConnection(connection)))
                {
                    _model.AddConnection(connection);
                }
            }
            AdjustColumnWidths();
        }


        /// <summary>
        /// Returns true for rows that must not be offered: generic connections, a safety format in
        /// either direction, and connections supporting neither transport class 0 nor 1. On a
        /// non-generic device, a non-symbolic path is also hidden when it is zero. It is also
        /// hidden when its default EDS path has no parameters and a non-generic configured
        /// connection already equals it. A null DefaultEdsPath makes that test false, so the row
        /// stays visible.
        /// </summary>
        private bool ShouldHideConnection(EthernetIpConnection connection)
        {
            // Filter 
            // - Generic, they will be shown in the generic panel.
            // - Safety
            //   They have to be handled different.
            //   Not creatable this way: error message regarding IO mapping appears when building!
            // - Created not on a generic device
            // -> Only show Default and Non-default

            bool hideConnection = false;

            bool isSupportedTransportClass = connection.SupportedTransportClasses.Class0 || connection.SupportedTransportClasses.Class1;

            if (connection.IsGenericConnection ||
                connection.ToRealTimeFormatEds == RealTimeFormatType.SAFETY ||
                connection.OtRealTimeFormatEds == RealTimeFormatType.SAFETY ||
                !isSupportedTransportClass)
            {
                hideConnection = true;
            }
            else if (!_device.IsGenericDevice && !connection.ConnectionPath.IsSymbolANSI)
            {
                if (connection.ConnectionPath.IsZero)
                    hideConnection = true;
                // hide non-default connections without parameters that are already configured (12092AIo08)
                else if (connection.DefaultEdsPath?.HasParameters() == false)
                    hideConnection = _connectionsInConfig.Any(configConnection =>
                        configConnection.EqualsConnection(connection) && !configConnection.IsGenericConnection);
            }

            return hideConnection;
        }

        /// <summary>
        /// Auto-sizes each column once the rows have been added.
        /// </summary>
        private void AdjustColumnWidths()
        {
            for (int i = 0; i < _parametersTree.Columns.Count; i++)
            {
                _parametersTree.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// Each new selection gets a fresh instance filled from the row's connection through Clone,
        /// and the dialog then edits that instance. An empty selection keeps the current
        /// connection. The editors are then enabled and refreshed.
        /// </summary>
        private void _parametersTree_SelectionChanged(object sender, EventArgs e)
        {
            EthernetIPConnectionSelectNode node = GetSelectedNode();
            if (node != null)
            {
                this.selectedconnection = new EthernetIpConnection(null);
                this.selectedconnection.Clone(node.ItemData);
                EnableDisableControls(true);
                UpdateControls();
            }
        }

        /// <summary>
        /// Returns null when nothing is selected, or when the first selected row's model node is
        /// not an EthernetIPConnectionSelectNode.
        /// </summary>
        private EthernetIPConnectionSelectNode GetSelectedNode()
        {
            if (_parametersTree.SelectedNodes.Count == 0)
                return null;
            TreeTableViewNode node = _parametersTree.SelectedNodes[0];
            return _parametersTree.GetModelNode(node) as EthernetIPConnectionSelectNode;
        }

        /// <summary>
        /// Outside refreshes, stores the RPI and caps both inhibit limits at it. Lowering a
        /// NumericUpDown maximum below its value also lowers the value, which fires the inhibit
        /// handlers. Example: RPI going from 50 to 20 with an inhibit of 30 stores 20 as the
        /// inhibit.
        /// </summary>
        private void _numRPI_ValueChanged(object sender, EventArgs e)
        {
            if (!_bUpdate && this.selectedconnection != null)
            {
                this.selectedconnection.Rpi = (uint)_numRPI.Value;
                _numTransmissionInhibitScanner.Maximum = Math.Min(_numRPI.Value, (decimal)uint.MaxValue / 1000);
                _numTransmissionInhibitTarget.Maximum = Math.Min(_numRPI.Value, (decimal)GetMaxTargetInhibitTimeUs() / 1000);
            }
        }

        /// <summary>
        /// Stores only user changes; the box's minimum of 1 keeps the stored multiplier at 1 or
        /// more.
        /// </summary>
        private void _numHeartbeatMultiplier_ValueChanged(object sender, EventArgs e)
        {
            if (!_bUpdate && this.selectedconnection != null)
            {
                this.selectedconnection.HeartbeatMultiplier = (uint)_numHeartbeatMultiplier.Value;
            }
        }

        /// <summary>
        /// Wired to both SelectedIndexChanged and TextChanged, so every keystroke and every
        /// selection is validated. ToSize changes only when the value is valid.
        /// </summary>
        private void _comboTOSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            uint value;
            if (ValidateTOSize(out value))
            {
                this.selectedconnection.ToSize = value;
            }
        }

        /// <summary>
        /// A plain number is checked against MinimumToSize and MaximumToSize. Enum text such as
        /// "Big (32)" fails to parse, so its value is taken from EnumtypeList at the selected
        /// index. Other non-numeric text is marked as outside limits, except empty text, which
        /// returns false and leaves any earlier mark. Example: limits 4 to 8 and text 10 give the
        /// less-than-8 message.
        /// </summary>
        private bool ValidateTOSize(out uint uiTOSize)
        {
            if (!uint.TryParse(this._comboTOSize.Text, out uiTOSize))
            {
                if (selectedconnection.ToSizeParameter != null &&
                selectedconnection.ToSizeParameter.IsEnumType &&
                this._comboTOSize.SelectedIndex != -1)
                {
                    uiTOSize = (uint)selectedconnection.ToSizeParameter.EnumtypeList[
                        this._comboTOSize.SelectedIndex].EnumValue;
                    errorProvider1.SetError(_comboTOSize, null);
                    return true;
                }
                if (this._comboTOSize.Text.Length != 0)
                {
                    errorProvider1.SetError(this._comboTOSize, Strings.ValueOutsideLimits);
                }
            }
            else if (selectedconnection != null)
            {
                if (uiTOSize < selectedconnection.MinimumToSize)
                {
                    errorProvider1.SetError(_comboTOSize,
                        string.Format(Strings.EnterValueGreaterThan, selectedconnection.MinimumToSize));
                }
                else if (uiTOSize > selectedconnection.MaximumToSize)
                {
                    errorProvider1.SetError(_comboTOSize,
                        string.Format(Strings.EnterValueLessThan, selectedconnection.MaximumToSize));
                }
                else
                {
                    errorProvider1.SetError(_comboTOSize, null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs every validator only for its error marks and discards the values. The OK button,
        /// UpdateControls and several leave and enable handlers rely on it.
        /// </summary>
        private void ValidateInput()
        {
            uint value;

            ValidateTOSize(out value);
            ValidateOTSize(out value);
            ValidateProxyConfigSize(out value);
            ValidateTargetConfigSize(out value);

            CIPObject configObj, consumingObj, producingObj;
            ValidateConnectionPathElements(out configObj, out consumingObj, out producingObj);
            EPath path;
            ValidateConnectionPath(out path);
        }

        /// <summary>
        /// Applies the same rules as ValidateTOSize to the OT size and its own limits.
        /// </summary>
        private bool ValidateOTSize(out uint uiOTSize)
        {
            if (!uint.TryParse(_comboOTSize.Text, out uiOTSize))
            {
                if (selectedconnection.OtSizeParameter != null && selectedconnection.OtSizeParameter.IsEnumType &&
                    this._comboOTSize.SelectedIndex != -1)
                {
                    uiOTSize = (uint)(selectedconnection.OtSizeParameter.EnumtypeList[
                        this._comboOTSize.SelectedIndex].EnumValue);
                    errorProvider1.SetError(_comboOTSize, null);
                    return true;
                }
                if (this._comboOTSize.Text.Length != 0)
                {
                    errorProvider1.SetError(this._comboOTSize, Strings.ValueOutsideLimits);
                }
            }
            else if (selectedconnection != null)
            {
                if (uiOTSize < selectedconnection.MinimumOtSize)
                {
                    errorProvider1.SetError(this._comboOTSize,
                        string.Format(Strings.EnterValueGreaterThan, selectedconnection.MinimumOtSize));
                }
                else if (uiOTSize > selectedconnection.MaximumOtSize)
                {
                    errorProvider1.SetError(this._comboOTSize,
                        string.Format(Strings.EnterValueLessThan, selectedconnection.MaximumOtSize));
                }
                else
                {
                    errorProvider1.SetError(_comboOTSize, null);
                    return true;
                }
            }
            return false;
        }

        private void _comboOTSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            uint value;
            if (ValidateOTSize(out value))
            {
                this.selectedconnection.OtSize = value;
            }
        }


        /// <summary>
        /// Non-numeric text follows the TO size rules. A number is range-checked only when a size
        /// parameter exists, against its Minimum and Maximum strings parsed as uint, and a string
        /// that fails to parse counts as 0. Example: limits "0" and "400" reject 500, and an
        /// unparsable Maximum makes every value above 0 fail. With no parameter, any uint passes.
        /// </summary>
        private bool ValidateProxyConfigSize(out uint proxyConfigSize)
        {
            if (!uint.TryParse(_comboConfig1Size.Text, out proxyConfigSize))
            {
                if (selectedconnection.ProxyConfigParameterSize != null &&
                    selectedconnection.ProxyConfigParameterSize.IsEnumType &&
                    _comboConfig1Size.SelectedIndex != -1)
                {
                    proxyConfigSize = (uint)(selectedconnection.ProxyConfigParameterSize.EnumtypeList[
                        this._comboConfig1Size.SelectedIndex].EnumValue);
                    errorProvider1.SetError(this._comboConfig1Size, null);
                    return true;
                }
                if (this._comboConfig1Size.Text.Length != 0)
                {
                    errorProvider1.SetError(this._comboConfig1Size, Strings.ValueOutsideLimits);
                }
            }
            else
            {
                if (selectedconnection.ProxyConfigParameterSize != null)
                {
                    UInt32.TryParse(selectedconnection.ProxyConfigParameterSize.Maximum, out var max);
                    UInt32.TryParse(selectedconnection.ProxyConfigParameterSize.Minimum, out var min);

                    if ((proxyConfigSize) > max ||
                        (proxyConfigSize) < min)
                    {
                        // take value from Parameter
                        string errorDescr = String.Format(Strings.EnterValueBetweenMinandMax,
                            selectedconnection.ProxyConfigParameterSize.Minimum, selectedconnection.ProxyConfigParameterSize.Maximum);
                        errorProvider1.SetError(_comboConfig1Size, errorDescr);
                        return false;
                    }
                }
                errorProvider1.SetError(this._comboConfig1Size, null);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Stores the proxy config size only when validation accepts it; the handler is also wired
        /// to TextChanged.
        /// </summary>
        private void _comboConfig1Size_SelectedIndexChanged(object sender, EventArgs e)
        {
            uint value;
            if (ValidateProxyConfigSize(out value))
            {
                this.selectedconnection.ProxyConfigSize = value;
            }
        }

        /// <summary>
        /// Applies the same rules as ValidateProxyConfigSize to the target config size, using
        /// TargetConfigParameterSize.
        /// </summary>
        private bool ValidateTargetConfigSize(out uint targetConfigSize)
        {
            if (!uint.TryParse(_comboConfig2Size.Text, out targetConfigSize))
            {
                if (selectedconnection.TargetConfigParameterSize != null &&
                    selectedconnection.TargetConfigParameterSize.IsEnumType &&
                    this._comboConfig2Size.SelectedIndex != -1)
                {
                    targetConfigSize = (uint)(selectedconnection.TargetConfigParameterSize.EnumtypeList[
                        this._comboConfig2Size.SelectedIndex].EnumValue);
                    errorProvider1.SetError(this._comboConfig2Size, null);
                    return true;
                }
                if (this._comboConfig2Size.Text.Length != 0)
                {
                    errorProvider1.SetError(this._comboConfig2Size, Strings.ValueOutsideLimits);
                }
            }
            else
            {
                if (selectedconnection.TargetConfigParameterSize != null)
                {
                    UInt32.TryParse(selectedconnection.TargetConfigParameterSize.Maximum, out var max);
                    UInt32.TryParse(selectedconnection.TargetConfigParameterSize.Minimum, out var min);
                    if ((targetConfigSize) > max ||
                        (targetConfigSize) < min)
                    {
                        // take value from Parameter
                        string errorDescr = String.Format(Strings.EnterValueBetweenMinandMax,
                            selectedconnection.TargetConfigParameterSize.Minimum, selectedconnection.TargetConfigParameterSize.Maximum);
                        errorProvider1.SetError(_comboConfig2Size, errorDescr);
                        return false;
                    }
                }
                errorProvider1.SetError(this._comboConfig2Size, null);
                return true;
            }
            return false;
        }

        private void _comboConfig2Size_SelectedIndexChanged(object sender, EventArgs e)
        {
            uint value;
            if (ValidateTargetConfigSize(out value))
            {
                this.selectedconnection.TargetConfigSize = value;
            }
        }

        /// <summary>
        /// Revalidates first. Nothing happens while ConnectionName is empty. Any error mark shows a
        /// message and keeps the dialog open. Otherwise, missing assemblies are created and their
        /// sizes are taken from ToSize for producing and OtSize for consuming, and then the dialog
        /// closes with OK.
        /// </summary>
        private void _btOK_Click(object sender, EventArgs e)
        {
            ValidateInput();
            if (this.selectedconnection.ConnectionName != string.Empty)
            {
                if (errorProvider1.HasError())
                {
                    APEnvironment.MessageService.Error(
                        Strings.InvalidInputValuesErrorText, Strings.InvalidInputValuesErrorTitle);
                    return;
                }

                if (selectedconnection.ProducingAssembly == null)
                {
                    selectedconnection.ProducingAssembly = new CIPAssembly();
                }

                if (selectedconnection.ConsumingAssembly == null)
                {
                    selectedconnection.ConsumingAssembly = new CIPAssembly();
                }

                selectedconnection.ProducingAssembly.Size = (int)selectedconnection.ToSize;
                selectedconnection.ConsumingAssembly.Size = (int)selectedconnection.OtSize;
                this.Close();
                this.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Stores the trigger type and sets the RPI floor. Application allows inhibit times with a
        /// floor of 1. CoS allows them with a floor of 0. Cyclic zeroes and disables them with a
        /// floor of 1. When either direction has a valid RPI, the floor rises to the larger of
        /// MinOtRpi and MinToRpi. Example: CoS with minimums 2 and 5 gives a floor of 5. Raising
        /// the floor above the current RPI raises the RPI too.
        /// </summary>
        private void _comboTriggerTypeTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            decimal maxInhibit = 0;
            if (_comboTriggerType.Text.Equals(Strings.TransmissionTriggerTypeApplication))
            {
                _numTransmissionInhibitTarget.Enabled = true;
                _numTransmissionInhibitScanner.Enabled = true;
                maxInhibit = 1;
                selectedconnection.ProductionTriggerType = TransmissionTriggerType.APPLICATION;
            }
            else if (_comboTriggerType.Text.Equals(Strings.TransmissionTriggerTypeCos))
            {
                _numTransmissionInhibitTarget.Enabled = true;
                _numTransmissionInhibitScanner.Enabled = true;
                maxInhibit = 0;
                selectedconnection.ProductionTriggerType = TransmissionTriggerType.CHANGEOFSTATE;
            }
            else if (_comboTriggerType.Text.Equals(Strings.TransmissionTriggerTypeCyclic))
            {
                _numTransmissionInhibitTarget.Enabled = false;
                _numTransmissionInhibitTarget.Value = 0;
                _numTransmissionInhibitScanner.Enabled = false;
                _numTransmissionInhibitScanner.Value = 0;
                maxInhibit = 1;
                selectedconnection.ProductionTriggerType = TransmissionTriggerType.CYCLIC;
            }
            if (selectedconnection.OtRpiValid || selectedconnection.ToRpiValid)
            {
                var minValidRpi = (decimal)Math.Max(selectedconnection.MinOtRpi, selectedconnection.MinToRpi);
                maxInhibit = Math.Max(maxInhibit, minValidRpi);
            }
            _numRPI.Minimum = maxInhibit;
        }

        /// <summary>
        /// Maps the shown text to the OT connection type; text that matches none of the three
        /// changes nothing. It ignores _bUpdate, so selections made by UpdateControls are written
        /// too.
        /// </summary>
        private void _comboModeScanner_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_comboModeScanner.Text.Equals(Strings.TransmissionModeNull))
            {
                this.selectedconnection.OtNetworkConnectionParameters.ConnectionType = ConnectionType.NULL;
            }
            else if (_comboModeScanner.Text.Equals(Strings.TransmissionModeMulticast))
            {
                this.selectedconnection.OtNetworkConnectionParameters.ConnectionType = ConnectionType.MULTICAST;
            }
            else if (_comboModeScanner.Text.Equals(Strings.TransmissionModePoint2Point))
            {
                this.selectedconnection.OtNetworkConnectionParameters.ConnectionType = ConnectionType.POINT2POINT;
            }
        }

        /// <summary>
        /// Maps the shown text to the OT size type; it also runs for selections made by
        /// UpdateControls.
        /// </summary>
        private void _comboTypeScanner_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_comboTypeScanner.Text.Equals(Strings.TransmissionTypeFixed))
            {
                this.selectedconnection.OtNetworkConnectionParameters.SizeType = TransmissionType.FIXED;
            }
            else if (_comboTypeScanner.Text.Equals(Strings.TransmissionTypeVariable))
            {
                this.selectedconnection.OtNetworkConnectionParameters.SizeType = TransmissionType.VARIABLE;
            }
        }

        /// <summary>
        /// Maps the shown text to the TO connection type, in the same way as the scanner-side
        /// handler.
        /// </summary>
        private void _comboModeTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_comboModeTarget.Text.Equals(Strings.TransmissionModeNull))
            {
                this.selectedconnection.ToNetworkConnectionParameters.ConnectionType = ConnectionType.NULL;
            }
            else if (_comboModeTarget.Text.Equals(Strings.TransmissionModeMulticast))
            {
                this.selectedconnection.ToNetworkConnectionParameters.ConnectionType = ConnectionType.MULTICAST;
            }
            else if (_comboModeTarget.Text.Equals(Strings.TransmissionModePoint2Point))
            {
                this.selectedconnection.ToNetworkConnectionParameters.ConnectionType = ConnectionType.POINT2POINT;
            }
        }

        /// <summary>
        /// Maps the shown text to the TO size type, in the same way as the scanner-side handler.
        /// </summary>
        private void _comboTypeTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_comboTypeTarget.Text.Equals(Strings.TransmissionTypeFixed))
            {
                this.selectedconnection.ToNetworkConnectionParameters.SizeType = TransmissionType.FIXED;
            }
            else if (_comboTypeTarget.Text.Equals(Strings.TransmissionTypeVariable))
            {
                this.selectedconnection.ToNetworkConnectionParameters.SizeType = TransmissionType.VARIABLE;
            }
        }

        /// <summary>
        /// Stores only user changes. Clamping caused by a lower RPI also arrives here when no
        /// refresh is running.
        /// </summary>
        private void _numTransmissionInhibitTarget_ValueChanged(object sender, EventArgs e)
        {
            if (!this._bUpdate)
            {
                this.selectedconnection.TransmissionInhibitTarget = (uint)_numTransmissionInhibitTarget.Value;
            }
        }

        /// <summary>
        /// Any text other than exclusive owner, input only or listen only marks both directions as
        /// redundant owner. Only generic connections change ApplicationType here. Input-only and
        /// listen-only set the OT size text to 0, which the TextChanged handler validates and
        /// stores, and disable the box, which triggers revalidation through EnabledChanged.
        /// </summary>
        private void _comboTransportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_comboTransportType.Text == Strings.TransportTypeExclusiveOwner ||
                _comboTransportType.Text == Strings.TransportTypeInputOnly ||
                _comboTransportType.Text == Strings.TransportTypeListenOnly)
            {
                selectedconnection.OtNetworkConnectionParameters.IsRedundantOwner = false;
                selectedconnection.ToNetworkConnectionParameters.IsRedundantOwner = false;
            }
            else
            {
                selectedconnection.OtNetworkConnectionParameters.IsRedundantOwner = true;
                selectedconnection.ToNetworkConnectionParameters.IsRedundantOwner = true;
            }

            if (this._rbGenericConnection.Checked)
            {
                if (_comboTransportType.Text == Strings.TransportTypeRedundantOwner)
                {
                    this.selectedconnection.ApplicationType = ApplicationType.REDUNDANTOWNER;
                    this._comboOTSize.Enabled = true;
                }
                else if (_comboTransportType.Text == Strings.TransportTypeExclusiveOwner)
                {
                    this.selectedconnection.ApplicationType = ApplicationType.EXCLUSIVEOWNER;
                    this._comboOTSize.Enabled = true;
                }
                else if (_comboTransportType.Text == Strings.TransportTypeInputOnly)
                {
                    this.selectedconnection.ApplicationType = ApplicationType.INPUTONLY;
                    this._comboOTSize.Text = "0";
                    this._comboOTSize.Enabled = false;
                }
                else if (_comboTransportType.Text == Strings.TransportTypeListenOnly)
                {
                    this.selectedconnection.ApplicationType = ApplicationType.LISTENONLY;
                    this._comboOTSize.Text = "0";
                    this._comboOTSize.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Only the heartbeat format enables the heartbeat multiplier. The zero-length format
        /// requires variable size, so Variable is selected (and added first if missing), the type
        /// box is locked, and the size type is stored directly.
        /// </summary>
        private void _comboRealTimeFormatScanner_SelectedIndexChanged(object sender, EventArgs e)
        {
            _numHeartbeatMultiplier.Enabled = false;
            _comboTypeScanner.Enabled = true;
            if (_comboRealTimeFormatScanner.Text == Strings.RealTimeFormat32BitRunIdle)
                this.selectedconnection.OtRealTimeFormat = RealTimeFormatType.RUN_IDLE_32BIT;
            else if (_comboRealTimeFormatScanner.Text == Strings.RealTimeFormatPureData)
                this.selectedconnection.OtRealTimeFormat = RealTimeFormatType.PURE_DATA;
            else if (_comboRealTimeFormatScanner.Text == Strings.RealTimeFormatHeartbeat)
            {
                this.selectedconnection.OtRealTimeFormat = RealTimeFormatType.HEARTBEAT;
                _numHeartbeatMultiplier.Enabled = true;
            }
            else if (_comboRealTimeFormatScanner.Text == Strings.RealTimeFormatZeroLength)
            {
                this.selectedconnection.OtRealTimeFormat = RealTimeFormatType.IDLE_WITH_ZERO_LENGTH_PACKET;
                _comboTypeScanner.SelectedIndex = _comboTypeScanner.FindStringExact(Strings.TransmissionTypeVariable);
                if (_comboTypeScanner.SelectedIndex < 0)
                {
                    _comboTypeScanner.Items.Add(Strings.TransmissionTypeVariable);
                    _comboTypeScanner.SelectedIndex = _comboTypeScanner.FindStringExact(Strings.TransmissionTypeVariable);
                }
                _comboTypeScanner.Enabled = false;
                this.selectedconnection.OtNetworkConnectionParameters.SizeType = TransmissionType.VARIABLE;
            }
        }

        /// <summary>
        /// Works like the scanner-side handler for the target format, without the heartbeat
        /// multiplier.
        /// </summary>
        private void _comboRealTimeFormatTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            _comboTypeTarget.Enabled = true;
            if (_comboRealTimeFormatTarget.Text == Strings.RealTimeFormat32BitRunIdle)
                this.selectedconnection.ToRealTimeFormat = RealTimeFormatType.RUN_IDLE_32BIT;
            else if (_comboRealTimeFormatTarget.Text == Strings.RealTimeFormatPureData)
                this.selectedconnection.ToRealTimeFormat = RealTimeFormatType.PURE_DATA;
            else if (_comboRealTimeFormatTarget.Text == Strings.RealTimeFormatHeartbeat)
                this.selectedconnection.ToRealTimeFormat = RealTimeFormatType.HEARTBEAT;
            else if (_comboRealTimeFormatTarget.Text == Strings.RealTimeFormatZeroLength)
            {
                this.selectedconnection.ToRealTimeFormat = RealTimeFormatType.IDLE_WITH_ZERO_LENGTH_PACKET;
                _comboTypeTarget.SelectedIndex = _comboTypeTarget.FindStringExact(Strings.TransmissionTypeVariable);
                if (_comboTypeTarget.SelectedIndex < 0)
                {
                    _comboTypeTarget.Items.Add(Strings.TransmissionTypeVariable);
                    _comboTypeTarget.SelectedIndex = _comboTypeTarget.FindStringExact(Strings.TransmissionTypeVariable);
                }
                _comboTypeTarget.Enabled = false;
                this.selectedconnection.ToNetworkConnectionParameters.SizeType = TransmissionType.VARIABLE;
            }
        }

        /// <summary>
        /// Stores the list index, not the number shown: picking 64 stores 4.
        /// </summary>
        private void _comboTimeOutMultiplier_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.selectedconnection.TimeoutMultiplier = (byte)_comboTimeOutMultiplier.SelectedIndex;
        }

        /// <summary>
        /// Stores only user changes, not values set during a refresh.
        /// </summary>
        private void _numTransmissionInhibitScanner_ValueChanged(object sender, EventArgs e)
        {
            if (!this._bUpdate)
                this.selectedconnection.TransmissionInhibitScanner = (uint)_numTransmissionInhibitScanner.Value;
        }

        /// <summary>
        /// In new mode, checking the generic radio builds a new connection from the device's
        /// generic connection template through Clone and carries the current settings over with
        /// CopySettingsFrom. It then picks the path mode: tag for a symbolic path, otherwise
        /// manual, or auto-generate when the path box is empty. The edit-instance button is enabled
        /// only when the EDS has connections. In edit mode both panels are hidden. UpdateControls
        /// runs on every change, including unchecking.
        /// </summary>
        private void _rbGenericConnection_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbGenericConnection.Checked)
            {
                _pnMainPanel.SuspendLayout();

                if (!this._bEditMode)
                {
                    EthernetIpConnection c = new EthernetIpConnection(null);
                    c.Clone(this._device.DeviceOptions.GenericConnection);
                    c.CopySettingsFrom(this.selectedconnection);
                    this.selectedconnection = c;

                    // Set on Transport class 1.
                    if (this.selectedconnection.ConnectionPath.IsSymbolANSI)
                        this._rbConnectionTag.Checked = true;

                    this._pnDefaultConnection.Visible = false;
                    this._pnGenericConnection.Visible = true;

                    if (_connectionsInEds.Count > 0)
                        _btnEditConfigInstance.Enabled = true;
                    else
                        _btnEditConfigInstance.Enabled = false;

                    if (this.selectedconnection.ConnectionPath.IsSymbolANSI)
                        this._rbConnectionTag.Checked = true;
                    else
                        this._rbManualTypePath.Checked = true;

                    if (_tbGenericConnectionPath.Text == string.Empty)
                    {
                        if (this.selectedconnection.ConnectionPath.IsSymbolANSI)
                            this._rbConnectionTag.Checked = true;
                        else
                            this._rbAutoGeneratePath.Checked = true;
                    }
                }
                else
                {
                    this._pnDefaultConnection.Visible = false;
                    this._pnGenericConnection.Visible = false;
                }
                _pnMainPanel.ResumeLayout();
            }
            this.UpdateControls();
        }

        /// <summary>
        /// In new mode it shows the tree, unchecks the three path element boxes and selects auto
        /// path; their handlers run when no refresh is active. It then reselects the first row,
        /// which replaces selectedconnection, and refreshes. In edit mode both panels are hidden.
        /// Unchecking this radio does nothing here.
        /// </summary>
        private void _rbDefaultConnection_CheckedChanged(object sender, EventArgs e)
        {
            if (_rbDefaultConnection.Checked)
            {
                _pnMainPanel.SuspendLayout();

                _btOK.Enabled = true;
                if (!this._bEditMode)
                {
                    this._pnGenericConnection.Visible = false;
                    this._pnDefaultConnection.Visible = true;

                    _chkConfigAssembly.Checked = false;
                    _chkConsumingPoint.Checked = false;
                    _chkProducingPoint.Checked = false;
                    _rbAutoGeneratePath.Checked = true;

                    _parametersTree.DeselectAll();
                    if (this._parametersTree.GetNodeCount(false) > 0)
                        _parametersTree.Nodes[0].Selected = true;

                    this.UpdateControls();
                }
                else
                {
                    this._pnDefaultConnection.Visible = false;
                    this._pnGenericConnection.Visible = false;
                }
                _pnMainPanel.ResumeLayout();
            }
        }

        /// <summary>
        /// When the radio becomes checked outside a refresh, the path is rebuilt from the element
        /// fields before the controls are refreshed.
        /// </summary>
        private void _rbAutoGeneratePath_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bUpdate)
            {
                if (this._rbAutoGeneratePath.Checked)
                    this.ConnectionPathElementChanged(null, null);

                this.UpdateControls();
            }
        }

        /// <summary>
        /// The refresh makes the path box editable and disables the element panel.
        /// </summary>
        private void _rbManualTypePath_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bUpdate)
                this.UpdateControls();
        }

        /// <summary>
        /// Switching to tag mode converts a non-symbolic path with SetEPath. Leaving tag mode
        /// replaces a symbolic path whose text is empty with a new padded EPath, while a non-empty
        /// tag is kept.
        /// </summary>
        private void _rbConnectionTag_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bUpdate)
            {
                if (this._rbConnectionTag.Checked)
                {
                    if (!this.selectedconnection.ConnectionPath.IsSymbolANSI)
                        this.selectedconnection.ConnectionPath.SetEPath("SYMBOL_ANSI", false);
                }
                else
                {
                    if (this.selectedconnection.ConnectionPath.IsSymbolANSI && this.selectedconnection.ConnectionPath.ToString() == string.Empty)
                        this.selectedconnection.ConnectionPath = new EPath(EPath.EPathType.PADDED);
                }
                this.UpdateControls();
            }
        }

        /// <summary>
        /// Each element check box enables its field panel and rebuilds the path, so an unchecked
        /// element is left out of it.
        /// </summary>
        private void _chkConfigAssembly_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bUpdate)
            {
                this._pnConfigPath.Enabled = this._chkConfigAssembly.Checked;
                this.ConnectionPathElementChanged(null, null);
            }
        }

        private void _chkConsumingPoint_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bUpdate)
            {
                this._pnConsumptionPath.Enabled = this._chkConsumingPoint.Checked;
                this.ConnectionPathElementChanged(null, null);
            }
        }

        private void _chkProducingPoint_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bUpdate)
            {
                this._pnProductionPath.Enabled = this._chkProducingPoint.Checked;
                this.ConnectionPathElementChanged(null, null);
            }
        }

        /// <summary>
        /// The OT, TO and target config size boxes revalidate when focus leaves them.
        /// </summary>
        private void SizeElementLeaved(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        /// <summary>
        /// The nine path element boxes revalidate when focus leaves them and when they are enabled
        /// or disabled.
        /// </summary>
        private void ConnectionPathElementLeaved(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        /// <summary>
        /// Builds the config, consuming and producing objects from the hex fields, only in generic
        /// auto-path mode. For each checked element, class and attribute parse as ushort and
        /// instance as uint, as hex without a prefix. Each failing field gets an InvalidValue mark
        /// unless it is empty, and any failing field makes that object null. Example: class "4",
        /// instance "64" and attribute "3" give Class 4, Instance 100 and Attribute 3.
        /// </summary>
        private void ValidateConnectionPathElements(out CIPObject configObj,
            out CIPObject consumingObj, out CIPObject producingObj)
        {
            bool returnNull = false;
            configObj = null;
            consumingObj = null;
            producingObj = null;

            if (this._rbGenericConnection.Checked && this._rbAutoGeneratePath.Checked)
            {
                // configuration instance
                if (_chkConfigAssembly.Checked)
                {
                    // The configuration element is a generic object, while the consuming and
                    // producing elements are connection points.
                    configObj = new CIPObject(CIPObject.CipObjectType.GENERIC_OBJECT);
                    // set class
                    if (ushort.TryParse(this._tbConfigClass.Text, System.Globalization.NumberStyles.HexNumber, null, out var value))
                    {
                        configObj.Class = value;
                        this.errorProvider1.SetError(_tbConfigClass, "");
                    }
                    else
                    {
                        if (_tbConfigClass.Text != "")
                            this.errorProvider1.SetError(_tbConfigClass, Strings.InvalidValue);

                        returnNull = true;
                    }

                    // set instance
                    if (uint.TryParse(this._tbConfigID.Text, System.Globalization.NumberStyles.HexNumber, null, out uint instanceValue))
                    {
                        configObj.Instance = instanceValue;
                        this.errorProvider1.SetError(_tbConfigID, "");
                    }
                    else
                    {
                        if (_tbConfigID.Text != "")
                            this.errorProvider1.SetError(_tbConfigID, Strings.InvalidValue);

                        returnNull = true;
                    }

                    // set attribute
                    if (ushort.TryParse(this._tbConfigAttribute.Text, System.Globalization.NumberStyles.HexNumber, null, out ushort attributeValue))
                    {
                        configObj.Attribute = attributeValue;
                        this.errorProvider1.SetError(_tbConfigAttribute, "");
                    }
                    else
                    {
                        if (_tbConfigAttribute.Text != "")
                            this.errorProvider1.SetError(_tbConfigAttribute, Strings.InvalidValue);

                        returnNull = true;
                    }

                    // The flag is cleared again so that the consumption element starts without
                    // inheriting a config failure.
                    if (returnNull)
                    {
                        configObj = null;
                        returnNull = false;
                    }
                }
                else // reset old errors if we don't see them anymore
                {
                    this.errorProvider1.SetError(_tbConfigClass, "");
                    this.errorProvider1.SetError(_tbConfigID, "");
                    this.errorProvider1.SetError(_tbConfigAttribute, "");
                }

                // consumption instance
                if (_chkConsumingPoint.Checked)
                {
                    consumingObj = new CIPObject(CIPObject.CipObjectType.CONNECTION_POINT);
                    // set Class
                    if (ushort.TryParse(this._tbConsumptionClass.Text, System.Globalization.NumberStyles.HexNumber, null, out ushort value))
                    {
                        consumingObj.Class = value;
                        this.errorProvider1.SetError(_tbConsumptionClass, "");
                    }
                    else
                    {
                        if (_tbConsumptionClass.Text != "")
                            this.errorProvider1.SetError(_tbConsumptionClass, Strings.InvalidValue);

                        returnNull = true;
                    }

                    // set instance
                    if (uint.TryParse(this._tbConsumptionID.Text, System.Globalization.NumberStyles.HexNumber, null, out uint instanceValue))
                    {
                        consumingObj.Instance = instanceValue;
                        this.errorProvider1.SetError(_tbConsumptionID, "");
                    }
                    else
                    {
                        if (_tbConsumptionID.Text != "")
                            this.errorProvider1.SetError(_tbConsumptionID, Strings.InvalidValue);

                        returnNull = true;
                    }

                    // set attribute
                    if (ushort.TryParse(this._tbConsumptionAttribute.Text, System.Globalization.NumberStyles.HexNumber, null, out ushort attributeValue))
                    {
                        consumingObj.Attribute = attributeValue;
                        this.errorProvider1.SetError(_tbConsumptionAttribute, "");
                    }
                    else
                    {
                        if (_tbConsumptionAttribute.Text != "")
                            this.errorProvider1.SetError(_tbConsumptionAttribute, Strings.InvalidValue);

                        returnNull = true;
                    }

                    if (returnNull)
                    {
                        consumingObj = null;
                        returnNull = false;
                    }
                }
                else // reset old errors if we don't see them anymore
                {
                    this.errorProvider1.SetError(_tbConsumptionClass, "");
                    this.errorProvider1.SetError(_tbConsumptionID, "");
                    this.errorProvider1.SetError(_tbConsumptionAttribute, "");
                }


                // production
                if (_chkProducingPoint.Checked)
                {
                    producingObj = new CIPObject(CIPObject.CipObjectType.CONNECTION_POINT);
                    // set class
                    if (ushort.TryParse(this._tbProductionClass.Text, System.Globalization.NumberStyles.HexNumber, null, out ushort value))
                    {
                        producingObj.Class = value;
                        this.errorProvider1.SetError(_tbProductionClass, "");
                    }
                    else
                    {
                        if (_tbProductionClass.Text != "")
                            this.errorProvider1.SetError(_tbProductionClass, Strings.InvalidValue);

                        returnNull = true;
                    }

                    // set instance
                    if (uint.TryParse(this._tbProductionID.Text, System.Globalization.NumberStyles.HexNumber, null, out uint instanceValue))
                    {
                        producingObj.Instance = instanceValue;
                        this.errorProvider1.SetError(_tbProductionID, "");
                    }
                    else
                    {
                        if (_tbProductionID.Text != "")
                            this.errorProvider1.SetError(_tbProductionID, Strings.InvalidValue);

                        returnNull = true;
                    }

                    // set attribute
                    if (ushort.TryParse(this._tbProductionAttribute.Text, System.Globalization.NumberStyles.HexNumber, null, out ushort attributeValue))
                    {
                        producingObj.Attribute = attributeValue;
                        this.errorProvider1.SetError(_tbProductionAttribute, "");
                    }
                    else
                    {
                        if (_tbProductionAttribute.Text != "")
                            this.errorProvider1.SetError(_tbProductionAttribute, Strings.InvalidValue);

                        returnNull = true;
                    }

                    if (returnNull)
                    {
                        producingObj = null;
                        return;
                    }
                }
                else // reset old errors if we don't see them anymore
                {
                    this.errorProvider1.SetError(_tbProductionClass, "");
                    this.errorProvider1.SetError(_tbProductionID, "");
                    this.errorProvider1.SetError(_tbProductionAttribute, "");
                }
            }
            else
            {
                // reset old errors if we don't see them anymore
                this.errorProvider1.SetError(this._tbConfigClass, "");
                this.errorProvider1.SetError(this._tbConfigID, "");
                this.errorProvider1.SetError(this._tbConfigAttribute, "");

                this.errorProvider1.SetError(this._tbConsumptionClass, "");
                this.errorProvider1.SetError(this._tbConsumptionID, "");
                this.errorProvider1.SetError(this._tbConsumptionAttribute, "");

                this.errorProvider1.SetError(this._tbProductionClass, "");
                this.errorProvider1.SetError(this._tbProductionID, "");
                this.errorProvider1.SetError(this._tbProductionAttribute, "");
            }
        }

        /// <summary>
        /// Wired to TextChanged of the nine element boxes and called by the check box and auto
        /// radio handlers. It rebuilds the path from the three objects, nulls included, then
        /// refreshes. The refresh writes the path text and so runs _tbConnectionPath_TextChanged.
        /// </summary>
        private void ConnectionPathElementChanged(object sender, EventArgs e)
        {
            CIPObject configObj, consumingObj, productionObj;
            this.ValidateConnectionPathElements(out configObj, out consumingObj, out productionObj);
            this.selectedconnection.ConnectionPath.SetEPath(configObj, consumingObj, productionObj);
            this.UpdateControls();
        }

        /// <summary>
        /// Outside tag mode (the same test as IsSymbolAnsi), only hex digits, whitespace and
        /// control keys are accepted, and letters are uppercased: 'a' becomes 'A', and 'g' is
        /// rejected. In tag mode every key passes.
        /// </summary>
        private void _HexPath_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(this._rbGenericConnection.Checked && this._rbConnectionTag.Checked || !this._rbGenericConnection.Checked && this.selectedconnection.ConnectionPath.IsSymbolANSI))
            {
                if (char.IsWhiteSpace(e.KeyChar) || char.IsControl(e.KeyChar))
                    return;

                //clear invalid chars
                char value = Char.ToUpperInvariant(e.KeyChar);
                if (!(char.IsDigit(value) || value == 'A' || value == 'B' || value == 'C' || value == 'D' || value == 'E' || value == 'F'))
                {
                    e.Handled = true;
                }
                else
                {
                    e.KeyChar = value;
                }
            }
        }

        /// <summary>
        /// Element boxes accept hex digits and control keys and uppercase the letters. Whitespace
        /// is rejected, unlike in the path box.
        /// </summary>
        private void _Hex_KeyPress(object sender, KeyPressEventArgs e)
        {
            //clear invalid chars
            char value = Char.ToUpperInvariant(e.KeyChar);
            if (!(char.IsDigit(value) || value == 'A' || value == 'B' || value == 'C' || value == 'D' || value == 'E' || value == 'F' || char.IsControl(value)))
            {
                e.Handled = true;
            }
            else
            {
                e.KeyChar = value;
            }
        }

        /// <summary>
        /// Only digits and control keys pass, so no sign or decimal separator can be typed.
        /// </summary>
        private void _Decimal_KeyPress(object sender, KeyPressEventArgs e)
        {
            //clear invalid chars
            if (!char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Validates the connectionpath
        /// </summary>
        private void ValidateConnectionPath(out EPath path)
        {
            // Parses the path box text into a new padded EPath filled from the current path
            // through Clone. If the text is valid and the box is visible in tag mode, a tag found
            // in _htTagsUsed is marked as a duplicate; otherwise both marks are cleared. If the
            // text is invalid and the box is visible, blank text gets a no-path or invalid-tag
            // message and other text gets InvalidFormat. The parsed path is returned even when
            // invalid.
            path = new EPath(EPath.EPathType.PADDED);
            path.Clone(this.selectedconnection.ConnectionPath);
            var isPathValid = path.SetEPath(this._tbGenericConnectionPath.Text, false, this.IsSymbolAnsi);

            if (isPathValid)
                if (this._tbGenericConnectionPath.Visible
                && this.IsSymbolAnsi
                && this._htTagsUsed.Contains(path.ToString()))
                    this.errorProvider1.SetError(this._tbGenericConnectionPath, Strings.DuplicateConnectionTag);
                else
                {
                    errorProvider1.SetError(_tbGenericConnectionPath, "");
                    errorProvider1.SetError(_rbAutoGeneratePath, "");
                    return;
                }
            else
            {
                if (_tbGenericConnectionPath.Visible)
                {
                    if (string.IsNullOrWhiteSpace(_tbGenericConnectionPath.Text))
                    {
                        var errorMessage = this.IsSymbolAnsi ? Strings.InvalidConnectionTag : Strings.NoConnectionPathSpecified;

                        // In generic auto-path mode the path comes from the element fields, so the
                        // missing-path mark goes on the auto radio rather than on the read-only
                        // box.
                        if (_rbGenericConnection.Checked && _rbAutoGeneratePath.Checked)
                        {
                            errorProvider1.SetError(this._rbAutoGeneratePath, errorMessage);
                            errorProvider1.SetError(_tbGenericConnectionPath, "");
                        }
                        else
                        {
                            errorProvider1.SetError(this._tbGenericConnectionPath, errorMessage);
                            errorProvider1.SetError(_rbAutoGeneratePath, "");
                        }
                    }
                    else
                    {
                        this.errorProvider1.SetError(this._tbGenericConnectionPath, Strings.InvalidFormat);
                    }
                }
                else
                {
                    errorProvider1.SetError(_tbGenericConnectionPath, "");
                    errorProvider1.SetError(_rbAutoGeneratePath, "");
                }
            }
        }

        /// <summary>
        /// Tag mode means the tag radio for generic connections, or a symbolic stored path for EDS
        /// connections.
        /// </summary>
        private bool IsSymbolAnsi
        {
            get
            {
                return this._rbGenericConnection.Checked && this._rbConnectionTag.Checked
                       || !this._rbGenericConnection.Checked && this.selectedconnection.ConnectionPath.IsSymbolANSI;
            }
        }

        /// <summary>
        /// Every text change validates the text and assigns the parsed path, whether or not parsing
        /// succeeded.
        /// </summary>
        private void _tbConnectionPath_TextChanged(object sender, EventArgs e)
        {
            ValidateConnectionPath(out EPath connectionPath);
            this.selectedconnection.ConnectionPath = connectionPath;
        }

        /// <summary>
        /// On leave, outside a refresh, the controls are rebuilt and the path text is rewritten
        /// from the stored path.
        /// </summary>
        private void _tbConnectionPath_Leave(object sender, EventArgs e)
        {
            if (!this._bUpdate)
                this.UpdateControls();
        }

        /// <summary>
        /// Enabling or disabling a size box revalidates, so its error mark follows the new state.
        /// </summary>
        private void ResetErrorOnEnableChanged(object sender, EventArgs e)
        {
            this.ValidateInput();
        }

        public bool HasOnlineMode => true;

        public string PageIdentifier => "EtherNetIPConnectionForm";

        /// <summary>
        /// Maps the target priority text to the enum. It ignores _bUpdate, so selections made by
        /// RefreshToPriority are stored as well.
        /// </summary>
        private void _comboPriorityTarget_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_comboPriorityTarget.Text == Strings.PriorityScheduled)
            {
                this.selectedconnection.ToNetworkConnectionParameters.Priority = ConnectionPriority.SCHEDULED;
            }
            else if (_comboPriorityTarget.Text == Strings.PriorityLow)
            {
                this.selectedconnection.ToNetworkConnectionParameters.Priority = ConnectionPriority.LOW_PRIORITY;
            }
            else if (_comboPriorityTarget.Text == Strings.PriorityHigh)
            {
                this.selectedconnection.ToNetworkConnectionParameters.Priority = ConnectionPriority.HIGH_PRIORITY;
            }
            else if (_comboPriorityTarget.Text == Strings.PriorityUrgent)
            {
                this.selectedconnection.ToNetworkConnectionParameters.Priority = ConnectionPriority.URGENT;
            }
        }

        /// <summary>
        /// Maps the scanner priority text to the enum. It ignores _bUpdate, so selections made by
        /// RefreshOtPriority are stored as well.
        /// </summary>
        private void _comboPriorityScanner_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_comboPriorityScanner.Text == Strings.PriorityScheduled)
            {
                this.selectedconnection.OtNetworkConnectionParameters.Priority = ConnectionPriority.SCHEDULED;
            }
            else if (_comboPriorityScanner.Text == Strings.PriorityLow)
            {
                this.selectedconnection.OtNetworkConnectionParameters.Priority = ConnectionPriority.LOW_PRIORITY;
            }
            else if (_comboPriorityScanner.Text == Strings.PriorityHigh)
            {
                this.selectedconnection.OtNetworkConnectionParameters.Priority = ConnectionPriority.HIGH_PRIORITY;
            }
            else if (_comboPriorityScanner.Text == Strings.PriorityUrgent)
            {
                this.selectedconnection.OtNetworkConnectionParameters.Priority = ConnectionPriority.URGENT;
            }
        }
    }
}
