/*
 * Shows the PROFINET topology in two tree tables inside a split container: the upper one holds the
 * configured stations with their ports, and the lower one holds the result of the last online
 * scan. register must run first, because it creates the icon source, the TopologyConfigController
 * and, when a configuration exists, the TopoDialogController. After that, DisplayData rebuilds the
 * upper tree from a PNIOConfig, restores the expanded nodes stored in that configuration and then
 * redraws the lower table from the cached scan items. The scan toolbar buttons hand their work to
 * the TopoDialogController, which calls back through the ITopologyView members to lock the
 * buttons, show scan results and update the signal button.
 */
namespace _3S.ElreVia.ProfinetIO.ConfigControls
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Controls.Controls;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Collections;
    using PELTELOR.ElreVia.ProfinetIO.Util;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.ProfinetIO.Data;
    using _3S.ElreVia.ProfinetIO.Topology;
    using _3S.ElreVia.ProfinetIO.Online;
    using PELTELOR.ElreVia.ProfinetIO.Config;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// This class contains all methods needed to display the ProfinetIO topology configurator.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_controller_topology.htm")]
    public partial class TopologyConfigControl : UserControl, IEditorPage3, ITopologyView
    {
        /// <summary>
        /// Backing field for IsOnline; the setter also makes the configuration tree read-only while
        /// online.
        /// </summary>
        private bool _IsOnline = false;
        private bool _IsHidden = false;
        /// <summary>
        /// Created in register; CreateStationNode asks it for the small icon of each station, so it
        /// must be set before any nodes are built.
        /// </summary>
        private IHasDynamicIcons icons;
        /// <summary>
        /// Model behind the upper table; DisplayData clears its root nodes and refills them on
        /// every rebuild.
        /// </summary>
        private TopologyConfigModel _configModel = new TopologyConfigModel();
        private PNIOMasterConnectorEditor _editor;
        private TopologyConfigController configController;

        /// <summary>
        /// Guards StoreExpandedNodes so the expanded state is written into the configuration only
        /// on the first Dispose call.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// True nests peer stations under the port that links to them; false lists every station as
        /// a root. DisplayData loads it from pnConfig.treeView before any node is created, because
        /// CreateStationNode reads it while building.
        /// </summary>
        private bool treeView = true;
        /// <summary>
        /// Every station node built by CreateStationNode, nested peers included; ApplyValidation
        /// searches it by guid, and DisplayData clears it on each rebuild.
        /// </summary>
        private List<TopologyConfigStationNode> _stationNodes = new List<TopologyConfigStationNode>();

        private TopologyModel _onlineModel = new TopologyModel();

        private TopoDialogController _scanController;
        /// <summary>
        /// Kept so that RefreshOnlineModel can redraw the online table after a configuration
        /// rebuild without scanning again.
        /// </summary>
        private List<TopoScanItem> _TopoScanItems = new List<TopoScanItem>(); // TopoScanItems from the last scan

        /// <summary>
        /// Replaced with a new list on each selection change of the upper table; the Delete key and
        /// the EDITDELETE command both act on it.
        /// </summary>
        private List<TopologyConfigPortNode> _selectedConfigPortNodes = new List<TopologyConfigPortNode>();

        /// <summary>
        /// Creates a new instance of the TopologyConfigControl class.
        /// </summary>
        public TopologyConfigControl()
        {
            // Must run first, because the lines below use the controls it creates.
            this.InitializeComponent();
            _treeTable.Model = _configModel;
            _treeTable.KeepColumnWidthsAdjusted = true;
            _treeTable.DoNotShrinkColumnsAutomatically = true;
            // Overrides the designer's MultiSelect = false for the upper table.
            _treeTable.MultiSelect = true;   // Multiselect is used to support deleting peers

            _onlineTreeTable.Model = _onlineModel;
            _onlineTreeTable.KeepColumnWidthsAdjusted = true;
            _onlineTreeTable.DoNotShrinkColumnsAutomatically = true;
            
            //Topology Configuration panel is hidden when it is not visible by customization.
            if (!ProfinetCustomization.IsTopologyConfigPanelVisible)
            {
                // Collapsing Panel1 hides _configToolStrip together with its tree/list buttons, so
                // the second pair on the online toolbar is shown instead. ShowPeerConfigDifference
                // = false then acts as the flag that DisplayData and the view buttons check to
                // pick which pair to update.
                splitContainer1.Panel1Collapsed = true;
                _ImportButton.Visible = false;
                _treeViewButton2.Visible = true;
                _listViewButton2.Visible = true;
                _treeViewButton2.Checked = treeView;
                _listViewButton2.Checked = !treeView;
                _onlineModel.ShowPeerConfigDifference = false;
            }
        }

        /// <summary>
        /// Allows access from the super class to the displayed Control object.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        public Icon Icon
        {
            get { return null; }
        }
        public string PageName
        {
            get { return Strings.PNIOTopologyConfigPage_Name; }
        }

        /// <summary>
        /// Allows access to the current selection.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // No text selection exists on this page, so every output is zero.
            lPosition = 0L;
            sOffset = 0;
            nLength = 0;
        }
        /// <summary>
        /// Marks text with given tag in the dialog.  
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// Unmarks text with given tag in the dialog  
        /// </summary>
        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Selects text in the dialog.  
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
        }

        /// <summary>
        /// Only Delete is supported, and only while the upper table has focus and at least one port
        /// node is selected; any other command returns false.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return commandGuid == CommandGuids.GUID_EDITDELETE
                && _treeTable.ContainsFocus
                && _selectedConfigPortNodes != null
                && _selectedConfigPortNodes.Count > 0;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // Repeats the check so that a direct call with another command, or with an empty
            // selection, does nothing.
            if (this.CanExecuteStandardCommand(commandGuid) && _selectedConfigPortNodes != null)
            {
                // Needs configController, which register creates.
                configController.DeletePeerStations(_selectedConfigPortNodes); // Delete selection
            }
        }

        public string PageIdentifier { get { return "PNIOTopologyConfig"; } }
        public bool HasOnlineMode { get { return false; } }
        /// <summary>
        /// Returns a new list of the two tables and their toolbars on each call.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get
            {
                Control[] excludes = new Control[]
                {
                    _configToolStrip,
                    _treeTable,
                    _onlineToolStrip,
                    _onlineTreeTable
                };
                return new List<Control>(excludes);
            }
        }

        /// <summary>
        /// Gets or sets the indication whether the view is in online mode.
        /// </summary>
        public bool IsOnline { get { return _IsOnline; } set { _IsOnline = value; _treeTable.ReadOnly = _IsOnline; } }
        public bool IsHidden { get { return _IsHidden; } set { _IsHidden = value; } }

        internal void ValidateInput()
        {
            // Needs _editor from register. Only IRT configurations are validated here, and the
            // results are mapped onto the port nodes built by the last DisplayData.
            PNIOConfig config = _editor.GetPNConfig();
            if (config != null)
            {
                List<ValidationResult> validationResults = new List<ValidationResult>();
                if (config.IsIRT)
                {
                    IRTConfigValidator validator = new IRTConfigValidator();
                    validator.Validate(config, validationResults);
                    ApplyValidation(validationResults);
                }
            }
        }

        private void ApplyValidation(List<ValidationResult> validationResults)
        {
            foreach (ValidationResult result in validationResults)
            {
                // Finds the first station node whose SlaveConfig guid matches the result; a result
                // with no matching node is dropped.
                TopologyConfigStationNode stationNode = _stationNodes.Find(delegate(TopologyConfigStationNode x)
                {
                    return x.SlaveConfig.guid == result.objectGuid;
                });
                if (stationNode != null)
                {
                    // find port for submodule
                    for (int i = 0; i < stationNode.ChildCount; i++)
                    {
                        // Only the station's direct children are examined; children that are not
                        // port nodes are skipped, and every port whose submodule number matches
                        // receives the result.
                        TopologyConfigPortNode portNode = stationNode.GetChild(i) as TopologyConfigPortNode;
                        if (portNode != null)
                        {
                            if (portNode.PortData.portSubmoduleNr == result.submoduleNr)
                            {
                                portNode.ApplyValidation(result);
                            }
                        }
                    }
                }
            }
        }

        internal PNIOMasterConnectorEditor ConnectorEditor
        {
            get { return _editor; }
        }

        /// <summary>
        /// Must be called before DisplayData, because CreateStationNode uses icons,
        /// configController and _editor. A scan controller is only created when a configuration
        /// exists, yet the scan handlers use it.
        /// </summary>
        internal void register(PNIOMasterConnectorEditor editor)
        {
            // The order matters: the controller is given this view before its PNConfig is read,
            // and the scan controller is created only after that.
            _editor = editor;
            icons = APEnvironment.CreateDeviceEditorFactoryAsIHasDynamicIcons();
            configController = new TopologyConfigController(this);
            PNIOConfig config = configController.PNConfig;
            if (config != null)
            {
                // With no configuration, no scan controller is created and ScanController stays
                // null.
                ScanController = new TopoDialogController(editor.projectHandle, config.guid, this);
            }
        }

        internal void unregister(PNIOMasterConnectorEditor editor)
        {
            // Releases the controllers that register created.
            configController.Dispose();
            if (ScanController != null)
            {
                ScanController.Dispose();
            }
        }

        public void Dispose()
        {
            if (!this.disposed)
            {
                // Writes the current expanded keys into the configuration before the control goes
                // away.
                StoreExpandedNodes();
                this.disposed = true;
            }
            // The base dispose runs on every call, even after the first.
            base.Dispose();
        }

        internal void DisplayData(PNIOConfig pnConfig)
        {
            // Suspends drawing while the tree is rebuilt; EndUpdate sits in finally so the table
            // is not left suspended if building throws.
            _treeTable.BeginUpdate();
            try
            {
                // Saves the state of the previous build only when one exists. On the first display
                // nothing is stored, so the list already in pnConfig.expandedNodes survives for
                // RestoreNodes.
                if (_stationNodes.Count > 0)
                {
                    StoreExpandedNodes();
                }
                _configModel.ClearRootNodes();
                _stationNodes.Clear();

                // Collects every device already placed in the tree; CreateStationNode adds to it
                // and checks it so that each device appears once, and the loops below use it to
                // add the rest as roots.
                List<PNDevice> addedItems = new List<PNDevice>();

                // Has to be read before any CreateStationNode call, because nesting depends on it.
                treeView = pnConfig.treeView;
                // Updates whichever tree/list button pair is visible, as chosen in the
                // constructor.
                if (_onlineModel.ShowPeerConfigDifference)
                {
                    _treeViewButton.Checked = treeView;
                    _listViewButton.Checked = !treeView;
                }
                else
                {
                    _treeViewButton2.Checked = treeView;
                    _listViewButton2.Checked = !treeView;
                }

                if (treeView)
                {
                    // A controller with its own pdevs becomes the root, and its peers hang off its
                    // ports. With PLC redundancy, a PNControllerR wrapper is added as a second
                    // root.
                    if (pnConfig.pdevs.Count > 0) //If controller has configured peer station, set controller as top node
                    {
                        TopologyConfigStationNode node = CreateStationNode(pnConfig, addedItems);
                        _configModel.AddRootNode(node);

                        if (pnConfig.IsPlcRedundancyActive)
                        {
                            PNControllerR pnControllerR = new PNControllerR(pnConfig);
                            TopologyConfigStationNode nodeR = CreateStationNode(pnControllerR, addedItems);
                            _configModel.AddRootNode(nodeR);
                        }
                    }
                    else
                    {
                        // Otherwise the root is the first slave whose first pdev has a port that
                        // peers with the controller's port 1, with names compared
                        // case-insensitively. For example, a slave with a port whose
                        // PeerStationName equals the controller's StationName and whose PeerPortNr
                        // is 1 becomes the root.
                        SlaveConfig peerSlaveStation = null;
                        //Find peer station configured as top node (peer station with controller in its peer port)
                        foreach (SlaveConfig slaveConfig in configController.PNConfig.slaveDevices)
                        {
                            List<PDevConfig> pdevs = slaveConfig.pdevs;
                            if (pdevs.Count > 0)
                            {
                                PortData portConfiguredWithController = pdevs[0].ports.Find(delegate(PortData x)
                                {
                                    return String.Equals(x.PeerStationName, pnConfig.masterConfig.StationName, StringComparison.InvariantCultureIgnoreCase) && x.PeerPortNr == 1;
                                });
                                if (portConfiguredWithController != null)
                                {
                                    peerSlaveStation = slaveConfig;
                                    break;
                                }
                            }
                        }
                        if (peerSlaveStation != null)
                        {
                            TopologyConfigStationNode node = CreateStationNode(peerSlaveStation, addedItems);
                            _configModel.AddRootNode(node);
                        }
                    }
                }

                // In list view, or when the tree view placed no controller root, the controller is
                // still added as a root; when it was placed already, addedItems skips it.
                if (!addedItems.Contains(pnConfig))
                {
                    TopologyConfigStationNode node = CreateStationNode(pnConfig, addedItems);
                    _configModel.AddRootNode(node); // Controller should be displayed in list view

                    if (pnConfig.IsPlcRedundancyActive)
                    {
                        PNControllerR pnControllerR = new PNControllerR(pnConfig);
                        TopologyConfigStationNode nodeR = this.CreateStationNode(pnControllerR, addedItems);
                        _configModel.AddRootNode(nodeR);
                    }
                }
                // Every slave not reached through nesting becomes its own root; in list view this
                // is every slave.
                foreach (SlaveConfig slaveConfig in pnConfig.slaveDevices)
                {
                    if (!addedItems.Contains(slaveConfig))
                    {
                        TopologyConfigStationNode node = CreateStationNode(slaveConfig, addedItems);
                        _configModel.AddRootNode(node);
                    }
                }

                // Expanded state is restored only after all nodes exist, and still inside the
                // update block.
                List<AbstractTreeNode> nodes = ListNodes();
                RestoreNodes(nodes, pnConfig.expandedNodes);
            }
            finally
            {
                _treeTable.EndUpdate();
            }
            // Runs after EndUpdate, so the online table is redrawn from the cached scan items each
            // time the configuration is rebuilt.
            RefreshOnlineModel(pnConfig);
        }

        /// <summary>
        /// A null key list means no state was ever stored, so every node is expanded; an empty list
        /// expands none.
        /// </summary>
        private void RestoreNodes(List<AbstractTreeNode> nodes, List<TopologyNodeKey> nodeKeys)
        {
            if (nodeKeys == null)
            {
                foreach (AbstractTreeNode node in nodes)
                {
                    TreeTableViewNode viewNode = _treeTable.GetViewNode(node);
                    viewNode.Expand();
                }
                return;
            }

            // create a dictionary of nodes keyed by their topology identifiers
            Dictionary<TopologyNodeKey, AbstractTreeNode> nodeByKey = new Dictionary<TopologyNodeKey, AbstractTreeNode>(TopologyNodeKey.Comparer);
            foreach (AbstractTreeNode nodeObject in nodes)
            {
                ITopologyNode topologyNode = nodeObject as ITopologyNode;
                if (topologyNode != null)
                {
                    // Keys are compared with TopologyNodeKey.Comparer; if two nodes share a key,
                    // the later one wins.
                    nodeByKey[topologyNode.Key] = nodeObject;
                }
            }

            // create a list of nodes to be expanded
            List<AbstractTreeNode> expandedNodes = new List<AbstractTreeNode>();
            foreach (TopologyNodeKey nodeKey in nodeKeys)
            {
                AbstractTreeNode node = null;
                // Stored keys that match no current node, such as those of deleted stations, are
                // ignored.
                if (nodeByKey.TryGetValue(nodeKey, out node))
                {
                    expandedNodes.Add(node);
                }
            }

            // expand the list of nodes
            foreach (AbstractTreeNode node in expandedNodes)
            {
                TreeTableViewNode viewNode = _treeTable.GetViewNode(node);
                viewNode.Expand();
            }
        }

        private void StoreExpandedNodes()
        {
            // Stores nothing when the controller has no configuration.
            List<TopologyNodeKey> expandedNodes = GetExpandedNodes();
            PNIOConfig pnConfig = configController.PNConfig;
            if (pnConfig != null)
            {
                pnConfig.expandedNodes = expandedNodes;
            }
        }

        private List<TopologyNodeKey> GetExpandedNodes()
        {
            List<TopologyNodeKey> expandedNodeKeys = new List<TopologyNodeKey>();
            List<AbstractTreeNode> nodes = ListNodes();
            foreach (AbstractTreeNode node in nodes)
            {
                TreeTableViewNode viewNode = _treeTable.GetViewNode(node);
                ITopologyNode topologyNode = node as ITopologyNode;
                // Reads the Expanded flag that the AfterExpand and AfterCollapse handlers keep on
                // the model node, not the view.
                if (topologyNode != null && topologyNode.Expanded)
                {
                    expandedNodeKeys.Add(topologyNode.Key);
                }
            }
            return expandedNodeKeys;
        }

        /// <summary>
        /// Walks the root view nodes of the upper table, keeps only those whose model is a station
        /// node, and flattens each one depth-first. For example, controller C with port P1 whose
        /// peer is S gives [C, P1, S, S's ports…].
        /// </summary>
        private List<AbstractTreeNode> ListNodes()
        {
            List<AbstractTreeNode> results = new List<AbstractTreeNode>();
            foreach (TreeTableViewNode viewNode in _treeTable.Nodes)
            {
                AbstractTreeNode node = _treeTable.GetModelNode(viewNode) as TopologyConfigStationNode;
                if (node != null)
                {
                    results.AddRange(List(node));
                }
            }
            return results;
        }

        /// <summary>
        /// Pre-order recursion: a node comes before all of its descendants.
        /// </summary>
        private List<AbstractTreeNode> List(AbstractTreeNode modelNode)
        {
            List<AbstractTreeNode> results = new List<AbstractTreeNode>();
            results.Add(modelNode);
            foreach (ITreeTableNode child in modelNode.ChildNodes)
            {
                results.AddRange(List(child as AbstractTreeNode));
            }
            return results;
        }

        private void RefreshOnlineModel(PNIOConfig pnConfig)
        {
            _onlineTreeTable.BeginUpdate();
            try
            {
                // Redraws only when a configuration exists and an earlier scan produced items;
                // otherwise the table keeps what it shows.
                if ((configController.PNConfig != null) &&
                    (_TopoScanItems != null && _TopoScanItems.Count > 0))
                {
                    _onlineModel.PNConfig = pnConfig;
                    // Passes treeView so that the online table follows the same tree/list mode.
                    _onlineModel.DisplayData(pnConfig.masterConfig.StationName, _TopoScanItems, treeView);
                    _onlineTreeTable.ExpandAll();
                }
            }
            catch
            {
                // added to ensure that the bottom panel of topology always display data when refresh button is clicked
            }
            finally
            {
                _onlineTreeTable.EndUpdate();
            }
        }

        /// <summary>
        /// Builds one station node with a port node for each port of each pdev. In tree view, a
        /// port whose peer station is found, not yet placed and has the named port on interface 0
        /// gets that station created recursively beneath it. This spreads along a chain of
        /// stations, and addedItems stops loops such as A linking to B linking back to A.
        /// </summary>
        private TopologyConfigStationNode CreateStationNode(PNDevice slaveConfig, List<PNDevice> addedItems)
        {
            TopologyConfigStationNode result = new TopologyConfigStationNode(slaveConfig, _configModel, _configModel.Sentinel);
            _stationNodes.Add(result);

            // Needs _editor and icons, both set in register.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_editor.projectHandle, slaveConfig.guid);
            Icon icon = icons.GetSmallIcon(stub);
            result.Icon = icon;
            addedItems.Add(slaveConfig);

            foreach (PDevConfig pdev in slaveConfig.pdevs)
            {
                foreach (PortData port in pdev.ports)
                {
                    TopologyConfigPortNode portNode = new TopologyConfigPortNode(configController, slaveConfig, port, _configModel, result);
                    result.AddChild(portNode);
                    if (treeView)
                    {
                        PeerPortConfig peerPort = port.peerPort;
                        if (peerPort != null)
                        {
                            SlaveConfig peerSlaveConfig = configController.FindStation(peerPort.StationName);
                            if (peerSlaveConfig != null)
                            {
                                if (!addedItems.Contains(peerSlaveConfig))
                                {
                                    // The peer port is looked up on interface 0 only; if it is not
                                    // found there, the peer is not nested and becomes a root later
                                    // in DisplayData.
                                    PortData portFound = FindPort(peerSlaveConfig, 0, peerPort.portNr);
                                    if (portFound != null)
                                    {
                                        TopologyConfigStationNode peerNode = CreateStationNode(peerSlaveConfig, addedItems);
                                        // Records the port the peer hangs from as its uplink.
                                        peerNode.UpLinkPort = portNode;
                                        portNode.AddChild(peerNode);
                                        addedItems.Add(peerSlaveConfig);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first port with the given number on the first pdev with the given interface
        /// number, or null if there is none.
        /// </summary>
        private PortData FindPort(SlaveConfig peerSlaveConfig, ushort interfaceNr, ushort portNr)
        {
            foreach (PDevConfig pdev in peerSlaveConfig.pdevs)
            {
                if (pdev.interfaceNr == interfaceNr)
                {
                    foreach (PortData port in pdev.ports)
                    {
                        if (port.PortNr == portNr)
                        {
                            return port;
                        }
                    }
                }
            }
            return null;
        }

        //BEGIN IEditorPage interface methods
        public void Lock()
        {
            // Only the upper table is disabled; the online table and toolbars stay as they are.
            _treeTable.Enabled = false;
        }

        public void Unlock()
        {
            _treeTable.Enabled = true;
        }
        //END IEditorPage interface methods

        internal void Reload()
        {
            configController.DisplayData();
        }

        internal void Save(bool bCommit)
        {
        }

        #region Scanning for IP Configuration
        /// <summary>
        /// Set by register or through ITopologyView.Controller.
        /// </summary>
        private TopoDialogController ScanController
        {
            get { return _scanController; }
            set { _scanController = value; }
        }

        private void PerformScan()
        {
            // LockControl(true) is outside the try, so an exception there reaches the caller
            // instead of the handlers below.
            ScanController.LockControl(true);
            try
            {
                // Exceptions are reported by type, with the specific ones first; an
                // OnlineManagerException is wrapped in the device-connection message, and anything
                // else in the unexpected-error message.
                ScanController.Scan();
            }
            catch (ApplicationNotLoggedInException ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "Topo.ApplicationNotLoggedInException");
            }
            catch (UnknownCommandException ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "Topo.UnknownCommandException");
            }
            catch (OnlineManagerException ex)
            {
                APEnvironment.MessageService.Error(String.Format(ScanRes.ErrorDeviceConnection, ex.Message), "Topo.OnlineManagerException");
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(String.Format(ScanRes.UnexpectedError, ex.Message),
                    "Topo.Exception");
            }
            finally
            {
                // Unlocking in finally re-enables the buttons even when the scan fails.
                ScanController.LockControl(false);
            }
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The outer try catches what PerformScan's own handlers do not, such as a failure
                // when locking before its try.
                PerformScan();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(String.Format(ScanRes.UnexpectedError, ex.Message),
                    "Topo.Exception");
            }
        }

        private void getIMButton_Click(object sender, EventArgs e)
        {
            try
            {
                ScanController.GetIMData();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(String.Format(ScanRes.UnexpectedError, ex.Message), "Topo.Exception");
            }
        }

        private void setIPButton_Click(object sender, EventArgs e)
        {
            ScanController.SetIP();
        }

        /// <summary>
        /// Collects the selected scan items first, outside the try.
        /// </summary>
        private void _ImportButton_Click(object sender, EventArgs e)
        {
            List<TopoScanItem> toposcans = ScanController.GetSelectedItems();
            List<PortData> controllerPorts = new List<PortData>();
            // When a controller node is selected online, each of its online port nodes becomes a
            // new PortData that copies the port and submodule numbers and takes as its peer the
            // real station and port seen by the scan.
            if (ScanController.SelectedControllerNode != null)
            {
                for (int i = 0; i < ScanController.SelectedControllerNode.ChildCount; i++)
                {
                    OnlineControllerPortNode portNode = ScanController.SelectedControllerNode.GetChild(i) as OnlineControllerPortNode;
                    if (portNode != null)
                    {
                        PortData port = new PortData();
                        port.PortNr = portNode.PortData.PortNr;
                        port.portSubmoduleNr = portNode.PortData.portSubmoduleNr;
                        port.peerPort = new PeerPortConfig();
                        port.peerPort.StationName = portNode.PeerStationReal;
                        port.peerPort.portNr = portNode.PeerPortReal;
                        controllerPorts.Add(port);
                    }
                }
            }
            try
            {
                configController.Import(toposcans, controllerPorts);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(String.Format(ScanRes.UnexpectedError, ex.Message), "Topo.Exception");
            }
        }
        private void resetButton_Click(object sender, EventArgs e)
        {
            try
            {
                ScanController.ResetToFactoryDefaults();
            }
            catch(Exception ex)
            {
                ShowError(ex);
            }
        }

        private void signalButton_Click(object sender, EventArgs e)
        {
            try
            {
                // CheckOnClick toggles the state before Click fires, so Checked starts the signal
                // and Unchecked stops it.
                ScanController.Signal(signalButton.CheckState == CheckState.Checked);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void nominateButton_Click(object sender, EventArgs e)
        {
            try
            {
                ScanController.Nominate();
            }
            catch(Exception ex)
            {
                ShowError(ex);
            }
        }

        private void ShowError(Exception ex)
        {
            // The message includes the full exception text, stack trace included.
            APEnvironment.MessageService.Error("Unexpected Error: " + ex.ToString(), "ScanDialog.Exception");
        }

        /// <summary>
        /// Collects every selected station view node; when several config station nodes are
        /// selected, the last one wins. The call is made even when nothing is selected, so the
        /// controller also sees a cleared selection.
        /// </summary>
        private void _onlineTreeTable_SelectionChanged(object sender, EventArgs e)
        {
            List<StationViewNode> stationViewNodes = new List<StationViewNode>();
            TopologyConfigStationNode configStationNode = null;
            if (_onlineTreeTable.SelectedNodes != null)
            {
                foreach (TreeTableViewNode viewNode in _onlineTreeTable.SelectedNodes)
                {
                    StationViewNode stationViewNode = _onlineTreeTable.GetModelNode(viewNode) as StationViewNode;
                    if (stationViewNode != null)
                    {
                        stationViewNodes.Add(stationViewNode);
                    }
                    TopologyConfigStationNode configNode = _onlineTreeTable.GetModelNode(viewNode) as TopologyConfigStationNode;
                    if (configNode != null)
                    {
                        configStationNode = configNode;
                    }
                }
            }
            ScanController.ChangeSelectedNode(stationViewNodes, configStationNode);
        }
        #endregion

        #region ITopologyView Members
        private void LockControl(bool locked)
        {
            bool unlocked = !locked;
            // Shows a wait cursor while locked.
            this.Cursor = unlocked ? Cursors.Default : Cursors.WaitCursor;
            if (unlocked)
            {
                UpdateButtons();
            }
            else
            {
                // Locking disables only these four buttons; reset, signal and nominate keep their
                // state until the next unlock.
                refreshButton.Enabled = false;
                getIMButton.Enabled = false;
                setIPButton.Enabled = false;
                _ImportButton.Enabled = false;
            }
        }

        void ITopologyView.UpdateButtons()
        {
            UpdateButtons();
        }

        /// <summary>
        /// On unlock, all seven buttons are recomputed from the scan controller, so ScanController
        /// must be set.
        /// </summary>
        private void UpdateButtons()
        {
            refreshButton.Enabled = ScanController.IsRefreshEnabled;
            getIMButton.Enabled = ScanController.IsGetIMButtonEnabled;
            setIPButton.Enabled = ScanController.IsSetIPEnabled;
            _ImportButton.Enabled = ScanController.IsImportEnabled;
            resetButton.Enabled = ScanController.IsResetEnabled;
            signalButton.Enabled = ScanController.IsSignalEnabled;
            nominateButton.Enabled = ScanController.IsNominateEnabled;
        }

        TopoDialogController ITopologyView.Controller
        {
            get { return ScanController; }
            set { ScanController = value; }
        }

        void ITopologyView.PerformScan()
        {
            PerformScan();
        }

        /// <summary>
        /// Caches the items so that later configuration rebuilds can redraw them through
        /// RefreshOnlineModel.
        /// </summary>
        private void DisplayData(string controllerStationName, List<TopoScanItem> items)
        {
            _TopoScanItems = items;
            _onlineModel.PNConfig = configController.PNConfig;
            _onlineModel.DisplayData(controllerStationName, items, treeView);
            _onlineTreeTable.ExpandAll();
        }

        void ITopologyView.DisplayData(string controllerStationName, List<TopoScanItem> items)
        {
            DisplayData(controllerStationName, items);
        }

        void ITopologyView.LockControl(bool locked)
        {
            LockControl(locked);
        }

        void ITopologyView.StopSignal()
        {
            signalButton.ToolTipText = Strings.ScanBlink;
            // Unchecks the button if it is still checked, so its state matches the stopped signal;
            // setting Checked does not raise Click, so no further Signal call is made.
            if (signalButton.CheckState == CheckState.Checked)
            {
                signalButton.Checked = false;
            }
        }

        void ITopologyView.StartSignal(PNScanInfo scanInfo)
        {
            // The tooltip names the device that is signalling.
            signalButton.ToolTipText = String.Format(Strings.ScanBlinkDevice, scanInfo.StationName);
        }
        #endregion

        #region Events for Configuration (_treeTable)

        private void _configTreeTable_KeyDown(object sender, KeyEventArgs e)
        {
            // Hands the current port selection to the controller, even when it is empty.
            if (e.KeyCode == Keys.Delete)
            {
                if (_selectedConfigPortNodes != null)
                {
                    configController.DeletePeerStations(_selectedConfigPortNodes); // Delete selection
                }
            }
        }

        private void _configTreeTable_SelectionChanged(object sender, EventArgs e)
        {
            // Only port nodes are kept; selected station nodes are ignored, so delete acts on
            // ports alone.
            List<TopologyConfigPortNode> portNodes = new List<TopologyConfigPortNode>();

            if (_treeTable.SelectedNodes != null)
            {
                foreach (TreeTableViewNode viewNode in _treeTable.SelectedNodes)
                {
                    TopologyConfigPortNode portNode = _treeTable.GetModelNode(viewNode) as TopologyConfigPortNode;
                    if (portNode != null)
                    {
                        portNodes.Add(portNode);
                    }
                }
            }
            _selectedConfigPortNodes = portNodes;
        }

        #endregion

        private void _treeTable_AfterCollapse(object sender, TreeTableViewEventArgs e)
        {
            // Records the state on the model node so that GetExpandedNodes can read it without the
            // view.
            ITopologyNode node = e.Node.View.GetModelNode(e.Node) as ITopologyNode;
            if (node != null)
            {
                node.Expanded = false;
            }
        }

        private void _treeTable_AfterExpand(object sender, TreeTableViewEventArgs e)
        {
            ITopologyNode node = e.Node.View.GetModelNode(e.Node) as ITopologyNode;
            if (node != null)
            {
                node.Expanded = true;
            }
        }

        /// <summary>
        /// Shared by both tree buttons. Does nothing when tree view is already active; otherwise it
        /// stores the choice in the configuration so the next DisplayData reads the same value,
        /// updates the visible button pair and rebuilds through the controller.
        /// </summary>
        private void TreeViewButton_Click(object sender, EventArgs e)
        {
            if (!treeView)
            {
                treeView = true;
                PNIOConfig pnConfig = configController.PNConfig;
                if (pnConfig != null)
                {
                    pnConfig.treeView = treeView;
                }
                if (_onlineModel.ShowPeerConfigDifference)
                {
                    _treeViewButton.Checked = treeView;
                    _listViewButton.Checked = !treeView;
                }
                else
                {
                    _treeViewButton2.Checked = treeView;
                    _listViewButton2.Checked = !treeView;
                }
                configController.DisplayData();
            }
        }

        /// <summary>
        /// Shared by both list buttons; it mirrors TreeViewButton_Click with treeView set to false.
        /// </summary>
        private void ListViewButton_Click(object sender, EventArgs e)
        {
            if (treeView)
            {
                treeView = false;
                PNIOConfig pnConfig = configController.PNConfig;
                if (pnConfig != null)
                {
                    pnConfig.treeView = treeView;
                }
                if (_onlineModel.ShowPeerConfigDifference)
                {
                    _treeViewButton.Checked = treeView;
                    _listViewButton.Checked = !treeView;
                }
                else
                {
                    _treeViewButton2.Checked = treeView;
                    _listViewButton2.Checked = !treeView;
                }
                configController.DisplayData();
            }
        }
    }
}
