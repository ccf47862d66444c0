/*
 * Runs a device scan when the dialog first appears and shows the result as a tree table of
 * stations, their ports and their neighbours. TopologyForm only shows data and enables buttons; a
 * TopoDialogController set through the Controller property does the scanning, reading and address
 * setting, and it must be assigned before the form is shown. DisplayData passes the scan results
 * to TopologyModel, which builds the rows. The model places an optional controller row first, then
 * each scanned station, nesting linked stations under the port that reaches them. A shared list of
 * already placed items is passed down the recursion, so a station that is already placed is not
 * placed again as a root.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Win32;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;

namespace PELTELOR.ElreVia.ProfinetIO.Topology
{
    /// <summary>
    /// Result for one scanned station: the scan entry, whether its data could be read, the error
    /// text used as tooltip otherwise, and its port data records.
    /// </summary>
    public class TopoScanItem
    {
        internal PNScanSlave slave;
        /// <summary>
        /// Defaults to false; CreateStationNode adds port rows only for valid items, and
        /// StationViewNode.GetToolTipText returns errorMessage while this is false.
        /// </summary>
        internal bool valid = false;
        internal String errorMessage;
        /// <summary>
        /// Starts empty rather than null, so every loop over pdData can run without a check; an
        /// empty list makes the station's neighbour column show TopoRes.NoData.
        /// </summary>
        internal List<PDRealData> pdData = new List<PDRealData>();
    }
    /// <summary>
    /// Each explicit ITopologyView member forwards to the internal member of the same name;
    /// StopSignal and StartSignal accept calls and do nothing.
    /// </summary>
    public class TopologyForm : Form, ITopologyView
    {
        #region fields
        /// <summary>
        /// Dereferenced without a null check in PerformScan, UpdateButtons and the button handlers,
        /// so it has to be set before Shown fires.
        /// </summary>
        private TopoDialogController _controller;

        private IContainer components;
        public TreeTableView _treeTable;
        private Button _OkButton;
        private ToolStrip toolStrip;
        private ToolStripButton refreshButton;
        private ToolStripButton getIMButton;
        private ToolStripButton setIPButton;
        #endregion

        #region properties

        /// <summary>
        /// Created by the field initializer, which runs before the constructor body, so the
        /// constructor can hand it to the tree table; its PNConfig still has to be set elsewhere,
        /// because DisplayData reads PNConfig.pdevs without a null check.
        /// </summary>
        private TopologyModel _model = new TopologyModel();

        internal TopoDialogController Controller { get { return _controller; } set { _controller = value; } }

        #endregion

        #region constructor

        public TopologyForm()
        {
            InitializeComponent();

            _treeTable.Model = _model;
            // These two assignments run after InitializeComponent, which sets both flags to false,
            // so they override the designer values.
            _treeTable.KeepColumnWidthsAdjusted = true;
            _treeTable.DoNotShrinkColumnsAutomatically = true;
        }

        private void TopologyForm_Load(object sender, EventArgs e)
        {
            // Runs on Load, before the form becomes visible, so it opens already centred over its
            // owner.
            CenterToParent();
        }
        private void TopologyForm_Shown(object sender, EventArgs e)
        {
            // The scan starts on Shown rather than Load, so the dialog is already on screen while
            // the scan runs.
            PerformScan();
        }
        #endregion
        #region methods
        internal void PerformScan()
        {
            // The lock is taken before the try, and the finally block releases it on every path,
            // including the paths where a catch has already called Close.
            Controller.LockControl(true);
            try
            {
                // Any failure reports a message and closes the dialog; C# requires the general
                // Exception clause to come after the more specific ones, so the specific texts are
                // used when they apply.
                Controller.Scan();
            }
            catch (ApplicationNotLoggedInException ex)
            {
                // die Applikation ist nicht geladen ->das Dialogfenster kann nicht weiterlaufen
                APEnvironment.MessageService.Error(ex.Message, "Topo.ApplicationNotLoggedInException");
                Close();
            }
            catch (UnknownCommandException ex)
            {
                // PN-Manager nicht geladen -> das Dialogfenter kann nicht weiterlaufen
                APEnvironment.MessageService.Error(ex.Message, "Topo.UnknownCommandException");
                Close();
            }
            catch (OnlineManagerException ex)
            {
                // Errors beim Scannen
                APEnvironment.MessageService.Error(string.Format(ScanRes.ErrorDeviceConnection, ex.Message), "Topo.OnlineManagerException");
                Close();
            }
            catch (Exception ex)
            {
                // Last resort for errors not covered above; the message is placed into
                // ScanRes.UnexpectedError.
                APEnvironment.MessageService.Error(string.Format(ScanRes.UnexpectedError, ex.Message), "Topo.Exception");
                Close();
            }
            finally
            {
                Controller.LockControl(false);
            }
        }
        internal void DisplayData(String controllerStationName, List<TopoScanItem> items)
        {
            // Always passes true for tree mode, so linked stations nest under ports; ExpandAll
            // then opens every level so the whole chain is visible at once.
            _model.DisplayData(controllerStationName, items, true);
            _treeTable.ExpandAll();
        }
        private void refreshButton_Click(object sender, EventArgs e)
        {
            PerformScan();
        }
        private void getIMButton_Click(object sender, EventArgs e)
        {
            Controller.GetIMData();
        }
        private void setIPButton_Click(object sender, EventArgs e)
        {
            Controller.SetIP();
        }
        private void _treeTable_SelectionChanged(object sender, EventArgs e)
        {
            List<StationViewNode> selected = new List<StationViewNode>();
            if (_treeTable.SelectedNodes != null)
            {
                foreach (TreeTableViewNode node in _treeTable.SelectedNodes)
                {
                    // Port and controller rows are not StationViewNode, so the as-cast gives null
                    // for them and null is added to the list.
                    StationViewNode item = _treeTable.GetModelNode(node) as StationViewNode;
                    selected.Add(item);
                }
            }
        }

        /// <summary>
        /// Enabling comes from the controller, so unlocking restores whatever the controller
        /// currently allows rather than enabling every button.
        /// </summary>
        internal void UpdateButtons()
        {
            refreshButton.Enabled = Controller.IsRefreshEnabled;
            getIMButton.Enabled = Controller.IsGetIMButtonEnabled;
            setIPButton.Enabled = Controller.IsSetIPEnabled;
        }
        /// <summary>
        /// Locked shows the wait cursor and disables OK and all three toolbar buttons; unlocked
        /// restores the default cursor, enables OK and asks UpdateButtons for the toolbar state.
        /// </summary>
        internal void LockControl(bool locked)
        {
            Boolean unlocked = !locked;
            Cursor = unlocked ? Cursors.Default : Cursors.WaitCursor;
            _OkButton.Enabled = unlocked;
            if (unlocked)
            {
                UpdateButtons();
            }
            else
            {
                refreshButton.Enabled = false;
                getIMButton.Enabled = false;
                setIPButton.Enabled = false;
            }
        }
        #endregion
        #region ITopologyView Members

        /// <summary>
        /// Routes the interface call to the internal method, so the controller can drive the form
        /// through ITopologyView alone.
        /// </summary>
        void ITopologyView.UpdateButtons()
        {
            UpdateButtons();
        }

        TopoDialogController ITopologyView.Controller
        {
            get
            {
                return Controller;
            }
            set
            {
                Controller = value;
            }
        }

        void ITopologyView.PerformScan()
        {
            PerformScan();
        }

        void ITopologyView.DisplayData(string controllerStationName, List<TopoScanItem> items)
        {
            DisplayData(controllerStationName, items);
        }

        void ITopologyView.LockControl(bool locked)
        {
            LockControl(locked);
        }
        /// <summary>
        /// No signalling is done by this view; the call returns immediately.
        /// </summary>
        void ITopologyView.StopSignal()
        {

        }
        /// <summary>
        /// Ignores scanInfo; the call returns immediately.
        /// </summary>
        void ITopologyView.StartSignal(PNScanInfo scanInfo)
        {

        }

        #endregion
        #region designer
        /// <summary>
        /// The component container is disposed only on an explicit dispose (disposing true), before
        /// the base class releases the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ApplyResources loads texts, images and layout for each control from the form's resource
        /// file; MultiSelect lets several rows be selected, and AcceptButton plus DialogResult.OK
        /// make Enter close the dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TopologyForm));
            _treeTable = new TreeTableView();
            _OkButton = new Button();
            toolStrip = new ToolStrip();
            refreshButton = new ToolStripButton();
            getIMButton = new ToolStripButton();
            setIPButton = new ToolStripButton();
            toolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // _treeTable
            // 
            _treeTable.AllowColumnReorder = false;
            resources.ApplyResources(_treeTable, "_treeTable");
            _treeTable.AutoRestoreSelection = false;
            _treeTable.BackColor = SystemColors.Window;
            _treeTable.BorderStyle = BorderStyle.Fixed3D;
            _treeTable.DoNotShrinkColumnsAutomatically = false;
            _treeTable.ForceFocusOnClick = false;
            _treeTable.GridLines = true;
            _treeTable.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _treeTable.HideSelection = false;
            _treeTable.ImmediateEdit = true;
            _treeTable.Indent = 20;
            _treeTable.KeepColumnWidthsAdjusted = false;
            _treeTable.Model = null;
            _treeTable.MultiSelect = true;
            _treeTable.Name = "_treeTable";
            _treeTable.NoSearchStrings = false;
            _treeTable.OnlyWhenFocused = false;
            _treeTable.OpenEditOnDblClk = true;
            _treeTable.ReadOnly = false;
            _treeTable.Scrollable = true;
            _treeTable.ShowLines = true;
            _treeTable.ShowPlusMinus = true;
            _treeTable.ShowRootLines = true;
            _treeTable.ToggleOnDblClk = false;
            _treeTable.SelectionChanged += new EventHandler(_treeTable_SelectionChanged);
            // 
            // _OkButton
            // 
            resources.ApplyResources(_OkButton, "_OkButton");
            _OkButton.DialogResult = DialogResult.OK;
            _OkButton.Name = "_OkButton";
            _OkButton.UseVisualStyleBackColor = true;
            // 
            // toolStrip
            // 
            toolStrip.CanOverflow = false;
            resources.ApplyResources(toolStrip, "toolStrip");
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.Items.AddRange(new ToolStripItem[] { refreshButton, getIMButton, setIPButton });
            toolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            toolStrip.Name = "toolStrip";
            // 
            // refreshButton
            // 
            refreshButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(refreshButton, "refreshButton");
            refreshButton.Name = "refreshButton";
            refreshButton.Click += new EventHandler(refreshButton_Click);
            // 
            // getIMButton
            // 
            getIMButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(getIMButton, "getIMButton");
            getIMButton.Name = "getIMButton";
            getIMButton.Overflow = ToolStripItemOverflow.Never;
            getIMButton.Click += new EventHandler(getIMButton_Click);
            // 
            // setIPButton
            // 
            setIPButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(setIPButton, "setIPButton");
            setIPButton.Name = "setIPButton";
            setIPButton.Overflow = ToolStripItemOverflow.Never;
            setIPButton.Click += new EventHandler(setIPButton_Click);
            // 
            // TopologyForm
            // 
            AcceptButton = _OkButton;
            AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            Controls.Add(toolStrip);
            Controls.Add(_OkButton);
            Controls.Add(_treeTable);
            Name = "TopologyForm";
            ShowIcon = false;
            Load += new EventHandler(TopologyForm_Load);
            Shown += new EventHandler(TopologyForm_Shown);
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
    #region TopologyModel
    /// <summary>
    /// Modell für die TreeTableView
    /// </summary>
    class TopologyModel : DefaultTreeTableModel
    {
        /// <summary>
        /// Defaults to true; PortViewNode reads it in its constructor to decide whether to compare
        /// each port with the configuration.
        /// </summary>
        internal Boolean ShowPeerConfigDifference { get; set; } = true;

        #region constructor
        /// <summary>
        /// Modell für die TreeTableView initialisieren
        /// </summary>
        internal TopologyModel()
        {
            // The order of the AddColumn calls fixes the column indices 0 to 6 (port, neighbour,
            // neighbour port, IP, subnet mask, gateway, line delay) that the GetValue, SetValue
            // and IsEditable switches of the node classes depend on; reordering here needs the
            // same change there.
            AddColumn(TopoRes.ColumnPort,
                      HorizontalAlignment.Left,
                      new IconLabelTreeTableViewRenderer(false),
                      new StationnameCellEditor(),
                      true);
            AddColumn(TopoRes.ColumnNeighbour,
                      HorizontalAlignment.Left,
                      DiffLabelTreeTableViewRenderer.NormalString,
                      TextBoxTreeTableViewEditor.TextBox,
                      false);
            AddColumn(TopoRes.ColumnNeighbourPort,
                      HorizontalAlignment.Left,
                      DiffLabelTreeTableViewRenderer.NormalString,
                      new IPAddressCellEditor(),
                      false);
            AddColumn(ScanRes.ColumnIP,
                      HorizontalAlignment.Right,
                      TopoValidationTreeTableViewRenderer.NormalString,
                      new IPAddressCellEditor(),
                      true);
            AddColumn(ScanRes.ColumnSubnetMask,
                      HorizontalAlignment.Right,
                      TopoValidationTreeTableViewRenderer.NormalString,
                      new IPAddressCellEditor(),
                      true);
            AddColumn(ScanRes.ColumnGateway,
                      HorizontalAlignment.Right,
                      TopoValidationTreeTableViewRenderer.NormalString,
                      new IPAddressCellEditor(),
                      true);

            AddColumn(TopoRes.ColumnLineDelay,
                      HorizontalAlignment.Left,
                      LabelTreeTableViewRenderer.NormalString,
                      new IPAddressCellEditor(),// readoly
                      false);
        }
        #endregion
        #region properties
        /// <summary>
        /// die PN-Konfiguration
        /// </summary>
        internal PNIOConfig PNConfig { get; set; }
        #endregion
        /// <summary>
        /// Stored so that CreateStationNode, which calls itself, can read the mode without an extra
        /// parameter.
        /// </summary>
        private Boolean TreeView { get; set; }
        #region additional methods
        /// <summary>
        /// Rebuilds all rows. With configured controller ports, it adds a controller row with one
        /// child per port and, in tree mode, hangs the linked station under it. Otherwise it puts
        /// the station on controller port 1 first. Every scanned item not yet placed then becomes a
        /// root. In list mode the roots are reordered to follow the configuration. addedItems is
        /// shared with CreateStationNode and stops an item from being placed twice.
        /// </summary>
        internal void DisplayData(String controllerStationName, List<TopoScanItem> items, Boolean treeView)
        {
            TreeView = treeView;
            ClearRootNodes();
            List<TopoScanItem> addedItems = new List<TopoScanItem>();
            List<StationViewNode> rootstationnodes = new List<StationViewNode>();
            // A non-empty pdevs list means the project configuration has ports of its own, so a
            // controller row with those ports is shown above the scanned stations.
            if (PNConfig.pdevs.Count > 0)
            {
                // Project is controller
                TopologyConfigStationNode st;
                st = new TopologyConfigStationNode(PNConfig, this, Sentinel);
                IHasDynamicIcons iconsFactory;
                iconsFactory = APEnvironment.CreateDeviceEditorFactoryAsIHasDynamicIcons();
                Icon icon = iconsFactory.GetSmallIcon(APEnvironment.ObjectMgr.GetMetaObjectStub(PNConfig.projectHandle, PNConfig.guid));
                st.Icon = icon;
                AddRootNode(st);
                foreach (PDevConfig pdev in PNConfig.pdevs)
                {
                    foreach (PortData portdata in pdev.ports)
                    {
                        String peerStationName = string.Empty;
                        UInt16 peerSlot = 0;
                        // Finds the first scanned item whose port data lists controllerStationName
                        // as a peer on this port number with slot 0; the list order of items
                        // decides between several.
                        TopoScanItem peerStation = FindControllersPeerStation(controllerStationName, portdata.PortNr, items);
                        if (peerStation != null)
                        {
                            // The loop does not stop at a match, so when several records of the
                            // station point back at the controller, the last one sets
                            // peerStationName and peerSlot.
                            foreach (PDRealData rdata in peerStation.pdData)
                            {
                                if (rdata.portData != null)
                                {
                                    PDPortDataReal port = rdata.portData;
                                    Peer peer = port.FindPeer(controllerStationName, portdata.PortNr, 0);
                                    if (peer != null)
                                    {
                                        peerStationName = peerStation.slave.scanInfo.StationName;
                                        // Only the low byte of the subslot is kept as the port
                                        // number; for example subslot 0x8002 gives 0x8002 & 0xff =
                                        // 2.
                                        peerSlot = (UInt16)(port.subslot & 0xff);
                                    }
                                }
                            }
                        }
                        OnlineControllerPortNode port1 = new OnlineControllerPortNode(portdata, peerStationName, peerSlot, this, st);
                        st.AddChild(port1);
                        // In list mode nothing is nested here; the linked station is added as a
                        // root by the loop further down instead.
                        if (this.TreeView)
                        {
                            // A station reachable through two controller ports is nested only
                            // under the first, because the first call records it in addedItems.
                            if (peerStation != null && !addedItems.Contains(peerStation))
                            {
                                StationViewNode node;
                                node = CreateStationNode(port1, peerStation, items, addedItems);
                                port1.AddChild(node);
                            }
                        }
                    }//foreach portdata
                }//foreach pdev
            }
            else
            {
                // Without configured ports, only the station linked to controller port 1 is looked
                // up; CreateStationNode records it in addedItems, so the loop below skips it and
                // it stays first.
                TopoScanItem item = FindControllersPeerStation(controllerStationName, 1, items);
                if (item != null)
                {
                    StationViewNode node = CreateStationNode(Sentinel, item, items, addedItems);
                    rootstationnodes.Add(node);
                }
            }
            // Items already placed, including those nested during recursion, are in addedItems and
            // are skipped; every other item, valid or not, becomes a root.
            foreach (TopoScanItem item in items)
            {
                if (!addedItems.Contains(item))
                {
                    StationViewNode node = CreateStationNode(Sentinel, item, items, addedItems);
                    rootstationnodes.Add(node);
                }
            }
            // Reorders the roots: configured slaves first, in configuration order, matched by
            // station name without regard to case; unconfigured stations follow in scan order.
            // Example: slaves A, B and scanned roots C, b, a give b, a... rather a, b, C after
            // matching, since A matches a and B matches b.
            if (!this.TreeView)
            {
                List<StationViewNode> listnodes = new List<StationViewNode>();
                foreach (SlaveConfig slaveConfig in PNConfig.slaveDevices)
                {
                    StationViewNode node = rootstationnodes.Find(x => String.Compare(x.scanInfo.StationName, slaveConfig.StationName, StringComparison.InvariantCultureIgnoreCase) == 0);
                    if (node != null)
                    {
                        listnodes.Add(node);
                    }
                }
                //alle nicht konfigurierten Stationen an das Ende stellen
                foreach (StationViewNode node in rootstationnodes)
                {
                    if (!listnodes.Contains(node))
                    {
                        listnodes.Add(node);
                    }
                }
                rootstationnodes = listnodes;
            }
            // Added after the controller row, which was added directly earlier, so the controller
            // row stays on top.
            foreach (StationViewNode item in rootstationnodes)
            {
                AddRootNode(item);
            }
        }
        /// <summary>
        /// Builds one station row and, for valid items, one row per port record. In tree mode it
        /// nests each peer station that is not yet placed under the port, after confirming that the
        /// peer reports a link back to this station and port. It calls itself for every nested
        /// station, so whole chains hang under the first port that reaches them.
        /// </summary>
        private StationViewNode CreateStationNode(ITreeTableNode parent, TopoScanItem item, List<TopoScanItem> items, List<TopoScanItem> addedItems)
        {
            PNScanInfo scanInfo = item.slave.scanInfo;
            List<PDRealData> pdData = item.pdData;

            StationViewNode node = new StationViewNode(item, this, parent);
            if (scanInfo.Devdesc != null && scanInfo.Devdesc.DeviceInfo != null)
            {
                // The device description icon is used when present; the fallback below ensures
                // Icon is never null, which StationViewNode.GetValue relies on for column 0.
                node.Icon = scanInfo.Devdesc.DeviceInfo.Icon;
            }
            if (node.Icon == null)
            {
                node.Icon = Images.Slave;
            }
            // Recorded before any recursion, so a loop of links such as A to B to A stops when B
            // looks up A, because A is already in addedItems.
            addedItems.Add(item);
            if (item.valid)
            {
                String peerStationName = scanInfo.StationName;
                foreach (PDRealData rdata in pdData)
                {
                    if (rdata.portData != null)
                    {
                        PDPortDataReal port = rdata.portData;
                        PortViewNode portnode = new PortViewNode(port, this, node);
                        node.AddChild(portnode);
                        if (this.TreeView)
                        {
                            // This port's number (low byte of the subslot) and slot are what the
                            // peer must report back for the link to count.
                            UInt16 port_slot = (UInt16)(port.subslot & 0xff);
                            for (int index = 0; index < port.NumberOfPeers; index++)
                            {
                                Peer portDataPeer = port.peers[index];
                                // Peer stations are matched by name without regard to case; names
                                // that match no scanned item are ignored.
                                TopoScanItem peerStation = items.Find(x => String.Compare(x.slave.scanInfo.StationName, portDataPeer.PeerStationName, StringComparison.InvariantCultureIgnoreCase) == 0);
                                if (peerStation != null && !addedItems.Contains(peerStation))
                                {
                                    // A station without port data cannot confirm the link back, so
                                    // it is nested on the name match alone in the else branch.
                                    if (peerStation.pdData.Count > 0)
                                    {
                                        foreach (PDRealData rdata2 in peerStation.pdData)
                                        {
                                            if (rdata2.portData != null)
                                            {
                                                PDPortDataReal port2 = rdata2.portData;
                                                // The check runs from the peer's side: the peer must
                                                // list this station with port_slot and port.slot.
                                                Peer peer = port2.FindPeer(peerStationName, port_slot, port.slot);
                                                if (peer != null)
                                                {
                                                    StationViewNode childnode;
                                                    childnode = CreateStationNode(portnode, peerStation, items, addedItems);
                                                    portnode.AddChild(childnode);
                                                    addedItems.Add(peerStation);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        StationViewNode childnode;
                                        childnode = CreateStationNode(portnode, peerStation, items, addedItems);
                                        portnode.AddChild(childnode);
                                        addedItems.Add(peerStation);
                                    }
                                }
                            }
                        }
                    }//port != null
                }
            }
            return node;
        }

        /// <summary>
        /// Linear, case-insensitive search by station name; returns the first match or null.
        /// </summary>
        private TopoScanItem FindStation(String peerStationName, List<TopoScanItem> items)
        {
            foreach (TopoScanItem item in items)
            {
                PNScanInfo scanInfo = item.slave.scanInfo;
                if (String.Compare(scanInfo.StationName, peerStationName, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return item;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first item whose port data lists peerStationName as a peer on any port, or
        /// null; which port matched is not reported.
        /// </summary>
        private TopoScanItem FindPeerStation(String peerStationName, List<TopoScanItem> items)
        {
            foreach (TopoScanItem item in items)
            {
                List<PDRealData> pdData = item.pdData;
                foreach (PDRealData rdata in pdData)
                {
                    if (rdata.portData != null)
                    {
                        PDPortDataReal port = rdata.portData;
                        for (int index = 0; index < port.NumberOfPeers; index++)
                        {
                            if (String.Compare(port.peers[index].PeerStationName, peerStationName, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                return item;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first item with a port record whose peers include the controller on
        /// peerPortNr with slot 0, or null when no item has one.
        /// </summary>
        private TopoScanItem FindControllersPeerStation(String controllerStationName, UInt16 peerPortNr, List<TopoScanItem> items)
        {
            foreach (TopoScanItem item in items)
            {
                List<PDRealData> pdData = item.pdData;
                foreach (PDRealData rdata in pdData)
                {
                    if (rdata.portData != null)
                    {
                        PDPortDataReal port = rdata.portData;
                        Peer peer = port.FindPeer(controllerStationName, peerPortNr, 0);
                        if (peer != null)
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }
        #endregion
    }
    #endregion
    #region StationViewNode
    /// <summary>
    /// Topologie-Knoten für die Slave-Station
    /// </summary>
    class StationViewNode : AbstractTreeNode, ITreeTableNode2
    {
        #region private fields
        private TopoScanItem item;
        private readonly List<PDRealData> pdData;
        private Icon _icon;
        #endregion
        #region properties
        internal TopoScanItem TopoScanItem
        {
            get { return item; }
            private set { item = value; }
        }
        /// <summary>
        /// Cached from item.slave.scanInfo in the constructor, so IsDirty and GetValue do not go
        /// back to the scan entry each time.
        /// </summary>
        internal PNScanInfo scanInfo { get; private set; }
        #endregion
        #region contructor
        /// <summary>
        /// Copies the scanned name and addresses into the Temp properties; edits change only those,
        /// and IsDirty compares them with scanInfo.
        /// </summary>
        public StationViewNode(TopoScanItem item, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.item = item;
            this.scanInfo = item.slave.scanInfo;
            this.pdData = item.pdData;
            StationNameTemp = scanInfo.StationName;
            IPAddressTemp = scanInfo.IPAddress;
            SubnetMaskTemp = scanInfo.SubnetMask;
            GatwewayTemp = scanInfo.DefaultGateway;
        }
        #endregion
        #region properties
        internal String StationNameTemp { get; set; }
        internal Byte[] IPAddressTemp { get; set; }
        internal Byte[] SubnetMaskTemp { get; set; }
        internal Byte[] GatwewayTemp { get; set; }
        /// <summary>
        /// True as soon as any edited value differs from the scan. The name comparison ignores
        /// case, so changing "dev1" to "DEV1" alone does not make the node dirty.
        /// </summary>
        internal Boolean IsDirty
        {
            get
            {
                return string.Compare(StationNameTemp, scanInfo.StationName, StringComparison.InvariantCultureIgnoreCase) != 0 ||
                     !ScanData.IsEqual(IPAddressTemp, scanInfo.IPAddress) ||
                     !ScanData.IsEqual(SubnetMaskTemp, scanInfo.SubnetMask) ||
                     !ScanData.IsEqual(GatwewayTemp, scanInfo.DefaultGateway);
            }
        }
        public Icon Icon { get { return _icon; } set { _icon = value; } }
        #endregion
        #region additional methods
        /// <summary>
        /// Column 0 shows icon and edited name, column 1 shows TopoRes.NoData only when there is no
        /// port data, and columns 3 to 5 show the edited addresses. The gateway is left blank when
        /// ConvertIPBytes returns 0; columns 2 and 6 are blank for station rows.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return new IconLabelTreeTableViewCellData(Icon.ToBitmap(), StationNameTemp);
                case 1:
                    if ((pdData == null) || (pdData.Count == 0))
                    {
                        return TopoRes.NoData;
                    }
                    return string.Empty;
                case 3:
                    return IPAddressTemp.CreateIP();
                case 4:
                    return SubnetMaskTemp.CreateIP();
                case 5:
                    return (GatwewayTemp.ConvertIPBytes() > 0) ? GatwewayTemp.CreateIP() : String.Empty;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Only columns 0 and 3 to 5 are handled, matching IsEditable. Address text is turned into
        /// four bytes by ConverterHelper. Each change raises Changed with this node's index in its
        /// parent, so the view redraws the row; other columns ignore the value.
        /// </summary>
        public override void SetValue(int nColumnIndex, Object value)
        {
            switch (nColumnIndex)
            {
                case 0:
                    if (value is String)
                    {
                        StationNameTemp = value as string;
                        _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
                    }
                    break;
                case 3:
                    Byte[] ipnode = ConverterHelper.ConvertStringToArray(value as string, 4);
                    IPAddressTemp = ipnode;
                    _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
                    break;
                case 4:
                    Byte[] subnetnode = ConverterHelper.ConvertStringToArray(value as string, 4);
                    SubnetMaskTemp = subnetnode;
                    _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
                    break;
                case 5:
                    Byte[] gateway = ConverterHelper.ConvertStringToArray(value as string, 4);
                    GatwewayTemp = gateway;
                    _model.RaiseChanged(new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this));
                    break;
            }
        }
        /// <summary>
        /// Name and the three address columns are editable; neighbour and line delay columns are
        /// not.
        /// </summary>
        public override bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == 0 || (nColumnIndex >= 3 && nColumnIndex <= 5))
                return true;
            return false;
        }
        /// <summary>
        /// The same text is returned for every column: the scan error for invalid items, otherwise
        /// nothing.
        /// </summary>
        public String GetToolTipText(int nColumnIndex)
        {
            if (!item.valid)
            {
                return item.errorMessage;
            }
            return string.Empty;
        }
        #endregion
    }
    #endregion
    /// <summary>
    /// One row per port record of a station, showing link state icon, own port name, first
    /// neighbour and line delay; SetValue is empty, so the row cannot be edited.
    /// </summary>
    class PortViewNode : AbstractTreeNode
    {
        #region private fields
        /// <summary>
        /// Static, so all port rows share one instance of each icon.
        /// </summary>
        private static Icon s_icon = Strings.SubmoduleIcon;
        private static Icon s_green = TopoRes.cycle_green;
        private static Icon s_warn = TopoRes.cycle_yellow;
        private static Icon s_grey = TopoRes.cycle_grey;
        private readonly PDPortDataReal portData;
        #endregion
        #region properties
        internal Boolean IsEmptyPeer { get; private set; }
        #endregion

        /// <summary>
        /// Different is computed once at construction and never recomputed. Any exception is
        /// swallowed, leaving Different and IsEmptyPeer at whatever was assigned before it; if it
        /// occurs before either is set, both stay false.
        /// </summary>
        public PortViewNode(PDPortDataReal portData, TopologyModel treeTableModel, StationViewNode parent)
            :
            base(treeTableModel, parent)
        {
            this.portData = portData;
            try
            {
                // Port number is the low byte of the subslot, e.g. 0x8001 gives 1, the same rule
                // DisplayData uses.
                UInt16 portNr = (ushort)(portData.subslot & 0xff);
                PNIOConfig pnConfig = treeTableModel.PNConfig;
                String stationName = parent.TopoScanItem.slave.scanInfo.StationName;
                if (treeTableModel.ShowPeerConfigDifference)
                {
                    Different = CheckDifferent(stationName, portNr, portData.slot, pnConfig);
                }
                IsEmptyPeer = portData.NumberOfPeers == 0;
            }
            catch { }
        }
        #region private methods
        /// <summary>
        /// Looks for a configured device with this station name, checking the controller
        /// configuration first and then the slaves, and compares the matching port in its first
        /// pdev. A configured peer marks the port different when the scanned port does not list
        /// that peer; with no configured peer, any scanned peer counts as different. No matching
        /// device or port gives false. An empty pdevs list throws, and the constructor catches it.
        /// </summary>
        private Boolean CheckDifferent(String stationName, UInt16 portNr, UInt16 portSlot, PNIOConfig pnConfig)
        {
            if (pnConfig != null)
            {
                List<PNDevice> devices = new List<PNDevice>();
                devices.Add(pnConfig);
                devices.AddRange(pnConfig.slaveDevices);
                foreach (PNDevice pndevice in devices)
                {
                    if (String.Compare(pndevice.StationName, stationName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        List<PDevConfig> pdevs = pndevice.pdevs;
                        foreach (PortData port in pdevs[0].ports)
                        {
                            if (port.PortNr == portNr && port.Slot == portSlot)
                            {
                                if (port.peerPort != null && port.peerPort.portNr > 0 && !String.IsNullOrEmpty(port.peerPort.StationName))
                                {
                                    Peer peer = portData.FindPeer(port.peerPort.StationName, port.peerPort.portNr, port.peerPort.peerSlot);
                                    return peer == null;
                                }
                                else
                                {
                                    return portData.NumberOfPeers > 0;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        #endregion
        #region properties
        internal Boolean Different { get; set; }
        #endregion
        #region additional methods
        public override object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    String text = portData.OwnPortName;
                    // Only the low byte of LinkState picks the icon: 1 green, 2 grey, 5 to 7
                    // yellow, and any other value no icon.
                    switch ((ushort)(portData.LinkState & 0xff))
                    {
                        case 1:
                            return new IconLabelTreeTableViewCellData(s_green.ToBitmap(), text);
                        case 2:
                            return new IconLabelTreeTableViewCellData(s_grey.ToBitmap(), text);
                        case 5:
                        case 6:
                        case 7:
                            return new IconLabelTreeTableViewCellData(s_warn.ToBitmap(), text);
                        default:
                            return new IconLabelTreeTableViewCellData(null, text);
                    }
                // Only the first peer is shown even when NumberOfPeers is larger; the name passes
                // through DecodeStationname before display.
                case 1:
                    if (portData.NumberOfPeers > 0)
                    {
                        return portData.peers[0].PeerStationName.DecodeStationname();
                    }
                    return string.Empty;
                case 2:
                    if (portData.NumberOfPeers > 0)
                    {
                        return portData.peers[0].PeerPortName;
                    }
                    return string.Empty;
                case 6:
                    // Shown only for a positive delay. The top bit is masked off, and the number
                    // itself is returned rather than a string, unlike the other columns.
                    if (portData.NumberOfPeers > 0 && portData.peers[0].LineDelay > 0)
                    {
                        return portData.peers[0].LineDelay & 0x7fffffff;// muss vom Defekt befreit werden!!!!
                    }
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Edits on port rows are discarded.
        /// </summary>
        public override void SetValue(int nColumnIndex, Object value)
        {

        }
        #endregion
    }
}
