using System;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Net;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Online.GwClient;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.OnlineCommands;

    [SuppressMessage("AP.Patterns", "Pat002", Justification = " No F1 help required")]
    public partial class SelectOnlineDeviceDialog : Form
    {
        /// <summary>
        /// Static, so every open instance shares this one timer. Each start adds one Tick handler
        /// and each tick or handle destroy removes one; a start without a later stop leaves the
        /// handler attached.
        /// </summary>
        private static readonly Timer _filterTimer = new Timer();
        private const string COMMAND_GUID_REPLACEDEVICECMD = @"{361c88a2-559e-4893-9fc5-c2fc635dcbc4}";

        private NetworkModel _networkModel;
        private Guid _guidGateway = Guid.Empty;
        private string _stGateway;
        private IGateway _gwToUse;
        private IDeviceAddress _address;
        private ITargetDescription2 _targetDesc;
        private IDeviceIdentification _deviceIdent;
        private Timer _updateTimer;
        private IDeviceIdentification _devidToMatch = null;
        private bool _bIsSimpleComMode = false;
        private bool _bFilterByTargetID = false;
        private int _iNumOfHiddenDevices = 0;

        /// <summary>
        /// Standard CTOR for SelectOnlineDeviceDialog. Called by the Gateway Settings dialog.
        /// </summary>
        /// <param name="devidToMatch"> the device ident live data that must match the selected device. </param>
        /// <param name="gwToUse"> the gateway to be used during index resolving for showing the device editor </param>
        /// <param name="bIsSimpleComMode"> simplified communication mode </param>
        public SelectOnlineDeviceDialog(IDeviceIdentification devidToMatch, IGateway gwToUse, bool bIsSimpleComMode)
        {
            this.Initialize(devidToMatch, gwToUse, bIsSimpleComMode, OptionsHelper.FilterByTargetID);
        }

        /// <summary>
        /// Alternate CTOR for SelectOnlineDeviceDialog. The special communication mode has to be selected with this CTOR.
        /// </summary>
        /// <param name="devidToMatch"> the device ident live data that must match the selected device. </param>
        /// <param name="gwToUse"> the gateway to be used during index resolving for showing the device editor </param>
        /// <param name="bIsSimpleComMode"> simplified communication mode </param>
        /// <param name="bFilterByTargetID"> Saved value at last initial call </param>
        public SelectOnlineDeviceDialog(IDeviceIdentification devidToMatch, IGateway gwToUse, bool bIsSimpleComMode, bool bFilterByTargetID)
        {
            this.Initialize(devidToMatch, gwToUse, bIsSimpleComMode, bFilterByTargetID);
        }

        /// <summary>
        /// Initialize the operations of the SelectOnlineDeviceDialog.
        /// The special communication mode has to be selected with this method when _cbFilterDevices is switched.
        /// </summary>
        /// <param name="devidToMatch"> the device ident live data that must match the selected device. </param>
        /// <param name="gwToUse"> the gateway to be used during index resolving for showing the device editor </param>
        /// <param name="bIsSimpleComMode"> simplified communication mode </param>
        /// <param name="bFilterByTargetID"> Saved value at last initial call </param>
        internal void Initialize(IDeviceIdentification devidToMatch, IGateway gwToUse, bool bIsSimpleComMode, bool bFilterByTargetID)
        {
            this._devidToMatch = devidToMatch;
            this._bIsSimpleComMode = bIsSimpleComMode;
            this._bFilterByTargetID = bFilterByTargetID;
            this._gwToUse = gwToUse;
            this.Init();
        }

        /// <summary>
        /// CTOR for SelectOnlineDeviceDialog
        /// </summary>
        public SelectOnlineDeviceDialog()
        {
            this.Init();
        }

        /// <summary>
        /// Initialization of the SelectOnlineDeviceDialog.
        /// </summary>
        private void Init()
        {
            // initialize component
            this.InitializeComponent();
            this._networkModel = new NetworkModel(_networkImageList);
            // BeginUpdate and EndUpdate hold back redraws while the first gateways and scans are
            // added.
            this._networkPathTreeTableView.BeginUpdate();
            this._networkPathTreeTableView.Model = this._networkModel;

            // filtering of devices by checkbox
            if (this._bIsSimpleComMode)
            {
                // When adding or scanning the fixed gateway fails, the dialog falls back to the
                // full multi-gateway view and hides Wink. Simple mode is turned off here so the
                // later code takes the normal paths.
                try
                {
                    // If _bIsSimpleComMode == true then _gwToUse will never be null
                    var gwNode = this._networkModel.AddGateway(this._gwToUse);

                    // The gateway must be selected before the scan, because TriggerNetworkScan
                    // works out the gateway from the current selection.
                    this.SelectedNetworkNode = gwNode;
                    this.TriggerNetworkScan(true);

                    // hide control elements
                    this._addDeviceButton.Visible = false;
                    this._addGatewayButton.Visible = false;
                    this._deletePathButton.Visible = false;
                    this._btnWink.Visible = true;
                    this._btnWink.Enabled = false;
                }
                // in the case of fail of the driver, show all drivers
                catch 
                {
                    this._networkModel.Rebuild();
                    this._bIsSimpleComMode = false;
                    this._btnWink.Visible = false;
                }
            }
            // without any filtering for devices, scan all
            else
            {
                this.ClearAndRebuildAllGateways();
                this._cbFilterDevices.Visible = false;
            }

            this._networkPathTreeTableView.EndUpdate();

            // initialize and start update timer
            this._updateTimer = new Timer(this.components);
            // The update timer is created here but started only in OnVisibleChanged, so the online
            // state is polled only while the dialog is shown.
            this._updateTimer.Tick += new EventHandler(this._updateTimer_Tick);

            // select first gateway node by default
            if (this._networkPathTreeTableView.GetNodeCount(true) > 0)
            {
                this._networkPathTreeTableView.GetNodeAtRow(0).Selected = true;
            }

            // Hooked after the first row is selected, so that first selection does not run the
            // handler; the designer handler still does.
            this._networkPathTreeTableView.SelectionChanged += this.OnTreeTableViewSelectionChanged;

            // filter checkbox must be set
            this._cbFilterDevices.Checked = this._bFilterByTargetID;
        }

        /// <summary>
        /// Gets the Name of the selected Gateway.
        /// Attention: When multiple Gateways with the same name are configured, this may be not the selected Gateway!
        /// </summary>
        public string GetSelectedGateway
        {
            get
            {
                return this._stGateway;
            }
        }

        /// <summary>
        /// Gets the guid of the selected Gateway.
        /// </summary>
        public Guid GetSelectedGatewayGuid
        {
            get
            {
                return this._guidGateway;
            }
        }

        /// <summary>
        /// Gets the address of the selected device.
        /// </summary>
        public IDeviceAddress GetSelectedDeviceAddress
        {
            get
            {
                // The target description is written onto the address each time the property is
                // read, so callers get the description of the device chosen with OK.
                if (this._address is IDeviceAddress3 address3)
                {
                    if (this._targetDesc is ITargetDescription4 ext)
                    {
                        address3.VolatileInfos.VolatileTargetDescription = ext;
                    }
                }

                return this._address;
            }
        }

        /// <summary>
        /// Gets the device identification of the selected device.
        /// </summary>
        public IDeviceIdentification GetSelectedDeviceIdent
        {
            get
            {
                return this._deviceIdent;
            }
        }

        /// <summary>
        /// Gets the TargetDescription of the selected device.
        /// </summary>
        public ITargetDescription2 GetSelectedTargetDesc
        {
            get
            {
                return this._targetDesc;
            }
        }

        /// <summary>
        /// Handles click on gateway add button.
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void _addGatewayButton_Click(object sender, EventArgs e)
        {
            GatewayForm gwForm = new GatewayForm();
            gwForm.Initialize(this._networkModel);
            if (gwForm.ShowDialog(this) == DialogResult.OK)
            {
                this.SelectedNetworkNode = gwForm.GatewayNetworkNode;
            }
        }

        /// <summary>
        /// Handles click on device add button.
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void _addDeviceButton_Click(object sender, EventArgs e)
        {
            AddDeviceForm form = new AddDeviceForm(null);
            form.Initialize(this._networkModel, this.SelectedNetworkNode);
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    bool doScan = true;
                    ushort port = 0;
                    IPAddress ip = null;
                    var tmpOnlUtil = APEnvironment.TryCreateOnlineUtility2();

                    // if address is specified as system address, add device using address
                    if (form.TrackingMode == DeviceTrackingMode.SystemAddress)
                    {
                        this.AddDeviceBySystemAddress(form.SystemAddress);
                    }
                    else if (form.TrackingMode == DeviceTrackingMode.IPAddressTcp)
                    {
                        this.AddDeviceByTcpIpAddress(form.IpAddress, form.PortNumber);
                        // Devices added by IP, or by name that DNS resolved, are added directly,
                        // so no scan follows; system address and name adds scan afterwards.
                        doScan = false;
                    }
                    // device tracking using device name
                    else if (tmpOnlUtil != null && tmpOnlUtil.TryGetIpFromDns(form.DeviceName, out ip, out port))
                    {
                        this.AddDeviceByTcpIpAddress(ip, port);
                        doScan = false;
                    }
                    // if supported, add device using requested mode
                    else if (form.TrackingMode == DeviceTrackingMode.Name)
                    {
                        // if address is specified by name, do scan
                        this.AddDeviceByName(form.DeviceName);
                    }

                    this.UpdateControlStates(false);

                    if (doScan)
                    {
                        this.TriggerNetworkScan(false);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "Error_AddDeviceFailed");
                }
            }
        }
		
        /// <summary>
        /// Adds a new <see cref="DeviceNetworkNode"/> to the network tree
        /// using given <paramref name="ip"/> and <paramref name="port"/>.
        /// </summary>
        /// <param name="ip"> device ip to add </param>
        /// <param name="port"> device port to add </param>
        private void AddDeviceByTcpIpAddress(IPAddress ip, ushort port)
        {
            Debug.Assert(this.SelectedNetworkNode != null);

            GatewayNetworkNode gwNode;
            if (this.SelectedNetworkNode is GatewayNetworkNode)
            {
                gwNode = (GatewayNetworkNode) this.SelectedNetworkNode;
            }
            else
            {
                gwNode = NetworkModelHelper.GetGatewayNode(
                    this.SelectedNetworkNode);
            }

            if (gwNode != null)
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    DeviceAddressHandler addrCreator = new DeviceAddressHandler();
                    IDeviceAddress blockAddress =
                        addrCreator.GetDeviceAddressForIPAddress( ip, port, gwNode.Gateway );
                    // A null address means the IP could not be reached through this gateway; no
                    // node is added.
                    if (blockAddress == null)
                    {
                        APEnvironment.MessageService.Error(Strings.NoConnection, "Error_NoConnection");
                        return;
                    }

                    string blockDriverAddress = ip.ToString() + ":" + port.ToString();
                    IDeviceAddress comAddr = gwNode.Gateway.Driver.CreateDeviceAddress();
                    IOnlineDevice11 onlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(gwNode.Name, blockAddress) as IOnlineDevice11;
                    var devDesc = this.ConstructTargetDescription(blockAddress, comAddr, onlineDevice, blockDriverAddress);
                    // Locked to the cache so that clearing the cache before a scan does not drop
                    // devices added by hand.
                    devDesc.LockToCache = true;
                    var node = this._networkModel.AddDevice(gwNode, devDesc);
                    // AddDevice gives null when the device is already in the tree; the node that
                    // is already there is looked up and selected instead.
                    if (node == null)
                    {
                        node = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, blockAddress.ToString());
                    }

                    this.SelectedNetworkNode = node;
                    return;
                }
                // in case of generating driver error 
                catch (GWNumRequestsException)
                {
                    APEnvironment.MessageService.Error(Strings.ErrorScanAlreadyInProgress, "Error_ScanAlreadyInProgress");
                }
                // in case of generating any other error 
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "Error_GettingDeviceAddressFailed");
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Connects once to read the device's ident, vendor and family, then disconnects. Connect
        /// and ident errors are swallowed on purpose, so the result is never null and at worst
        /// carries the default name.
        /// </summary>
        private ITargetDescription ConstructTargetDescription(IDeviceAddress address, IDeviceAddress addressParent, IOnlineDevice11 onlinedevice, string blockDriverAddress)
        {
            ITargetDescription res = null;
            string name = Strings.NewDevice;
            if (address is IDeviceAddress2 address2 && !string.IsNullOrEmpty(address2.VolatileNodeName))
            {
                name = address2.VolatileNodeName;
            }

            IDeviceIdentification devID = null;
            string vendorName = string.Empty;
            string ProductFamily = string.Empty;
            if (onlinedevice != null)
            {
                try
                {
                    onlinedevice.Connect();
                    // This call overwrites the name taken from the address, so the name reported
                    // by the device wins whenever the ident read succeeds.
                    devID = onlinedevice.GetTargetIdent(out vendorName, out ProductFamily, out name);
                }
                catch
                {
                }
                finally
                {
                    // Disconnect runs only if Connect got through, and its own errors are
                    // swallowed so they cannot replace the result.
                    if (onlinedevice.IsConnected)
                    {
                        try
                        {
                            onlinedevice.Disconnect();
                        }
                        catch
                        {
                        }
                    }
                }
            }

            if (devID != null)
            {
                try
                {
                    var vers = new Version(devID.Version);
                    var comVers = (uint)((vers.Major << 24) | (vers.Minor << 16) | (vers.Build << 8) | (vers.Revision));
                    string[] ids = devID.Id.Split(' ');
                    // Parse overflows on a word above FFFF, which also ends in the fallback
                    // description.
                    ushort id1 = ushort.Parse(ids[0], System.Globalization.NumberStyles.HexNumber);
                    ushort id2 = ushort.Parse(ids[1], System.Globalization.NumberStyles.HexNumber);
                    // Expects an Id of two hex words split by a single space: "1234 00A5" gives
                    // 0x123400A5. A missing second word or a non-hex part throws, the catch
                    // swallows it and the plain description below is used.
                    uint comID = (uint)((id1 << 16) | id2);
                    res = APEnvironment.OnlineMgr.CreateTargetDescription2(address, addressParent, (uint)devID.Type, comID, comVers, name, vendorName, ProductFamily);
                }
                catch
                {
                }
            }

            // Both the unreadable-ident path and the failed-connect path end here, so the device
            // is always added, just without type, id and version.
            if (res == null)
            {
                res = APEnvironment.OnlineMgr.CreateTargetDescription(address, addressParent, name);
            }

            // Only the richer description records how the device was reached; the IP:port text
            // built by the caller is lost on older description types.
            if (res is ITargetDescription4 tgtDesc4)
            {
                tgtDesc4.BlockDriver = BlockDriverType.TCP;
                tgtDesc4.BlockDriverAddress = blockDriverAddress;
            }
            return res;
        }
        /// <summary>
        /// Adds a new <see cref="DeviceNetworkNode"/> to the network tree
        /// using given <paramref name="stName"/>.
        /// </summary>
        /// <param name="stName"> device name to add </param>
        private void AddDeviceByName(string stName)
        {
            GatewayNetworkNode gwNode = null;

            Debug.Assert(this.SelectedNetworkNode != null);

            if (this.SelectedNetworkNode is GatewayNetworkNode)
            {
                gwNode = (GatewayNetworkNode)this.SelectedNetworkNode;
            }
            else
            {
                gwNode = NetworkModelHelper.GetGatewayNode(this.SelectedNetworkNode);
            }

            if (gwNode != null)
            {
                IDeviceAddress address   = gwNode.Gateway.Driver.CreateDeviceAddress(AddressMode.UNRESOLVED_ADDRESS);
                IDeviceAddress comAddr   = gwNode.Gateway.Driver.CreateDeviceAddress();
                ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(address, comAddr, stName);
                this.SelectedNetworkNode = this._networkModel.AddDevice(gwNode, devDesc);
            }
        }

        /// <summary>
        /// Adds a new <see cref="DeviceNetworkNode"/> to the network tree
        /// using given <paramref name="stSystemAddress"/>.
        /// </summary>
        /// <param name="stSystemAddress"> device system address to add </param>
        private void AddDeviceBySystemAddress(string stSystemAddress)
        {
            Debug.Assert(this.SelectedNetworkNode != null);

            GatewayNetworkNode gwNode;
            if (this.SelectedNetworkNode is GatewayNetworkNode)
            {
                gwNode = (GatewayNetworkNode)this.SelectedNetworkNode;
            }
            else
            {
                gwNode = NetworkModelHelper.GetGatewayNode(this.SelectedNetworkNode);
            }

            if (gwNode != null)
            {
                IDeviceAddress blockAddress = gwNode.Gateway.Driver.CreateDeviceAddress(stSystemAddress);
                IOnlineDevice5 onlineDevice = (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gwNode.Name, blockAddress);

                // The online device is created before this check; an invalid address returns early
                // without connecting.
                if (!DeviceAddressHandler.CheckIfValidAddressForConnection(
                    blockAddress))
                {
                    APEnvironment.MessageService.Error(
                        Strings.InvalidAddressSpecification, "Error_InvalidAddressSpecification");
                    return;
                }

                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    onlineDevice.Connect();
                    this.Cursor = Cursors.Default;

                    // The device's own node name is read from its configuration; a device that
                    // reports none shows the default new-device name.
                    string deviceName = ConfigHelper.ReadConfigString(onlineDevice, "SysTarget", "NodeName");
                    if (deviceName == null)
                    {
                        /* dev name might not be available, so device cannot be added by sysadr */
                        deviceName = Strings.NewDevice;
                    }

                    IDeviceAddress comAddr = gwNode.Gateway.Driver.CreateDeviceAddress();
                    ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(blockAddress, comAddr, deviceName);
                    devDesc.LockToCache = true;
                    var node = this._networkModel.AddDevice(gwNode, devDesc);
                    if (node == null)
                    {
                        node = _networkModel.FindDevice(gwNode.Gateway.GatewayGuid, stSystemAddress);
                    }
                    this.SelectedNetworkNode = node;
                    return;
                }
                // in case of generating driver error show the UNRESOLVED_DEVICE device
                catch
                {
                    this.Cursor = Cursors.Default;
                    APEnvironment.MessageService.Error(Strings.NoConnection, "Error_NoConnection");

                    IDeviceAddress comAddr = gwNode.Gateway.Driver.CreateDeviceAddress();
                    ITargetDescription devDesc = APEnvironment.OnlineMgr.CreateTargetDescription(blockAddress, comAddr, Strings.NewDevice);
                    this.SelectedNetworkNode = this._networkModel.AddDevice(gwNode, devDesc);
                }
                finally
                {
                    if (onlineDevice != null)
                    {
                        if (onlineDevice.IsConnected)
                        {
                            onlineDevice.Disconnect();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Implements a method to check whether inside a network scan
        /// some non unique names were found.
        /// </summary>
        public bool HasNameDuplicates { get; private set; }

        /// <summary>
        /// Implements a method to check whether inside a network scan
        /// some non unique names were found.
        /// </summary>
        /// <param name="nodeToCheck"> The node we are looking for. </param>
        /// <returns> True if non-unique names where found inside one network scan. Otherwise false. </returns>
        private bool HasDuplicateNamesInScan(DeviceNetworkNode nodeToCheck)
        {
            int occurence = 0;
            IList<string> nodeNamesInScan =
                this._networkModel.FlatNodeNamesInScan();
            // Stops at the second match; names are compared exactly, by case and characters.
            for (int i = 0; i < nodeNamesInScan.Count; i++)
            {
                if (nodeNamesInScan[i] == nodeToCheck.Name)
                {
                    occurence++;
                }

                if (occurence > 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles click on network scan button.
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void _scanNetworkButton_Click(object sender, EventArgs e)
        {
            this._scanNetworkButton.Enabled = false;
            this._cbFilterDevices.Enabled = false;
            this.TriggerNetworkScan(false);
        }

        /// <summary>
        /// Is called every time that the treeView selection changes.
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates(false);
        }

        /// <summary>
        /// This function trigger a network scan .
        /// </summary>
        /// <param name="bSilent"> Show any error messages or not. </param>
        private void TriggerNetworkScan(bool bSilent)
        {
            GatewayNetworkNode innerGwNode = null;
            NetworkNode node = this.SelectedNetworkNode;

            if (node is GatewayNetworkNode)
            {
                innerGwNode = node as GatewayNetworkNode;
            }
            else
            {
                // Walks up through device parents until it reaches a gateway. This assumes every
                // non-gateway node has a parent and that all the nodes in between are devices; an
                // extended scan node would fail the cast.
                while (innerGwNode == null)
                {
                    if (typeof(GatewayNetworkNode).IsAssignableFrom(node.Parent.GetType()))
                    {
                        innerGwNode = (GatewayNetworkNode)node.Parent;
                    }
                    else
                    {
                        node = (DeviceNetworkNode)node.Parent;
                    }
                }

                // this check should be done when Btn AdddDevice is clicked
                if (!this.ConnectToCheckDevice(innerGwNode, (DeviceNetworkNode)this.SelectedNetworkNode))
                {
                    return;
                }
            }

            try
            {
                if (innerGwNode != null && !innerGwNode.NetworkScanInProgress)
                {
                    // The cache is cleared before the scan, so devices from the last scan do not
                    // show up again as found.
                    this._networkModel.ClearGatewayCache(innerGwNode);
                    this._networkPathTreeTableView.GetViewNode(innerGwNode).Selected = true;
                    // The hidden count starts at zero for each scan, so the checkbox caption shows
                    // only what this scan filtered out.
                    this._iNumOfHiddenDevices = 0;
                    this.StartFilterTimer();
                    // gets ol rslv faster with only one nametable
                    IAsyncResult iAsyncRes = innerGwNode.BeginNetworkScan(
                        new DeviceCallbackHandler(this.DeviceCallback),
                        new AsyncCallback(this.ScanComplete),
                        innerGwNode);

                    // A scan that finishes inside Begin is closed here at once; otherwise
                    // ScanComplete closes it, and the tree is told the gateway row changed so it
                    // can show the running state.
                    if (iAsyncRes.CompletedSynchronously)
                    {
                        innerGwNode.EndNetworkScan(iAsyncRes);
                    }
                    else
                    {
                        this._networkModel.RaiseChanged(new TreeTableModelEventArgs(innerGwNode.Parent, innerGwNode.Parent.GetIndex(innerGwNode), innerGwNode));
                    }

                    this.UpdateControlStates(false);
                }
            }
            // in case of generating driver error 
            catch (GWNumRequestsException)
            {
                // Only the "already in progress" error honours bSilent; the other errors always
                // show a message.
                if (!bSilent)
                {
                    APEnvironment.MessageService.Error(Strings.ErrorScanAlreadyInProgress, "Error_ErrorScanAlreadyInProgress");
                }
            }
            // in case of generating other driver error 
            catch (GWNotConnectedException)
            {
                APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
            }
            catch (Exception ex)
            {
                // A driver error that carries the code 0x1c8 in its text gets the gateway-settings
                // hint instead of the full exception text.
                if (!String.IsNullOrWhiteSpace(ex.Message) && ex.Message.ToLowerInvariant().Contains("0x1c8"))
                {
                    APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
                }
                else
                {
                    APEnvironment.MessageService.Error(ex.ToString(), "Error_NetworkScanFailed");
                }
            }
        }

        /// <summary>
        /// Initializes timer, and starts it
        /// </summary>
        private void StartFilterTimer()
        {
            // Only the simple mode locks the filter checkbox. It unlocks 3 s after the scan
            // starts, not when the scan ends, which keeps the user from starting a new filtered
            // scan right away.
            if (this._bIsSimpleComMode == true)
            {
                this._cbFilterDevices.Enabled = false;
                // use the static readonly member to singularize the timer
                // start the timer only when needed
                _filterTimer.Interval = 3000; // 3000 ms == 3 sec
                // The handler is added on every scan start. A second scan within 3 s adds it a
                // second time, and only one copy is taken off per tick.
                _filterTimer.Tick += OnFilterTimerTick;
                _filterTimer.Start();
            }
        }

        /// <summary>
        /// Stops the timer when timeout and deactivate _cbFilterDevices.
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void OnFilterTimerTick(object sender, EventArgs e)
        {
            if (this._bIsSimpleComMode == true)
            {
                this._cbFilterDevices.Enabled = true;
                // Stop comes before the handler is removed, so the same tick cannot fire again
                // into a half-detached state.
                _filterTimer.Stop();
                _filterTimer.Tick -= OnFilterTimerTick;
                SetCaptionOfCheckBoxForDeviceFiltering();
            }
        }

        /// <summary>
        /// Connect to IOnlineDevice.
        /// </summary>
        /// <param name="node"> A network node </param>
        private bool ConnectToCheckDevice(GatewayNetworkNode gwNode, DeviceNetworkNode node)
        {
            // Starts as true, so an invalid address returns false, but a connect that succeeds
            // without setting IsConnected still counts as reachable.
            bool bIsConnected = true;
            IOnlineDevice5 onlineDevice = (IOnlineDevice5)APEnvironment.OnlineMgr.CreateOnlineDevice(gwNode.Name, node.DeviceAddress);
            // The address check runs before the null check below, so a null online device would
            // fail here first.
            if (!DeviceAddressHandler.CheckIfValidAddressForConnection(
                onlineDevice.GetDeviceAddressInUse()))
            {
                return false;
            }

            if (onlineDevice != null)
            {
                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    // Cancel and both add buttons stay locked while the blocking connect runs, and
                    // finally always unlocks them.
                    this._cancelButton.Enabled = false;
                    this._addGatewayButton.Enabled = false;
                    this._addDeviceButton.Enabled = false;
                    onlineDevice.Connect();
                    if (onlineDevice.IsConnected)
                    {
                        bIsConnected = true;
                        onlineDevice.Disconnect();
                    }
                }
                catch
                {
                    APEnvironment.MessageService.Error(Strings.CommunicationError, "Error_CommunicationError");
                    bIsConnected = false;
                }
                finally
                {
                    this.Cursor = Cursors.Default;
                    this._cancelButton.Enabled = true;
                    this._addGatewayButton.Enabled = true;
                    this._addDeviceButton.Enabled = true;
                }
            }

            return bIsConnected;
        }

        /// <summary>
        /// Gets or sets the selected network node.
        /// </summary>
        private NetworkNode SelectedNetworkNode
        {
            get
            {
                if (this._networkPathTreeTableView.SelectedNodes.Count > 0)
                {
                    return (NetworkNode)this._networkPathTreeTableView.GetModelNode(this._networkPathTreeTableView.SelectedNodes[0]);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    TreeTableViewNode selectedViewNode = this._networkPathTreeTableView.GetViewNode(value);
                    selectedViewNode.EnsureVisible(0);
                    selectedViewNode.Selected = true;
                }
            }
        }

        /// <summary>
        /// Updates enabled state of controls.
        /// </summary>
        /// <param name="doExpandAll"> Boolean if all nodes should be expanded or not. </param>
        private void UpdateControlStates(bool doExpandAll)
        {
            NetworkNode node = this.SelectedNetworkNode;
            this._networkPathRichTextBox.Clear();
            bool isExtendedParent = node is ExtendedNetworkScanParentNode || node is ExtendedNetworkScanResultNode;
            this._deletePathButton.Enabled = (node != null && !isExtendedParent);
            this._addDeviceButton.Enabled = (node != null && !isExtendedParent);
            this._btnWink.Enabled = node is DeviceNetworkNode;
            this.SetCaptionOfCheckBoxForDeviceFiltering();

            FillNetworkPathTextbox(node);

            // Scanning is allowed only on a gateway node whose scan is not already running.
            this._scanNetworkButton.Enabled = !IsNetWorkScanInProgress(node) &&
                                            node is GatewayNetworkNode;

            // Extended scan stays off while any gateway scan runs. Once an extended scan root
            // exists, the button works only with that root selected and not running.
            this._btnExtendedScan.Enabled = !NetworkModelHelper.AnyGatewayScanRunning(_networkModel.Sentinel) && (_networkModel.ExtendedScanParent != null ? node is ExtendedNetworkScanParentNode tmpNode && !tmpNode.ExtendedScanRunning : true);

            this._okButton.Enabled = false;
            if (node is DeviceNetworkNode deviceNode)
            {
                if (deviceNode.IsDummy)
                {
                    this._deletePathButton.Enabled = false;
                }
                else
                {
                    this._okButton.Enabled = true;
                }
            }

            if (doExpandAll)
            {
                this._networkPathTreeTableView.ExpandAll();
            }
        }

        /// <summary>
        /// Fills network path textbox.
        /// </summary>
        /// <param name="node"> A network node </param>
        private void FillNetworkPathTextbox(NetworkNode node)
        {
            if (node == null)
            {
                return;
            }

            using (Font boldFont = new Font(this.Font, FontStyle.Bold))
            {
                SortedDictionary<string, string> nodeConfig = new SortedDictionary<string, string>();
                node.FillPropertyTable(nodeConfig);

                // Node name comes first, then the address, then the other properties in key order;
                // the first two are removed so they are not listed twice.
                if (nodeConfig.ContainsKey(Strings.PropertyNodeName))
                {
                    this._networkPathRichTextBox.SelectionFont = boldFont;
                    this._networkPathRichTextBox.SelectedText = Strings.PropertyNodeName + @":" + "\n";

                    this._networkPathRichTextBox.SelectionFont = this.Font;
                    this._networkPathRichTextBox.SelectedText = nodeConfig[Strings.PropertyNodeName] + "\n" + "\n";
                    nodeConfig.Remove(Strings.PropertyNodeName);
                }
                if (nodeConfig.ContainsKey(Strings.PropertyAddress))
                {
                    this._networkPathRichTextBox.SelectionFont = boldFont;
                    this._networkPathRichTextBox.SelectedText = Strings.PropertyAddress + @":" + "\n";

                    this._networkPathRichTextBox.SelectionFont = this.Font;
                    this._networkPathRichTextBox.SelectedText = nodeConfig[Strings.PropertyAddress] + "\n" + "\n";
                    nodeConfig.Remove(Strings.PropertyAddress);
                }

                foreach (KeyValuePair<string, string> pair in nodeConfig)
                {
                    this._networkPathRichTextBox.SelectionFont = boldFont;
                    this._networkPathRichTextBox.SelectedText = pair.Key.ToString() + @":" + "\n";

                    this._networkPathRichTextBox.SelectionFont = this.Font;
                    this._networkPathRichTextBox.SelectedText = pair.Value.ToString() + "\n" + "\n";
                }
            }
        }

        /// <summary>
        /// Determines whether network scan for given node is in progress or not.
        /// </summary>
        /// <param name="node"> A network node </param>
        /// <returns>
        /// Yes/No if network scan for tree branch matching the given node is in progress or not.
        /// </returns>
        private bool IsNetWorkScanInProgress(NetworkNode node)
        {
            if (node == null)
            {
                return false;
            }
            GatewayNetworkNode gwNode;
            if (node is GatewayNetworkNode)
            {
                gwNode = node as GatewayNetworkNode;
            }
            else
            {
                gwNode = NetworkModelHelper.GetGatewayNode(node);
            }

            if (gwNode == null)
            {
                return false;
            }
            return gwNode.NetworkScanInProgress;
        }

        /// <summary>
        /// Creates information string for number of hidden devices.
        /// </summary>
        private void SetCaptionOfCheckBoxForDeviceFiltering()
        {
            if (this._iNumOfHiddenDevices > 0)
            {
                this._cbFilterDevices.Text = Strings.CheckBoxFilterDevicesCaption + 
                                             " " + 
                                             String.Format(Strings.CheckBoxFilterDevicesCaptionDetails, this._iNumOfHiddenDevices.ToString());
            }
            else
            {
                this._cbFilterDevices.Text = Strings.CheckBoxFilterDevicesCaption;
            }
        }

        /// <summary>
        /// Adds a discovered device to the node tree.
        /// </summary>
        /// <param name="devDesc"> the detected device </param>
        /// <param name="gwNode"> the relevant gateway node </param>
        private void DeviceCallback(ITargetDescription devDesc, GatewayNetworkNode gwNode)
        {
            // Scan callbacks can arrive after the dialog has closed; without this check they would
            // touch disposed controls.
            if (this.IsDisposed)
            {
                return;
            }

            // A 1 ms pause for each found device, which slows how fast the callbacks come in.
            DeviceCommunicationHelper.SpendSomeTimeDoingNothing(DeviceCommunicationHelper.TIMESPAN_1MS);

            try
            {
                // Drops results from a gateway node that was removed or replaced while the scan
                // ran, so a stale scan cannot add devices to the tree.
                if (this._networkModel.FindGateway(gwNode.Gateway.GatewayGuid) == gwNode)
                {
                    bool bOK = true;
                    if (this._devidToMatch != null)
                    {
                        DeviceIdentification devid =
                            new DeviceIdentification(devDesc.Ident.Type, devDesc.Ident.Id, devDesc.Ident.Version);
                        string vendorSpecificInfo;
                        bOK = DeviceCommunicationHelper.CheckDeviceIdent(this._devidToMatch, devid, false, out vendorSpecificInfo);
                    }

                    // Can happen on a connectionless node, due to device type
                    // cannot be detected.
                    if (devDesc.Name != "")
                    {
                        this._networkModel.AddScanNodeNameToList(devDesc.Name);
                    }

                    // With filtering on, a device that does not match is only counted and never
                    // added to the tree. With filtering off it is added but marked as a dummy,
                    // which greys it out for OK.
                    if (!bOK && this._bFilterByTargetID == true)
                    {
                        this._iNumOfHiddenDevices++;
                        return;
                    }

                    DeviceNetworkNode node = this._networkModel.AddDevice(gwNode, devDesc);
                    if (!bOK == true && node != null && node.Parent != null)
                    {
                        node.IsDummy = true;
                        this._networkModel.RaiseChanged(new TreeTableModelEventArgs(node.Parent, node.Parent.GetIndex(node), node));
                    }

                    // The gateway expands when its first child arrives, so the user sees results
                    // without opening it; later children do not expand it again.
                    if (node?.Parent?.ChildCount == 1)
                    {
                        this._networkPathTreeTableView.GetViewNode(node.Parent).Expand();
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
            SetCaptionOfCheckBoxForDeviceFiltering();
        }

        /// <summary>
        /// Is called at the end of the network-scan.
        /// </summary>
        /// <param name="asyncRes"> the AsyncResult of the runned network scan  </param>
        private void ScanComplete(IAsyncResult asyncRes)
        {
            // Any failure here, including EndNetworkScan rethrowing a scan error, is shown as a
            // gateway-settings error.
            try
            {
                GatewayNetworkNode gwNode = asyncRes.AsyncState as GatewayNetworkNode;
                if (gwNode == null)
                {
                    Debug.Fail("Unexpected call");
                    return;
                }
                gwNode.EndNetworkScan(asyncRes);

                // The scan has to be ended even after the dialog is gone, but the UI is updated
                // only while it still exists.
                if (!this.IsDisposed)
                {
                    this._networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
                    this.UpdateControlStates(false);
                }
            }
            catch
            {
                // in case of closing the dialogObject before the scan is finish
                APEnvironment.MessageService.Error(Strings.Error_ScanCheckGwSettings, "Error_ScanCheckGwSettings");
            }
        }

        /// <summary>
        /// Clears and rebuilds all gateways.
        /// </summary>
        private void ClearAndRebuildAllGateways()
        {
            IGateway[] gateways = APEnvironment.OnlineMgr.GetGateways();
            foreach (IGateway gw in gateways)
            {
                try
                {
                    this.ClearAndRebuildGateway(gw);
                }
                catch (Exception e)
                {
                    Debug.WriteLine(e.Message);
                    // A gateway that throws is skipped and the rebuild goes on with the next one;
                    // the finally still disconnects the gateway that failed.
                    continue;
                }
                finally
                {
                    if (gw != null && gw.IsConnected)
                    {
                        gw.Disconnect();
                    }
                }
            }
        }

        /// <summary>
        /// Clears and rebuilds given gateway after network scan is performed.
        /// </summary>
        /// <param name="gateway"> The gateway to clear and rebuild. </param>
        private void ClearAndRebuildGateway(IGateway gateway)
        {
            // AddGateway runs in finally, so the gateway appears in the tree even when Connect
            // fails. The early return in catch still comes after that.
            GatewayNetworkNode gwNode  = default(GatewayNetworkNode);
            try
            {
                gateway.Connect();
            }
            catch
            {
                return;
            }
            finally
            {
                gwNode = this._networkModel.AddGateway(gateway);
            }

            // Only a connected gateway gets its cache cleared, is rebuilt and is scanned. It is
            // disconnected straight after Begin, and ClearAndRebuildAllGateways disconnects it
            // again if it is still connected.
            if (gateway.IsConnected)
            {
                gateway.ClearDeviceCache();
                this._networkModel.RebuildFromGateway(gwNode);

                if (!gwNode.NetworkScanInProgress)
                {
                    // gets ol rslv faster with only one nametable
                    IAsyncResult iAsyncRes = gwNode.BeginNetworkScan(
                        new DeviceCallbackHandler(this.DeviceCallback),
                        new AsyncCallback(this.ScanComplete),
                        gwNode);

                    if (iAsyncRes.CompletedSynchronously)
                    {
                        gwNode.EndNetworkScan(iAsyncRes);
                    }
                    else
                    {
                        this._networkModel.RaiseChanged(new TreeTableModelEventArgs(gwNode.Parent, gwNode.Parent.GetIndex(gwNode), gwNode));
                    }

                    this.UpdateControlStates(false);
                }
                gateway.Disconnect();
            }
        }

        /// <summary>
        /// Handles change of selected item in network tree.
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void _networkPathTreeTableView_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateControlStates(false);
        }

        /// <summary>
        /// Handles load of control.
        /// </summary>
        /// <param name="e"> The event args. </param>
        protected override void OnLoad(EventArgs e)
        {
            // initial update
            base.OnLoad(e);
            this.UpdateControlStates(true);
        }

        /// <summary>
        /// Handles change of control's visibility.
        /// </summary>
        /// <param name="e"> The event args. </param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            Debug.Assert(this._updateTimer != null);
            if (this.Visible == true)
            {
                this._updateTimer.Start();
            }
            else
            {
                this._updateTimer.Stop();
            }
            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// This function handles the destruction of the dialog.
        /// </summary>
        /// <param name="e"> The event args. </param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // stop updating
            this._updateTimer.Stop();
            this._updateTimer.Tick -= this._updateTimer_Tick;
            this._updateTimer = null;
            _filterTimer.Stop();
            _filterTimer.Tick -= OnFilterTimerTick;
            base.OnHandleDestroyed(e);
            try
            {
                // Puts the fixed gateway's name-table resolve timeout back to 200 ms after the
                // simple-mode dialog closes; errors are ignored because the dialog is already
                // going away.
                if (this._bIsSimpleComMode && this._gwToUse is IGateway3 gw3)
                {
                    gw3.FinishResolveOperation(200, AdjustTimeoutUseCase.Nametable); // Set default timeout 200 ms
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Handles timer update.
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            if (this.Visible && this._networkModel != null)
            {
                this._networkModel.UpdateOnlineState();
            }
        }

        /// <summary>
        /// Handles click on OK button.
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Callers always reach this with a device selected, because OK is enabled only for
            // non-dummy devices; a null node would throw at the DeviceDescription check.
            Debug.Assert(this.SelectedNetworkNode as DeviceNetworkNode != null);
            DeviceNetworkNode node = this.SelectedNetworkNode as DeviceNetworkNode;
            GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(node);
            if (node.DeviceDescription == null)
            {
                throw new InvalidOnlineConfigException(Strings.ErrorMissingDeviceDescriptionInfo);
            }

            if (gwNode != null)
            {
                this._guidGateway = gwNode.Gateway.GatewayGuid;
                this._stGateway = gwNode.Name;
                this._address = node.DeviceAddress;
                // A name is filled in only when the address has none, so a name already on the
                // address is kept.
                if (this._address is IDeviceAddress2 address2 && string.IsNullOrEmpty(address2.VolatileNodeName))
                {
                    address2.VolatileNodeName = node.Name;
                }
                this._targetDesc = node.DeviceDescription;
                if (node.DeviceDescription.Ident != null)
                {
                    this._deviceIdent = new DeviceIdentification(
                         node.DeviceDescription.Ident.Type,
                         node.DeviceDescription.Ident.Id,
                         node.DeviceDescription.Ident.Version);
                }
                // Duplicates are checked before the scan name list is cleared; reversing these two
                // lines would always give false.
                this.HasNameDuplicates = this.HasDuplicateNamesInScan(node);
                _networkModel.FlatNodeNamesInScan().Clear();
            }
        }

        /// <summary>
        /// Handles click on network path delete button.
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void _deletePathButton_Click(object sender, EventArgs e)
        {
            this.DeleteSelectedDevice();
        }

        /// <summary>
        /// Processes the KeyUp event and checks if the Delete key was pressed
        /// to delete the selected device in the node tree.
        /// </summary>
        /// <param name="sender"> The object which raised the event. </param>
        /// <param name="e"> The key event args </param>
        private void _networkPathTreeTableView_KeyUp(
            object sender,
            KeyEventArgs e)
        {
            // Delete does nothing in simple mode, to match the delete button being hidden there.
            if (e.KeyCode == Keys.Delete && !this._bIsSimpleComMode)
            {
                this.DeleteSelectedDevice();
            }
        }

        /// <summary>
        /// Deletes a device or gateway from the network tree.
        /// </summary>
        private void DeleteSelectedDevice()
        {
            NetworkNode node = this.SelectedNetworkNode;
            Debug.Assert(node != null);
            if (node is GatewayNetworkNode)
            {
                this._networkModel.RemoveGateway((GatewayNetworkNode)node);
            }
            else if (node is DeviceNetworkNode)
            {
                this._networkModel.RemoveDevice((DeviceNetworkNode)node);
            }
        }

        /// <summary>
        /// Handles a DoubleClick on an entry of the network device tree.
        /// </summary>
        /// <param name="sender"> object which send the event </param>
        /// <param name="e"> EventArgs </param>
        private void NetworkPathTreeTableView_DoubleClick(object sender, EventArgs e)
        {
            // redirecting Click event to the OK Button if the treeview was not clicked to empty space but on a node
            try
            {
                int flnRow;
                TreeTableViewNode modelNode = this._networkPathTreeTableView.GetFocusedNode(out flnRow);
                if (modelNode == null)
                {
                    return;
                }
                var node = this._networkPathTreeTableView.GetModelNode(modelNode);
                if (node is GatewayNetworkNode)
                {
                    this.TriggerNetworkScan(false);
                    return;
                }
                else if (node is DeviceNetworkNode deviceNode)
                {
                    string message;
                    // A device name that is not a valid identifier is refused before anything is
                    // accepted or replaced.
                    if (!DeviceCommunicationHelper.IsValidUnicodeIdentifier(deviceNode.Name, out message))
                    {
                        APEnvironment.MessageService.Error(Strings.ErrorInvalidDeviceInformation, "Error_InvalidDeviceInformation_TreeDoubleClick");
                        return;
                    }
                    // Double-clicking a valid device does the same as OK and closes the dialog. A
                    // dummy device is accepted only if replacing the device from the scan is
                    // supported and succeeds.
                    if (this._okButton.Enabled)
                    {
                        this._okButton_Click(sender, e);
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                    }
                    // replace not valid device with local device if replacement is supported
                    else if (DeviceCommunicationHelper.IsUpdatingDeviceFromNetworkScanSupported() &&
                        this.UpdateDeviceFromNetworkScan() == true)
                    {
                        this._okButton_Click(sender, e);
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Handles click on wink button
        /// </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="e"> event args </param>
        private void _btnWink_Click(object sender, EventArgs e)
        {
            if ((this.SelectedNetworkNode != null) && (this.SelectedNetworkNode is DeviceNetworkNode))
            {
                // Uses the fixed gateway when there is one, otherwise the gateway of the selected
                // device.
                IGateway gw = this._gwToUse;

                if (this._gwToUse == null)
                {
                    GatewayNetworkNode gwNN = NetworkModelHelper.GetGatewayNode(this.SelectedNetworkNode);
                    if (gwNN == null || gwNN.Gateway == null)
                    {
                        return;
                    }
                    gw = gwNN.Gateway;
                }
                DeviceNetworkNode devNN = this.SelectedNetworkNode as DeviceNetworkNode;

                IOnlineDevice17 onlDev = null;
                // One owner object ties the shared connect to the shared disconnect below.
                object owner = new object();
                // create onlineDevice and call wink
                try
                {
                    onlDev = APEnvironment.OnlineMgr.CreateOnlineDevice(gw.Name, devNN.DeviceAddress) as IOnlineDevice17;
                    if (onlDev != null)
                    {
                        // The known ident is passed to the device before connecting, so the
                        // connection is made for that device type.
                        if ((devNN != null) && (devNN.DeviceDescription != null) && (devNN.DeviceDescription.Ident != null))
                        {
                            // set device identification with device ident from network device node
                            DeviceIdentification devIdent = new DeviceIdentification(
                                                    devNN.DeviceDescription.Ident.Type,
                                                    devNN.DeviceDescription.Ident.Id,
                                                    devNN.DeviceDescription.Ident.Version);
                            onlDev.SetDeviceIdentification(devIdent);
                        }

                        // connect device & wink
                        onlDev.SharedConnect(owner);
                        onlDev.Wink();
                    }
                }
                catch (Exception ex)
                {
                    // A failed login marked as silent shows no message; every other error does.
                    if (!(ex is InteractiveLoginFailedException) || !(ex as InteractiveLoginFailedException).ShouldBeHandledSilently)
                        APEnvironment.MessageService.Error(ex.Message, "SelectOnlineDeviceDialog_WinkFailed");
                }
                finally
                {
                    // disconnect device
                    if (onlDev != null)
                    {
                        if (onlDev.IsConnected)
                        {
                            onlDev.SharedDisconnect(owner);
                        }
                    }
                } // try-catch-finally
            } // end of if
        } // end of method

        /// <summary>
        /// Prepares for network scan
        /// </summary>
        private void PrepareForNetworkScan()
        {
            try
            {
                if (this._bIsSimpleComMode == true)
                {
                    // Simple mode has exactly one gateway, the first child of the root.
                    GatewayNetworkNode gwNode = this._networkModel.Sentinel.GetChild(0) as GatewayNetworkNode;
                    if (gwNode != null)
                    {
                        //  set gateway as selected node
                        this.SelectedNetworkNode = gwNode;
                        // remove old gateway entries
                        gwNode.ClearChildren();
                        this._networkModel.FlatNodeNamesInScan().Clear();

                        // reset gateway, if the scan should be done with the current settings
                        if (this.IsNetWorkScanInProgress(gwNode))
                        {
                            if (this._gwToUse is IGateway3 gw3)
                            {
                                gw3.FinishResolveOperation(200, AdjustTimeoutUseCase.Nametable); // Set default timeout 200 ms

                                DeviceCommunicationHelper.SpendSomeTimeDoingNothing(DeviceCommunicationHelper.TIMESPAN_500MS);
                            }
                        }
                    }
                }
            }
            // in case of generating driver error 
            catch
            { }
        }

        /// <summary>
        /// Click event ofr _cbFilterDevices
        /// </summary>
        /// <param name="sender"> Object, which send the event </param>
        /// <param name="e"> EventArgs </param>
        private void _cbFilterDevices_Click(object sender, EventArgs e)
        {
            bool check = ((CheckBox)sender).Checked;

            // check is the new value
            // bFilterByTargetID is the old one 
            if (check != this._bFilterByTargetID)
            {
                OptionsHelper.FilterByTargetID = check;
                this._bFilterByTargetID = check;
                this._scanNetworkButton.Enabled = false;
                this._cbFilterDevices.Enabled = false;
                this.PrepareForNetworkScan();
                this.TriggerNetworkScan(false);
            }
        }

        // <summary>
        // FUNC-19165,FUNC-19171
        // Check whether driver set address to object for unknown device.
        // Check whether replace unknown device with the above device.
        // Restore general setting.
        // only for simple communication dialogs
        // Bug:19977
        // </summary>
        // <param name="networkNode"> network node of result </param>
        // <param name="guidDevice"> device guid </param>
        // <param name="projectHandle"> project handle </param>
        // <param name="newTargetType"> new target type </param>
        // <param name="newTargetId"> new target id </param>
        // <param name="newTargetVersion"> new target version </param>
        private void CopyFromNetwork_WriteNewAddressToObject(DeviceNetworkNode networkNode, Guid guidDevice,
            int projectHandle, string newTargetType, string newTargetId, string newTargetVersion)
        {
            if (networkNode == null)
            {
                return;
            }

            // The object is checked out for editing. If anything fails before SetObject commits
            // it, finally releases it without saving, so it never stays locked.
            IMetaObject mo = null;
            try
            {
                mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guidDevice);

                IDeviceObject12 device = mo.Object as IDeviceObject12;
                if (device != null)
                {
                    LocalScanInfo info = new LocalScanInfo(networkNode.Name, string.Empty, newTargetId,
                        networkNode.DeviceDescription.Name, newTargetType,
                        networkNode.DeviceDescription.VendorName, newTargetVersion);
                    // Uses the address stored by OK, so this must run after _okButton_Click.
                    device.CommunicationSettings.Address = this._address;
                    // Bug:19977
                    GatewayNetworkNode gwNode = NetworkModelHelper.GetGatewayNode(networkNode);
                    if (gwNode != null && gwNode.Gateway != null)
                    {
                        device.CommunicationSettings.Gateway = gwNode.Gateway.GatewayGuid;
                    }
                    device.UpdateScanInformation(info);
                    ICommunicationSettings2 commSettings = device.CommunicationSettings as ICommunicationSettings2;
                    if (commSettings != null)
                    {
                        commSettings.Name = networkNode.Name;
                    }
                    APEnvironment.ObjectMgr.SetObject(mo, true, null);
                }
            }
            catch
            {
            }
            finally
            {
                if (mo != null && mo.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(mo, false, null);
                }
            }
        } // end of method CopyFromNetwork_WriteNewAddressToObject

        /// <summary>
        /// Replaces the project's device by the type of the device focused in the scan, through the host's
        /// replace-device command (its batch arguments: device type, id and version). False where no scanned device
        /// is focused or the host offers no replace-device command.
        /// </summary>
        private bool UpdateDeviceFromNetworkScan()
        {
            DeviceNetworkNode networkNode = _networkPathTreeTableView.GetModelNode(_networkPathTreeTableView.GetFocusedNode(out _)) as DeviceNetworkNode;
            PELTELOR.ElreVia.Core.Commands.ICommand replaceCommand = APEnvironment.Engine.CommandManager.GetCommand(new Guid(COMMAND_GUID_REPLACEDEVICECMD));
            if (networkNode?.DeviceDescription?.Ident == null || replaceCommand == null)
            {
                return false;
            }
            ITargetIdent ident = networkNode.DeviceDescription.Ident;
            replaceCommand.ExecuteBatch(new string[] { ident.Type.ToString(), ident.Id.ToString("X"), ident.Version.ToString() });
            return true;
        }

        /// <summary>
        /// 19956 - brief description
        /// When the user triggers an extended scan, all operations are scanned for each interface that is currently enabled.
        /// Single extended scan operation, which are especially slow in combination with alternative interface
        /// (e.g. SerialCommand over CAN) are stopped
        /// </summary>
        private void OnbtnExtendedScan_Click(object sender, EventArgs e)
        {
            ExtendedNetworkScanParentNode parentNode = null;

            try
            {
                // cleanup
                // remove old parent tree and create new one
                parentNode = this._networkModel.AddExtendedNetworkScanRootNode();
                // Only one extended scan runs at a time; a second click while one is running
                // returns here.
                if (parentNode.ExtendedScanRunning == true)
                    return;
                parentNode.ExtendedScanRunning = true;

                this._btnExtendedScan.Enabled = false;
                
                TreeTableViewNode parentViewNode = this._networkPathTreeTableView.GetViewNode(parentNode);
                // Old result rows are removed from the view so that a new scan starts with an
                // empty list.
                while (parentViewNode.Nodes.Count > 0)
                {
                    parentViewNode.Nodes[0].Remove();
                }

                parentViewNode.Expand();
                _networkModel.RaiseChanged(new TreeTableModelEventArgs(parentNode.Parent, parentNode.Parent.GetIndex(parentNode), parentNode));
                this.UpdateControlStates(false);

                APEnvironment.ExtendedNetworkScanService.ExtendedScan(new ExtendedNetworkScanParams(), (ExtendedNetworkScanResult result) =>
                {
                    // A null result node means the result was not added, so the tree is not
                    // notified.
                    ExtendedNetworkScanResultNode resultNode = this._networkModel.AddExtendedNetworkScanResult(result);
                    if (resultNode != null)
                    {
                        _networkModel.RaiseChanged(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(resultNode), resultNode));
                        this.UpdateControlStates(false);
                    }
                }, () =>
                {
                    // The finish callback always clears the running flag, even after the dialog
                    // has closed, but touches the UI only while the dialog still exists.
                    parentNode.ExtendedScanRunning = false;
                    if (!this.IsDisposed)
                    {
                        _networkModel.RaiseChanged(new TreeTableModelEventArgs(parentNode.Parent, parentNode.Parent.GetIndex(parentNode), parentNode));
                        this.UpdateControlStates(false);
                    }
                });
            }

            catch
            {
                if(parentNode != null)
                {
                    parentNode.ExtendedScanRunning = false;
                }
                this.UpdateControlStates(false);
            }
        } // end of method OnbtnExtendedScan_Click
    } // end of class
} // end of namespace
