namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.OnlineHelp;

    /// <summary>
    /// Dialog to add a device. The device can be specified automatically by a name,
    /// a node address or an ip address, or explicitly by a node address or
    /// an ip address with an optional port number (xxx.xxx.xxx.xxx:PortNumber).
    /// </summary>
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/device_communication_Add_Device.htm")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_edt_device_communication_settings.htm")]
    public class AddDeviceForm : System.Windows.Forms.Form
    {
        #region Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Label _noteLabel;
        private System.Windows.Forms.TextBox _tbAddress;
        private System.Windows.Forms.ErrorProvider _errorProvider;

        private System.Windows.Forms.GroupBox groupBox1;

        /// <summary>
        /// Stores the tracking mode.
        /// </summary>
        private DeviceTrackingMode _mode = DeviceTrackingMode.Name;

        /// <summary>
        /// The ipaddress of the device to track.
        /// </summary>
        private System.Net.IPAddress _ipAddress;

        /// <summary>
        /// The portnumber to communicate with the device.
        /// There are two predefined ports. 1740 for UDP addressing
        /// and 11740 for the other modes.
        /// When the port is specified by the user it will be used.
        /// </summary>
        private ushort _usPort;

        private string _stName = string.Empty;

        private string _stSystemAddress = string.Empty;

        private CommunicationPage _compage;

        protected System.Windows.Forms.Label label1;
        protected System.Windows.Forms.ComboBox _boxAssignment;
        protected System.Windows.Forms.Label label2;

        protected NetworkModel _networkModel;
        protected DeviceNetworkNode _deviceNode;
        protected GatewayNetworkNode _gwNode;

        /// <summary>
        /// This GUID is the driver id of the TCP/IP gateway.
        /// </summary>
        private static readonly Guid GUID_GWDRIVERTCPIP = new Guid(0x1A8061B1, 0xCBEF, 0x4374, 0x91, 0x0E, 0x34, 0x75, 0x8A, 0x8B, 0x91, 0x4C);

        #endregion


        /// <summary>
        /// Constructor used for adding a favorite.
        /// </summary>
        public AddDeviceForm()
        {
            InitializeComponent();


            // The first item, Automatic, is selected at once; its index maps to
            // DeviceTrackingMode.Name when the selection handler casts the index to the enum.
            _boxAssignment.SelectedIndex = _boxAssignment.Items.Add(Strings.Mode_AddDevice_Automatic);
            _boxAssignment.Items.Add(Strings.Mode_AddDevice_NodeAddress);
            // This list has no UDP entry, so the TCP entry sits at index 2 and the selection
            // handler maps it by its text rather than by its index.
            _boxAssignment.Items.Add(Strings.Mode_AddDevice_IP_TCP);
            _noteLabel.Text = Strings.Info_AddDevice_Auto;

            // OK stays disabled until the text box holds text that produced no error.
            _okButton.Enabled = false;


            this.Text = Strings.AddFavorite;
        }

        /// <summary>
        /// Constructor used by the communication page.
        /// </summary>
        public AddDeviceForm( CommunicationPage page)
        {
            InitializeComponent();


            _boxAssignment.SelectedIndex = _boxAssignment.Items.Add(Strings.Mode_AddDevice_Automatic);
            _boxAssignment.Items.Add(Strings.Mode_AddDevice_NodeAddress);
            // With the UDP entry at index 2, a plain index cast gives the UDP mode; the TCP entry
            // follows at index 3.
            _boxAssignment.Items.Add(Strings.Mode_AddDevice_IP_UDP);
            _boxAssignment.Items.Add(Strings.Mode_AddDevice_IP_TCP);
            _noteLabel.Text = Strings.Info_AddDevice_Auto;

            _okButton.Enabled = false;

            _compage = page;
        }

        /// <summary>
        /// Initializes the add device dialog
        /// </summary>
        /// <param name="networkModel">The network model</param>
        /// <param name="networkNode">The network node</param>
        public void Initialize(NetworkModel networkModel, NetworkNode networkNode)
        {
            if (networkModel == null)
                throw new ArgumentNullException("networkModel");

            if (networkNode == null)
                throw new ArgumentNullException("networkNode");

            _networkModel = networkModel;

            // look for the gateway node
            if (networkNode is GatewayNetworkNode)
            {
                _gwNode = (GatewayNetworkNode)networkNode;
            }
            else
            {
                // Any node that is not a gateway is cast to DeviceNetworkNode, so other node types
                // throw InvalidCastException here.
                _deviceNode = (DeviceNetworkNode)networkNode;
                // _gwNode is the node whose names CheckUniqueName compares against.
                _gwNode = NetworkModelHelper.GetGatewayNode(networkNode);
            }
        }

        /// <summary>
        /// specifies the different way the add device dialog can be filled:
        /// 1. Automatic - the dialog will use a name, systemaddress or ip address to add a device
        ///    The caller does not have to know in which format the address is noted.
        /// 2. NodeAddress - specify a segmented address. The format is XXXX.YYYY.ZZZZ.WWWW
        /// 3. IP UDP - The TCP/IP - UDP level address level which is identified by xxx.xxx.xxx.xxx:PortNumber
        ///    The port number is optional.
        /// 4. IP TCP - The ip address of a TCP/IP gateway with an optional port number.
        /// This property is readonly.
        /// </summary>
        public DeviceTrackingMode TrackingMode
        {
            get { return _mode; }
        }

        /// <summary>
        /// This method returns the name, which has been set by the user
        /// in the case the entered text is a device name
        /// </summary>
        public string DeviceName
        {
            get { return _stName; }
        }

        /// <summary>
        /// This method returns the system address.
        /// The address is in a readable format -> xxxx.yyyy.....
        /// </summary>
        public string SystemAddress
        {
            get { return _stSystemAddress; }
        }

        /// <summary>
        /// This method returns the ipaddress.
        /// </summary>
        public System.Net.IPAddress IpAddress
        {
            get { return _ipAddress; }
        }

        /// <summary>
        /// This method returns the port number, where the IP address, found by 
        /// IpAddress has to communicate.
        /// </summary>
        public ushort PortNumber
        {
            get { return _usPort; }
        }

        /// <summary>
        /// This method checks if the entered address is valiad in the Elrevia notation for
        /// a network address.
        /// </summary>
        /// <returns>true if the address String is valid.</returns>
        private bool IsValidSystemAddress()
        {
            // Upper-casing lets lower-case hex digits pass the A-F pattern and keeps the stored
            // address in upper case.
            string stTest = _tbAddress.Text.Trim().ToUpperInvariant();

            // Enclosing brackets are stripped, so "[0A1F]" is read the same as "0A1F".
            if (stTest.StartsWith("[") && stTest.EndsWith("]"))
            {
                stTest = stTest.Substring(1, stTest.Length - 2);
            }

            // Test for level 1
            if (stTest.Length <= 4) 
            {
                // A single segment must be exactly four hex digits; word boundaries reject shorter
                // or embedded matches.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\b[A-F0-9]{4}\b");
                if (regex.IsMatch(stTest))
                {
                    _stSystemAddress = stTest;

                    return true;
                }
            }
            // test for level 2
            else if (stTest.Length <= 74)
            {
                // The repeat count is derived from the length: each segment after the first adds
                // five characters, so "0A1F.0002" (length 9) gives 9/5 = 1 extra segment. 74
                // characters allow the first segment plus 14 more.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\b[A-F0-9]{4}([.]{1}[A-F0-9]{4}){" + (stTest.Length/5).ToString() + @"}\b");
                if (regex.IsMatch(stTest))
                {
                    _stSystemAddress = stTest;

                    return true;
                }

            }

            // On failure the stored address is cleared, so a stale address from earlier text never
            // survives.
            _stSystemAddress = string.Empty;
            return false;
        }

        /// <summary>
        /// This method tests the format of the address string to verify if the address string
        /// contains a valid ip address. No tests are done if the address is reachable.
        /// On success the address is stored in the member _ipAddress.
        /// </summary>
        /// <returns>true if the addres is a valid ip-address, false if it is no valid address</returns>
        private bool IsValidIPAddress()
        {
            string stIP = _tbAddress.Text.Trim();
            string stPortNumber = string.Empty;
            int nFirstIndex;

            // The default port is set before parsing, so a port typed earlier does not carry over
            // when the colon is removed.
            if( _mode == DeviceTrackingMode.IPAddressUdp )
                _usPort = 1740;
            else
                _usPort = 11740;    
            // first the port number is split from the address string

            if (stIP.Contains(":")) // might contain port
            {
                // Only the first colon splits address and port; a second colon in the remainder
                // rejects the input.
                nFirstIndex = stIP.IndexOf(":");
                stPortNumber = stIP.Substring(nFirstIndex + 1);
                stIP = stIP.Substring(0, nFirstIndex);
                // if more than 1 colon or port not correct return
                if (stPortNumber.Contains(":"))
                    return false;

                // TryParse limits the port to 0..65535 and sets _usPort to 0 when parsing fails.
                if (!UInt16.TryParse(stPortNumber, out _usPort))
                    return false;

            }
            // return if it contains less than 3 dots
            int nDots = 0;
            foreach (char tmpChar in stIP.ToCharArray())
            {
                if (tmpChar == '.')
                    nDots++;

            }
            // Requiring three dots keeps short numeric text such as "10" from being read as an
            // IPv4 address by IPAddress.TryParse.
            if (nDots < 3)
                return false;
                
            if( System.Net.IPAddress.TryParse(stIP, out _ipAddress))
                return true;
            return false;
        }

        /// <summary>
        /// This method checks if the entered name is valid.
        /// </summary>
        /// <returns>true if the name is valid</returns>
        private bool IsValidName()
        {
            string newName = _tbAddress.Text.Trim();

            // Names longer than 64 characters are rejected before the uniqueness check.
            if (newName.Length > 64)
            {
                // name is too long
                return false;
            }

            // In the favorites dialog there is no page to check against, so any name of valid
            // length is accepted.
            if (_compage != null)
            {
                if (!_compage.CheckUniqueName(_gwNode, newName))
                {
                    return false;
                }
            }

            return true;
        }

        #region Event Handlers

        private void _okButton_Click(object sender, EventArgs e)
        {
            // In Automatic mode the order of checks decides the meaning of ambiguous text: node
            // address first, then IP address, then DNS name, and plain name last.
            if (_mode == DeviceTrackingMode.Name)
            {
                IOnlineUtility2 util = APEnvironment.TryCreateOnlineUtility2();

                // IsValidSystemAddress stores the address in _stSystemAddress as it succeeds, so
                // the caller can read it.
                if (IsValidSystemAddress())
                {
                    _mode = DeviceTrackingMode.SystemAddress;
                    return;
                }
                else if (IsValidIPAddress())
                {
                    // An IP address typed in Automatic mode is treated as a TCP/IP gateway
                    // address.
                    _mode = DeviceTrackingMode.IPAddressTcp;
                    return;
                }
                else if (util != null && util.IsValidDns(_tbAddress.Text))
                {
                    System.Net.IPAddress ip;
                    ushort port;

                    if (util.TryGetIpFromDns(_tbAddress.Text, out ip, out port))
                    {
                        _mode = DeviceTrackingMode.DNS;

                        // For a resolved DNS name the typed text is kept both as system address
                        // and as name.
                        _stSystemAddress = _tbAddress.Text;

                        _ipAddress = ip;

                        _usPort = port;

                        _stName = _tbAddress.Text;

                        return;
                    }

                    _stName = _tbAddress.Text.Trim();
                    return;
                }
                else
                {
                    // Text that is no address is used as a plain device name and the mode stays
                    // IPAddress.
                    _stName = _tbAddress.Text.Trim();
                    return;
                }
            }
            else if (_mode == DeviceTrackingMode.IPAddressUdp)
            {
                // The address is converted again on OK, so DeviceTrackingMode.SystemAddress is
                // reported with a freshly derived address.
                ConvertIPtoELREVIA();
                _mode = DeviceTrackingMode.SystemAddress;
            }
        }

        private void _boxAssignment_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected index is cast to the enum, so the order of the combo items must follow
            // the enum order.
            _mode = (DeviceTrackingMode)this._boxAssignment.SelectedIndex;
            // The TCP item is matched by its text because its index differs between the two
            // constructors.
            if ((string)_boxAssignment.SelectedItem == Strings.Mode_AddDevice_IP_TCP)
                _mode = DeviceTrackingMode.IPAddressTcp;

            switch(_mode)
            {
                // The current text is checked again under the new mode, so the error marker and
                // the OK button match the new choice.
                case DeviceTrackingMode.Name:
                default:
            
                    if (IsValidSystemAddress())
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                    }
                    else if (IsValidIPAddress())
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                    }
                    else if (!IsValidName())
                    {
                        this._errorProvider.SetError(this._tbAddress, Strings.InvalidDeviceName);
                    }
                    else
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                    }

                    _noteLabel.Text = Strings.Info_AddDevice_Auto;
                    break;
                case DeviceTrackingMode.SystemAddress:
                    if (!IsValidSystemAddress())
                        this._errorProvider.SetError(this._tbAddress, Strings.InvalidAddressSpecification);
                    else
                        this._errorProvider.SetError(this._tbAddress, string.Empty);

                    _noteLabel.Text = Strings.Info_AddDevice_NodeAddress;

                    break;
                case DeviceTrackingMode.IPAddressUdp:
                    if (!IsValidIPAddress())
                        this._errorProvider.SetError(this._tbAddress, Strings.InvalidAddressSpecification);
                    else
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                        // A valid IP address in UDP mode is converted at once; the conversion may
                        // set its own error, such as no route to the host.
                        ConvertIPtoELREVIA();
                    }

                    _noteLabel.Text = Strings.Info_AddDevice_IP_UDP;

                    break;
                case DeviceTrackingMode.IPAddressTcp:
                    if (!IsValidIPAddress())
                        this._errorProvider.SetError(this._tbAddress, Strings.InvalidAddressSpecification);
                    else
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                    }

                    _noteLabel.Text = Strings.Info_AddDevice_IP_TCP;

                    break;
            }
    
            UpdateControlStates();
        }

        private void _tbAddress_TextChanged(object sender, EventArgs e)
        {
            // This repeats the checks of the selection handler on every keystroke.
            switch (_mode)
            {
                case DeviceTrackingMode.Name:
                default:
                    if (IsValidSystemAddress())
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                        break;
                    }
                    else if (IsValidIPAddress())
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                        break;
                    }
                    else if (!IsValidName())
                    {
                        this._errorProvider.SetError(this._tbAddress, Strings.InvalidDeviceName);
                        break;
                    }
                    else
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                    }
                    break;
                case DeviceTrackingMode.SystemAddress:
                    if (!IsValidSystemAddress())
                        this._errorProvider.SetError(this._tbAddress, Strings.InvalidAddressSpecification);
                    else
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                    _noteLabel.Text = Strings.Info_AddDevice_NodeAddress;
                    break;
                case DeviceTrackingMode.IPAddressUdp:
                    if (!IsValidIPAddress())
                        this._errorProvider.SetError(this._tbAddress, Strings.InvalidAddressSpecification);
                    else
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                        ConvertIPtoELREVIA();
                    }
                    _noteLabel.Text = Strings.Info_AddDevice_IP_UDP;
                    break;
                case DeviceTrackingMode.IPAddressTcp:
                    if (!IsValidIPAddress())
                        this._errorProvider.SetError(this._tbAddress, Strings.InvalidAddressSpecification);
                    else
                    {
                        this._errorProvider.SetError(this._tbAddress, string.Empty);
                    }
                    _noteLabel.Text = Strings.Info_AddDevice_IP_TCP;
                    break;
            }

            UpdateControlStates();
        }

        #endregion

        private void UpdateControlStates()
        {
            // An empty error string and non-empty text are both required, so OK stays disabled
            // while the box is empty.
            if (this._errorProvider.GetError(_tbAddress) == string.Empty && _tbAddress.Text.Length > 0)
                _okButton.Enabled = true;
            else
                _okButton.Enabled = false;
        }

        /// <summary>
        /// Checks if the given TCP/IP gateway supports communication with a local device, either with IP localhost or 127.0.0.1
        /// </summary>
        /// <param name="gateway">The TCP/IP gateway</param>
        /// <returns></returns>
        private bool IsLocalTcpIpGateway(IGateway gateway)
        {
            // Only gateways using the TCP/IP driver are checked; the first driver parameter must
            // be the host string.
            if (gateway.DriverGuid != GUID_GWDRIVERTCPIP)
                return false;

            string localhost = gateway.DriverParameters[0] as string;
            if (localhost == null)
                return false;
            localhost = localhost.Trim();

            if (localhost == "localhost" || localhost == "127.0.0.1")
                return true;

            return false;
        }

        /// <summary>
        /// Calculate the ELREVIA address from the interface IP, the subnet mask and the user-defined port.
        /// If the port doesn't equal 1740 this address calculation buiding isn't compatible to older versions.
        /// </summary>
        /// <param name="uiIP">interface IP</param>
        /// <param name="uiMask">subnet mask</param>
        /// <returns>ELREVIA address</returns>
        private string CalculateElreViaAddress(uint uiIP, uint uiMask)
        {
            uint uiAddressValue = 0;
            uint uiInverseMask = 0;
            // The length starts at two, which the port shift below subtracts again, so the shift
            // equals the number of host bits.
            uint uiHexStringLength = 2;

            string stHexValue = string.Empty;
            string stElreViaAddress = "000000000000";

            // caluculate the address value
            uiInverseMask = ~uiMask;
            uiAddressValue = uiIP & uiInverseMask;

            // Counts the host bits: eight for a /24 mask, so the length counter grows from 2 to
            // 10.
            while (uiInverseMask > 0)
            {
                uiInverseMask >>= 1;
                uiHexStringLength++;
            }

            // The port offset from 1740 goes above the host bits. With port 1741 and a /24 mask, 1
            // << 8 is added to 5, giving 0x105; with port 1740 nothing is added.
            uiAddressValue += (uint)(_usPort % 1740 << ((int)uiHexStringLength - 2));

            // calculate the number of characters needed
            if (uiHexStringLength % 16 != 0)
                uiHexStringLength = (uiHexStringLength + 16 - (uiHexStringLength % 16)) / 16;

            // build output value
            stHexValue = Convert.ToString((long)uiAddressValue, 16);
            // Convert.ToString with base 16 gives no "h", so IndexOf returns -1 and the whole
            // string is kept.
            stHexValue = stHexValue.Substring(stHexValue.IndexOf("h") + 1);

            // The value is padded with leading zeros to 12 hex digits: 0x105 becomes
            // "000000000105".
            stElreViaAddress = stElreViaAddress.Substring(0, 12 - stHexValue.Length) + stHexValue;

            switch (uiHexStringLength)
            {
                case 1:
                default:
                    // One segment keeps the last four digits, e.g. "0105".
                    stElreViaAddress = stElreViaAddress.Substring(8);
                    break;
                case 2:
                    stElreViaAddress = stElreViaAddress.Insert(8, ".");
                    // Two segments give "XXXX.XXXX"; three segments give "XXXX.XXXX.XXXX".
                    stElreViaAddress = stElreViaAddress.Substring(4);
                    break;
                case 3:
                    stElreViaAddress = stElreViaAddress.Insert(8, ".");
                    stElreViaAddress = stElreViaAddress.Insert(4, ".");
                    break;
            }

            return stElreViaAddress.ToUpperInvariant();
        }

        /// <summary>
        /// This method converts the bytes of an ip address to a 32 bit number.
        /// </summary>
        internal static uint ConvertIPtoUINT(byte[] byIP )
        {
            uint uiVal = 0;

            for (int i = 0; i < 4; i++)
            {
                uiVal += (uint)byIP[3 - i] << i * 8;
            }
            return uiVal;
        }

        /// <summary>
        /// This method converts the ipaddress to a plc address.
        /// The ip-address is converted to a plc address by using
        /// the subnet mask of the local interface in the same subnet.
        /// </summary>
        /// <returns></returns>
        private bool ConvertIPtoELREVIA()
        {
            UInt32 uiNetworkIP = 0;
            UInt32 uiLocalIP = 0;
            UInt32 uiMask = 0;

            byte[] byLocalIP = new byte[4];
            byte[] byMask = new byte[4];
            byte[] byTempIP = new byte[4];

            this._errorProvider.SetError(this._tbAddress, string.Empty);

            // the problem is to identify the right interface. That's not absolutely safe
            try
            {
                // The UNIX-style 32-bit form is needed because masks are compared by bit
                // operations; _ipAddress must hold four bytes, or the catch below reports an
                // invalid address.
                uiNetworkIP = ConvertIPtoUINT(this._ipAddress.GetAddressBytes());

                foreach (System.Net.NetworkInformation.NetworkInterface tmpAdap in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Loopback adapters and adapters that are not up are skipped, since neither
                    // can reach the device.
                    if (tmpAdap.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Loopback
                        || tmpAdap.OperationalStatus != System.Net.NetworkInformation.OperationalStatus.Up)
                        continue;

                    foreach (System.Net.NetworkInformation.UnicastIPAddressInformation unicast in tmpAdap.GetIPProperties().UnicastAddresses)
                    {
                        byTempIP = unicast.Address.GetAddressBytes();
                        uiLocalIP = ConvertIPtoUINT(byTempIP);

                        byTempIP = unicast.IPv4Mask.GetAddressBytes();
                        uiMask = ConvertIPtoUINT(byTempIP);

                        // A zero mask comes from addresses without an IPv4 mask, such as IPv6
                        // addresses; these are skipped.
                        if (uiMask != 0)
                        {
                            // local gateway
                            if (uiNetworkIP == uiLocalIP)
                            {
                                // If the target is this computer's own address, the default UDP
                                // port 1740 is refused and another port must be typed.
                                if (_usPort == 1740)
                                // in this case an error in the address occurred
                                {
                                    this._errorProvider.SetError(this._tbAddress, ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "PortIllegal"));
                                    return false; // error - return false
                                }
                                else
                                    this._stSystemAddress = CalculateElreViaAddress(uiNetworkIP, uiMask);
                                return true;
                            }
                            // same subnet but other ip address
                            else if ((uiNetworkIP & uiMask) == (uiLocalIP & uiMask))
                            {
                                this._stSystemAddress = CalculateElreViaAddress(uiNetworkIP, uiMask);
                                return true;
                            }
                            // false network
                            else
                            {
                                continue;
                            }
                        }
                    }
                }

                // Reached when no adapter has an address with a nonzero mask in the target's subnet.
                this._errorProvider.SetError(this._tbAddress, ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "NoRouteToHost"));
                return false;

            }
            catch
            {
                this._errorProvider.SetError(this._tbAddress, ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "InvalidAddressSpecification"));
                return false; //error - return false
            }
        }

        #region Windows Form Designer generated code

        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddDeviceForm));
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._noteLabel = new System.Windows.Forms.Label();
            this._tbAddress = new System.Windows.Forms.TextBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._boxAssignment = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _noteLabel
            // 
            this._noteLabel.BackColor = System.Drawing.SystemColors.Info;
            this._noteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._noteLabel, "_noteLabel");
            this._noteLabel.ForeColor = System.Drawing.Color.Blue;
            this._noteLabel.Name = "_noteLabel";
            // 
            // _tbAddress
            // 
            resources.ApplyResources(this._tbAddress, "_tbAddress");
            this._tbAddress.Name = "_tbAddress";
            this._tbAddress.TextChanged += new System.EventHandler(this._tbAddress_TextChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._tbAddress);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._boxAssignment);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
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
            // _boxAssignment
            // 
            this._boxAssignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._boxAssignment.FormattingEnabled = true;
            resources.ApplyResources(this._boxAssignment, "_boxAssignment");
            this._boxAssignment.Name = "_boxAssignment";
            this._boxAssignment.SelectedIndexChanged += new System.EventHandler(this._boxAssignment_SelectedIndexChanged);
            // 
            // AddDeviceForm
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._noteLabel);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddDeviceForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
