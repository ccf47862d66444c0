/*
 * A dialog that builds assembly parameters, either from values typed into its fields or from
 * parameters picked in a tree of the parameters of an EDS file. SetFormData must run first. It
 * stores the allowed data types, fills the data type list and builds the tree model through
 * RefillParametersTree, then loads a generic parameter into the fields. Tree selection changes
 * either copy a single selected parameter into the fields or clear and disable them when several
 * are selected. GetFormData reads the selection count in _model to choose between one entry per
 * selected node and _numCount copies built from the field values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    [AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_target_assemblies.htm")]
    public class AddAssemblyParameterForm : Form
    {
        /// <summary>
        /// Replaced by SetFormData with the parameters of the EDS file, or with an empty list when
        /// none is given.
        /// </summary>
        private List<CIPParameter> _parameters = new List<CIPParameter>();
        private List<CIPParameterGroup> _groups = new List<CIPParameterGroup>();
        /// <summary>
        /// Null until SetFormData builds it, so GetFormData, CheckInputs and the selection handler
        /// rely on SetFormData having run.
        /// </summary>
        private ParamSelectModel _model;
        /// <summary>
        /// Filled by SetFormData and read by ShouldShowParameter, so the filter only works after
        /// that call.
        /// </summary>
        private HashSet<CipDataType> _supportedDataTypes;

        private IContainer components;
        private ExtendedTreeTableView _parametersTree;
        private Button _btOK;
        private Button _btCancel;
        private NumericUpDown _numLength;
        private Label _lblLength;
        private TextBox _tbName;
        private Label _lblName;
        private ComboBox _comboDataType;
        private Label _lblDatatype;
        private NumericUpDown _numCount;
        private Label label1;
        private Label _lblHelpString;
        private TextBox _tbHelpString;
        private TableLayoutPanel _inputPanel;
        private Label _lblUnit;
        private TextBox _tbUnit;

        public AddAssemblyParameterForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A parameter is listed only if it is displayed, has one of the supported data types and
        /// is not an indirect reference.
        /// </summary>
        private bool ShouldShowParameter(CIPParameter parameter)
        {
            return !parameter.IsNonDisplayedParameter
                && _supportedDataTypes.Contains(parameter.Datatype)
                && !parameter.IsIndirectParameterReference;
        }

        private void RefillParametersTree()
        {
            try
            {
                _parametersTree.BeginUpdate();

                // Holds every grouped parameter, shown or not, so the ungrouped pass below does
                // not list it again at top level.
                var groupParametersHashSet = new HashSet<CIPParameter>();
                var groups = _groups;
                _parametersTree.KeepColumnWidthsAdjusted = false;
                _parametersTree.ShowPlusMinus = true;
                // A fresh model replaces the previous one, so earlier selections are dropped.
                _model = new ParamSelectModel(_parametersTree);

                // Groups with a null or empty list are skipped, and a group whose parameters are
                // all filtered out gets no node.
                foreach (var g in groups.Where(item => item.ParameterList?.Any() == true))
                {
                    var adjustedParameterList = new List<CIPParameter>();
                    foreach (var p in g.ParameterList)
                    {
                        groupParametersHashSet.Add(p);
                        if (ShouldShowParameter(p))
                        {
                            adjustedParameterList.Add(p);
                        }
                    }
                    if (adjustedParameterList.Any())
                    {
                        _model.AddParameterGroup(g, adjustedParameterList);
                    }
                }

                // Only parameters in no group become top-level nodes, so a grouped parameter of an
                // unsupported type appears nowhere.
                foreach (var param in _parameters.Where(param => !groupParametersHashSet.Contains(param) && ShouldShowParameter(param)))
                {
                    _model.AddParameterNode(param);
                }

                _parametersTree.Model = _model;
                _parametersTree.KeepColumnWidthsAdjusted = true;
            }
            finally
            {
                // In finally so the tree resumes drawing even if building the model throws.
                _parametersTree.EndUpdate();
            }

            // With no nodes at all, for example when no EDS file was given, the tree is removed
            // and the form shrinks to the input fields.
            if (_model.Sentinel.ChildCount == 0)
            {
                RemoveParameterView();
            }
        }

        /// <summary>
        /// Remove unused elements if no parameter tree is used.
        /// </summary>
        private void RemoveParameterView()
        {
            _inputPanel.Controls.Remove(_parametersTree);
            // Row 0 holds the tree, so a fixed height of 0 takes away its space.
            _inputPanel.RowStyles[0].SizeType = SizeType.Absolute;
            _inputPanel.RowStyles[0].Height = 0.0f;
            this._inputPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._inputPanel.AutoSize = true;
            // minimal form size, with _numCount element
            this.MinimumSize = System.Drawing.Size.Empty;
            // A height of 1 combined with GrowAndShrink autosizing lets the form shrink to what
            // the remaining controls need.
            this.Height = 1;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoSize = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
        }

        /// <summary>
        /// Set the parameters that are used to create parameters to be added as an assembly parameter.
        /// </summary>
        public void SetFormData(CipDataType[] supportedDatatypes, CIPEDSFile eds)
        {
            // The set drops duplicate types, and the combo items come from it.
            _supportedDataTypes = supportedDatatypes.ToHashSet();
            _comboDataType.Items.Clear();
            _comboDataType.Items.AddRange(_supportedDataTypes.Select(dataType => dataType.ToDataTypeString()).ToArray());
            _model = null;

            _parametersTree.MultiSelect = true;

            _parameters = eds != null ? new List<CIPParameter>(eds.Parameters.Values) : new List<CIPParameter>();
            _groups = eds != null ? eds.ParamGroups : new List<CIPParameterGroup>();

            RefillParametersTree();

            // The fields start from a generic parameter's values through SetParameter.
            var param = new CIPParameter();
            param.GenericParameter();
            this.SetParameter(param);
        }

        /// <summary>
        /// Get the assembly parameters created from the form data or
        /// from the selected parameters.
        /// </summary>
        /// <returns>Created assembly parameters.</returns>
        public List<AssemblyParameter> GetFormData()
        {
            var assemblyParameters = new List<AssemblyParameter>();
            // With several nodes selected, each selected parameter is wrapped as it is, and the
            // fields and _numCount are ignored.
            if (_model.SelectedParamNodes > 1)
            {
                // In case, that more then one node is selected.
                // Create new parameters from selected parameters. They will be added as assembly parameter.
                for (int nodeIndex= 0; nodeIndex< _model.SelectedParamNodes; nodeIndex++)
                {
                    var assemblyParameter = new AssemblyParameter(_model.GetSelectedParamNode(nodeIndex));
                    assemblyParameters.Add(assemblyParameter);
                }
            }
            else
            {
                // With one node selected, the form values are written onto a copy of that selected
                // parameter, once per count.
                for (int i = 0; i < _numCount.Value; i++)
                {
                    // With no selection a new parameter is used. With one selection a clone is
                    // used, so the parameter in the tree is not changed. _numCount is at least 1,
                    // so this adds at least one entry. For example, a count of 3 gives three
                    // entries with the same name and type.
                    CIPParameter param = new CIPParameter();
                    if (_model.SelectedParamNodes == 1)
                    {
                        param = (CIPParameter)_model.GetSelectedParamNode(0).Clone();
                    }

                    // The name and data type always come from the fields and override those of the
                    // clone.
                    param.GenericParameter(_tbName.Text, _comboDataType.Text.ParseCIPDataType());
                    param.HelpString = _tbHelpString.Text;
                    param.UnitString = _tbUnit.Text;

                    // The bit size comes from _numLength, not from the data type.
                    var entry = new AssemblyParameter(param)
                    {
                        AssemblyBitSize = (int)_numLength.Value
                    };

                    assemblyParameters.Add(entry);
                }
            }
            return assemblyParameters;
        }

        /// <summary>
        /// Eventhandler for TreeTableView.SelectionChanged.
        /// Disables all input-fields if more than one parameter node is selected, as these cannot be edited.
        /// </summary>
        private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            // Every control except the tree is enabled only while zero or one node is selected.
            foreach (var control in _inputPanel.Controls)
            {
                if (control != _parametersTree)
                {
                    ((Control)control).Enabled = _model.SelectedParamNodes <= 1;
                }
            }

            if (_model.SelectedParamNodes == 1)
            {
                // discard given default values and set values of selected parameter
                var selectedParameter = _model.GetSelectedParamNode(0);
                SetParameter(selectedParameter);
            }
            else if (_model.SelectedParamNodes > 1)
            {
                // reset to default values
                _tbName.Text = string.Empty;
                _tbUnit.Text = string.Empty;
                _tbHelpString.Text = string.Empty;
            }
            // Selection changes can make the OK state change without any edit to the name.
            CheckInputs();
        }

        /// <summary>
        /// Set active UI Elements to selected parameter node's values.
        /// </summary>
        /// <param name="param">Selected parameter node.</param>
        private void SetParameter(CIPParameter param)
        {
            // DataSize is multiplied by 8 to give the value shown in _numLength. A result outside
            // its range keeps the old length: for example, a DataSize of 0 gives 0, which is below
            // the minimum of 1.
            var dataSize = param.DataSize * 8;
            if (dataSize >= _numLength.Minimum && dataSize <= _numLength.Maximum)
                _numLength.Value = dataSize;
            _tbName.Text = param.ParameterName;
            _tbUnit.Text = param.UnitString;
            // A change of selection fires _comboDataType_SelectedIndexChanged, which sets
            // _numLength from the data type and can overwrite the length set above.
            _comboDataType.SelectedItem = param.Datatype.ToDataTypeString();
            // If the type string is not among the items, the selection does not match, so Text is
            // set instead.
            if ((string)_comboDataType.SelectedItem != param.Datatype.ToDataTypeString())
                _comboDataType.Text = param.Datatype.ToDataTypeString();
            _tbHelpString.Text = param.HelpString;
        }

        private void AddAssemblyParameterForm_Shown(object sender, EventArgs e)
        {
            // Selecting the whole name lets typing replace the default at once.
            _tbName.Focus();
            _tbName.SelectAll();
        }

        private void _comboDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var dataType = _comboDataType.Text.ParseCIPDataType();
            // BOOL gets a length of 1 bit, and any other type gets the bit size of its type.
            _numLength.Value = dataType == CipDataType.BOOL ? 1 : dataType.GetBitSize();
        }

        private void _tbName_TextChanged(object sender, EventArgs e)
        {
            CheckInputs();
        }

        private void CheckInputs()
        {
            // With several nodes selected no name is needed. Otherwise the name must contain text
            // other than whitespace.
            _btOK.Enabled = (_model.SelectedParamNodes > 1) || (!String.IsNullOrWhiteSpace(_tbName.Text));
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// _numLength steps in 8s from a minimum of 1, and the combo's DropDownList style limits
        /// users to the listed types.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddAssemblyParameterForm));
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._numLength = new System.Windows.Forms.NumericUpDown();
            this._lblLength = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this._lblName = new System.Windows.Forms.Label();
            this._comboDataType = new System.Windows.Forms.ComboBox();
            this._lblDatatype = new System.Windows.Forms.Label();
            this._numCount = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this._lblHelpString = new System.Windows.Forms.Label();
            this._tbHelpString = new System.Windows.Forms.TextBox();
            this._inputPanel = new System.Windows.Forms.TableLayoutPanel();
            this._parametersTree = new PELTELOR.ElreVia.DeviceEditorCIP.Ctrl.ExtendedTreeTableView();
            this._lblUnit = new System.Windows.Forms.Label();
            this._tbUnit = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numCount)).BeginInit();
            this._inputPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Name = "_btOK";
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // _numLength
            // 
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Increment = new decimal(new int[] { 8, 0, 0, 0 });
            this._numLength.Maximum = new decimal(new int[] { -1, 0, 0, 0 });
            this._numLength.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numLength.Name = "_numLength";
            this._numLength.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _lblLength
            // 
            resources.ApplyResources(this._lblLength, "_lblLength");
            this._lblLength.Name = "_lblLength";
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            this._tbName.TextChanged += new System.EventHandler(this._tbName_TextChanged);
            // 
            // _lblName
            // 
            resources.ApplyResources(this._lblName, "_lblName");
            this._lblName.Name = "_lblName";
            // 
            // _comboDataType
            // 
            resources.ApplyResources(this._comboDataType, "_comboDataType");
            this._comboDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboDataType.Name = "_comboDataType";
            this._comboDataType.SelectedIndexChanged += new System.EventHandler(this._comboDataType_SelectedIndexChanged);
            // 
            // _lblDatatype
            // 
            resources.ApplyResources(this._lblDatatype, "_lblDatatype");
            this._lblDatatype.Name = "_lblDatatype";
            // 
            // _numCount
            // 
            resources.ApplyResources(this._numCount, "_numCount");
            this._numCount.Maximum = new decimal(new int[] { -1, 0, 0, 0 });
            this._numCount.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numCount.Name = "_numCount";
            this._numCount.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _lblHelpString
            // 
            resources.ApplyResources(this._lblHelpString, "_lblHelpString");
            this._lblHelpString.Name = "_lblHelpString";
            // 
            // _tbHelpString
            // 
            resources.ApplyResources(this._tbHelpString, "_tbHelpString");
            this._tbHelpString.Name = "_tbHelpString";
            // 
            // _inputPanel
            // 
            resources.ApplyResources(this._inputPanel, "_inputPanel");
            this._inputPanel.Controls.Add(this._tbName, 1, 1);
            this._inputPanel.Controls.Add(this.label1, 0, 6);
            this._inputPanel.Controls.Add(this._lblHelpString, 0, 3);
            this._inputPanel.Controls.Add(this._lblName, 0, 1);
            this._inputPanel.Controls.Add(this._lblLength, 0, 5);
            this._inputPanel.Controls.Add(this._lblDatatype, 0, 4);
            this._inputPanel.Controls.Add(this._comboDataType, 1, 4);
            this._inputPanel.Controls.Add(this._tbHelpString, 1, 3);
            this._inputPanel.Controls.Add(this._numLength, 1, 5);
            this._inputPanel.Controls.Add(this._numCount, 1, 6);
            this._inputPanel.Controls.Add(this._parametersTree, 0, 0);
            this._inputPanel.Controls.Add(this._lblUnit, 0, 2);
            this._inputPanel.Controls.Add(this._tbUnit, 1, 2);
            this._inputPanel.Name = "_inputPanel";
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._inputPanel.SetColumnSpan(this._parametersTree, 2);
            this._parametersTree.DoNotShrinkColumnsAutomatically = true;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = true;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = false;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            // 
            // _lblUnit
            // 
            resources.ApplyResources(this._lblUnit, "_lblUnit");
            this._lblUnit.Name = "_lblUnit";
            // 
            // _tbUnit
            // 
            resources.ApplyResources(this._tbUnit, "_tbUnit");
            this._tbUnit.Name = "_tbUnit";
            // 
            // AddAssemblyParameterForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._inputPanel);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddAssemblyParameterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new System.EventHandler(this.AddAssemblyParameterForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numCount)).EndInit();
            this._inputPanel.ResumeLayout(false);
            this._inputPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
