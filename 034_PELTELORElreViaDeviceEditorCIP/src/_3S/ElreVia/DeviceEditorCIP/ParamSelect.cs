/*
 * Provides a modal dialog for choosing the parameters to put in an assembly. It lists the
 * parameters of an EDS source in a tree, flat or grouped, or lets the user define a generic
 * parameter by name, data type, bit length, class, instance, attribute and value. SetFormData
 * loads the parameters and groups, builds the tree model through Refill and, when editing, copies
 * the entry into the working parameter _itemholder. The selection, combo, text and checkbox
 * handlers keep _itemholder and the input controls in step, while flags suppress work during
 * changes made by the code itself. _btOK_Click writes the inputs back and validates them, and
 * GetFormData then turns either _itemholder or all selected tree parameters into AssemblyParameter
 * objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;

namespace _3S.ElreVia.DeviceEditorCIP
{
    [SuppressMessage("Major Code Smell", "S1200:Split this class into smaller and more specialized ones to reduce its dependencies on other classes from 31 to the maximum authorized 30 or less.", Justification = "Complexity level only exceeded by 1. Should be refactored the next time when bigger changes will be made.")]
    [AssociatedOnlineHelpTopic("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_target_user_parameter.htm")]
    public partial class ParamSelect : System.Windows.Forms.Form
    {
        #region Fields
        /// <summary>
        /// When true, the EnableEPATH setter disables the class, instance and attribute inputs.
        /// </summary>
        private bool _bEnableEPATH = true;
        private bool _bEPATHReadOnly = false;
        /// <summary>
        /// Gate for the value controls, combined with each parameter's own read-only state in
        /// SetParameter and ShowEnum.
        /// </summary>
        private bool _bValueEnabled = true;
        /// <summary>
        /// True only while SetFormData runs, so that setting _ckShowGroups.Checked there does not
        /// start a second Refill.
        /// </summary>
        private bool _bUpdate = false;
        /// <summary>
        /// True when SetFormData received an existing entry; only then does SelectItemHolder search
        /// the tree for it.
        /// </summary>
        private bool _bEditMode = false;
        /// <summary>
        /// True once _itemholder already stands for a generic parameter, so checking the generic
        /// box keeps it instead of replacing it with a fresh one.
        /// </summary>
        private bool _bItemHolderIsGeneric = false;
        /// <summary>
        /// Set when an entry is loaded for editing, so the next SetParameter call keeps the entry's
        /// data rather than overwriting it with the tree parameter; it is cleared after that one
        /// call or when the selection is not a single node.
        /// </summary>
        private bool _bEditLock = false;
        /// <summary>
        /// Working parameter that every input edits; GetFormData returns it when exactly one node
        /// is selected, or when none is selected and it is generic.
        /// </summary>
        private CIPParameter _itemholder = new CIPParameter();
        private List<CIPParameter> _parameters = new List<CIPParameter>();
        private List<CIPParameterGroup> _groups = new List<CIPParameterGroup>();
        /// <summary>
        /// While true, UpdateValue returns before touching _tbValue, so selecting the edited
        /// entry's node keeps its value text.
        /// </summary>
        private bool _inSelectItemHolder = false;
        /// <summary>
        /// Tree model; it stays null until Refill runs, so the selection handlers and GetFormData
        /// expect SetFormData to have been called first.
        /// </summary>
        private ParamSelectModel _model;
        #endregion
        #region Constructor
        public ParamSelect()
        {
            InitializeComponent();
            // The type names added here are the strings that ParseCIPDataType reads back in the
            // combo handler and in _btOK_Click.
            _comboDataType.Items.Clear();

            _comboDataType.Items.AddRange(
                new string[] { "BOOL", "BYTE", "INT", "UINT", "SINT", "USINT", "DINT", "UDINT", "LINT", "ULINT", "WORD", "DWORD", "LWORD", "REAL", "LREAL" });
        }
        #endregion

        #region (Public) Methods
        /// <summary>
        /// Hides parameters that are not displayed, have no link path or a zero link path, are not
        /// addressable or are read-only; only the rest can be picked from the tree.
        /// </summary>
        private bool ShouldShowParameter(CIPParameter parameter)
        {
            if(parameter.IsNonDisplayedParameter)
            {
                return false;
            }
            if(parameter.LinkPath == null)
            {
                return false;
            }
            if (parameter.LinkPath.IsZero)
            {
                return false;
            }
            if (parameter.IsNotAddressable)
            {
                return false;
            }
            if (parameter.IsNonDisplayedParameter)
            {
                return false;
            }
            if(parameter.IsReadOnly)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the tree model from _parameters and _groups. When groups are shown, each group
        /// contributes one node holding its showable members, and a group with none is left out;
        /// any remaining showable parameter is then added at the top level. For example, a
        /// parameter listed in group "Drive" appears only under "Drive", but with the groups box
        /// unchecked it appears in the flat list.
        /// </summary>
        private void Refill()
        {
            List<string> groupParametersList = new List<string>();
            // With groups unchecked the empty list makes every showable parameter fall through to
            // the top-level loop below.
            List<CIPParameterGroup> groups = _ckShowGroups.Checked ? _groups : new List<CIPParameterGroup>();
            _parametersTree.BeginUpdate();
            // Column widths are not kept adjusted during the rebuild and are switched back on once
            // the model is assigned.
            _parametersTree.KeepColumnWidthsAdjusted = false;
            // Plus/minus glyphs only matter when group nodes have children.
            _parametersTree.ShowPlusMinus = _ckShowGroups.Checked;
            _model = new ParamSelectModel(_parametersTree);

            foreach (CIPParameterGroup group in groups.Where(item => item.ParameterList?.Any() == true))
            {
                List<CIPParameter> parameterList = new List<CIPParameter>();

                foreach (CIPParameter param in group.ParameterList)
                {
                    // Every member name is recorded, even one that ShouldShowParameter filters
                    // out, so such a parameter is not added at the top level either.
                    groupParametersList.Add(param.ParameterName);
                    if (ShouldShowParameter(param))
                    {
                        parameterList.Add(param);
                    }
                }
                if (parameterList.Any())
                {
                    _model.AddParameterGroup(group, parameterList);
                }
            }

            // Matching is by ParameterName, so an ungrouped parameter sharing a name with a
            // grouped one is left out as well.
            foreach (CIPParameter param in _parameters.Where(param => !groupParametersList.Contains(param.ParameterName) && ShouldShowParameter(param)))
            {
                _model.AddParameterNode(param);
            }

            _parametersTree.Model = _model;

            _parametersTree.KeepColumnWidthsAdjusted = true;
            _parametersTree.EndUpdate();
        }

        /// <summary>
        /// Prepares the dialog for a new parameter when entry is null, or for editing entry
        /// otherwise. The numeric ranges set here replace the designer values: class and attribute
        /// 0 to 65535, instance 0 to uint.MaxValue, and length 8 to 64 in steps of 8. After filling
        /// the tree it either selects the first row or, with nothing to show, forces generic mode;
        /// in edit mode it copies entry into _itemholder and lets SelectItemHolder find its row.
        /// </summary>
        public void SetFormData(CIPParameter entry, CIPEDSFile eds)
        {
            try
            {
                _bUpdate = true;
                _model = null;
                // Several parameters can be chosen at once; GetFormData then returns one result
                // per selected parameter.
                _parametersTree.MultiSelect = true;

                _numClass.Minimum = 0;
                _numClass.Increment = 1;
                _numClass.Maximum = 65535;

                _numAttribute.Minimum = 0;
                _numAttribute.Increment = 1;
                _numAttribute.Maximum = 65535;

                _numInstance.Minimum = 0;
                _numInstance.Increment = 1;
                _numInstance.Maximum = uint.MaxValue;

                _numLength.Minimum = 8;
                _numLength.Maximum = 64;
                _numLength.Increment = 8;

                // Without an EDS source both lists are empty, the tree shows no rows and the
                // generic branch below applies.
                _parameters = eds != null ? new List<CIPParameter>(eds.Parameters.Values) : new List<CIPParameter>();
                _groups = eds != null ? eds.ParamGroups : new List<CIPParameterGroup>();

                // The groups box is only offered when groups exist; _bUpdate keeps its handler
                // from refilling again.
                _ckShowGroups.Checked = _groups.Any();
                _ckShowGroups.Enabled = _groups.Any();

                try
                {
                    _parametersTree.BeginUpdate();

                    Refill();

                    if (entry == null)
                    {
                        _bEditMode = false;
                        if (_parametersTree.VisibleRowCount == 0)
                        {
                            // With no row to pick, a generic parameter is the only choice;
                            // checking runs _ckGenericParameter_CheckedChanged, and disabling
                            // keeps the user from unchecking it.
                            _ckGenericParameter.Checked = true;
                            _ckGenericParameter.Enabled = false;
                        }
                        else
                        {
                            _parametersTree.Nodes[0].Selected = true;
                            _parametersTree.Nodes[0].Focus(0);
                            _ckGenericParameter.Enabled = true;
                        }
                    }
                    else
                    {
                        _bEditMode = true;
                        // Lets the selection made by SelectItemHolder keep the entry's own data in
                        // SetParameter.
                        _bEditLock = true;
                        _itemholder.LinkPath = new EPath(EPath.EPathType.PACKED);
                        _itemholder.CopyAllDataFrom(entry);
                    }

                    _tbName.Text = _itemholder.ParameterName;

                    // DataSize is in bytes, so 4 shows 32 bits; a value outside 8 to 64 bits makes
                    // NumericUpDown throw, which is swallowed and leaves the previous length, and
                    // a size of 0 is skipped.
                    try
                    {
                        if (_itemholder.DataSize != 0)
                        {
                            _numLength.Value = _itemholder.DataSize * 8;
                        }
                    }
                    catch
                    {
                    }

                    _comboDataType.Text = _itemholder.Datatype.ToDataTypeString();
                    UpdateLinkPath();

                    errorProvider1.SetAssociatedControl(_btOK);
                    // Must run after the tree is filled, since it searches the tree's rows for the
                    // edited entry.
                    SelectItemHolder();
                    ShowEnum();
                }
                finally
                {
                    _parametersTree.EndUpdate();
                }
            }
            finally
            {
                // Clears the flag even when loading throws, so later user actions are handled
                // again.
                _bUpdate = false;
            }
        }

        /// <summary>
        /// Builds the dialog's result after OK. Exactly one selected node, or none with a generic
        /// _itemholder, yields a single entry from _itemholder with the bit size from the length
        /// field. Several selected nodes yield one entry per selected parameter, each valued with
        /// its default, so three selected rows give three entries and the edited inputs are not
        /// used. No selection and no generic parameter gives an empty list.
        /// </summary>
        public List<AssemblyParameter> GetFormData()
        {
            var retVal = new List<AssemblyParameter>();

            if (_model.SelectedParamNodes == 1 || (_model.SelectedParamNodes == 0 && _itemholder.IsGenericParameter))
            {
                AssemblyParameter assemblyParam = new AssemblyParameter(_itemholder)
                {
                    AssemblyBitSize = (int)_numLength.Value
                };

                retVal.Add(assemblyParam);
            }
            else if (_model.SelectedParamNodes > 0)
            {
                List<CIPParameter> params1 = _model.GetSelectedParameters();
                retVal.AddRange(params1.Select(param => new AssemblyParameter(param) { Value = param.stDefault }));
            }

            return retVal;
        }

        #endregion
        #region (Public) Properties

        /// <summary>
        /// True disables the class, instance and attribute inputs and false enables them;
        /// SwitchOnOffInputs can later set them again.
        /// </summary>
        public bool EnableEPATH
        {
            get 
            { 
                return _bEnableEPATH; 
            }
            set 
            { 
                _bEnableEPATH = value;

                _numAttribute.Enabled = !_bEnableEPATH;
                _numClass.Enabled = !_bEnableEPATH;
                _numInstance.Enabled = !_bEnableEPATH;
            }
        }
        /// <summary>
        /// Makes the three path inputs read-only while leaving them enabled, so their values stay
        /// visible.
        /// </summary>
        public bool EPATHReadOnly
        {
            get
            {
                return _bEPATHReadOnly;
            }
            set
            {
                _bEPATHReadOnly = value;
                _numAttribute.ReadOnly = _bEPATHReadOnly;
                _numClass.ReadOnly = _bEPATHReadOnly;
                _numInstance.ReadOnly = _bEPATHReadOnly;
            }
        }
        /// <summary>
        /// The &amp;= assignments can only turn the value controls off; turning them back on is
        /// left to SetParameter, ShowEnum and the generic handler.
        /// </summary>
        public bool ValueEnabled
        {
            get 
            { 
                return _bValueEnabled; 
            }
            set
            {
                _bValueEnabled = value;

                _tbValue.Enabled &= _bValueEnabled;
                _cbEnum.Enabled &= _bValueEnabled;
                _lblBitEnum.Enabled &= _bValueEnabled;
                _lblBitEnum.BackColor = ValueEnabled ? System.Drawing.SystemColors.Control : System.Drawing.SystemColors.Window;
            }
        }
        #endregion
        #region (Private) Methods
        /// <summary>
        /// Enables or disables the name, data type and path inputs together; in generic mode the
        /// length stays disabled whatever bOn is, because the data type handler derives it.
        /// </summary>
        private void SwitchOnOffInputs(bool bOn)
        {
            _tbName.Enabled = bOn;
            _comboDataType.Enabled = bOn;
            _numAttribute.Enabled = bOn;
            _numClass.Enabled = bOn;
            _numInstance.Enabled = bOn;

            if (_ckGenericParameter.Checked)
            {
                _numLength.Enabled = false;
            }
            else
            {
                _numLength.Enabled = bOn;
            }
        }

        /// <summary>
        /// Runs on every tree selection change and is also called directly with null arguments when
        /// generic mode is switched off. With a single node selected it locks the inputs and loads
        /// the parameter, unless its data type is known but its size is zero, in which case an
        /// error is shown and _itemholder is left as it was. Any other selection clears the inputs
        /// and the edit lock; OK is then enabled only if every selected node is a parameter rather
        /// than a group, and disabled with no selection at all.
        /// </summary>
        private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            if (_model.SelectedParamNodes == 1)
            {
                CIPParameter selectedParam = _model.GetSelectedParamNode(0);
                SwitchOnOffInputs(false);

                if (selectedParam.DataSize == 0 && selectedParam.Datatype != CipDataType.NONE)
                {
                    APEnvironment.Engine.MessageService.Error(Strings.UnsupportedDatatype);
                }
                else
                {
                    SetParameter(selectedParam);
                }

                ShowEnum();
            }
            else
            {
                SwitchOnOffInputs(false);
                _bEditLock = false;
                _tbValue.Enabled = false;
                _cbEnum.Enabled = false;
                _lblBitEnum.Enabled = false;
                _lblBitEnum.Text = "";
                _tbValue.Text = "";
                _tbName.Text = "";
                // Assigning 0 relies on SetFormData having lowered the minimums of these fields to
                // 0.
                _numInstance.Value = 0;
                _numClass.Value = 0;
                _numAttribute.Value = 0;

                if (_model.SelectedParamNodes > 0)
                {
                    _btOK.Enabled = _parametersTree.SelectedNodes.All(node => (_parametersTree.GetModelNode(node) as ParamSelectNode)?.IsParameter == true);
                }
                else
                {
                    errorProvider1.Clear();
                    _btOK.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Shows selectedParam in the inputs. Value controls are enabled only when the parameter is
        /// writable and ValueEnabled is true. The parameter is copied into _itemholder unless
        /// _bEditLock is set, in which case the lock is consumed once so that an edited entry's own
        /// value survives the first selection.
        /// </summary>
        private void SetParameter(CIPParameter selectedParam)
        {
            if (selectedParam.IsReadOnly || !ValueEnabled)
            {
                _tbValue.Enabled = false;
                _lblBitEnum.Enabled = false;
                _lblBitEnum.BackColor = System.Drawing.SystemColors.Control;
                _cbEnum.Enabled = false;
            }
            else
            {
                _btOK.Enabled = true;
                _tbValue.Enabled = ValueEnabled;
                _lblBitEnum.Enabled = ValueEnabled;
                _lblBitEnum.BackColor = System.Drawing.SystemColors.Window;
                _cbEnum.Enabled = ValueEnabled;
            }

            if (!_bEditLock)
            {
                _itemholder.CopyAllDataFrom(selectedParam);
            }
            else
            {
                _bEditLock = false;
            }

            // DataSize of 2 gives 16 bits, which lies in 8 to 64 and is shown; a size of 0 gives
            // 0, so the length field keeps its previous value.
            uint bitSize = (uint)(_itemholder.DataSize * 8);
            if (bitSize >= _numLength.Minimum && bitSize <= _numLength.Maximum)
            {
                _numLength.Value = bitSize;
            }

            _tbName.Text = _itemholder.ParameterName;
            _comboDataType.SelectedItem = _itemholder.Datatype.ToDataTypeString();
            UpdateLinkPath();
            UpdateValue();
        }

        /// <summary>
        /// Shows _itemholder's value in _tbValue, preferring the current Value, then the default as
        /// normalized by NormalizeHexSpecifier, and finally "0". Scaled parameters are shown
        /// through GetValue or GetDefaultValue with false. The data type combo is brought in line
        /// before the early return, so it is updated even while SelectItemHolder runs.
        /// </summary>
        private void UpdateValue()
        {
            if ((string)_comboDataType.SelectedItem != _itemholder.Datatype.ToDataTypeString())
            {
                _comboDataType.Text = _itemholder.Datatype.ToDataTypeString();
            }

            string hexoValue = IECHelper.NormalizeHexSpecifier(_itemholder.stDefault, _itemholder.Datatype);

            if (_inSelectItemHolder)
            {
                return;
            }

            if (!string.IsNullOrEmpty(_itemholder.Value))
            {
                if (_itemholder.SupportScaling || _itemholder.SupportsExtendedPrecisionScaling)
                {
                    _tbValue.Text = _itemholder.GetValue(false);
                }
                else
                {
                    _tbValue.Text = _itemholder.Value;
                }
            }
            else if (!string.IsNullOrEmpty(hexoValue))
            {
                if (_itemholder.SupportScaling || _itemholder.SupportsExtendedPrecisionScaling)
                {
                    _tbValue.Text = _itemholder.GetDefaultValue(false);
                }
                else
                {
                    _tbValue.Text = hexoValue;
                }
            }
            else
            {
                _tbValue.Text = "0";
            }
        }

        /// <summary>
        /// Copies the class, instance and attribute of the first CIP object in the link path into
        /// the numeric fields. A null or empty path leaves the fields unchanged, and any exception,
        /// such as a value outside a field's range, is swallowed with the fields keeping their
        /// earlier values.
        /// </summary>
        private void UpdateLinkPath()
        {
            try
            {
                if(_itemholder.LinkPath == null)
                {
                    return;
                }
                CIPObject[] objects = _itemholder.LinkPath.GetCIPObjects();

                if (objects != null && objects.Length > 0)
                {
                    _numClass.Value = objects[0].Class;
                    _numInstance.Value = objects[0].Instance;
                    _numAttribute.Value = objects[0].Attribute;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes exactly one value control visible: the clickable bit label for bit string types,
        /// the enum combo for enum types, and the text box otherwise. For enums the combo is
        /// refilled and the first entry whose value, converted by ConvertToIEC, matches the
        /// converted _tbValue text ignoring case is preselected; with no match nothing is selected.
        /// </summary>
        private void ShowEnum()
        {
            if (_itemholder.Datatype.IsBitString())
            {
                _cbEnum.Visible = false;
                _tbValue.Visible = false;
                _lblBitEnum.Visible = true;

                _lblBitEnum.Enabled = ValueEnabled;

                _lblBitEnum.Text = _itemholder.GetValue(false);
            }
            else if (_itemholder.IsEnumType)
            {
                _cbEnum.Visible = true;
                _tbValue.Visible = false;
                _lblBitEnum.Visible = false;

                _cbEnum.Enabled = ValueEnabled;

                int i = 0;
                _cbEnum.Items.Clear();
                
                bool itemfound = false;
                foreach (EnumType entry in _itemholder.EnumtypeList)
                {
                    _cbEnum.Items.Add(entry.EnumString);
                    string enumtype = EdsParser.ConvertToIEC(entry.EnumValue.ToString(), _itemholder.Datatype);
                    string tboval = EdsParser.ConvertToIEC(_tbValue.Text, _itemholder.Datatype);
                    if (!itemfound && string.Equals(enumtype, tboval, StringComparison.InvariantCultureIgnoreCase))
                    {
                        _cbEnum.SelectedIndex = i;
                        itemfound = true;
                    }
                    i++;
                }
            }
            else
            {
                _cbEnum.Visible = false;
                _tbValue.Visible = true;
                _lblBitEnum.Visible = false;
            }
        }
        #endregion
        #region Events

        /// <summary>
        /// Rounds the length down to a multiple of 8 by integer division, so 20 becomes 16. Setting
        /// an equal value raises no further event, so this ends after one extra call; a result
        /// below Minimum, such as 0 from 7, throws and is ignored.
        /// </summary>
        private void _numLength_ValueChanged(object sender, EventArgs e)
        {
            int lengthBytes = (int)_numLength.Value / 8;
            try
            {
                _numLength.Value = lengthBytes * 8;
            }
            catch
            {
            }
        }

        private void _comboDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Limits are written with "." as the decimal separator whatever the current culture
            // is.
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";

            _itemholder.Datatype = _comboDataType.SelectedItem.ToString().ParseCIPDataType();

            // Only a generic parameter takes its size and limits from the chosen type; a tree
            // parameter keeps those from its source.
            if (_ckGenericParameter.Checked)
            {
                _itemholder.DataSize = (byte)(_itemholder.Datatype.GetBitSize() / 8);
                _numLength.Value = _itemholder.Datatype.GetBitSize();
                if (_itemholder.Datatype.IsBitString())
                {
                    _itemholder.Minimum = "0";
                    // Bit string limits run from 0 to 2 to the power of the bit count minus 1, so
                    // WORD with 2 bytes gets a maximum of 65535.
                    _itemholder.Maximum = ((ulong)Math.Pow(2, _itemholder.DataSize * 8) - 1).ToString(provider);
                }
                else
                {
                    _itemholder.Minimum = IecParser.GetMinValue(_itemholder.Datatype.GetTypeClass(), provider);
                    _itemholder.Maximum = IecParser.GetMaxValue(_itemholder.Datatype.GetTypeClass(), provider);
                }
            }

            // Errors for the old type no longer apply once the type changes.
            errorProvider1.SetError(_tbValue, null);
            errorProvider1.SetError(_cbEnum, null);

            ShowEnum();
        }

        /// <summary>
        /// Writes the inputs back into _itemholder and validates them. The local ok is set to true
        /// whenever a check fails, and a true value keeps the dialog open. Checks cover an empty
        /// data type, the value's form for its type through Helper.CheckValues, and, when both
        /// limits are set, the range. Array types are split at commas and checked token by token,
        /// so "1,2,300" stops at the first token out of range.
        /// </summary>
        private void _btOK_Click(object sender, EventArgs e)
        {
            bool ok = false;

            if (_comboDataType.Text == "")
            {
                errorProvider1.SetError(_comboDataType, Strings.ErrorDataType);
                ok = true;
            }
            else
            {
                errorProvider1.SetError(_comboDataType, null);
            }

            // A parameter without a link path keeps none; otherwise the path is rebuilt from the
            // three numeric fields.
            if ((_itemholder.LinkPath) != null)
            {
                CIPObject cipObject = new CIPObject(CIPObject.CipObjectType.GENERIC_OBJECT)
                {
                    Class = (ushort)_numClass.Value,
                    Instance = (uint)_numInstance.Value,
                    Attribute = (ushort)_numAttribute.Value
                };

                _itemholder.LinkPath = cipObject.GetEPath(false, true, true);
            }

            _itemholder.ParameterName = _tbName.Text;
            _itemholder.Datatype = _comboDataType.Text.ParseCIPDataType();
            string datatype = _itemholder.Datatype.ToDataTypeString().ToLowerInvariant();

            if (_itemholder.Datatype == CipDataType.REAL || _itemholder.Datatype == CipDataType.LREAL)
            {
                // Lets a value typed with a decimal comma, such as "1,5", pass the checks as
                // "1.5".
                _itemholder.Value = _itemholder.Value.Replace(",", ".");
            }

            string strvalue = _itemholder.Value;

            if (!Helper.CheckValues(_itemholder.Datatype, strvalue))
            {
                errorProvider1.SetError(_tbValue, string.Format(Strings.InvalidType, datatype.ToUpperInvariant()));
                errorProvider1.SetError(_cbEnum, string.Format(Strings.InvalidType, datatype.ToUpperInvariant()));
                ok = true;
            }
            else if (_itemholder != null && _itemholder.Minimum != "" && _itemholder.Maximum != "")
            {
                string[] tokens;
                if (datatype.Contains("array"))
                {
                    tokens = strvalue.Split(new char[] { ',' });
                }
                else
                {
                    tokens = new string[1];
                    tokens[0] = strvalue;
                }

                for (int i = 0; i < tokens.Length; i++)
                {
                    if (!IecParser.CheckRange(_itemholder.Minimum, _itemholder.Maximum, tokens[i], _itemholder.Datatype))
                    {
                        errorProvider1.SetError(_tbValue, Strings.ValueOutsideLimits);
                        ok = true;
                        break;
                    }
                }
            }
            else
            {
                errorProvider1.SetError(_tbValue, null);
                errorProvider1.SetError(_cbEnum, null);
            }

            if (ok)
            {
                return;
            }

            Close();
            // Only reached when every check passed, which makes the caller see OK.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Maps the top-level row at iIndex to its model node, or null when that node is not a
        /// ParamSelectNode.
        /// </summary>
        private ParamSelectNode GetNode(int iIndex)
        {
            TreeTableViewNode viewNode = _parametersTree.Nodes[iIndex];
            return _parametersTree.GetModelNode(viewNode) as ParamSelectNode;
        }

        /// <summary>
        /// In edit mode, looks for the row whose ParamKey matches the edited entry. Group rows are
        /// searched through their children and expanded on a match, while top-level parameter rows
        /// are compared directly; the first match is selected and focused. With no match the entry
        /// is treated as generic: the flag is set before the checkbox, so its handler keeps the
        /// entry instead of creating a fresh generic parameter.
        /// </summary>
        private void SelectItemHolder()
        {
            _inSelectItemHolder = true;
            if (_itemholder != null && _bEditMode)
            {
                bool found = false;
                for (int i = 0; i < _parametersTree.Nodes.Count; i++)
                {
                    ParamSelectNode paramSelectNode = GetNode(i);
                    if (paramSelectNode.HasChildren)
                    {
                        TreeTableViewNode viewNode = _parametersTree.GetViewNode(paramSelectNode);
                        for (int j = 0; j < paramSelectNode.ChildCount; j++)
                        {
                            ParamSelectNode childNode = (ParamSelectNode)paramSelectNode.GetChild(j);
                            if (childNode.ParamData != null)
                            if (childNode.ParamData.ParamKey.Equals(_itemholder.ParamKey))
                            {
                                viewNode.Expand();
                                paramSelectNode = childNode;
                                found = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (paramSelectNode.ParamData == null || !paramSelectNode.ParamData.ParamKey.Equals(_itemholder.ParamKey))
                        {
                            continue;
                        }

                        found = true;
                    }

                    if (found)
                    {
                        TreeTableViewNode viewNode = _parametersTree.GetViewNode(paramSelectNode);
                        viewNode.Selected = true;
                        viewNode.Focus(0);
                        break;
                    }

                }

                if (!found)
                {
                    _bItemHolderIsGeneric = true;
                    _itemholder.IsGenericParameter = true;
                    _ckGenericParameter.Checked = true;
                }
            }
            _inSelectItemHolder = false;
        }
        /// <summary>
        /// Validates the typed text against the parameter's limits, falling back to the limits of
        /// its type class when a limit is empty. Scaled parameters are compared as LREAL because
        /// the text shows the scaled value. Text out of range sets an error and is not stored, but
        /// only in generic mode or with a node selected; otherwise it is stored anyway.
        /// </summary>
        private void _tbValue_TextChanged(object sender, EventArgs e)
        {
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            string minValue = _itemholder.GetMinimumValue(false);
            string maxValue = _itemholder.GetMaximumValue(false);

            string strComparison = _tbValue.Text;

            CipDataType cmpDatatype = (_itemholder.SupportScaling || _itemholder.SupportsExtendedPrecisionScaling) ? CipDataType.LREAL : _itemholder.Datatype;

            if (cmpDatatype == CipDataType.REAL || cmpDatatype == CipDataType.LREAL)
            {
                strComparison = strComparison.Replace(",", ".");
            }

            if (string.IsNullOrEmpty(minValue))
            {
                minValue = IecParser.GetMinValue(cmpDatatype.GetTypeClass(), provider);
            }
            if (string.IsNullOrEmpty(maxValue))
            {
                maxValue = IecParser.GetMaxValue(cmpDatatype.GetTypeClass(), provider);
            }

            if (!IecParser.CheckRange(minValue, maxValue, strComparison, cmpDatatype))
            {
                if (_ckGenericParameter.Checked || _model.SelectedParamNodes != 0)
                {
                    errorProvider1.SetError(_tbValue, Strings.ValueOutsideLimits);
                    return;
                }
            }

            errorProvider1.SetError(_tbValue, null);
            errorProvider1.SetError(_cbEnum, null);

            // Scaled values are turned back into raw values before storing, except for bit strings
            // and BOOL, which are stored as typed.
            if ((_itemholder.SupportScaling || _itemholder.SupportsExtendedPrecisionScaling) && !_itemholder.Datatype.IsBitString() && _itemholder.Datatype != CipDataType.BOOL)
            {
                _itemholder.Value = _itemholder.GetRawValue(_tbValue.Text);
            }
            else
            {
                _itemholder.Value = _tbValue.Text;
            }
        }

        /// <summary>
        /// Stores the numeric value of the enum entry matching the chosen text; if several entries
        /// share that text the last one wins. Setting _tbValue raises its TextChanged handler,
        /// which validates and stores the value again.
        /// </summary>
        private void _cbEnum_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_itemholder.EnumtypeList != null)
            {
                foreach (EnumType entry in _itemholder.EnumtypeList)
                {
                    if (entry.EnumString == _cbEnum.Text)
                    {
                        _itemholder.Value = entry.EnumValue.ToString();
                        _tbValue.Text = _itemholder.Value;
                    }
                }
            }
        }

        private void _ckShowGroups_CheckedChanged(object sender, System.EventArgs e)
        {
            // Refills only when the user toggles the box; during SetFormData the tree is filled
            // there, and in generic mode the tree stays empty and disabled.
            if (!_bUpdate && !_ckGenericParameter.Checked)
            {
                Refill();
            }
        }

        /// <summary>
        /// Checking empties and disables the tree, unlocks the inputs and loads a generic
        /// parameter: a fresh one, unless _itemholder is already generic as with an edited entry
        /// not found in the tree. Unchecking re-enables and refills the tree, runs the selection
        /// handler to reset the inputs, and clears the flag so the next check starts with a fresh
        /// generic parameter.
        /// </summary>
        private void _ckGenericParameter_CheckedChanged(object sender, EventArgs e)
        {
            if (_ckGenericParameter.Checked)
            {
                _btOK.Enabled = true;
                _tbValue.Enabled = ValueEnabled;
                _numLength.Enabled = false;
                _parametersTree.Model = new ParamSelectModel(_parametersTree);
                _parametersTree.Enabled = false;

                if (!_bItemHolderIsGeneric)
                {
                    _itemholder = new CIPParameter();
                    _itemholder.GenericParameter();
                    _bItemHolderIsGeneric = true;
                }

                _tbName.Text = _itemholder.ParameterName;
                _tbValue.Text = _itemholder.Value;
                try
                {
                    // A DataSize outside 1 to 8 bytes gives a length the field rejects; the
                    // exception is swallowed and the old length stays.
                    _numLength.Value = _itemholder.DataSize * 8;
                }
                catch
                {
                }

                _comboDataType.Text = _itemholder.Datatype.ToDataTypeString();
                UpdateLinkPath();
                SwitchOnOffInputs(true);

                _cbEnum.Visible = false;
                _tbValue.Visible = true;

                _ckShowGroups.Enabled = false;
            }
            else
            {
                _parametersTree.Enabled = true;
                _ckShowGroups.Enabled = true;
                Refill();
                OnTreeTableViewSelectionChanged(null, null);
                _bItemHolderIsGeneric = false;
            }
        }
        /// <summary>
        /// Opens a checkbox popup at the cursor for editing the bits of a bit string value. Each
        /// row gives its bit index in column 2 and its checked state in column 0; the bits are
        /// packed into a 64-bit array and read back as an unsigned number, so on a little-endian
        /// machine bits 0 and 3 give 9. A value outside Minimum and Maximum shows an error and
        /// leaves the parameter unchanged.
        /// </summary>
        private void _lblBitEnum_Click(object sender, EventArgs e)
        {
            CheckboxControl checkbox = new CheckboxControl(Cursor.Position);
            checkbox.SetForm(_itemholder, _itemholder.IsReadOnly);

            if (checkbox.ShowDialog() == DialogResult.OK)
            {
                TreeTableView ttv = checkbox.GetTreeTableView();

                BitArray bitArray = new BitArray(64);
                int i = 0;
                foreach (TreeTableViewNode node in ttv.Nodes)
                {
                    bitArray[Convert.ToInt16(node.CellValues[2])] = (bool)node.CellValues[0];
                    i++;
                }
                byte[] bytes = new byte[8];
                bitArray.CopyTo(bytes, 0);
                ulong value = BitConverter.ToUInt64(bytes, 0);

                if (!IecParser.CheckRange(_itemholder.Minimum, _itemholder.Maximum, value.ToString(), _itemholder.Datatype))
                {
                    APEnvironment.MessageService.Error(string.Format(Strings.EnterBitValueBetweenMinandMax, _itemholder.Minimum, _itemholder.Maximum), "EnterBitValueBetweenMinandMax");
                    return;
                }

                _itemholder.SetValue(value.ToString(), false);
                _lblBitEnum.Text = _itemholder.GetValue(false);
            }
        }
        /// <summary>
        /// KeyPreview lets the form see these keys first; Enter runs the OK handler only when OK is
        /// enabled, and Escape cancels and closes.
        /// </summary>
        private void ParamSelect_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    if (_btOK.Enabled)
                    {
                        _btOK_Click(_btOK, EventArgs.Empty);
                    }
                    break;
                case Keys.Escape:
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    break;
            }
        }
        #endregion

    }
}
