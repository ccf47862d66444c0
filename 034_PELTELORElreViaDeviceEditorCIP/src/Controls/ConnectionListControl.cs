/*
 * User control that lists connections in a tree-table and reports which one is selected. Setting
 * Connections or calling Reload with a non-null list rebuilds the view model from scratch, adds
 * each connection as a row and selects the top row. The view's SelectionChanged is forwarded as
 * this control's SelectionChanged, and GetSelectedConnection maps the first selected view node
 * back to its connection.
 */
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    public delegate void ChangedEventHandler(Object sender, EventArgs e);
    public class ConnectionListControl : UserControl
    {
        private IContainer components;
        private GroupBox _gBConnections;
        private TreeTableView _ttVConnections;
        /// <summary>
        /// Starts as an empty list, and Reload ignores null, so Connections never returns null.
        /// </summary>
        private ArrayList _connections = new ArrayList();
        /// <summary>
        /// Replaced on each Refill; the casts below rely on it being an
        /// EthernetIPConnectionSelectModel.
        /// </summary>
        private AbstractTreeTableModel _connectionsModel;
        private bool _IsReadOnly;

        public event ChangedEventHandler SelectionChanged;

        public ConnectionListControl()
        {
            this.InitializeComponent();
        }

        internal CIPTargetEditorBase Editor { get; set; }

        public bool Readonly
        {
            get
            {
                return _IsReadOnly;
            }
            set
            {
                _IsReadOnly = value;
                // Pushed to the view so its cells can't be edited while read-only.
                _ttVConnections.ReadOnly = value;
            }
        }

        internal void Reload(ArrayList connections)
        {
            // A null list is ignored and the current rows stay.
            if (connections != null)
            {
                _connections = connections;
                this.Refill();
            }
        }

        void Refill()
        {
            try
            {
                // BeginUpdate and EndUpdate bracket the rebuild so the view updates once, and the
                // finally block ends the update even if adding fails.
                _ttVConnections.BeginUpdate();

                // A fresh model drops every earlier row instead of merging.
                _connectionsModel = new EthernetIPConnectionSelectModel(_ttVConnections, false, false);
                _ttVConnections.Model = _connectionsModel;

                // Every element must be an EthernetIpConnection; any other type throws
                // InvalidCastException.
                foreach (EthernetIpConnection conn in _connections)
                {
                    ((EthernetIPConnectionSelectModel)_connectionsModel).AddConnection(conn);
                }

                // An empty list has no top node, so nothing gets selected.
                if (_ttVConnections.TopNode != null)
                {
                    _ttVConnections.TopNode.Selected = true;
                }
            }
            finally
            {
                _ttVConnections.EndUpdate();
            }
        }

        /// <summary>
        /// Raises Changed on the model for the first selected node so the view redraws it; with
        /// nothing selected it does nothing.
        /// </summary>
        public void SelectedConnectionChanged()
        {
            if (_ttVConnections.SelectedNodes.Count > 0)
            {
                TreeTableViewNode tNode = _ttVConnections.SelectedNodes[0];
                ITreeTableNode node = _ttVConnections.GetModelNode(tNode);
                ((EthernetIPConnectionSelectModel)_connectionsModel).RaiseChanged(node);
            }
        }

        /// <summary>
        /// Returns null when nothing is selected or when the selected model node isn't an
        /// EthernetIPConnectionSelectNode, since the failed cast is caught.
        /// </summary>
        public EthernetIpConnection GetSelectedConnection()
        {
            EthernetIpConnection conn = null;

            if (_ttVConnections.SelectedNodes.Count > 0)
            {
                try
                {
                    TreeTableViewNode tNode = _ttVConnections.SelectedNodes[0];

                    conn = ((EthernetIPConnectionSelectNode)_ttVConnections.GetModelNode(tNode)).ItemData;
                }
                catch
                {
                }
            }
            return conn;
        }


        #region Control events
        private void _ttVConnections_SelectionChanged(object sender, EventArgs e)
        {
            if (this.SelectionChanged != null)
            {
                // Re-raised with this control as sender and the view's event arguments.
                this.SelectionChanged(this, e);
            }
        }
        #endregion

        #region BASE-Methods/Properties
        public ArrayList Connections
        {
            get
            {
                return _connections;
            }
            set
            {
                // Assigning goes through Reload, so assigning null keeps the existing list.
                this.Reload(value);
            }
        }

        #endregion

        #region System Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionListControl));
            this._gBConnections = new System.Windows.Forms.GroupBox();
            this._ttVConnections = new PELTELOR.ElreVia.PropertyView.Controls.TreeTableView();
            this._gBConnections.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gBConnections
            // 
            this._gBConnections.Controls.Add(this._ttVConnections);
            resources.ApplyResources(this._gBConnections, "_gBConnections");
            this._gBConnections.Name = "_gBConnections";
            this._gBConnections.TabStop = false;
            // 
            // _ttVConnections
            // 
            this._ttVConnections.AllowColumnReorder = false;
            resources.ApplyResources(this._ttVConnections, "_ttVConnections");
            this._ttVConnections.AutoRestoreSelection = true;
            this._ttVConnections.BackColor = System.Drawing.SystemColors.Window;
            this._ttVConnections.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttVConnections.DoNotShrinkColumnsAutomatically = true;
            this._ttVConnections.ForceFocusOnClick = false;
            this._ttVConnections.GridLines = true;
            this._ttVConnections.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttVConnections.HideSelection = false;
            this._ttVConnections.ImmediateEdit = false;
            this._ttVConnections.Indent = 20;
            this._ttVConnections.KeepColumnWidthsAdjusted = true;
            this._ttVConnections.Model = null;
            this._ttVConnections.MultiSelect = false;
            this._ttVConnections.Name = "_ttVConnections";
            this._ttVConnections.NoSearchStrings = false;
            this._ttVConnections.OnlyWhenFocused = false;
            this._ttVConnections.OpenEditOnDblClk = false;
            this._ttVConnections.ReadOnly = false;
            this._ttVConnections.Scrollable = true;
            this._ttVConnections.ShowLines = true;
            this._ttVConnections.ShowPlusMinus = true;
            this._ttVConnections.ShowRootLines = false;
            this._ttVConnections.ToggleOnDblClk = false;
            this._ttVConnections.SelectionChanged += new System.EventHandler(this._ttVConnections_SelectionChanged);
            // 
            // ConnectionListControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._gBConnections);
            resources.ApplyResources(this, "$this");
            this.Name = "ConnectionListControl";
            this._gBConnections.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
