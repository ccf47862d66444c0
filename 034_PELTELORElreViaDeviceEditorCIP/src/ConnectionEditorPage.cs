/*
 * Hosts the connection page of a CIP device editor: a tree of the device's connections beside a
 * configuration-parameter control, with Add, Edit and Delete buttons. Reload reads the connections
 * from the connector into the Connections list. Every change then rebuilds the tree through
 * Refill, which creates a fresh EtherNet/IP or DeviceNet model depending on the editor's device
 * type. Because Refill discards the view nodes, each handler first records which top-level nodes
 * were expanded and reapplies that by position afterwards. Edits set Changed through
 * SetProjectChange, and Save writes the list back only on commit. A parameter change from the
 * parent frame is held until the page is shown again through IsHidden.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// One class serves both device types. Every operation branches on Editor.Device.DeviceType,
    /// and device types other than EtherNet/IP and DeviceNet fall through all those branches
    /// without touching the connections.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_target_connections.htm")]
    [AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/ethernetip_target_connections.htm")]
    public class ConnectionEditorPage : System.Windows.Forms.UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
    {
        #region Members

        /// <summary>
        /// Built in the constructor from this page, the configuration control and the tree. It must
        /// be created after InitializeComponent, because until then both controls are still null.
        /// </summary>
        private ConnectionController _controller;
        /// <summary>
        /// Backing field for ConnectorEditorFrame. The page subscribes to this frame's
        /// ParameterChanged event.
        /// </summary>
        private IConnectorEditorFrame _ParentFrame;
        /// <summary>
        /// Set by _ehParameterChanged and consumed by the IsHidden setter, which reloads once when
        /// the page becomes visible.
        /// </summary>
        bool _bReload;
        /// <summary>
        /// True while Reload runs, so that SetProjectChange ignores change notifications raised
        /// during the reload.
        /// </summary>
        private bool _bReloadActive;

	    /// <summary>
	    /// Set after an accepted in-place edit so that the next KeyUp in the tree is swallowed
	    /// instead of being treated as a Delete. A selection change clears it.
	    /// </summary>
	    private bool _bEditAccepted = true;
	    
	    /// <summary>
	    /// Replaced by a new model on every Refill. It is cast to the EtherNet/IP or DeviceNet
	    /// model type to match the device type.
	    /// </summary>
	    private AbstractTreeTableModel _model;
	    /// <summary>
	    /// Holds one entry per top-level node, in tree order. Each handler refills it before
	    /// calling Refill, which replaces all view nodes.
	    /// </summary>
	    private List<bool> _PreviousConnectionExpandList = new List<bool>(); //keeps info if an connection was expanded before model refresh
	    /// <summary>
	    /// While true, UpdateButtons leaves the buttons untouched, and the tree and configuration
	    /// control are read-only.
	    /// </summary>
	    private bool _isOnline = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button _btAdd;
        private System.Windows.Forms.Button _btDelete;
        private System.Windows.Forms.Button _btEdit;
        private ExtendedTreeTableView _ConnectionTree;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ConfigParameterControl _usrCtrlConfiguration;

        /// <summary>
        /// Holds EthernetIpConnection or DeviceNetConnection objects, depending on the device type.
        /// Refill adds them to the model in list order, so list index N is expected to be top-level
        /// node N. Add and Edit rely on this when selecting nodes.
        /// </summary>
        public ArrayList Connections { get; private set; } = new ArrayList();
        #endregion

        #region Construction



        public ConnectionEditorPage()
		{
            InitializeComponent();

            // The controller receives the controls only after InitializeComponent has created
            // them.
            _controller = new ConnectionController(this , _usrCtrlConfiguration , _ConnectionTree);

		}

        #endregion

        #region interface IEditorPage Implementation


        /// <summary>
        /// The page is its own hosted control.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }
        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get
            {
                return Strings.ConnectionPageName;
            }
        }

        #endregion

        #region interface IContactEditorPage Implementation

        /// <summary>
        /// Supplies the device, its type, its EDS file and its options. It must be set before
        /// Reload, Refill, Save or UpdateButtons run, because each of them dereferences
        /// Editor.Device.
        /// </summary>
        public CIPTargetEditorBase Editor { get;  set; }


        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return _ParentFrame;

            }
            // Assigning null only detaches the handler from the current frame and leaves the field
            // as it was. Assigning a frame stores it and attaches the handler.
            set
            {
                if (value == null && _ParentFrame != null)
                {
                    _ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
                }
                // set a new value
                else
                {
                    _ParentFrame = value;
                    if (_ParentFrame != null)
                    {
                        _ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
                    }
                }
            }
        }

        public int ConnectorId { get; set; }
        public bool Changed { get; set; }

        /// <summary>
        /// Reads the connections from the connector and rebuilds the tree while keeping the
        /// expansion state. Example: with three top-level nodes before and three after, each node
        /// gets its old Expanded state back. With three before and four after, the counts differ
        /// and every node is expanded.
        /// </summary>
        public void Reload()
        {           
		    // Guards against SetProjectChange, which calls Reload itself when the connector is
		    // missing, while this reload is running.
		    _bReloadActive = true;
            IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, false);
            _PreviousConnectionExpandList.Clear();
            foreach (TreeTableViewNode viewNode in this._ConnectionTree.Nodes)
            {
                _PreviousConnectionExpandList.Add(viewNode.Expanded);
            }
            // DeviceNet devices also load their configuration data in addition to the connection
            // list.
            if (this.Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
            {
                this.Connections = ((EtherNetIP.EthernetIPDevice)this.Editor.Device).ReadAllConnectionsFromConfig(con);
            }
            else if (this.Editor.Device.DeviceType == CipEditorType.DEVICENET)
            {
                this.Connections = ((DeviceNet.DeviceNetDevice)this.Editor.Device).ReadAllConnectionsFromConfig(con);
                ((DeviceNet.DeviceNetDevice)this.Editor.Device).ReadConfigurationDataFromConfig(con);
            }
            this.Refill();
            // Positions can be restored only when the node count is unchanged. Otherwise the old
            // positions would not map onto the new nodes.
            if (_PreviousConnectionExpandList.Count == _ConnectionTree.Nodes.Count)
            {
                int nodeIndex = 0;
                IEnumerator enumerator = _PreviousConnectionExpandList.GetEnumerator();
                {
                    while (enumerator.MoveNext())
                    {
                        bool expand = (bool)enumerator.Current;
                        if (this._ConnectionTree.Nodes[nodeIndex] != null)
                        {
                            if (expand)
                            {
                                this._ConnectionTree.Nodes[nodeIndex].Expand();
                            }
                            else
                            {
                                this._ConnectionTree.Nodes[nodeIndex].Collapse();
                            }
                        }
                        nodeIndex++;
                    }
                }
            }
            else
                _ConnectionTree.ExpandAll();
            
            // Selecting the top node can throw depending on the tree state. Any exception is
            // swallowed so that the reload still reaches UpdateButtons and clears _bReloadActive.
            if (_ConnectionTree.TopNode != null)
                try { _ConnectionTree.TopNode.Selected = true; }
                catch { }
            UpdateButtons();
			_bReloadActive = false;
        }

        /// <summary>
        /// Creates a new model, assigns it to the tree and adds every entry of Connections in list
        /// order. The old view nodes and their expansion state are lost, so callers restore
        /// expansion afterwards. The configuration control is reloaded as well.
        /// </summary>
        private void Refill()
        {
            _usrCtrlConfiguration.Editor = this.Editor;
            if (this.Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
            {
                // The untyped ArrayList is copied into a typed list because the configuration
                // control's Reload takes a List<EthernetIpConnection>.
                this._model = new EtherNetIP.EthernetIPConnectionSelectModel(_ConnectionTree, true, true);
                _ConnectionTree.Model = (ITreeTableModel)this._model;
                foreach (EthernetIpConnection connectionitem in this.Connections)
                {
                    ((EtherNetIP.EthernetIPConnectionSelectModel)this._model).AddConnection(connectionitem);
                }
                // read from config into editor
                List<EthernetIpConnection> l = new List<EthernetIpConnection>();
                foreach (EthernetIpConnection e in this.Connections)
                    l.Add(e);
                this._usrCtrlConfiguration.Reload(l);

            }
            else if (this.Editor.Device.DeviceType == CipEditorType.DEVICENET)
            {
                this._model = new DeviceNet.DeviceNetConnectionSelectModel(_ConnectionTree);
                ((DeviceNetConnectionSelectModel)this._model).ShowConnectionNumber = true;
                _ConnectionTree.Model = (ITreeTableModel)this._model;
                foreach (DeviceNetConnection connectionitem in this.Connections)
                {
                    ((DeviceNetConnectionSelectModel)this._model).AddConnection(connectionitem);
                }
                // For DeviceNet the configuration control is filled from the EDS file's
                // configuration assembly rather than from the connections. It is skipped when the
                // file has none.
                CIPAssembly ass = this.Editor.Device.EDSFile.GetConfigAssembly();
                if (ass != null)
                {
                    // read from config into editor
                    this._usrCtrlConfiguration.Reload((CIPAssembly)ass);
                }
            }
        }
        /// <summary>
        /// Writes only when committing and when either the page or the configuration control
        /// reports a change. Both flags are cleared before the connector is fetched. Connections
        /// are written first and the mapping is created from the same list afterwards. DeviceNet
        /// also writes its configuration data between those two steps.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (bCommit)
            {
                if (this.Changed || _usrCtrlConfiguration.Change)
                {
                    this.Changed = false;
                    _usrCtrlConfiguration.Change = false;
                    IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                    // Without a connector there is nowhere to write, so the method returns.
                    if (con == null)
                        return;
                    if (this.Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
                    {
                        EtherNetIP.EthernetIPDevice dev = (EtherNetIP.EthernetIPDevice)this.Editor.Device;
                        dev.SaveAllConnectionsToConfig(con,this.Connections);
                        dev.CreateConnectionMapping(con,this.Connections);

                    }
                    else if (this.Editor.Device.DeviceType == CipEditorType.DEVICENET)
                    {
                        DeviceNet.DeviceNetDevice dev = (DeviceNet.DeviceNetDevice)this.Editor.Device;
                        dev.SaveAllConnectionsToConfig(con, this.Connections);
                        dev.SaveConfigData(con);
                        dev.CreateConnectionMapping(con,this.Connections);
                    }
                }
            }
        }
        /// <summary>
        /// Marks the page changed unless a reload is running. If no connector is available, the
        /// page reloads and returns without setting Changed.
        /// </summary>
        public void SetProjectChange(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                if (ConnectorEditorFrame.GetConnector(this.ConnectorId , true)==null)
                {
                    Reload(); 
                    return;
                }
                Changed = true;
            }
        }
        #endregion

        #region Editing Functions
        /// <summary>
        /// Returns the model node behind the first selected view node, or null when nothing is
        /// selected. The tree is single-select, so the first node is the only one.
        /// </summary>
        public ITreeTableNode GetSelectedNode()
        {
            if (this._ConnectionTree.SelectedNodes.Count == 0)
            {
                return null;
            }
            TreeTableViewNode selectedModelNode = this._ConnectionTree.SelectedNodes[0];
            return this._ConnectionTree.GetModelNode(selectedModelNode);
        }

        /// <summary>
        /// Sets button states from the selection and from connection limits, and does nothing while
        /// online. Edit needs any selection, while Delete needs a top-level node (one with no
        /// parent). Example: with a child row selected, Edit is enabled and Delete is disabled.
        /// </summary>
        private void UpdateButtons()
        {
            if (this._isOnline == false)
            {
                if (this._ConnectionTree.SelectedNodes.Count > 0)
                {
                    this._btEdit.Enabled = true;
                    if (this.GetSelectedNode().Parent == null)
                    {
                        this._btDelete.Enabled = true;
                    }
                    else
                        this._btDelete.Enabled = false;
                }
                else
                {
                    this._btEdit.Enabled = false;
                    this._btDelete.Enabled = false;
                }
                // For DeviceNet, Add depends on whether the form reports any free connection for
                // the current list.
                if (this.Editor.Device.DeviceType == CipEditorType.DEVICENET)
                {
                    List<DeviceNetConnection> tmp = new List<DeviceNetConnection>();
                    foreach (DeviceNetConnection da in this.Connections)
                    {
                        tmp.Add(da);
                    }
                    if (DeviceNetConnectionForm.GetNumberOfAvailableConnections(this.Editor, tmp) > 0)
                    {
                        this._btAdd.Enabled = true;
                    }
                    else
                    {
                        this._btAdd.Enabled = false;
                    }
                }
                else
                {
                    this._btAdd.Enabled = true;
                }
                // For generic devices that already have at least one node, this check runs last
                // and overrides the earlier Add state. Example: an EtherNet/IP device with
                // MaxConnection 2 and two top-level nodes gets Add disabled. DeviceNet uses a
                // fixed cap of four nodes.
                if (this._ConnectionTree.Nodes.Count > 0 && this.Editor.Device.IsGenericDevice)
                {
                    if (this.Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
                    {
                        if (this._ConnectionTree.Nodes.Count >= this.Editor.Device.DeviceOptions.MaxConnection)
                        {
                            this._btAdd.Enabled = false;
                            return;
                        }
                        this._btAdd.Enabled = true;
                        return;
                    }
                    if (this.Editor.Device.DeviceType == CipEditorType.DEVICENET)
                    {
                        if (this._ConnectionTree.Nodes.Count >= 4)
                        {
                            this._btAdd.Enabled = false;
                            return;
                        }
                        this._btAdd.Enabled = true;
                    }
                }
            }
        }

        #endregion Editing Functions

        /// <summary>
        /// Accepts exactly one position value and ignores nLength. Every other position returns
        /// false.
        /// </summary>
        public bool TrySelect(long nPosition, int nLength)
        {
            bool result = false;
            if (nPosition == 922746880L)//922746880 = 0x37000000
            {
                result = true;
            }
            return result;
        }
      
        #region Form Event Functions

        /// <summary>
        /// Only records that a reload is needed. The reload itself happens when IsHidden is set to
        /// false.
        /// </summary>
        private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        #endregion

        /// <summary>
        /// Opens the add dialog for the device type and appends the result to Connections. It then
        /// rebuilds the tree, selects and expands the new node, and restores the old expansion
        /// state by position. Example: with two old nodes, entries 0 and 1 are restored and the new
        /// node at index 2 keeps its expansion.
        /// </summary>
        private void _btAdd_Click(object sender, EventArgs e)
        {
            object result = null;
            uint tasktime = 0;

            // The state must be captured before Refill replaces the nodes.
            _PreviousConnectionExpandList.Clear();
            foreach (TreeTableViewNode viewNode in this._ConnectionTree.Nodes)
            {
                _PreviousConnectionExpandList.Add(viewNode.Expanded);
            }
            if (this.Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
            {
                EthernetIPConnectionForm connectionForm = new EthernetIPConnectionForm();
                // Passing null as the first argument opens the form for a new connection, and it
                // receives the existing list for comparison.
                connectionForm.SetForm(null, this.Editor.Device, this.Connections);
                if (connectionForm.ShowDialog() == DialogResult.OK)
                {
                    result = connectionForm.GetForm();
                    if (result != null)
                    {
                        IDeviceObject dobj = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                        if (dobj != null)
                        {
                            // When the device object requires a configuration version and its
                            // current one is lower, it is raised to the required value. Example:
                            // current version 1 and required version 2 means it is set to 2.
                            // Versions that already meet the requirement are left unchanged.
                            if (EtherNetIP.EnipConfigVersionManager.HasRequiredConfigVersionParam(dobj))
                            {
                                if (EtherNetIP.EnipConfigVersionManager.HasConfigVersionParam(dobj))
                                {
                                    if (EtherNetIP.EnipConfigVersionManager.GetConfigVersion(dobj) < EtherNetIP.EnipConfigVersionManager.GetRequiredConfigVersion(dobj))
                                        EtherNetIP.EnipConfigVersionManager.SetVersion(dobj, EtherNetIP.EnipConfigVersionManager.GetRequiredConfigVersion(dobj));
                                }
                            }
                        }
                    }

                }
            }
            else if (this.Editor.Device.DeviceType == CipEditorType.DEVICENET)
            {
                DeviceNetConnectionForm connectionForm = new DeviceNetConnectionForm();
                List<DeviceNetConnection> tmp = new List<DeviceNetConnection>();
                foreach (DeviceNetConnection c in this.Connections)
                {
                    tmp.Add(c);
                }
                // The bus task cycle time is read only from an IDeviceObject2. Otherwise it stays
                // 0.
                if (this.ConnectorEditorFrame.GetAssociatedDeviceObject(false) is IDeviceObject2)
                {
                    tasktime = CIPHelper.GetBusTaskCycleTimeInMs((IDeviceObject2)this.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                }						
                // The cycle time in milliseconds is multiplied by 1000 before it reaches the form.
                // For example, 10 ms becomes 10000.
                connectionForm.SetForm(null,this.Editor , tmp, tasktime * 1000);
                if (connectionForm.ShowDialog() == DialogResult.OK)
                {
                    result = connectionForm.GetForm();
                }
            }
            if (result != null)
            {
                this.Connections.Add(result);
                // The new entry is last in the list, so its index is also its top-level node index
                // after Refill.
                int newIndex = this.Connections.IndexOf(result);
                
                this.Refill();

                // Index errors on selecting or expanding the new node are swallowed.
                try
                {
                    this._ConnectionTree.Nodes[newIndex].Selected = true;
                    this._ConnectionTree.Nodes[newIndex].Expand();
                }
                catch { }
                int nodeIndex = 0;
                IEnumerator enumerator = _PreviousConnectionExpandList.GetEnumerator();
                {
                    while (enumerator.MoveNext())
                    {
                        bool expand = (bool)enumerator.Current;
                        if (this._ConnectionTree.Nodes[nodeIndex] != null)
                        {
                            // Unlike Edit and Delete, this restore also collapses nodes that were
                            // not expanded before, including their subtrees.
                            if (expand == true)
                            {
                                this._ConnectionTree.Nodes[nodeIndex].Expand();
                            }
                            else
                                this._ConnectionTree.Nodes[nodeIndex].CollapseAll();
                                
                        }
                        nodeIndex++;
                    }
                }

                // Rebuilding leaves the configuration tree collapsed, and the button states are
                // recomputed before the change is marked.
                this._usrCtrlConfiguration.ParameterTreeTableView.CollapseAll();
                this.UpdateButtons();
                this.SetProjectChange(sender, e);
            }
        }

        /// <summary>
        /// Deletes the selected connection after a Yes/No prompt. The prompt's default result is
        /// Yes, and nothing happens without a selection.
        /// </summary>
        private void _btDelete_Click(object sender, EventArgs e)
        {

            ITreeTableNode treeTableNode = this.GetSelectedNode();
            if (treeTableNode != null)
            {
                if (APEnvironment.Engine.MessageService.Prompt(Strings.DeleteConnection, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
                {
                    // The deleted node's state is left out of the snapshot, so each remaining node
                    // keeps its own position. Example: nodes A, B and C with B deleted give a list
                    // for A and C, matching new nodes 0 and 1.
                    _PreviousConnectionExpandList.Clear();
                    IEnumerator enumerator = _ConnectionTree.Nodes.GetEnumerator();
                    {
                        while (enumerator.MoveNext())
                        {
                            TreeTableViewNode node = (TreeTableViewNode)enumerator.Current;
                            if (this._ConnectionTree.GetModelNode(node) != treeTableNode)
                                _PreviousConnectionExpandList.Add(node.Expanded);
                        }
                    }
                    if (this.Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
                    {   
                       // The selected node's ItemData is the object stored in Connections, and the
                       // node is cast to the model node type for the device type.
                       this.Connections.Remove(((EthernetIPConnectionSelectNode)treeTableNode).ItemData);
                    }
                    else if (this.Editor.Device.DeviceType == CipEditorType.DEVICENET)
                    {
                        this.Connections.Remove(((DeviceNetConnectionSelectNode)treeTableNode).ItemData);
                    }
                    this.Refill();
                    int nodeIndex = 0;
                    IEnumerator expandEnumerator = _PreviousConnectionExpandList.GetEnumerator();
                    {
                        while (expandEnumerator.MoveNext())
                        {
                            bool expand = (bool)expandEnumerator.Current;
                            if (this._ConnectionTree.Nodes[nodeIndex] != null )
                            {
                                // Only nodes that were expanded are expanded again. The others
                                // keep whatever state the new model gives them.
                                if (expand)
                                {
                                    this._ConnectionTree.Nodes[nodeIndex].Expand();
                                }
                            }
                            nodeIndex++;
                        }
                    }
                    this._usrCtrlConfiguration.ParameterTreeTableView.CollapseAll();
                    this.UpdateButtons();
                    this.SetProjectChange(sender, e);
                }
            }
        }

        /// <summary>
        /// Opens the edit dialog for the selected connection and replaces it in Connections at the
        /// same index, so its node position does not change. When a child row is selected, its
        /// top-level parent is the connection edited.
        /// </summary>
        private void _btEdit_Click(object sender, EventArgs e)
        {
            ITreeTableNode selectedNode = this.GetSelectedNode();
            object result = null;
            uint tasktime = 0;
            if (selectedNode == null)
                return;
            _PreviousConnectionExpandList.Clear();
            foreach (TreeTableViewNode viewNode in this._ConnectionTree.Nodes)
            {
                _PreviousConnectionExpandList.Add(viewNode.Expanded);
            }
            // Used for reselection only when the edited item is not found in the list.
            int selectedIndex;
            if (selectedNode.Parent == null)
            {
                selectedIndex = this._ConnectionTree.SelectedNodes[0].Index;

            }
            else
            {
                selectedNode = selectedNode.Parent;
                // The parent's view node index is looked up among the top-level nodes.
                selectedIndex = this._ConnectionTree.Nodes.IndexOf(this._ConnectionTree.GetViewNode(selectedNode));
            }
            if ( selectedNode!= null)
            {
                int connectionIndex = -1;
                if (this.Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
                {
                    EthernetIPConnectionForm connectionForm = new EthernetIPConnectionForm();
                    // The form is told whether the page is online.
                    connectionForm.IsOnline = this._isOnline;
                    connectionForm.SetForm(((EthernetIPConnectionSelectNode)selectedNode).ItemData, this.Editor.Device, Connections);
                    if (connectionForm.ShowDialog() == DialogResult.OK)
                    {
                        result = connectionForm.GetForm();
                        if (result != null)
                        {
                            // The old object is located by reference. Replacing it in place keeps
                            // the list order, and so the node order, the same.
                            connectionIndex = this.Connections.IndexOf(((EthernetIPConnectionSelectNode)selectedNode).ItemData);
                            if (connectionIndex >= 0)
                            {
                                this.Connections[connectionIndex] = result;
                                IDeviceObject dobj = this.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                                if (dobj != null)
                                {
                                    // The same configuration-version raise as on Add, applied
                                    // after a successful edit.
                                    if (EtherNetIP.EnipConfigVersionManager.HasRequiredConfigVersionParam(dobj))
                                    {
                                        if (EtherNetIP.EnipConfigVersionManager.HasConfigVersionParam(dobj))
                                        {
                                            if (EtherNetIP.EnipConfigVersionManager.GetConfigVersion(dobj) < EtherNetIP.EnipConfigVersionManager.GetRequiredConfigVersion(dobj))
                                                EtherNetIP.EnipConfigVersionManager.SetVersion(dobj, EtherNetIP.EnipConfigVersionManager.GetRequiredConfigVersion(dobj));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (this.Editor.Device.DeviceType == CipEditorType.DEVICENET)
                {

                    DeviceNetConnectionForm connectionForm = new DeviceNetConnectionForm();
                    List<DeviceNetConnection> tmp = new List<DeviceNetConnection>();
                    foreach (DeviceNetConnection da in this.Connections)
                    {
                        tmp.Add(da);
                    }
                    if (this.ConnectorEditorFrame.GetAssociatedDeviceObject(false) is IDeviceObject2)
                    {
                        tasktime = CIPHelper.GetBusTaskCycleTimeInMs((IDeviceObject2)this.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                    }
                    // The form receives the connection being edited, the full list and the task
                    // time scaled by 1000, as on Add.
                    connectionForm.SetForm((DeviceNetConnection)((DeviceNetConnectionSelectNode)selectedNode).ItemData,this.Editor , tmp ,tasktime * 1000);
                    if (connectionForm.ShowDialog() == DialogResult.OK)
                    {
                        result = connectionForm.GetForm();
                        if (result != null)
                        {
                            connectionIndex = this.Connections.IndexOf(((DeviceNetConnectionSelectNode)selectedNode).ItemData);
                            if (connectionIndex >= 0)
                            {
                                this.Connections[connectionIndex] = result;
                            }
                        }
                    }
                }
                // The tree is rebuilt only when the dialog returned a result. Button states are
                // refreshed either way.
                if (result != null)
                {
                    this.Refill();
                    try
                    {
                        // connectionIndex stays -1 only when the edited item was not found in the list. In
                        // that case the list is unchanged and the previously selected position is
                        // reselected.
                        if (connectionIndex==-1)
                        this._ConnectionTree.Nodes[selectedIndex].Selected = true;

                        else
                            this._ConnectionTree.Nodes[connectionIndex].Selected = true;
                    }
                    catch { }

                    // Restores expansion by position. This works because an edit keeps the node
                    // count and order unchanged.
                    int nodeIndex = 0;
                    IEnumerator enumerator = _PreviousConnectionExpandList.GetEnumerator();
                    {
                        while (enumerator.MoveNext())
                        {
                            bool expand = (bool)enumerator.Current;
                            if (this._ConnectionTree.Nodes[nodeIndex] != null)
                            {
                                if (expand)
                                {
                                    this._ConnectionTree.Nodes[nodeIndex].Expand();
                                }
                            }
                            nodeIndex++;
                        }
                    }
                    this._usrCtrlConfiguration.ParameterTreeTableView.CollapseAll();
                    this.SetProjectChange(sender, e);
                }
                this.UpdateButtons();
            }
        }

        #region Tree/ControlEvents

        /// <summary>
        /// Double-clicking the tree opens the edit dialog when a node is selected.
        /// </summary>
        private void _parametersTree_DoubleClick(object sender, EventArgs e)
        {
                if (this.GetSelectedNode() != null)
                   this._btEdit_Click(sender, e);
        }

        /// <summary>
        /// A new selection refreshes the buttons and ends the post-edit key suppression.
        /// </summary>
        private void _parametersTree_SelectionChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
            this._bEditAccepted = false;
        }

        /// <summary>
        /// The first KeyUp after an accepted in-place edit only clears the flag. Later Delete key
        /// releases call the delete handler with its prompt.
        /// </summary>
        private void _parametersTree_KeyUp(object sender, KeyEventArgs e)
        {
            if (this._bEditAccepted)
            {
                this._bEditAccepted = false;
                return;
            }
            if (e.KeyCode == Keys.Delete)
            {
                this._btDelete_Click(sender, new System.EventArgs());
                return;
            }
        }

        /// <summary>
        /// Enter opens the edit dialog, and the key is marked handled.
        /// </summary>
        private void _parametersTree_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                this._btEdit_Click(sender, new System.EventArgs());
                e.Handled = true; 
            }
        }
        /// <summary>
        /// An accepted in-place edit marks the page changed and arms the KeyUp suppression.
        /// </summary>
        private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            this.SetProjectChange(sender, e);
            this._bEditAccepted = true;
        }
        #endregion

        /// <summary>
        /// When the tree loses focus with a selection, focus is set on column 0 of the first
        /// top-level node.
        /// </summary>
        private void _parametersTree_Leave(object sender, EventArgs e)
        {
            if (this._ConnectionTree.SelectedNodes != null && this._ConnectionTree.SelectedNodes.Count > 0)
            {
                this._ConnectionTree.Nodes[0].Focus(0);
            }
        }

        #region Hidden Functions
        /// <summary>
        /// Starts hidden, so a ParameterChanged event raised before the first display only sets
        /// _bReload.
        /// </summary>
        private bool _bIsHidden = true;
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            // Becoming visible with a pending parameter change clears the flag before calling
            // Reload, so the reload runs once.
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden && _bReload)
                {
                    _bReload = false;
                    Reload();
                }
            }
        }
        #endregion
        #region Online Behavior

        /// <summary>
        /// A new list is returned on each call, holding the configuration control and the
        /// connection tree.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            get {
                return new List<Control>() { _usrCtrlConfiguration , _ConnectionTree};
            }
        }

        public bool IsOnline 
        {
            get {
                return this._isOnline;
            }
            // Stores the mode and sets both the tree and the configuration control to read-only,
            // or back to editable.
            set
            {
                this._isOnline = value;
                this._ConnectionTree.ReadOnly = value;
                this._usrCtrlConfiguration.Readonly = value;
            }
        }
        /// <summary>
        /// The page always reports that it has no online mode.
        /// </summary>
        public bool HasOnlineMode { get { return false; } }

        public string PageIdentifier
        {
            get { return "ConnectionEditorPage"; }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer container when disposing, then the base control.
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
        /// Builds the split layout with the tree and buttons in the left panel and the
        /// configuration control in the right. It applies resource-based layout and wires the
        /// tree's edit, selection, double-click, key and leave events and the three buttons' clicks
        /// to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionEditorPage));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._ConnectionTree = new ExtendedTreeTableView();
            this._btEdit = new System.Windows.Forms.Button();
            this._btAdd = new System.Windows.Forms.Button();
            this._btDelete = new System.Windows.Forms.Button();
            this._usrCtrlConfiguration = new ConfigParameterControl();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._ConnectionTree);
            this.splitContainer1.Panel1.Controls.Add(this._btEdit);
            this.splitContainer1.Panel1.Controls.Add(this._btAdd);
            this.splitContainer1.Panel1.Controls.Add(this._btDelete);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this._usrCtrlConfiguration);
            // 
            // _ConnectionTree
            // 
            this._ConnectionTree.AllowColumnReorder = false;
            resources.ApplyResources(this._ConnectionTree, "_ConnectionTree");
            this._ConnectionTree.AutoRestoreSelection = false;
            this._ConnectionTree.BackColor = System.Drawing.SystemColors.Window;
            this._ConnectionTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ConnectionTree.DoNotShrinkColumnsAutomatically = true;
            this._ConnectionTree.ForceFocusOnClick = false;
            this._ConnectionTree.GridLines = true;
            this._ConnectionTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ConnectionTree.HideSelection = false;
            this._ConnectionTree.ImmediateEdit = true;
            this._ConnectionTree.Indent = 20;
            this._ConnectionTree.KeepColumnWidthsAdjusted = true;
            this._ConnectionTree.Model = null;
            this._ConnectionTree.MultiSelect = false;
            this._ConnectionTree.Name = "_ConnectionTree";
            this._ConnectionTree.NoSearchStrings = false;
            this._ConnectionTree.OnlyWhenFocused = false;
            this._ConnectionTree.OpenEditOnDblClk = true;
            this._ConnectionTree.ReadOnly = false;
            this._ConnectionTree.Scrollable = true;
            this._ConnectionTree.ShowLines = true;
            this._ConnectionTree.ShowPlusMinus = true;
            this._ConnectionTree.ShowRootLines = false;
            this._ConnectionTree.ToggleOnDblClk = false;
            this._ConnectionTree.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
            this._ConnectionTree.SelectionChanged += new System.EventHandler(this._parametersTree_SelectionChanged);
            this._ConnectionTree.DoubleClick += new System.EventHandler(this._parametersTree_DoubleClick);
            this._ConnectionTree.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._parametersTree_KeyPress);
            this._ConnectionTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this._parametersTree_KeyUp);
            this._ConnectionTree.Leave += new System.EventHandler(this._parametersTree_Leave);
            // 
            // _btEdit
            // 
            resources.ApplyResources(this._btEdit, "_btEdit");
            this._btEdit.Name = "_btEdit";
            this._btEdit.UseVisualStyleBackColor = true;
            this._btEdit.Click += new System.EventHandler(this._btEdit_Click);
            // 
            // _btAdd
            // 
            resources.ApplyResources(this._btAdd, "_btAdd");
            this._btAdd.Name = "_btAdd";
            this._btAdd.UseVisualStyleBackColor = true;
            this._btAdd.Click += new System.EventHandler(this._btAdd_Click);
            // 
            // _btDelete
            // 
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.UseVisualStyleBackColor = true;
            this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
            // 
            // _usrCtrlConfiguration
            // 
            resources.ApplyResources(this._usrCtrlConfiguration, "_usrCtrlConfiguration");
            this._usrCtrlConfiguration.Change = false;
            this._usrCtrlConfiguration.Name = "_usrCtrlConfiguration";
            this._usrCtrlConfiguration.Readonly = false;
            // 
            // ConnectionEditorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainer1);
            this.Name = "ConnectionEditorPage";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
