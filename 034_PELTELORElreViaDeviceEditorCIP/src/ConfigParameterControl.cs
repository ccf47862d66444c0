/*
 * Hosts a tree-table editor for CIP configuration parameters and drives it through a
 * ConfigParameterUsrPrmTreeModel. Reload builds a new model either from a list of EtherNet/IP
 * connections or from one configuration assembly, and the two modes exclude each other through the
 * _connections and _cfgAssembly fields. The raw-value and group check boxes update the current
 * model in place. The defaults button writes default values into every parameter node and then
 * reports the change through ParameterChanged. The Editor property must be set before Reload;
 * otherwise Reload leaves the tree unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public partial class ConfigParameterControl : UserControl
    {
        #region member
        /// <summary>
        /// Set only in connection mode. The defaults button reads it to reset connection paths, and
        /// it is null after the assembly overload of Reload.
        /// </summary>
        private List<EthernetIpConnection> _connections;
        private CIPAssembly _cfgAssembly;

        public event CipParameterChangedEventHandler ParameterChanged;
        #endregion

        #region constructors
        /// <summary>
        /// Runs before Editor can be assigned, so the first model gets a null editor and an empty
        /// connection list. This gives the tree its columns and no rows until Reload is called.
        /// </summary>
        public ConfigParameterControl()
        {
            InitializeComponent();

            this._userParameterTree.Model = new ConfigParameterUsrPrmTreeModel(Editor, new List<EthernetIpConnection>(), _chkShowRawValues.Checked, _chkShowParamGroups.Checked);
            this.AdjustColumnWidths(true);
        }
        #endregion

        #region properites

        #region Editor

        /// <summary>
        /// the class does *not* "own" the editor (and does not dispose it)!
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal CIPTargetEditorBase Editor { get; set; }

        #endregion

        #region Readonly

        private bool _IsReadOnly;
        /// <summary>
        /// Besides storing the flag, the setter turns off the defaults button and editing in the
        /// tree. Reload reads the stored flag again when it re-enables the button.
        /// </summary>
        public bool Readonly
        {
            get
            {
                return _IsReadOnly;
            }
            set
            {
                _IsReadOnly = value;
                _btDefaults.Enabled = !value;
                _userParameterTree.ReadOnly = value;
            }
        }

        #endregion

        #region ParameterTreeTableView

        [Browsable(true)]
        public TreeTableView ParameterTreeTableView
        {
            get
            {
                return this._userParameterTree;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Connection mode: clears the assembly so both fields are never set together. With a null
        /// Editor, only that clearing happens and the old model stays. The check box states are
        /// passed into the new model, so a reload keeps the current view options.
        /// </summary>
        internal void Reload(List<EthernetIpConnection> connections)
        {
            this._cfgAssembly = null;
            if (Editor != null)
            {
                this._connections = connections;

                this._userParameterTree.BeginUpdate();

                ConfigParameterUsrPrmTreeModel model = new ConfigParameterUsrPrmTreeModel(this.Editor, this._connections, _chkShowRawValues.Checked, _chkShowParamGroups.Checked);
                this._userParameterTree.Model = model;
                // An empty tree disables all three controls, since there is nothing to toggle or
                // reset. Otherwise the defaults button follows the read-only flag.
                if (_userParameterTree.VisibleRowCount == 0)
                {
                    this._chkShowRawValues.Enabled = false;
                    this._chkShowParamGroups.Enabled = false;
                    this._btDefaults.Enabled = false;
                }
                else
                {
                    this._chkShowRawValues.Enabled = true;
                    this._chkShowParamGroups.Enabled = true;
                    this._btDefaults.Enabled = !this._IsReadOnly;
                }

                this.AdjustColumnWidths(true);
                this._userParameterTree.ExpandAll();
                this._userParameterTree.EndUpdate();
            }
        }

        /// <summary>
        /// Assembly mode: the mirror of the connection overload. It clears _connections, so the
        /// defaults button will not reset any connection paths afterwards.
        /// </summary>
        internal void Reload(CIPAssembly ConfigAssembly)
        {
            this._connections = null;
            if (Editor != null)
            {
                this._cfgAssembly = ConfigAssembly;

                this._userParameterTree.BeginUpdate();

                ConfigParameterUsrPrmTreeModel model = new ConfigParameterUsrPrmTreeModel(this.Editor, this._cfgAssembly, _chkShowRawValues.Checked, _chkShowParamGroups.Checked);
                this._userParameterTree.Model = model;
                if (_userParameterTree.VisibleRowCount == 0)
                {
                    this._chkShowRawValues.Enabled = false;
                    this._chkShowParamGroups.Enabled = false;
                    this._btDefaults.Enabled = false;
                }
                else
                {
                    this._chkShowRawValues.Enabled = true;
                    this._chkShowParamGroups.Enabled = true;
                    this._btDefaults.Enabled = !this._IsReadOnly;
                }

                this.AdjustColumnWidths(true);
                this._userParameterTree.ExpandAll();
                this._userParameterTree.EndUpdate();
            }
        }

        public bool Change { get; set; }

        internal void EndEdit(bool p)
        {
            return;
        }

        public void AdjustColumnWidths(bool bAll)
        {
            for (int i = 0; i < this._userParameterTree.Columns.Count; i++)
                this._userParameterTree.AdjustColumnWidth(i, true);
        }

        /// <summary>
        /// Walks the subtree depth-first and raises a change for each node after its descendants.
        /// The start node itself (the sentinel when called from the raw-value handler) gets no
        /// event.
        /// </summary>
        private void UpdateNodesRecursive(ITreeTableNode node, ConfigParameterUsrPrmTreeModel model)
        {
            if (node == null)
                return;

            for (int i = 0; i < node.ChildCount; i++)
            {
                ITreeTableNode child = node.GetChild(i);
                UpdateNodesRecursive(child, model);
                model.RaiseChanged(child);
            }
        }

        /// <summary>
        /// Raw-value display only changes how cells are rendered, so the nodes are kept and every
        /// node is re-announced as changed instead of refilling the model.
        /// </summary>
        private void OnShowRawValueChanged(object sender, EventArgs e)
        {
            if (this.Change)
            {
                this.EndEdit(true);
                this.Change = false;
            }

            this._userParameterTree.BeginUpdate();
            try
            {
                ConfigParameterUsrPrmTreeModel model = (ConfigParameterUsrPrmTreeModel)this._userParameterTree.Model;
                model.ShowRawValues = _chkShowRawValues.Checked;

                UpdateNodesRecursive(model.Sentinel, model);

                this._userParameterTree.ExpandAll();
            }
            finally
            {
                this._userParameterTree.EndUpdate();
            }
        }

        /// <summary>
        /// Resets one parameter, then forces its fixed enum bits. Example: a default Value of "5"
        /// gives bits 0 and 2. An enum entry with EnumValue 1, Fixed and FixedValue true sets bit
        /// 1, so Value becomes "7". Only 64 bits exist, so an EnumValue of 64 or more would throw.
        /// </summary>
        private void SetDefault(UsrPrmNode parameter)
        {

            if (parameter == null)
                return;

            CIPParameter parameter1 = parameter.GetParameter();
            parameter1.SetDefaultValue(parameter1.stDefault);
            if (parameter1.bIsFixed)
            {
                var enumSet = new System.Collections.BitArray(BitConverter.GetBytes(Convert.ToUInt64(parameter1.Value)));

                for (int j = 0; j < parameter1.EnumtypeList.Count; j++)
                {
                    if (parameter1.EnumtypeList[j].Fixed)
                        enumSet[(int)parameter1.EnumtypeList[j].EnumValue] = parameter1.EnumtypeList[j].FixedValue;
                }

                var bytes = new byte[8];
                enumSet.CopyTo(bytes, 0);
                parameter1.Value = BitConverter.ToUInt64(bytes, 0).ToString();
            }
        }

        /// <summary>
        /// Non-parameter nodes such as group nodes become null through the "as" cast, and
        /// SetDefault skips them while the walk still descends into their children.
        /// </summary>
        private void SetDefaultRecursive(ITreeTableNode node)
        {
            if (node == null)
                return;

            for (int i = 0; i < node.ChildCount; i++)
            {
                ITreeTableNode child = node.GetChild(i);
                SetDefault(child as UsrPrmNode);
                SetDefaultRecursive(child);
            }
        }

        /// <summary>
        /// The tree update is bracketed so that defaults, path resets and the structure refresh
        /// reach the view in one redraw. The try/finally keeps the tree from staying frozen if any
        /// step throws.
        /// </summary>
        private void _btDefaults_Click(object sender, EventArgs e)
        {
            this.Change = true;
            this.EndEdit(true);

            this.Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
            this._userParameterTree.BeginUpdate();
            try
            {
                ConfigParameterUsrPrmTreeModel model = (ConfigParameterUsrPrmTreeModel)this._userParameterTree.Model;
                SetDefaultRecursive(model?.Sentinel);
                if (this._connections != null)
                {
                    foreach (var connection in this._connections)
                    {
                        // Generic connections keep their path. Every other connection has its path
                        // reset along with the parameter defaults.
                        if (connection.IsGenericConnection) continue;
                        connection.ResetPath();
                    }
                }
                model?.Invalidate();
                ChangeParameter();
                // Writes the current check box state back into the model after the defaults have
                // been applied.
                if (model != null) model.ShowRawValues = _chkShowRawValues.Checked;
                this._userParameterTree.ExpandAll();
            }
            finally
            {
                this._userParameterTree.EndUpdate();
            }
        }


        /// <summary>
        /// The edit always marks the control as changed, but ParameterChanged fires only when
        /// exactly one node is selected.
        /// </summary>
        private void _userParameterTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            Change = true;

            if (this._userParameterTree.SelectedNodes.Count == 1)
            {
                ChangeParameter();
            }

            this.Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
        }

        private void _userParameterTree_Leave(object sender, EventArgs e)
        {
            if (this._userParameterTree.SelectedNodes != null && this._userParameterTree.SelectedNodes.Count > 0)
            {
                // Moves focus to column 0 of the first node whenever something is selected as the
                // tree loses focus. Nodes[0] is indexed without a count check, which relies on a
                // selection implying at least one node.
                this._userParameterTree.Nodes[0].Focus(0);
            }
        }

        private void ChangeParameter()
        {
            this.ParameterChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Grouping is decided when nodes are created, so, unlike the raw-value toggle, this
        /// rebuilds all nodes with Refill and then announces a structure change.
        /// </summary>
        private void OnShowParamGroupsChanged(object sender, EventArgs e)
        {
            if (Change)
            {
                EndEdit(true);
                Change = false;
            }

            this._userParameterTree.BeginUpdate();
            try
            {
                ConfigParameterUsrPrmTreeModel model = (ConfigParameterUsrPrmTreeModel)this._userParameterTree.Model;
                model.ShowParamGroups = _chkShowParamGroups.Checked;
                model.Refill();
                model.Invalidate();
                this._userParameterTree.ExpandAll();
            }
            finally
            {
                this._userParameterTree.EndUpdate();
            }
        }
    }

    /// <summary>
    /// Cell editor exposed as one shared static instance through Editor. It turns the edit control
    /// of a generic cell back into new cell data.
    /// </summary>
    internal class ConfigValueCellTreeTableViewEditor : GenericCellTreeTableViewEditor
    {
        private static readonly ConfigValueCellTreeTableViewEditor configValueCellTreeTableViewEditor = new ConfigValueCellTreeTableViewEditor();
        internal static readonly ConfigValueCellTreeTableViewEditor Editor = configValueCellTreeTableViewEditor;

        public ConfigValueCellTreeTableViewEditor() : base(true)
        {
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // The control's Tag must carry the cell data; any other Tag type makes this cast throw
            // InvalidCastException.
            GenericCellTreeTableViewCellData data = (GenericCellTreeTableViewCellData)control.Tag;
            if (data.Type == GenericCellDataType.FixedChoice)
            {
                FixedChoiceCellTreeTableViewCellData d2 = data as FixedChoiceCellTreeTableViewCellData;
                if (d2 != null)
                {
                    return new FixedChoiceCellTreeTableViewCellData(((ComboBox)control).SelectedIndex, d2.Items);
                }
            }
            else if (data.Type == GenericCellDataType.Range32)
            {
                Range32CellTreeTableViewCellData cellData = data as Range32CellTreeTableViewCellData;
                if (cellData != null)
                {
                    String text = ((TextBox)control).Text;
                    // Text that fails validation is passed through cellData.Trim rather than
                    // rejected, so the accepted value is always built from the trimmed text.
                    if (!cellData.Validate(text))
                        text = cellData.Trim(text);

                    return new Range32CellTreeTableViewCellData(text, cellData.Min, cellData.Max, cellData.Signed, cellData.Converter);
                }
            }
            // Reached for other cell types and when the Tag's runtime class does not match its
            // Type value.
            return null;
        }
    }
}
