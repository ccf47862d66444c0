/*
 * Lets the user pick a gateway and a device to connect to. The device is resolved either through a
 * scan dialog, or by typing a system address, IP address or name and pressing Enter. The event
 * handlers share fields for the gateway, device name and address, and UpdateTextCommunicationPath
 * renders them into the read-only path box after each change. _bInit is true from construction
 * until Initialise runs, and again while a scan result is applied, so the combo and text box
 * handlers neither start lookups nor clear values then. DeviceCommunicationHelper classifies the
 * typed text and turns it into a device address through the gateway.
 */
using System;
using System.Windows.Forms;
using System.Net;
using PELTELOR.ElreVia.Core;
using System.Text.RegularExpressions;

using APDevice = PELTELOR.ElreVia.DeviceObject;
using APOnline = PELTELOR.ElreVia.Core.Online;
using APDevice2 = PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.HMIProjectWizard.HMIWizardControls
{
    public class DeviceConnectControl : UserControl
    {
        #region Declaration

        /// <summary>
        /// Identification filter passed to the scan dialog, replaced by the identification the
        /// dialog returns.
        /// </summary>
        private APDevice2.IDeviceIdentification _devidToMatch = null;
        private APOnline.IGateway _gwToUse = null;
        private string _DevName = null;
        private APOnline.IDeviceAddress _DevAddr = null;
        /// <summary>
        /// While true, text changes keep the current name and address, and gateway selection
        /// changes skip the lookup. It starts true so the filling done by Initialise triggers
        /// neither.
        /// </summary>
        private bool _bInit;
        /// <summary>
        /// Last resolved name and address, restored when Enter is pressed on text equal to
        /// _stTextboxOldValue.
        /// </summary>
        private string _DevNameLast;
        private APOnline.IDeviceAddress _DevAddrLast;
        /// <summary>
        /// Passed as the simple-mode argument to the filtered scan dialog; nothing here changes it.
        /// </summary>
        private bool _bIsSimpleComMode = true;
        /// <summary>
        /// Raw input of the last IP lookup, including any port suffix; the helper resets it to
        /// empty on every lookup.
        /// </summary>
        private string _DevIPAddressAndPort = string.Empty;
        /// <summary>
        /// Kind of identifier chosen on the last Enter press, reused when a gateway change triggers
        /// a new lookup.
        /// </summary>
        private APDevice.DeviceTrackingMode _DevTrackingmode = APDevice.DeviceTrackingMode.Undefined;
        /// <summary>
        /// Device text as of the last Enter lookup or scan, used to detect unchanged input.
        /// </summary>
        private string _stTextboxOldValue = string.Empty;

        private System.ComponentModel.IContainer components = null;
        private Button _buttonScanNetwork;
        private Label _labelConnectTo;
        private TextBox _textBoxDevice;
        private Label _labelGateway;
        private ComboBox _comboBoxGateway;
        private Label _labelComPath;
        private TextBox _textBoxConnection;
        private Label _labelInfo;

        /// <summary>
        /// Combo box item pairing a display identifier with its gateway. ToString returns the
        /// identifier, which both labels the entry and is what UpdateGateWay compares against
        /// gateway names.
        /// </summary>
        internal class GatewayData
        {
            private APOnline.IGateway _GateWay = null;
            private string _stIdentifier = string.Empty;

            internal GatewayData(string stIdentifier, APOnline.IGateway gateWay)
            {
                _stIdentifier = stIdentifier;
                _GateWay = gateWay;
            }

            public APOnline.IGateway Gateway
            {
                get
                {
                    return _GateWay;
                }
                set
                {
                    _GateWay = value;
                }
            }

            public string Identifier
            {
                get
                {
                    return _stIdentifier;
                }
                set
                {
                    _stIdentifier = value;
                }
            }

            public override string ToString()
            {
                return Identifier;
            }
        }

        #endregion Declaration

        #region Constructor

        /// <summary>
        /// Construction leaves _bInit set, so Initialise must be called afterwards to fill the
        /// gateways and enable the handlers.
        /// </summary>
        public DeviceConnectControl()
        {
            _bInit = true;
            InitializeComponent();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Selecting index 0 while filling the combo fires SelectedIndexChanged, which sets
        /// _gwToUse to the first gateway while _bInit still blocks a lookup. A gateway set earlier
        /// through GatewayToUse is therefore replaced whenever at least one gateway is listed.
        /// </summary>
        internal void Initialise()
        {
            UpdateGateWayCombobox();
            UpdateTextCommunicationPath();
            _bInit = false;
        }

        /// <summary>
        /// Write-only; narrows the scan dialog to devices matching this identification.
        /// </summary>
        internal APDevice2.IDeviceIdentification DeviceIdentification
        {
            set
            {
                _devidToMatch = value;
            }
        }

        internal APOnline.IGateway GatewayToUse
        {
            get
            {
                return _gwToUse;
            }
            set
            {
                _gwToUse = value;
            }
        }

        /// <summary>
        /// Null until a lookup or scan resolves an address, and reset to null by any user edit of
        /// the device text.
        /// </summary>
        internal APOnline.IDeviceAddress DeviceAddress
        {
            get
            {
                return _DevAddr;
            }
        }

        internal string DeviceName
        {
            get
            {
                return _DevName;
            }
        }

        internal string DeviceIPAddress
        {
            get
            {
                return _DevIPAddressAndPort;
            }
        }

        #endregion Methods

        #region Events

        private void _buttonScanNetwork_Click(object sender, EventArgs e)
        {
            // Search for select device service
            ISelectDeviceService3 ssv = null;

            // prefer a custom select device service if one is provided
            var customSelectDeviceServiceProvider = APEnvironment.TryCreateFirstCustomSelectDeviceServiceProvider();
            // The custom provider is used only if its service implements ISelectDeviceService3;
            // otherwise the default service is tried, and if neither exists the click does
            // nothing.
            var customService = (customSelectDeviceServiceProvider != null) ? customSelectDeviceServiceProvider.GetCustomSelectDeviceService() : null;
            ssv = customService as ISelectDeviceService3;
            if (ssv == null)
                ssv = APEnvironment.TryCreateSelectDeviceService();

            // Open selection dialog...
            string stGatewayname = null;
            APOnline.ITargetDescription2 devDesc = null;
            APDevice2.IDeviceIdentification devID = null;
            // The filtered dialog is shown when either an identification or a gateway is known, so
            // a prior scan or gateway selection narrows the next scan.
            if (_devidToMatch != null || _gwToUse != null)
            {
                if (ssv != null)
                    ssv.InvokeWithFilter(this, out stGatewayname, out devDesc, out devID, _devidToMatch, _gwToUse, _bIsSimpleComMode, false);
            }
            else
            {
                if (ssv != null)
                    ssv.Invoke(this, out stGatewayname, out devDesc, out devID);
            }

            // ... and handle results
            if (ssv != null)
            {
                // All three results null means the dialog was closed without a choice, and the
                // current values are kept.
                if (stGatewayname == null && devDesc == null && devID == null)
                    return;

                _devidToMatch = devID;
                _DevName = (devDesc != null) ? devDesc.Name : null;
                _DevAddr = (devDesc != null) ? devDesc.Address : null;

                // Looked up by the returned gateway name; UpdateGateWay then selects the combo
                // entry with that name, or leaves the selection alone if none matches.
                _gwToUse = APEnvironment.OnlineMgr.GetGateway(stGatewayname);
                // Changing the combo selection here runs SelectedIndexChanged, and setting the text
                // raises TextChanged. _bInit keeps both handlers from overwriting or clearing the
                // name and address just taken from the dialog.
                _bInit = true;
                UpdateGateWay();
                _textBoxDevice.Text = _DevName;
                _bInit = false;

                UpdateTextCommunicationPath();
                // Clears the press-Enter hint that the TextChanged handler set while the device
                // name was written.
                _labelInfo.Text = String.Empty;

                // Records the scanned result as the unchanged baseline, so Enter without editing
                // restores it instead of resolving again.
                _stTextboxOldValue = _textBoxDevice.Text;

                _DevAddrLast = _DevAddr;
                _DevNameLast = _DevName;
            }
        }

        private void _textBoxDevice_TextChanged(object sender, EventArgs e)
        {
            // Any user edit invalidates the resolved device until Enter is pressed again.
            if (!_bInit)
            {
                _DevName = null;
                _DevAddr = null;
            }

            _labelInfo.Text = Strings.DeviceControlInfo_PressEnter;

            UpdateTextCommunicationPath();
        }

        private void _comboBoxGateway_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Updated even during initialisation, so _gwToUse follows the visible selection.
            _gwToUse = ((GatewayData)_comboBoxGateway.SelectedItem).Gateway;
            // A new gateway means the typed device must be resolved again through it, using the
            // last tracking mode.
            if (!_bInit)
            {
                UpdateCommunicationValues();
                UpdateTextCommunicationPath();
            }
        }

        private void _textBoxDevice_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                // TextChanged may have cleared the name and address during an edit that ended on
                // the same text, so they are restored here instead of querying the network again.
                if (_stTextboxOldValue == _textBoxDevice.Text)
                {
                    _DevAddr = _DevAddrLast;
                    _DevName = _DevNameLast;

                    if (_DevAddr == null && !string.IsNullOrEmpty(_textBoxDevice.Text))
                    {
                        _labelInfo.Text = Strings.DeviceControlInfo_Error;
                    }
                    else
                        _labelInfo.Text = String.Empty;
                    UpdateTextCommunicationPath();
                    return;
                }

                _DevTrackingmode = DeviceCommunicationHelper.DetermineAddDeviceMode(_textBoxDevice.Text);

                UpdateCommunicationValues();
                UpdateTextCommunicationPath();

                // Remembers the input and result so a repeated Enter on the same text restores
                // them without another lookup.
                _stTextboxOldValue = _textBoxDevice.Text;
                _DevAddrLast = _DevAddr;
                _DevNameLast = _DevName;
            }
        }

        #endregion Events

        #region Private Functions

        /// <summary>
        /// Example: gateway "GW1", name "Plc1" and an address give "GW1: Plc1 [address text]", the
        /// address being formatted by its ToString. With no gateway but a name or address set, no
        /// branch matches and the box keeps its previous text.
        /// </summary>
        private void UpdateTextCommunicationPath()
        {
            if (_gwToUse == null && _DevName == null && _DevAddr == null)
            {
                _textBoxConnection.Text = string.Empty;
            }
            else if (_gwToUse != null && _DevName == null && _DevAddr == null)
            {
                _textBoxConnection.Text = string.Format("{0}:", _gwToUse.Name);
            }
            else if (_gwToUse != null)
            {
                _textBoxConnection.Text = string.Format("{0}: {1} [{2}]",
                        _gwToUse.Name, _DevName, _DevAddr);
            }
        }

        private void UpdateGateWay()
        {
            if (_comboBoxGateway.Items.Count > 0)
            {
                for (int i = 0; i < _comboBoxGateway.Items.Count; ++i)
                {
                    // Matches on the display text of each GatewayData, which is the gateway name.
                    // If none matches, the current selection stays and may differ from _gwToUse.
                    if (_comboBoxGateway.Items[i].ToString() == _gwToUse.Name)
                    {
                        _comboBoxGateway.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        private void UpdateGateWayCombobox()
        {
            // Fills only once; later calls keep the existing list and selection.
            if (_comboBoxGateway.Items.Count == 0)
            {
                _comboBoxGateway.Items.Clear();
                _comboBoxGateway.Text = string.Empty;

                APOnline.IGateway[] gateways = APEnvironment.OnlineMgr.GetGateways();
                if (gateways.Length > 0)
                {
                    for (int i = 0; i < gateways.Length; i++)
                    {
                        // Gateways with the LocalRouter or Emulating flag set are not offered.
                        if ((gateways[i].Flags & APOnline.GatewayFlags.LocalRouter) <= 0
                            && (gateways[i].Flags & APOnline.GatewayFlags.Emulating) <= 0)
                        {
                            GatewayData gwd = new GatewayData(gateways[i].Name, gateways[i]);
                            _comboBoxGateway.Items.Add(gwd);
                        }
                    }
                }

                // Selecting the first entry sets _gwToUse through SelectedIndexChanged.
                if (_comboBoxGateway.Items.Count > 0)
                    _comboBoxGateway.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Get Adress and DeviceName for the Device
        /// </summary>
        private void UpdateCommunicationValues()
        {
            bool bNoError = true;
            Cursor.Current = Cursors.WaitCursor;
            _labelInfo.Text = Strings.DeviceControlInfo_CheckConnection;

            try
            {
                // Without a gateway, or with empty text, no lookup runs and the previous address
                // is kept; the error text is suppressed when the text is empty.
                if ((_gwToUse != null) && !string.IsNullOrEmpty(_textBoxDevice.Text))
                {
                    APDevice2.IDeviceIdentification devidfound = null;
                    // _DevName and _DevIPAddressAndPort are passed as out arguments, so the helper
                    // writes them directly, resetting them at its start.
                    _DevAddr = DeviceCommunicationHelper.GetDeviceAddress(_gwToUse, _textBoxDevice.Text, _DevTrackingmode, _devidToMatch, out devidfound, out _DevName, out _DevIPAddressAndPort);
                    if (_DevAddr == null)
                        bNoError = false;
                }
                else
                    bNoError = false;
            }
            catch
            {
                // Any exception from the lookup is reported through the error text, not rethrown.
                bNoError = false;
            }

            if (!bNoError && !string.IsNullOrEmpty(_textBoxDevice.Text))
                _labelInfo.Text = Strings.DeviceControlInfo_Error;
            else
                _labelInfo.Text = String.Empty;

            // The catch above swallows exceptions, so the cursor is also reset after a failed
            // lookup.
            Cursor.Current = Cursors.Default;

            // Stores the result, null on failure, as the baseline restored by Enter on unchanged
            // text.
            _DevAddrLast = _DevAddr;
            _DevNameLast = _DevName;
        }

        #endregion Private Functions

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The combo is a DropDownList, so only listed gateways can be chosen; the path box is
        /// read-only and written only by UpdateTextCommunicationPath.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceConnectControl));
            _buttonScanNetwork = new Button();
            _labelConnectTo = new Label();
            _textBoxDevice = new TextBox();
            _labelGateway = new Label();
            _comboBoxGateway = new ComboBox();
            _labelComPath = new Label();
            _textBoxConnection = new TextBox();
            _labelInfo = new Label();
            SuspendLayout();
            // 
            // _buttonScanNetwork
            // 
            resources.ApplyResources(_buttonScanNetwork, "_buttonScanNetwork");
            _buttonScanNetwork.Name = "_buttonScanNetwork";
            _buttonScanNetwork.UseVisualStyleBackColor = true;
            _buttonScanNetwork.Click += new EventHandler(_buttonScanNetwork_Click);
            // 
            // _labelConnectTo
            // 
            resources.ApplyResources(_labelConnectTo, "_labelConnectTo");
            _labelConnectTo.Name = "_labelConnectTo";
            // 
            // _textBoxDevice
            // 
            resources.ApplyResources(_textBoxDevice, "_textBoxDevice");
            _textBoxDevice.Name = "_textBoxDevice";
            _textBoxDevice.TextChanged += new EventHandler(_textBoxDevice_TextChanged);
            _textBoxDevice.KeyDown += new KeyEventHandler(_textBoxDevice_KeyDown);
            // 
            // _labelGateway
            // 
            resources.ApplyResources(_labelGateway, "_labelGateway");
            _labelGateway.Name = "_labelGateway";
            // 
            // _comboBoxGateway
            // 
            _comboBoxGateway.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboBoxGateway.FormattingEnabled = true;
            resources.ApplyResources(_comboBoxGateway, "_comboBoxGateway");
            _comboBoxGateway.Name = "_comboBoxGateway";
            _comboBoxGateway.SelectedIndexChanged += new EventHandler(_comboBoxGateway_SelectedIndexChanged);
            // 
            // _labelComPath
            // 
            resources.ApplyResources(_labelComPath, "_labelComPath");
            _labelComPath.Name = "_labelComPath";
            // 
            // _textBoxConnection
            // 
            resources.ApplyResources(_textBoxConnection, "_textBoxConnection");
            _textBoxConnection.Name = "_textBoxConnection";
            _textBoxConnection.ReadOnly = true;
            // 
            // _labelInfo
            // 
            resources.ApplyResources(_labelInfo, "_labelInfo");
            _labelInfo.ForeColor = System.Drawing.SystemColors.ControlDark;
            _labelInfo.Name = "_labelInfo";
            // 
            // DeviceConnectControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(_labelInfo);
            Controls.Add(_textBoxConnection);
            Controls.Add(_labelComPath);
            Controls.Add(_comboBoxGateway);
            Controls.Add(_labelGateway);
            Controls.Add(_textBoxDevice);
            Controls.Add(_labelConnectTo);
            Controls.Add(_buttonScanNetwork);
            Name = "DeviceConnectControl";
            resources.ApplyResources(this, "$this");
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Designer

        #region Helper classes

        /// <summary>
        /// Static helpers that classify the typed identifier and resolve it to a device address
        /// through a gateway.
        /// </summary>
        internal class DeviceCommunicationHelper
        {
            /// <summary>
            /// Port assumed when an IP input carries no ":port" suffix.
            /// </summary>
            internal const UInt16 TCP_PORT = 11740;

            /// <summary>
            /// Returns null if no address handler can be created; exceptions from the handler
            /// propagate to the caller.
            /// </summary>
            internal static APOnline.IDeviceAddress GetDeviceAddressForName(APOnline.IGateway gateway, string stIdentifier)
            {
                APOnline.IDeviceAddress da = null;

                IDeviceAddressHandler2 selectDeviceAddressHandler;
                selectDeviceAddressHandler = APEnvironment.CreateDeviceAddressHandler();
                if (selectDeviceAddressHandler != null)
                {
                    da = selectDeviceAddressHandler.GetDeviceAddressForName(stIdentifier, gateway);
                }
                return da;
            }

            internal static APOnline.IDeviceAddress GetDeviceAddressForIpAddressString(APOnline.IGateway gateway, System.Net.IPAddress ip, UInt16 usPort)
            {
                APOnline.IDeviceAddress da = null;
                // Unlike the name lookup, exceptions here are swallowed and give null.
                try
                {
                    IDeviceAddressHandler2 selectDeviceAddressHandler;
                    selectDeviceAddressHandler = APEnvironment.CreateDeviceAddressHandler();
                    if (selectDeviceAddressHandler != null)
                    {
                        da = selectDeviceAddressHandler.GetDeviceAddressForIPAddress(ip, usPort, gateway);
                    }
                }
                catch 
                { }
                return da;
            }

            internal static APDevice.DeviceTrackingMode DetermineAddDeviceMode(string stInput)
            {
                System.Net.IPAddress ip = null;
                UInt16 usPort = 0;

                // Order matters: IsValidName accepts any text of 1 to 64 characters, so the
                // stricter checks must run first. Input that fits none of the forms, such as empty
                // text, gives Undefined.
                if (IsValidSystemAddress(stInput))
                    return APDevice.DeviceTrackingMode.SystemAddress;

                if (IsValidIPAddress(stInput, out ip, out usPort))
                    return APDevice.DeviceTrackingMode.IPAddressUdp;

                if (IsValidName(stInput))
                    return APDevice.DeviceTrackingMode.Name;

                return APDevice.DeviceTrackingMode.Undefined;
            }

            internal static bool IsValidSystemAddress(string stInput)
            {
                // Uppercased so lowercase hex digits match the A-F class.
                stInput = stInput.ToUpperInvariant();
                if ((stInput.StartsWith("[") == false) || (stInput.EndsWith("]") == false))
                    return false;
                stInput = stInput.Substring(1,stInput.Length-2);

                // Inside the brackets, four or fewer characters must be exactly four hex digits,
                // e.g. "[0a1f]".
                if (stInput.Length <= 4)    // { 4 }
                {
                    Regex r = new Regex("\\b[A-F0-9]{4}\\b");
                    if (r.IsMatch(stInput))
                        return true;
                }
                else if (stInput.Length <= 74)  // { 4 }+ (only 4-byte-address is supported) for next designators (FF.FF.FF.FF: {17}, FFFF.FFFF.FFFF.FFFF.FFFF.FFFF.FFFF.FFFF: {74})
                {
                    // Each further group takes five characters (a dot plus four digits), so Length
                    // / 5 is the number of repeats after the first group. Example:
                    // "0001.00A2.0003" has 14 characters, 14 / 5 = 2, and the pattern requires
                    // three groups.
                    Regex r = new Regex("\\b[A-F0-9]{4}([.]{1}[A-F0-9]{4}){" + (stInput.Length / 5).ToString() + "}\\b");
                    if (r.IsMatch(stInput))
                        return true;
                    
                }
                return false;
            }

            internal static bool IsValidIPAddress(string stInput, out System.Net.IPAddress ip, out UInt16 usPort)
            {
                // initial buffers
                usPort = TCP_PORT;
                ip = null;

                // extract port if available
                string stPort = string.Empty;
                int iDoubledot = 0;
                // Text after the first colon is the port. An input with a second colon, or a port
                // that isn't a number from 0 to 65535, is rejected.
                if (stInput.Contains(":"))
                {
                    iDoubledot = stInput.IndexOf(":");
                    stPort = stInput.Substring(iDoubledot + 1);
                    stInput = stInput.Substring(0, iDoubledot);

                    // additional fail safe - no double dots also
                    if (stPort.Contains(":") ||
                        (UInt16.TryParse(stPort, out usPort) == false))
                        return false;
                }

                // get IP portion
                int iPoints = 0;
                CharEnumerator strIter = stInput.GetEnumerator();
                while (strIter.MoveNext())
                {
                    if (strIter.Current == '.')
                        iPoints++;
                }
                // Requires a dotted quad, because IPAddress.TryParse also accepts short forms such
                // as "10.1", which this count rejects.
                if (iPoints < 3)
                    return false;

                // On success usPort holds the parsed port or the TCP_PORT default.
                if (System.Net.IPAddress.TryParse(stInput, out ip))
                    return true;

                // no valid IP address at all
                return false;
            }

            internal static bool IsValidName(string stInput)
            {
                // Any text of 1 to 64 characters counts as a name; no character rules are applied.
                return ((stInput.Length <= 64) && (stInput.Length > 0));
            }


            internal static APOnline.IDeviceAddress GetDeviceAddress(APOnline.IGateway gateway,
                                                                     string stIdentifier,
                                                                     APDevice.DeviceTrackingMode addDeviceMode,
                                                                     APDevice2.IDeviceIdentification deviceIdentToFind,
                                                                     out APDevice2.IDeviceIdentification deviceIdentFound,
                                                                     out string stDeviceName,
                                                                     out string stIPAddressAndPort)
            {
                APOnline.IDeviceAddress devaddr = null;
                deviceIdentFound = null;
                stDeviceName = null;
                stIPAddressAndPort = string.Empty;

                System.Net.IPAddress ip = null;
                UInt16 usPort = TCP_PORT;


                if (gateway != null)
                {
                    // This branch needs both the system-address syntax and the caller's tracking
                    // mode. Any other mode falls through to the IP and name checks, so the mode
                    // only affects this branch.
                    if (IsValidSystemAddress(stIdentifier) && (addDeviceMode == APDevice.DeviceTrackingMode.SystemAddress))
                    {
                        // address discovery - as system address
                        if ((stIdentifier.StartsWith("[") == true) && (stIdentifier.EndsWith("]") == true))
                            stIdentifier = stIdentifier.Substring(1, stIdentifier.Length - 2);
                        // The driver builds the address from the bracket-free text, and the node
                        // name is read from its IDeviceAddress2 view.
                        devaddr = gateway.Driver.CreateDeviceAddress(stIdentifier);
                        stDeviceName = ((APOnline.IDeviceAddress2)devaddr).VolatileNodeName;
                    }
                    else if (IsValidIPAddress(stIdentifier, out ip, out usPort))
                    {
                        // address discovery - by IP address
                        devaddr = GetDeviceAddressForIpAddressString(gateway, ip, usPort);
                        // Keeps the raw input, port suffix included, for DeviceIPAddress.
                        stIPAddressAndPort = stIdentifier;
                        stDeviceName = ((APOnline.IDeviceAddress2)devaddr).VolatileNodeName;
                    }
                    else if (IsValidName(stIdentifier))
                    {
                        // else device name resolution
                        try
                        {
                            devaddr = GetDeviceAddressForName(gateway, stIdentifier);
                            // For name lookups the reported device name is the input itself.
                            stDeviceName = stIdentifier;
                        }
                        catch
                        {
                            devaddr = null;        // do nothing at this point and handle upper layers
                        }
                    }
                }
                return devaddr;
            }
        }


        #endregion Helper classes
    }
}
