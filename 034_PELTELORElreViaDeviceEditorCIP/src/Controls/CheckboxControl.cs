/*
 * A borderless popup form that edits a bit-field parameter two ways: as a number in a text box,
 * and as one checkbox row for each enumerated bit. SetForm must run after the constructor and
 * before the form is used, because every handler reads _param or _model. SetForm places the window
 * near the given point, fills the min/max labels and builds the rows, with a row checked when its
 * bit is set in the current value. Toggling a row rebuilds the number through CalculateValue, and
 * typing rebuilds the rows through SetCheckBox. On close, unless read-only, the text is validated
 * and written back to the parameter.
 */
using System;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Controls
{
    public partial class CheckboxControl : Form
    {
        /// <summary>
        /// The parameter being edited. Its Minimum, Maximum, Datatype and EnumtypeList drive every
        /// check, and its Value is both the fallback text and the write-back target.
        /// </summary>
        private CIPParameter _param;
        /// <summary>
        /// Built in SetForm. SetCheckBox addresses its rows by index, assuming they follow
        /// EnumtypeList order, which holds because SetForm adds them in that order.
        /// </summary>
        CheckboxControlModel _model;
        /// <summary>
        /// The requested screen position, shifted and clamped by SetForm before use.
        /// </summary>
        private Point _ptCursor;
        /// <summary>
        /// When true, the text box is disabled, the rows are read-only and FormClosing writes
        /// nothing back.
        /// </summary>
        private bool _bIsReadOnly = false;
        /// <summary>
        /// Only stores the point; nothing is positioned until SetForm runs.
        /// </summary>
        public CheckboxControl(Point pt)
        {
            _ptCursor = pt;
            InitializeComponent();           
        }
        public void SetForm(CIPParameter param, bool bIsReadOnly)
        {
            _bIsReadOnly = bIsReadOnly;
            _param = param;
            var EnumList = param.EnumtypeList;
            this.StartPosition = FormStartPosition.Manual;
            // Each axis above 100 moves up or left by 100. For example (350, 60) becomes (250,
            // 60), because 60 is not above 100.
            if (_ptCursor.X > 100)
            {
                _ptCursor.X -= 100;
            }
            if (_ptCursor.Y > 100)
            {
                _ptCursor.Y -= 100;
            }
            this.Location = _ptCursor;
            // Clamps only the bottom and right edges to the working area of the form's screen; the
            // left and top edges are not adjusted.
            if (this.Location.Y + this.Size.Height > Screen.GetWorkingArea(this).Bottom)
                this.Location = new Point(this.Location.X, Screen.GetWorkingArea(this).Bottom - this.Size.Height);
            if (this.Location.X + this.Size.Width > Screen.GetWorkingArea(this).Right)
                this.Location = new Point(Screen.GetWorkingArea(this).Right - this.Size.Width, this.Location.Y);

            // A fresh model on each call. It is attached to the view only after all rows are
            // added.
            CheckboxControlModel model = new CheckboxControlModel(this._ttVCheckbox);
            this._model = model;

            IConverterFromIEC cnv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            TypeClass tt;
            object valueData = null;
            // Any parse failure here is swallowed. The labels and nodes may be only partly filled,
            // but the model is still attached; the parameter's value is kept and not recomputed.
            bool bParsed = true;
            try
            {
                var MinValue = _param.Minimum;
                var MaxValue = _param.Maximum;

                // An empty limit falls back to the data type's full range. A non-empty Minimum is
                // also handed, unconverted, to GetMaxBitStringValue.
                if (_param.Minimum == String.Empty)
                    MinValue = GetMinimumValue(_param);
                else
                    MinValue = IecParser.GetMinBitStringValue(MinValue);

                if (_param.Maximum == string.Empty)
                    MaxValue = GetMaximumValue(_param);
                else
                    MaxValue = IecParser.GetMaxBitStringValue(MaxValue, _param.Minimum);

                cnv.GetLiteralValue(MinValue, out valueData, out tt);
                // Convert.ToUInt64 throws on negative or non-numeric results, which sends control
                // to the catch block.
                _lblminValue.Text = Convert.ToUInt64(valueData).ToString("F0");
                cnv.GetLiteralValue(MaxValue, out valueData, out tt);
                _lblmaxValue.Text = Convert.ToUInt64(valueData).ToString("F0");
                // This writes "0" into the parameter itself, so its Value changes even if the user
                // later cancels.
                if (_param.Value == String.Empty)
                    _param.Value = "0";
                cnv.GetLiteralValue(_param.Value, out valueData, out tt);
                this._tbValue.Text = _param.Value;
                // The names come back joined with ", ", so they are split to match each
                // node.EnumString exactly. For example, value 5 with bits 0 and 2 named A and C
                // gives "A, C", which becomes ["A","C"].
                var enumerationStrings = GetEnumerationValueDisplayString(_param).Replace(", ", ",").Split(',');

                foreach (var node in EnumList)
                {
                    // One row for each list entry, in list order. A row is checked when its name
                    // is among the names of the set bits, although AddParameterNode overrides this
                    // for fixed entries.
                    model.AddParameterNode(node, model, enumerationStrings.Contains(node.EnumString), this._bIsReadOnly);
                }
            }
            catch
            {
                bParsed = false;
                _tbValue.Text = _param.Value;
            }
            // Read-only disabling is applied even when parsing failed.
            if (bIsReadOnly)
            {
                _tbValue.Enabled = false;
            }
            this._ttVCheckbox.Model = model;
            _ttVCheckbox.PerformAutoScale();
            // Rebuilds the text from the rows so that forced states of fixed entries show in the
            // number. If that value is out of range, an error is shown.
            if (bParsed)
                CalculateValue();
        }

        /// <summary>
        /// Lists the names of the set bits. The value is converted to ulong and its 64 bits are
        /// walked from position 0 (on little-endian machines the BitArray index equals the bit
        /// position). For each set bit i, the first entry whose EnumValue text equals i is
        /// appended. For example, value 6 sets bits 1 and 2 and yields the names of entries 1 and
        /// 2. A set bit with no entry is skipped, because First throws and the catch ignores it.
        /// </summary>
        private string GetEnumerationValueDisplayString(CIPParameter param)
        {
            IConverterFromIEC cnv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            StringBuilder sb = new StringBuilder();
            object value;
            TypeClass tt;
            cnv.GetLiteralValue(param.Value, out value, out tt);
            // Parsing through a string throws on a negative or non-numeric value. That exception
            // is not caught here and reaches SetForm's catch block.
            BitArray BitsArray = new BitArray(BitConverter.GetBytes(Convert.ToUInt64(value.ToString())));
            int iCount = 0;
            foreach (var bit in BitsArray)
            {

                if ((bool)bit)
                {
                    EnumType EnumTypeValue;
                    try
                    {
                        EnumTypeValue = param.EnumtypeList.First(item => (string.Equals(item.EnumValue.ToString(), iCount.ToString(), StringComparison.InvariantCultureIgnoreCase)));
                        sb.Append(EnumTypeValue.EnumString);
                        sb.Append(", ");
                    }
                    catch { }

                }
                iCount++;
            }

            string sResult = sb.ToString();
            if (sResult.EndsWith(", "))
                sResult = sResult.Substring(0, sResult.Length - 2);

            return sResult;
        }

        /// <summary>
        /// Returns "0" for BYTE, WORD, DWORD and LWORD, and an empty string for any other data
        /// type.
        /// </summary>
        private string GetMinimumValue(CIPParameter param)
        {
            string cValue = String.Empty;
            switch (param.Datatype)
            {
                case CipDataType.BYTE:
                    byte bvalue = (byte)0;
                    cValue = bvalue.ToString();
                    break;
                case CipDataType.WORD:
                    ushort wvalue = (ushort)0;
                    cValue = wvalue.ToString();
                    break;
                case CipDataType.DWORD:
                    uint dwvalue = (uint)0;
                    cValue = dwvalue.ToString();
                    break;
                case CipDataType.LWORD:
                    ulong lwvalue = (ulong)0;
                    cValue = lwvalue.ToString();
                    break;
            }
            return cValue;
        }

        /// <summary>
        /// Returns the unsigned maximum as decimal text: 255, 65535, 4294967295 or
        /// 18446744073709551615. Other data types give an empty string.
        /// </summary>
        private string GetMaximumValue(CIPParameter param)
        {
            string cValue = String.Empty;
            switch (param.Datatype)
            {
                case CipDataType.BYTE:
                    byte bvalue = (byte)255;
                    cValue = bvalue.ToString();
                    break;
                case CipDataType.WORD:
                    ushort wvalue = (ushort)65535;
                    cValue = wvalue.ToString();
                    break;
                case CipDataType.DWORD:
                    cValue = UInt32.MaxValue.ToString();
                    break;
                case CipDataType.LWORD:
                    cValue = UInt64.MaxValue.ToString();
                    break;
            }
            return cValue;
        }

        /// <summary>
        /// Builds the number from the rows. Each row's checkbox (column 0) is written to the bit
        /// named by its Bitposition text (column 2), and uncovered bits stay 0. The 64 bits are
        /// packed into 8 bytes and read as a ulong. For example, checked rows at positions 0 and 3
        /// give 1 + 8 = 9.
        /// </summary>
        public void CalculateValue()
        {
            BitArray BitfieldArray = new BitArray(64);
            int i = 0;
            foreach (TreeTableViewNode childNode in _ttVCheckbox.Nodes)
            {
                // The position must parse as an integer from 0 to 63. Anything else throws, and
                // nothing in this method catches it.
                BitfieldArray[Convert.ToInt16(childNode.CellValues[2])] = (Boolean)childNode.CellValues[0];
                i++;
            }

            byte[] bytes = new byte[8];
            BitfieldArray.CopyTo(bytes, 0);
            ulong calcBitfield = BitConverter.ToUInt64(bytes, 0);

            // Checks the parameter's raw Minimum and Maximum strings. On failure, the text is left
            // as it was.
            if (!IecParser.CheckRange(_param.Minimum, _param.Maximum, calcBitfield.ToString(), _param.Datatype))
            {
                APEnvironment.MessageService.Error(String.Format(Strings.EnterBitValueBetweenMinandMax, IecParser.GetMinBitPosition(_param.Minimum), IecParser.GetMaxBitPosition(_param.Maximum)), "EnterBitValueBetweenMinandMax");
                return;
            }
            // Setting the text raises TextChanged, so SetCheckBox immediately syncs the rows back
            // from this value.
            _tbValue.Text = calcBitfield.ToString();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public CheckboxControl GetForm()
        {
            return this;
        }

        public string PageIdentifier
        { get { return "EtherNetIPConnectionForm"; } }

        #region Events
        /// <summary>
        /// With KeyPreview on, the form sees keys first but acts only when the text box lacks
        /// focus; the text box handles its own keys. Escape restores the stored text and cancels.
        /// Return stores the text and accepts. Either way, the rows are then resynced.
        /// </summary>
        private void CheckboxControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (!_tbValue.Focused)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    _tbValue.Text = _param.Value;
                    DialogResult = DialogResult.Cancel;
                }
                else if (e.KeyCode == Keys.Return)
                {
                    _param.SetValue(_tbValue.Text, false);
                    DialogResult = DialogResult.OK;
                }

                SetCheckBox();
            }
        }

        /// <summary>
        /// Moving focus to the panel makes the text box lose focus, which raises Validated. Escape
        /// restores the stored value first, so validation runs on that value.
        /// </summary>
        private void _tbValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                _pnlUsrCntl.Focus();
            }
            else
            {
                if (e.KeyCode == Keys.Escape)
                {
                    _tbValue.Text = _param.Value;
                    _pnlUsrCntl.Focus();
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            // Once the form is cancelled, a later deactivation can no longer turn the result into
            // OK.
            if (this.DialogResult == DialogResult.Cancel)
            {
                return;
            }

            // activation of the non-client area changes?
            if (m.Msg == 0x0086) // WM_NCACTIVATE
            {
                // if this windows is visible means we should check where the user clicked
                if (this.Visible)
                {
                    // hit test, if not then the user should changed value
                    if (!RectangleToScreen(DisplayRectangle).Contains(Cursor.Position))
                    { DialogResult = DialogResult.OK; }
                }
            }
            else if (m.Msg == 0x0084) // WM_NCHITTEST
            {
                // Reporting the caption for hits on the form's own surface lets the user drag the
                // borderless window.
                m.Result = new IntPtr(0x0002); // HTCAPTION
            }
        }


        internal TreeTableView GetTreeTableView()
        {
            return this._ttVCheckbox;
        }

        /// <summary>
        /// Normalizes and checks typed text. It converts the text to IEC form, rewrites it with the
        /// parameter name and enum list, tests it against the data type, and then tests the range.
        /// Success resyncs the rows. Each failure, including any exception, restores the stored
        /// value and shows the same range message. FormClosing also calls it, with null event
        /// arguments.
        /// </summary>
        private void _tbValue_Validated(object sender, EventArgs e)
        {
            try
            {
                _tbValue.Text = EdsParser.ConvertToIEC(_tbValue.Text, _param.Datatype);
                _tbValue.Text = IecParser.InsertFixedValue(_param.ParameterName, _tbValue.Text, _param.EnumtypeList);
                if (Helper.CheckValues(_param.Datatype, _tbValue.Text))
                {
                    if (!IecParser.CheckRange(_param.Minimum, _param.Maximum, _tbValue.Text, _param.Datatype))
                    {
                        _tbValue.Text = _param.Value;
                        APEnvironment.MessageService.Error(String.Format(Strings.EnterBitValueBetweenMinandMax, IecParser.GetMinBitPosition(_param.Minimum), IecParser.GetMaxBitPosition(_param.Maximum)), "EnterBitValueBetweenMinandMax");
                        return;
                    }
                    SetCheckBox();
                }
                else
                {
                    _tbValue.Text = _param.Value;
                    APEnvironment.MessageService.Error(String.Format(Strings.EnterBitValueBetweenMinandMax, IecParser.GetMinBitPosition(_param.Minimum), IecParser.GetMaxBitPosition(_param.Maximum)), "EnterBitValueBetweenMinandMax");
                }
            }
            catch
            {
                _tbValue.Text = _param.Value;
                APEnvironment.MessageService.Error(String.Format(Strings.EnterBitValueBetweenMinandMax, IecParser.GetMinBitPosition(_param.Minimum), IecParser.GetMaxBitPosition(_param.Maximum)), "EnterBitValueBetweenMinandMax");
            }
        }

        /// <summary>
        /// Syncs the rows from the text. Empty text counts as 0, and a bare "16#" counts as "16#0".
        /// iCount is the bit position and iNodeCount the next list entry. When the position equals
        /// that entry's EnumValue, the row's checkbox takes the bit and matching moves to the next
        /// entry. Because matching moves forward in list order, an entry is reached only after all
        /// earlier entries have matched. For example, entries 1 and 4 with text 18 check both rows.
        /// Any failure leaves the rows as they were.
        /// </summary>
        private void SetCheckBox()
        {
            try
            {
                IConverterFromIEC cnv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                TypeClass tt;
                object value;
                String sValue = this._tbValue.Text;
                if (sValue == String.Empty)
                    sValue = "0";
                if (sValue == "16#")
                    sValue = "16#0";
                cnv.GetLiteralValue(sValue, out value, out tt);
                BitArray BitsArray = new BitArray(BitConverter.GetBytes(Convert.ToUInt64(value.ToString())));
                uint iCount = 0;
                int iNodeCount = 0;
                foreach (bool bit in BitsArray)
                {
                    try
                    {
                        // An empty list throws an index error here, and the inner catch ignores
                        // it.
                        if (iCount == _param.EnumtypeList[iNodeCount].EnumValue)
                        {
                            if (_model.Sentinel.ChildCount > iNodeCount)
                            {
                                _model.Sentinel.GetChild(iNodeCount).SetValue(0, bit);
                                iNodeCount++;
                                if (iNodeCount == _param.EnumtypeList.Count)
                                { break; }
                            }
                        }
                    }
                    catch
                    { }
                    iCount++;
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs on every keystroke. Partial text that fails to parse is ignored, and the rows stay
        /// unchanged.
        /// </summary>
        private void _tbValue_TextChanged(object sender, EventArgs e)
        {
            SetCheckBox();
        }
        private void _ttVCheckbox_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            CalculateValue();
        }

        /// <summary>
        /// Runs on every close, including Escape, when the text has already been reset to the
        /// stored value. The parameter is marked fixed when any entry is fixed, and the validated
        /// text is written back.
        /// </summary>
        private void CheckboxControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_bIsReadOnly)
                return;
            _tbValue_Validated(this, null);
            if (_param.EnumtypeList.Any(c => c.Fixed))
                _param.bIsFixed = true;
            else
                _param.bIsFixed = false;
            _param.SetValue(_tbValue.Text, false);
        }
        #endregion
    }
}
