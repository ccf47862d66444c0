/*
 * Hosts the user parameter editor: a TreeTableView bound to a PNIOUsrPrmTreeModel, read, write and
 * set-defaults buttons, a symbolic-values check box and one shared context menu. The constructor
 * hides read and write according to the global customization flags and sets each column toggle's
 * check mark from ColumnConfig. register then creates the UserParameterController and may hide the
 * online commands for the associated device. Display and value changes go through the model inside
 * BeginUpdate/EndUpdate, and online read and write are passed to the controller. Controller and
 * Model must both be set before the rebuild, button and menu handlers run, because those handlers
 * use them directly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    public partial class UserParameterControl : UserControl
    {
        private UserParameterController controller;
        private PNIOUsrPrmTreeModel _model;
        /// <summary>
        /// Set to true by register when read and write are hidden for the device, and never cleared
        /// in this class. The tree-body right-click handler checks it so that showing the node
        /// commands doesn't bring those items back.
        /// </summary>
        private bool onlineCommandsHidden;

        internal UserParameterController Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        /// <summary>
        /// Each call creates a new controller. Online commands are hidden when bShowOnlineCommands
        /// is false or the object lacks runtime services, but only if a device with a meta object
        /// is found; otherwise the buttons keep the visibility the constructor gave them.
        /// </summary>
        internal void register(IConnectorEditor editor, bool bShowOnlineCommands = true)
        {
            Controller = new UserParameterController(this);
            Controller.Register(editor);
            IDeviceObject device = editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            if (device != null && ((IObject)device).MetaObject != null)
            {
                IMetaObject metaObject = ((IObject)device).MetaObject;
                if (!bShowOnlineCommands || !ProfinetCustomization.IsRuntimeServicesSupported(metaObject.ProjectHandle, metaObject.ObjectGuid))
                {
                    btnRead.Visible = false;
                    btnWrite.Visible = false;
                    readMenuItem.Visible = false;
                    writeMenuItem.Visible = false;
                    onlineCommandsHidden = true;
                }
            }
        }

        internal PNIOUsrPrmTreeModel Model
        {
            get { return _model; }
            // Assigning a model also rebinds the tree, so a new model replaces what the view
            // shows.
            set
            {
                _model = value;
                _userParameterTree.Model = _model;
            }
        }

        public UserParameterControl()
        {
            InitializeComponent();
            // These flags are checked once, here. register can only hide more items and never
            // shows them again.
            if (!ProfinetCustomization.IsReadCmdEnabled)
            {
                btnRead.Visible = false;
                readMenuItem.Visible = false;
            }
            if (!ProfinetCustomization.IsWriteCmdEnabled)
            {
                btnWrite.Visible = false;
                writeMenuItem.Visible = false;
            }
            _symbolicValues.Visible = ProfinetCustomization.IsSymbolicValuesVisible;
            // A Tag marks an item as a column toggle. The read, write and set-default items have
            // no Tag, and the loop below and both right-click handlers rely on that difference.
            tsmiIndex.Tag = ColumnConfig.Key.INDEX;
            tsmiName.Tag = ColumnConfig.Key.NAME;
            tsmiValue.Tag = ColumnConfig.Key.VALUE;
            tsmiDefault.Tag = ColumnConfig.Key.DEFAULT;
            tsmiDescription.Tag = ColumnConfig.Key.DESCRIPTION;
            tsmiByteOffset.Tag = ColumnConfig.Key.BYTEOFFSET;
            tsmiDatatype.Tag = ColumnConfig.Key.DATATYPE;
            tsmiBitOffset.Tag = ColumnConfig.Key.BITOFFSET;
            tsmiBitLength.Tag = ColumnConfig.Key.BITLENGTH;
            tsmiAllowedValue.Tag = ColumnConfig.Key.ALLOWEDVALUE;
            // Every item added to contextMenu is a ToolStripMenuItem, so the foreach cast holds.
            // Only tagged items take their checked state from ColumnConfig.
            foreach (ToolStripMenuItem item in contextMenu.Items)
            {
                if (item != null && item.Tag != null)
                {
                    item.Checked = ColumnConfig.GetEnabledState((ColumnConfig.Key)item.Tag);
                }
            }
            ((Control)_userParameterTree).MouseDown += new MouseEventHandler(treeTableView_MouseDown);
            _userParameterTree.ColumnRClick += new MouseEventHandler(treeTableView_ColumnRClick);
            // Overrides the ShowPlusMinus false set by the designer.
            _userParameterTree.ShowPlusMinus = true;
        }

        [Browsable(true)]
        public TreeTableView ParameterTreeTableView
        {
            get { return _userParameterTree; }
        }

        public void AdjustColumnWidths(bool bAll)
        {
            _userParameterTree.FitToControl(true, !bAll);
        }

        /// <summary>
        /// The designer sets Checked before subscribing this handler, so the handler doesn't run
        /// during InitializeComponent, while Model is still null.
        /// </summary>
        private void _symbolicValues_CheckedChanged(object sender, EventArgs e)
        {
            _userParameterTree.BeginUpdate();
            try
            {
                Model.Invalidate();
                Model.Symbolic = _symbolicValues.Checked;
                _userParameterTree.ExpandAll();
            }
            finally
            {
                _userParameterTree.EndUpdate();
            }
        }

        /// <summary>
        /// The finally makes EndUpdate run even when the model throws, so the tree doesn't stay in
        /// update mode.
        /// </summary>
        internal void UpdateValues()
        {
            _userParameterTree.BeginUpdate();
            try
            {
                _model.UpdateValues();
            }
            finally
            {
                _userParameterTree.EndUpdate();
            }
        }

        internal void DisplayRecordData()
        {
            _userParameterTree.BeginUpdate();
            try
            {
                // Model events stay off while columns are rebuilt and the controller fills in
                // record data, and the finally turns them back on even on failure. CreateColumns
                // runs first so the columns follow the current ColumnConfig states;
                // ChangeColumnState_Click depends on this.
                _model.EnableEvents = false;
                _model.CreateColumns();
                Controller.DisplayRecordData();
                _model.Invalidate();
                _userParameterTree.ExpandAll();
            }
            finally
            {
                _model.EnableEvents = true;
                _userParameterTree.EndUpdate();
            }
        }

        /// <summary>
        /// Maps a model node, which may be stale, to the view node of its current counterpart,
        /// found again by its record data. Returns null for other node types or when no current
        /// node matches.
        /// </summary>
        private TreeTableViewNode GetViewNode(ITreeTableNode modelNode)
        {
            if (modelNode is UsrPrmNode)
            {
                UsrPrmNode usrPrmNode = modelNode as UsrPrmNode;
                UsrPrmNode currentNode = _model.GetUsrPrmNode(usrPrmNode.RecordDataRef);
                if (currentNode != null)
                {
                    return _userParameterTree.GetViewNode(currentNode);
                }
            }
            else if (modelNode is UsrPrmGroupNode)
            {
                UsrPrmGroupNode groupNode = modelNode as UsrPrmGroupNode;
                UsrPrmGroupNode currentGroupNode = _model.GetUsrPrmGroupNode(groupNode.RecordData);
                if (currentGroupNode != null)
                {
                    return _userParameterTree.GetViewNode(currentGroupNode);
                }
            }
            return null;
        }

        private void btnSetDefaults_Click(object sender, EventArgs e)
        {
            _userParameterTree.BeginUpdate();
            try
            {
                Model.SetDefaults();
                Model.Invalidate();
                _userParameterTree.ExpandAll();
            }
            finally
            {
                _userParameterTree.EndUpdate();
            }
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            Controller.LoadOnlineRecordData();
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            Controller.WriteOnlineRecordData();
        }

        internal void EnableControl(bool enable)
        {
            // Set defaults and tree editing stay off while the controller is online, even when
            // enable is true; read and write follow enable alone. Example: enable true with
            // IsOnline true leaves read and write enabled, btnSetDefaults disabled and the tree
            // read-only.
            btnSetDefaults.Enabled = enable && !Controller.IsOnline;
            btnRead.Enabled = enable;
            btnWrite.Enabled = enable;
            _symbolicValues.Enabled = enable;
            _userParameterTree.ReadOnly = !enable || Controller.IsOnline;
        }

        /// <summary>
        /// Wired only to tagged items, so the Tag cast holds. Flips the stored column state, shows
        /// the new state in the check mark, then rebuilds the view so the column set changes.
        /// </summary>
        private void ChangeColumnState_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            ColumnConfig.Key key = (ColumnConfig.Key)menuItem.Tag;
            bool enabled = ColumnConfig.GetEnabledState(key);
            ColumnConfig.SetEnabledState(key, !enabled);
            menuItem.Checked = !enabled;
            DisplayRecordData();
        }

        private void treeTableView_MouseDown(object sender, MouseEventArgs e)
        {
            // A right-click in the tree body shows only the node commands, and the column toggles
            // are hidden. Here read and write appear by the customization flags, unless register hid them.
            if (e.Button == MouseButtons.Right)
            {
                foreach (ToolStripMenuItem item in contextMenu.Items)
                {
                    item.Visible = (item == readMenuItem && ProfinetCustomization.IsReadCmdEnabled && !onlineCommandsHidden)
                        || (item == writeMenuItem && ProfinetCustomization.IsWriteCmdEnabled && !onlineCommandsHidden)
                        || item == setDefaultMenuItem;
                }
            }
        }

        private void treeTableView_ColumnRClick(object sender, MouseEventArgs e)
        {
            // Because the menu is shared, each right-click resets every item's visibility; here
            // only the tagged column toggles are shown.
            foreach (ToolStripMenuItem item in contextMenu.Items)
            {
                item.Visible = item.Tag != null;
            }
        }

        /// <summary>
        /// GetSelectedNode returns only the first selected node, so with several selected only that
        /// one is read. Nothing happens if it isn't a RecordDataNode.
        /// </summary>
        private void readMenuItem_Click(object sender, EventArgs e)
        {
            RecordDataNode node = GetSelectedNode() as RecordDataNode;
            if (node != null)
            {
                Controller.LoadOnlineRecordData(node.Submodule, node.RecordData);
            }
        }

        private void writeMenuItem_Click(object sender, EventArgs e)
        {
            RecordDataNode node = GetSelectedNode() as RecordDataNode;
            if (node != null)
            {
                Controller.WriteOnlineRecordData(node.Submodule, node.RecordData);
            }
        }

        /// <summary>
        /// Resets one group only: the selected node if it is a group, or the parent group of a
        /// selected parameter, followed by NotifyValuesChanged on the model. btnSetDefaults, by
        /// contrast, resets the whole model.
        /// </summary>
        private void setDefaultMenuItem_Click(object sender, EventArgs e)
        {
            RecordDataNode node = GetSelectedNode() as RecordDataNode;
            if (node != null)
            {
                UsrPrmGroupNode groupNode = node as UsrPrmGroupNode;
                if (groupNode == null)
                {
                    UsrPrmNode usrPrmNode = node as UsrPrmNode;
                    if (usrPrmNode != null)
                    {
                        groupNode = usrPrmNode.Parent as UsrPrmGroupNode;
                    }
                }
                if (groupNode != null)
                {
                    groupNode.SetDefaultValue();
                    Model.NotifyValuesChanged();
                }
            }
        }

        /// <summary>
        /// Returns null when nothing is selected.
        /// </summary>
        private ITreeTableNode GetSelectedNode()
        {
            ITreeTableNode modelNode = null;
            if (_userParameterTree.SelectedNodes.Count > 0)
            {
                TreeTableViewNode viewNode = _userParameterTree.SelectedNodes[0];
                modelNode = _userParameterTree.GetModelNode(viewNode);
            }
            return modelNode;
        }
    }
}
