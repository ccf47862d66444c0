/*
 * Edits the general settings of one PROFINET IO slave device: station name, MAC address,
 * shared-device and fast-startup options, IP and communication settings, and optionally a live
 * diagnostic status. register must run first, because it sets the editor, creates the
 * SlaveParameterModel and its UpdateHandler, hands the model to the IP and communication child
 * controls and starts watchpoint monitoring when ShowPNIOStatus is set. Reload fills the model
 * from the PNIOConfig and connector. User edits flow into the model through handlers guarded by
 * updateGui. Every model PropertyChanged redisplays all fields and revalidates them. Save writes
 * through the user-parameter controller and the update handler, then applies a changed station
 * name to the configuration.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Commands;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Depovisitor;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor.Depovisitor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ProfinetIO.IOControllerWin;
using PELTELOR.ElreVia.Core.NodesService;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls {
    [AssociatedOnlineHelpTopicAttribute("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_device_general.htm")]
    public partial class SlaveConfigControl : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor {
        /// <summary>
        /// Default options apply until register replaces them with the project's configOptions;
        /// ShowPNIOStatus decides both status panel visibility and whether monitoring starts.
        /// </summary>
        private ConfigOptions _options = new ConfigOptions();
        private bool _IsOnline;
        private bool _IsHidden;
        /// <summary>
        /// Holds the watchpoints built in CreateWatchpoints; they are removed when monitoring
        /// stops.
        /// </summary>
        private WatchpointManager wm = new WatchpointManager();
        private PNIOMasterConfigConnectorEditorBase _editor;
        private UpdateHandler slaveUpdateHandler;
        private SlaveParameterModel slaveModel;
        private WatchpointMonitor watchpointMonitor;
        /// <summary>
        /// Station name as the user typed it or as decoded from the model; the model itself keeps
        /// the encoded form.
        /// </summary>
        internal String visibleStationName = string.Empty;

        public SlaveConfigControl() {

            InitializeComponent();

            // Scales the designer scroll size by the DPI ratio, so at 144 dpi a width of 400
            // becomes 600; at any DPI other than 96 the table loses its bottom and right anchors
            // and keeps its own size instead of stretching.
            using (Graphics graphics = CreateGraphics()) {
                AutoScrollMinSize = new Size((int)(graphics.DpiX / 96f * AutoScrollMinSize.Width), (int)(graphics.DpiY / 96f * AutoScrollMinSize.Height));
                if (graphics.DpiX != 96f || graphics.DpiY != 96f) {
                    tableLayoutPanel.Anchor &= ~(AnchorStyles.Bottom | AnchorStyles.Right);
                }
            }
        }

        #region IEditorPage Members

        public Control Control {
            get { return this; }
        }

        public Icon Icon {
            get { return null; }
        }

        public String PageName {
            get { return Strings.PNIOParametersPage_Name; }
        }

        public String PageIdentifier {
            get { return "PNIOSlaveParameters"; }
        }

        #endregion

        #region IEditorPageAppearance2 Members

        public bool HasOnlineMode {
            get { return false; }
        }

        public IList<Control> OnlineModeExcludeList {
            get {
                // A new list is built on each call, so callers get their own copy.
                Control[] list = new Control[] { _userParameterControl, _StatusTextBox, _StatusDescTextBox };
                return new List<Control>(list);
            }
        }

        #endregion

        #region IEditorPageAppearance Members

        /// <summary>
        /// The flag is passed to the communication control and the user-parameter controller, but
        /// not to the IP parameter control.
        /// </summary>
        public bool IsOnline {
            get { return _IsOnline; }
            set {
                _IsOnline = value;
                _CommunicationControl.IsOnline = value;
                _userParameterControl.Controller.IsOnline = value;
            }
        }

        /// <summary>
        /// Becoming visible triggers a full validation, so error marks catch up with changes made
        /// while the page was hidden.
        /// </summary>
        public bool IsHidden {
            get {
                return _IsHidden;
            }
            set {
                _IsHidden = value;
                if (!value)
                    ValidateInput();
            }
        }

        #endregion

        /// <summary>
        /// Must run before Reload, Save or validation, since those all read _editor and slaveModel.
        /// </summary>
        internal void register(PNIOSlaveConnectorEditor editor) {

            this._editor = editor;

            PNIOConfig pNIOConfig = this._editor.GetPNConfig();
            if (pNIOConfig != null) {
                _options = pNIOConfig.configOptions;
                _StatusPanel.Visible = _options.ShowPNIOStatus;
            }

            _userParameterControl.register(editor, true);

            this.slaveModel = new SlaveParameterModel();
            this.slaveUpdateHandler = new UpdateHandler(editor, this.slaveModel);

            // Any model property change redraws every field and reruns all validators, which keeps
            // child controls and error marks in step with the model.
            this.slaveModel.PropertyChanged += (
                delegate {
                    this.DisplayModelValues();
                    this.ValidateInput();
                }
            );


            _CommunicationControl.Init(this.slaveModel);
            _IpParameterControl.Init(this.slaveModel);

            if (_options.ShowPNIOStatus) {

                // Starts with blank, offline status text until a watchpoint reports a value.
                UpdateStatus(UInt32.MaxValue, false);

                this.watchpointMonitor = new WatchpointMonitor(editor.projectHandle, editor.objectGuid);
                // Watchpoints are built from the connector only when monitoring starts; on stop
                // they are removed and the status is blanked again.
                this.watchpointMonitor.StartMonitoring += delegate {
                    IConnector con = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
                    CreateWatchpoints(con);
                };
                this.watchpointMonitor.StopMonitoring += delegate {
                    wm.RemoveWatchpoints();
                    UpdateStatus(UInt32.MaxValue, false);
                };

                this.watchpointMonitor.Start();
            }

            InitEvents();
        }

        /// <summary>
        /// Watches the "Flags" sub-element of the slave diagnosis parameter and feeds each value to
        /// UpdateStatus as online; if the parameter is missing or has no sub-elements, nothing is
        /// watched. Exceptions are reported through the message service and not rethrown.
        /// </summary>
        internal void CreateWatchpoints(IConnector con) {
            try {
                IParameterSet parameterSet = con.HostParameterSet;

                IParameter pSlaveDiag = parameterSet.GetParameter(Parameters.SlaveDiagParameter.Id);

                if (pSlaveDiag != null && pSlaveDiag.HasSubElements) {
                    IDataElement sFlags = pSlaveDiag.SubElements["Flags"];
                    this.wm.CreateWatchpoint(sFlags, delegate(IOnlineVarRef varRef) {
                        UpdateStatus(wm.GetValue<UInt32>(varRef), true);
                    });

                }

            }
            catch (Exception e) {
                APEnvironment.MessageService.Error(
                    "Error creating Watchpoints: " + e.Message, @"Exception"
                    );
            }

        }

        /// <summary>
        /// UInt32.MaxValue means unknown and 0 means OK. Any other value is shown as eight hex
        /// digits, so 26 becomes "0000001A", together with its decoded description. Offline clears
        /// both boxes.
        /// </summary>
        private void UpdateStatus(UInt32 status, bool online) {
            if (online) {
                if (status == UInt32.MaxValue) {
                    _StatusTextBox.Text = "Unknown";
                    _StatusDescTextBox.Text = string.Empty;
                }
                else if (status == 0) {
                    _StatusTextBox.Text = "OK";
                    _StatusDescTextBox.Text = string.Empty;
                }
                else {
                    _StatusTextBox.Text = string.Format("{0:X8}", status);
                    _StatusDescTextBox.Text = PNIOStatusDecoder.Decode(status);
                }
            }
            else {
                _StatusTextBox.Text = string.Empty;
                _StatusDescTextBox.Text = string.Empty;

            }
            Color newBackColor = SystemColors.Control;
            // Only an online, nonzero, known status switches both boxes to the Info color; every
            // other case keeps the normal Control color.
            if (!online || status == UInt32.MaxValue) {
                newBackColor = SystemColors.Control;
            }
            else if (status == 0) {
                newBackColor = SystemColors.Control;
            }
            else {
                newBackColor = SystemColors.Info;
            }
            _StatusTextBox.BackColor = newBackColor;
            _StatusDescTextBox.BackColor = newBackColor;
        }

        /// <summary>
        /// Set while DisplayModelValues writes to controls, so their change handlers do not push
        /// those values back into the model.
        /// </summary>
        private bool updateGui = false;

        private void DisplayModelValues() {

            updateGui = true;

            // station name
            _tbStationName.Text = visibleStationName;
            // The encoded name box is filled only when encoding changed the typed name; otherwise
            // it stays empty.
            if (String.Compare(visibleStationName, slaveModel.StationName) != 0) {
                _tbStationNameEncoded.Text = slaveModel.StationName;
            } else {
                _tbStationNameEncoded.Text = String.Empty;
            }

            // mac
            _tbMACAdr.Text = FormatUtil.CreateMac(this.slaveModel.Mac);

            // shared device
            SharedDeviceCheckBox.Enabled = this.slaveModel.SharedDeviceEnabled;
            SharedDeviceCheckBox.Checked = this.slaveModel.SharedDevice;

            // fast startup
            FastStartupCheckBox.Enabled = this.slaveModel.FastStartupEnabled;
            FastStartupCheckBox.Checked = this.slaveModel.FastStartup;

            // ip
            _IpParameterControl.DisplayModelValues();

            // communication
            _CommunicationControl.DisplayModelValues();

            updateGui = false;
        }

        /// <summary>
        /// Collects the results of all validators into one list, then lets this control and both
        /// child controls each mark the positions they own. Without a PNIOConfig nothing is
        /// validated and existing marks stay as they are.
        /// </summary>
        private void ValidateInput() {

            PNIOConfig pnioConfig = this._editor.GetPNConfig();
            if (pnioConfig != null) {
                Guid deviceGuid = _editor.objectGuid;
                List<ValidationResult> results = new List<ValidationResult>();

                IPSuiteValidator vIPSuite = new IPSuiteValidator(deviceGuid, pnioConfig);
                vIPSuite.Validate(this.slaveModel, results);

                CommunicationSettingsValidator vComSettings = new CommunicationSettingsValidator(pnioConfig, deviceGuid, this.slaveModel.ComModel);
                vComSettings.Validate(this.slaveModel, results);

                // A nonzero VLAN ID while VLAN is disabled yields a warning, filed under the
                // CableDelay position.
                if (!slaveModel.IsVlanEnabled &&  slaveModel.VLANID > 0)
                    results.Add(new ValidationResult(deviceGuid, "VLAN <> 0", ValidationPos.CableDelay, Severity.Warning));

                SlaveComSettingsValidator vComSettingsIpSuite = new SlaveComSettingsValidator(this._editor.objectGuid, pnioConfig); 
                vComSettingsIpSuite.Validate(this.slaveModel, results);

                ApplyValidation(results);
                _IpParameterControl.ApplyValidation(results);
                _CommunicationControl.ApplyValidation(results);
            }
        }

        /// <summary>
        /// Marks each control that GetControl maps a result to, calling SetError only when the
        /// message differs; if several results hit one control, the last one wins.
        /// </summary>
        internal void ApplyValidation(List<ValidationResult> results) {

            List<Control> error = new List<Control>();
            foreach (ValidationResult result in results) {
                Control con = GetControl(result.position);

                if (con != null) {
                    error.Add(con);
                    if (errorProvider.GetError(con) != result.message)
                        errorProvider.SetError(con, result.message);
                }
            }

            // Controls listed here get their error cleared when no current result points at them.
            Control[] ctrls = {
                _tbStationName
        };

            foreach (Control ctrl in ctrls) {
                if (!error.Contains(ctrl))
                    errorProvider.SetError(ctrl, string.Empty);
            }

        }

        /// <summary>
        /// The child controls get the first chance to select; otherwise the position is read as a
        /// ValidationPos and the mapped control gets focus.
        /// </summary>
        internal bool TrySelect(long lPosition, int nLength) {
            if (_IpParameterControl.TrySelect(lPosition, nLength) || _CommunicationControl.TrySelect(lPosition, nLength))
                return true;

            ValidationPos position = (ValidationPos)lPosition;
            Control con = GetControl(position);
            if (con != null) {
                con.Focus();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the StationName and FastStartup positions map to controls on this page; all others
        /// return null.
        /// </summary>
        internal Control GetControl(ValidationPos position) {

            switch (position) {
                case ValidationPos.StationName:
                    return _tbStationName;

                case ValidationPos.FastStartup:
                    return FastStartupCheckBox;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Each keystroke stores the typed name and writes its encoded form into the model, which
        /// raises PropertyChanged and causes a redisplay and revalidation.
        /// </summary>
        private void InitEvents() {
            _tbStationName.TextChanged += delegate {
                if (!updateGui) {
                    this.visibleStationName = _tbStationName.Text;
                    this.slaveModel.StationName = FormatUtil.EncodeStationname(visibleStationName);
                    if (String.Compare(visibleStationName, slaveModel.StationName) != 0)
                    {
                        _tbStationNameEncoded.Text = slaveModel.StationName;
                    }
                    else
                    {
                        _tbStationNameEncoded.Text = String.Empty;
                    }
                }
            };
        }

        /// <summary>
        /// Releases the controller registration and the update handler, and stops monitoring if
        /// register started it.
        /// </summary>
        internal void unregister(PNIOSlaveConnectorEditor editor) {
            _userParameterControl.Controller.Unregister(editor);
            this.slaveUpdateHandler.Dispose();
            if (this.watchpointMonitor != null)
                this.watchpointMonitor.Stop();
        }

        /// <summary>
        /// Model events are off during initialization, so partial states do not trigger redisplay;
        /// DisplayModelValues and ValidateInput run once at the end instead.
        /// </summary>
        public void Reload() {

             _userParameterControl.Controller.Reload();

            this.slaveModel.EnableEvents = false;

            IDeviceObject device = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            ISO15745Profile gsd = GsdmlBuffer.GetGsdml(_editor, device);

            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false);
            PNIOConfig pnioConfig = _editor.GetPNConfig();
            if (connector != null && pnioConfig != null) {

                CommunicationModel master = CommunicationModel.Create(pnioConfig);

                // Finds the slave entry by the device's object GUID; the result is null when no
                // entry matches.
                SlaveConfig slave = pnioConfig.slaveDevices.Find(
                    delegate (SlaveConfig s) { return s.guid == device.MetaObject.ObjectGuid; }
                );

                bool initOk = false;

                CommunicationModel communicationModel = null;
                DeviceAccessPointItemT dap = GSDML_Schema.GsdmlUtil.GetDAP(connector);

                // check fastStartUp
                if (pnioConfig != null && dap == null) {
                    communicationModel = CommunicationModel.Create(slave, master);
                    if (communicationModel != null) {
                        slaveModel.Init(slave, communicationModel);
                        initOk = true;
                    }
                }

                if (!initOk)
                    slaveModel.Init(slave, dap, master);

            }

            this.slaveUpdateHandler.Reload();
            this.slaveModel.EnableEvents = true;

            // The decoded name is what the text box shows; the encoded model value appears
            // separately when it differs.
            this.visibleStationName = FormatUtil.DecodeStationname(this.slaveModel.StationName);

            this.DisplayModelValues();
            this.ValidateInput();
        }

        public void Save(bool bCommit) {

            // The stored identification is read before saving, so its old station name can be
            // compared with the model's new one.
            SlaveIdentification slaveId = SlaveData.LoadSlaveIdentification(_editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, false));

            _userParameterControl.Controller.Save(bCommit);
            slaveUpdateHandler.Save(bCommit);

            // stationname has been changed
            if (bCommit && slaveId != null && slaveId.StationName != this.slaveModel.StationName) {
                APEnvironment.ConfigController.ChangeStationName(
                    this._editor.GetPNConfig(), slaveId.StationName, this.slaveModel.StationName
                );
            }

            IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, true);
            IDeviceObject device = connector.GetDeviceObject();
            if (device != null) {
                IMetaObject metaObject = connector.GetDeviceObject().MetaObject;
                // After saving, the device is marked initialized if it was not already.
                if (!DeviceInitStatus.CheckInitialized(metaObject)) {
                    DeviceInitStatus.MarkInitialized(metaObject);
                }
            }
        }

        private void FastStartupCheckBox_CheckedChanged(object sender, EventArgs e) {
            // Ignores the CheckedChanged raised while DisplayModelValues sets the box, so only
            // user clicks reach the model.
            if (!this.updateGui) {
                this.slaveModel.FastStartup = FastStartupCheckBox.Checked;
            }
        }

        private void SharedDeviceCheckBox_CheckedChanged(object sender, EventArgs e) {
            if (!this.updateGui) {
                this.slaveModel.SharedDevice = SharedDeviceCheckBox.Checked;
            }
        }
    }
}
