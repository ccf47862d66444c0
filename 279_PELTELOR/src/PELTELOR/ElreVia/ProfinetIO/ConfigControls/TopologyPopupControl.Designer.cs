using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Topology;
using PELTELOR.ElreVia.ProfinetIO.Data;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    /// <summary>
    /// User control providing a topological view on the topo configuration
    /// </summary>
    public class TopologyPopupControl : UserControl
    {
        public TopologyPopupControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// handles Click-Event of OK-Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnOK_Click(object sender, EventArgs e)
        {
            if (_selectedPeerNode != null)
            {
                // hide window, peer selection will be used by controller
                this.Parent.Focus();
            }
        }

        /// <summary>
        /// handles Click-Event of Cancel-Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnCancel_Click(object sender, EventArgs e)
        {
            _selectedPeerNode = null;
            this.Parent.Focus();
        }

        /// <summary>
        /// handles DoubleClick-Event of _treeTable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _treeTable_DoubleClick(object sender, EventArgs e)
        {
            if (_selectedPeerNode != null)
            {
                // hide window, peer selection will be used by controller
                this.Parent.Focus();
            }
        }

        #region public methods and properties
        /// <summary>
        /// gets the selected peer node
        /// </summary>
        internal TopologyConfigPortNode SelectedPeerNode
        {
            get
            {
                if (_selectedPeerNode == _initialPeerNode)
                {
                    return null;
                }
                return _selectedPeerNode;
            }
        }

        /// <summary>
        /// initializes the user control
        /// </summary>
        /// <param name="portNode">a port node from the topo control</param>
        internal void Init(TopologyConfigPortNode portNode)
        {
            // create model
            DefaultTreeTableModel model = new DefaultTreeTableModel();
            _treeTable.Model = model;

            // we need to remember all station nodes, to mark the initial selected peer node
            List<TopologyConfigStationNode> stationNodes = new List<TopologyConfigStationNode>();
            _treeTable.BeginUpdate();
            try
            {
                model.AddColumn(TopoRes.ColumnPort, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer(false), TextBoxTreeTableViewEditor.TextBox, false);

                IHasDynamicIcons icons = APEnvironment.CreateDeviceEditorFactoryAsIHasDynamicIcons();

                PNIOConfig configController = portNode.TopoController.PNConfig;

                PNDevice slaveConfig = portNode.SlaveConfig;

                Guid ownerGuid = portNode.StationNode.SlaveConfig.guid;
                if (ownerGuid != configController.guid)
                {
                    // add master node if master is not the owner
                    TopologyConfigStationNode node = CreateStationNode(portNode.TopoController, configController, model, icons);
                    model.AddRootNode(node);
                    stationNodes.Add(node);

                    // when PLC-redundancy is active, also add PLC2 node to selection
                    if (configController.IsPlcRedundancyActive)
                    {
                        PNControllerR configControllerR = new PNControllerR(configController);
                        TopologyConfigStationNode stationNode = CreateStationNode(portNode.TopoController, configControllerR, model, icons);
                        model.AddRootNode(stationNode);
                        stationNodes.Add(stationNode);
                    }
                }
                else if (configController.IsPlcRedundancyActive && configController.pdevs != null && configController.pdevs.Count >= 1 && configController.pdevs[0].ports.Count >= 2)
                {
                    // if master is owner, check if slaveconfig is PLC1, if yes, add PLC2 node, else add PLC1 node to selection
                    if (slaveConfig is PNControllerR)
                    {
                        TopologyConfigStationNode stationNode = CreateStationNode(portNode.TopoController, configController, model, icons);
                        model.AddRootNode(stationNode);
                        stationNodes.Add(stationNode);
                    }
                    else
                    {
                        PNControllerR configControllerR = new PNControllerR(configController);
                        TopologyConfigStationNode stationNode = CreateStationNode(portNode.TopoController, configControllerR, model, icons);
                        model.AddRootNode(stationNode);
                        stationNodes.Add(stationNode);
                    }
                }

                foreach (SlaveConfig slaveEntry in configController.slaveDevices)
                {
                    if (ownerGuid != slaveEntry.guid)
                    {
                        TopologyConfigStationNode node = CreateStationNode(portNode.TopoController, slaveEntry, model, icons);
                        model.AddRootNode(node);
                        stationNodes.Add(node);
                    }
                }
            }
            finally
            {
                _treeTable.EndUpdate();
            }

            _treeTable.PerformAutoScale();

            PeerPortConfig peerPortConfig = portNode.PortData.peerPort;
            if (peerPortConfig != null)
            {
                foreach (TopologyConfigStationNode stationNode in stationNodes)
                {
                    foreach (TopologyConfigPortNode peerNode in stationNode.ChildNodes)
                    {
                        if (peerNode != null && String.Equals(peerPortConfig.StationName, peerNode.SlaveConfig.StationName, StringComparison.InvariantCultureIgnoreCase)
                            && peerNode.PortData.PortNr == peerPortConfig.portNr
                            && peerNode.PortData.Slot == peerPortConfig.peerSlot)
                        {
                            _initialPeerNode = peerNode;
                            TreeTableViewNode treeNode = _treeTable.GetViewNode(peerNode);
                            if (!treeNode.Visible) // ensure node is visible
                                treeNode.EnsureVisible(0);
                            if (!treeNode.Focused) // ensure node is focused
                                treeNode.Focus(0, true);
                            treeNode.Selected = true; // ensure node is selected
                            break;
                        }
                    }
                }
            }

            _treeTable.SelectionChanged += new EventHandler(SelectionChanged);
        }

        /// <summary>
        /// updates the returning peer node on selection change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SelectionChanged(object sender, EventArgs e)
        {
            if (_treeTable.SelectedNodes != null)
            {
                foreach (TreeTableViewNode node in _treeTable.SelectedNodes)
                {
                    TopologyConfigPortNode peerNode = _treeTable.GetModelNode(node) as TopologyConfigPortNode;
                    if (peerNode != null)
                    {
                        _selectedPeerNode = peerNode;
                        break;
                    }
                }
            }
            btnOK.Enabled = (_selectedPeerNode != null);
        }
        #endregion

        #region private methods and properties

        TopologyConfigPortNode _selectedPeerNode;
        TopologyConfigPortNode _initialPeerNode;

        /// <summary>
        /// creates a station node (owner of port nodes) taking into account master config and slave config
        /// </summary>
        /// <param name="configController">the topo config model of the MasterNode that owns the config</param>
        /// <param name="slaveConfig">the PNDevice node that shall be created (Master or Slave)</param>
        /// <param name="configModel">model for tree tableview</param>
        /// <param name="icons">allows to return specific per object icons</param>
        /// <returns>the station node</returns>
        private TopologyConfigStationNode CreateStationNode(TopologyConfigController configController, PNDevice slaveConfig, ITreeTableModel configModel, IHasDynamicIcons icons)
        {
            TopologyConfigStationNode node = new TopologyConfigStationNode(slaveConfig, configModel, configModel.Sentinel);

            // theres no long way to compare interface types to object types
            // so we pinpoint the type of the meta object stub and use the
            // object to retrieve the small icon
            IMetaObjectStub configMos = APEnvironment.ObjectMgr.GetMetaObjectStub(configController.PNConfig.projectHandle, slaveConfig.guid);
            Icon smallIcon = icons.GetSmallIcon(configMos);

            node.Icon = smallIcon;
            foreach (PDevConfig pdevConfig in slaveConfig.pdevs)
            {
                foreach (PortData portData in pdevConfig.ports)
                {
                    TopologyConfigPortNode portNode = new TopologyConfigPortNode(configController, slaveConfig, portData, configModel, node);
                    portNode.PeerInfo = true;
                    node.AddChild(portNode);
                }
            }
            return node;
        }

        /// <summary>
        /// Releases all resources used by this control.
        /// </summary>
        /// <param name="disposing">true if the managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopologyPopupControl));
            this._treeTable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _treeTable
            // 
            this._treeTable.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTable, "_treeTable");
            this._treeTable.AutoRestoreSelection = false;
            this._treeTable.BackColor = System.Drawing.SystemColors.Window;
            this._treeTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTable.DoNotShrinkColumnsAutomatically = true;
            this._treeTable.ForceFocusOnClick = false;
            this._treeTable.GridLines = true;
            this._treeTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTable.HideSelection = false;
            this._treeTable.ImmediateEdit = true;
            this._treeTable.Indent = 20;
            this._treeTable.KeepColumnWidthsAdjusted = true;
            this._treeTable.Model = null;
            this._treeTable.MultiSelect = false;
            this._treeTable.Name = "_treeTable";
            this._treeTable.NoSearchStrings = false;
            this._treeTable.OnlyWhenFocused = false;
            this._treeTable.OpenEditOnDblClk = true;
            this._treeTable.ReadOnly = false;
            this._treeTable.Scrollable = true;
            this._treeTable.ShowLines = true;
            this._treeTable.ShowPlusMinus = true;
            this._treeTable.ShowRootLines = true;
            this._treeTable.ToggleOnDblClk = false;
            this._treeTable.DoubleClick += new System.EventHandler(this._treeTable_DoubleClick);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // TopologyPopupControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this._treeTable);
            this.Name = "TopologyPopupControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        // controls
        private System.ComponentModel.IContainer components;
        public TreeTableView _treeTable;
        private Button btnCancel;
        private Button btnOK;
        #endregion
    }
}
