/*
 * Presents a tree of SDOITEM entries in a TreeTableView with columns for index/subindex, name,
 * flags and type, plus a fifth column. Offline, that column shows the item's default text; online,
 * it shows an editable current value. EthercatSDOSelectModel defines the columns, creates
 * SDOSelectNode objects for roots and children, and raises insert and change notifications. Each
 * node links itself into its parent's child list when it is constructed. Online, a node's GetValue
 * builds typed cell data (decimal range, real, string, fixed choice or plain text) from
 * CurrentValue through its IEC converter, and SetValue turns an edited cell back into WriteValue
 * and CurrentValue. When the option storage reports the converter option, the model pushes the new
 * converter through the whole tree and refreshes nodes that hold a value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using FixedChoiceCellTreeTableViewCellData = PELTELOR.ElreVia.PropertyView.Controls.FixedChoiceCellTreeTableViewCellData;
using GenericCellDataType = PELTELOR.ElreVia.PropertyView.Controls.GenericCellDataType;
using GenericCellTreeTableViewCellData = PELTELOR.ElreVia.PropertyView.Controls.GenericCellTreeTableViewCellData;
using Range32CellTreeTableViewCellData = PELTELOR.ElreVia.PropertyView.Controls.Range32CellTreeTableViewCellData;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Orders SDOSelectNode objects by ItemData.uiIndex ascending; the subindex is not consulted,
    /// so two nodes with the same index compare as equal.
    /// </summary>
    class SDOSourceComparer : IComparer
    {

        #region IComparer Members

        public int Compare(object x, object y)
        {
            // Direct casts: an argument that is not an SDOSelectNode throws InvalidCastException,
            // while null passes through and is handled below.
            SDOSelectNode xNode = (SDOSelectNode)x;
            SDOSelectNode yNode = (SDOSelectNode)y;

            // A null on either side is treated as equal instead of throwing.
            if (xNode == null || yNode == null)
                return 0;
            if (xNode.ItemData.uiIndex == yNode.ItemData.uiIndex)
                return 0;
            else if (xNode.ItemData.uiIndex < yNode.ItemData.uiIndex)
                return -1;
            else
                return 1;
        }

        #endregion
    }


    #region class EthercatSDOSelectModel
    /// <summary>
    /// Owns the column layout and node insertion for one TreeTableView; the online flag decides
    /// whether the fifth column is a read-only default or an editable value.
    /// </summary>
    internal class EthercatSDOSelectModel : AbstractTreeTableModel
    {
        private readonly TreeTableView _view;
        /// <summary>
        /// Fixed at construction; every node reads it through OnlineView to decide what column 4
        /// returns and whether it can be edited.
        /// </summary>
        private readonly bool _bOnlineView;


        internal bool OnlineView
        {
            get
            {
                return _bOnlineView;
            }
        }

        public EthercatSDOSelectModel(TreeTableView view, bool bOnlineView)
        {
            
            this._view = view;
            _bOnlineView = bOnlineView;
            
            //Adding the columns to TreeTableViewModel
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnIndexSubIndex, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);   
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnFlags, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);   
            base.UnderlyingModel.AddColumn(Strings.TreetableColumnType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,TextBoxTreeTableViewEditor.TextBox, false);
            // Column order must match SDOSelectNode's COLUMN_* constants 0 to 4; the fifth column
            // is COLUMN_DEFAULT in both modes, and only its header, renderer, editor and editable
            // flag differ.
            if (!_bOnlineView)
                base.UnderlyingModel.AddColumn(Strings.TreetableColumnDefault, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            else
                base.UnderlyingModel.AddColumn(Strings.TreetableColumnValue, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, MyGenericCellTreeTableViewEditor.Silent, true);
        }

        /// <summary>
        /// Creates a parentless node and registers it as a root; the finally block guarantees
        /// EndUpdate runs even if node construction or registration throws, so the view is never
        /// left in update mode.
        /// </summary>
        public SDOSelectNode AddSDORootNode(SDOITEM item)
        {  
            SDOSelectNode result = null;
            try
            {
                _view.BeginUpdate();
                result = new SDOSelectNode(item, this, null);
                base.UnderlyingModel.AddRootNode(result); 
                                
            }
            finally
            {
                _view.EndUpdate();
            }
            return result;
        }

        /// <summary>
        /// The node constructor has already appended itself to the parent's child list, so GetIndex
        /// returns its position (the last one) for the insert notification. The parent must be
        /// non-null, because it is dereferenced for that index.
        /// </summary>
        public SDOSelectNode AddSDOChild(SDOITEM item, SDOSelectNode parent)
        {
            SDOSelectNode result = null;
            try
            {
                _view.BeginUpdate();
                result = new SDOSelectNode(item, this, parent);    
                RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(result), result));
                
            }
            finally
            {
                _view.EndUpdate();
            }
            return result;
        }

      

        public TreeTableView View
        {
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// A change notification needs the node's position among its siblings; root nodes have no
        /// parent, so their position is looked up among the sentinel's children instead.
        /// </summary>
        public void RaiseChanged(SDOSelectNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");


            int nIndex;
            if (node.Parent != null)
                nIndex = node.Parent.GetIndex(node);
            else
                nIndex = base.UnderlyingModel.Sentinel.GetIndex(node);
            
            
            base.RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
        }


        /// <summary>
        /// Reacts to one option key only; any other option change, or a change without a key,
        /// returns at once.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Changed Converter
            if (e.OptionKey == null || e.OptionKey.Name != "{EFD5A0D8-B437-41b2-87B6-1D745A74AD55}")
                return;


            IConverterToIEC newConverter = GlobalOptionsHelper.GetCurrentConverterToIEC();
            System.Diagnostics.Debug.Assert(newConverter != null);

            // The sentinel holds the root nodes; each root's subtree is updated in turn.
            for (int i = 0; i < Sentinel.ChildCount; i++)
            {
                ChangeConverterRecursive(Sentinel.GetChild(i) as SDOSelectNode, newConverter);
            }

            // Text produced by the new converter may differ in length, so every column is refit to
            // its content.
            AdjustColumnWidths();

        }

        internal void AdjustColumnWidths()
        {
            for (int i = 0; i < _view.Columns.Count; i++)
            {  _view.AdjustColumnWidth(i, true); }
        }

        /// <summary>
        /// Subscribes to a static option store, so DetachEventHandlers must be called to stop
        /// notifications and release this model. Removal with a new delegate works because
        /// delegates compare by target and method.
        /// </summary>
        public void AttachEventHandlers()
        {
			APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionChanged);

        }
        public void DetachEventHandlers()
        {
			APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionChanged);
        }

        /// <summary>
        /// Post-order walk: children receive the converter before their parent. Only nodes with a
        /// non-null CurrentValue raise a change, because without one GetValue falls back to sValue,
        /// which does not depend on the converter.
        /// </summary>
        private void ChangeConverterRecursive(SDOSelectNode node, IConverterToIEC converter)
        {
            if (node != null)
            {
                foreach (SDOSelectNode child in node.ChildNodes)
                {
                    ChangeConverterRecursive(child, converter);
                }

                node.ConverterToIec = converter;
                if (node.CurrentValue != null)
                    RaiseChanged(node);
            }
        }

        public void ClearAll()
        {
            UnderlyingModel.ClearRootNodes();
        }
    }
    #endregion

    #region class DecimalCellTreeTableViewCellData
    /// <summary>
    /// Cell data useable with the EditCellTreeTableViewEditor.
    /// Value entered must be within a specified range. (Here of the decimal class. )
    /// </summary>
    public class DecimalCellTreeTableViewCellData : GenericCellTreeTableViewCellData
    {

        /// <summary>
        /// Parses cell text into a decimal; bSigned tells the parser whether a leading sign may be
        /// accepted.
        /// </summary>
        public delegate decimal DecimalValueConverter(string stValue, bool bSigned);

        private string _stValue;
        /// <summary>
        /// Inclusive bounds used by Validate and Trim.
        /// </summary>
        private decimal _dMin, _dMax;
        private bool _bSigned;
        private DecimalValueConverter _converter;


        public DecimalCellTreeTableViewCellData(string stValue, decimal dMin, decimal dMax, bool bSigned, DecimalValueConverter converter)
        {
            Initialize(stValue, dMin, dMax, bSigned, converter);
        }

        /// <summary>
        /// Unbounded variant: spans the full decimal range and uses the default parser.
        /// </summary>
        public DecimalCellTreeTableViewCellData(string stValue, bool bSigned)
        {
            Initialize(stValue, decimal.MinValue, decimal.MaxValue, bSigned, null);
        }

        /// <summary>
        /// A null converter falls back to DefaultConverter, so Validate and Trim always have a
        /// parser.
        /// </summary>
        private void Initialize(string stValue, decimal lMin, decimal lMax, bool bSigned, DecimalValueConverter converter)
        {
            _converter = converter;
            if (_converter == null)
                _converter = DefaultConverter;

            _stValue = stValue;
            _bSigned = bSigned;
            _dMin = lMin;
            _dMax = lMax;

        }

        public override GenericCellDataType Type
        {
            // Tells the property view to treat this cell as a Range64 value.
            get { return GenericCellDataType.Range64; }
        }

        /// <summary>
        /// To string returns the current or best value.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            try
            {
                // A null _stValue throws here, is caught, and yields an empty string.
                return _stValue.ToString();

            }
            catch { }
            return string.Empty;

        }

        public decimal Min
        {
            get { return _dMin; }
        }
        public decimal Max
        {
            get { return _dMax; }
        }
        public bool Signed
        {
            get { return _bSigned; }
        }

        /// <summary>
        /// True when the parsed value lies within [Min, Max]; with DefaultConverter, unparsable
        /// text throws FormatException instead of returning false.
        /// </summary>
        public bool Validate(string stValue)
        {
            decimal d = _converter(stValue, _bSigned);
            return d >= _dMin && d <= _dMax;
        }

        /// <summary>
        /// Clamps to the bounds and returns the clamped number as text; for example, with Min -128
        /// and Max 127, "300" becomes "127" and "-5" stays "-5".
        /// </summary>
        public string Trim(string stValue)
        {
            decimal d = _converter(stValue, _bSigned);
            if (d < _dMin)
                d = _dMin;
            
            else if (d > _dMax)
                d = _dMax;

            return d.ToString();
        }
        public string Value
        {
            get { return _stValue; }
        }

        public override int CompareTo(object obj)
        {
            // Compares display text, not numbers, so for example "10" sorts before "9".
            return this.ToString().CompareTo(obj.ToString());
        }

        #region Converter
        public DecimalValueConverter Converter
        {
            get { return _converter; }
        }


        /// <summary>
        /// Allows only surrounding whitespace and, when signed, a leading sign: " 42 " parses, "-5"
        /// parses only if bSigned is true, and "1.5" or "1,000" throw FormatException because the
        /// decimal point and thousands separators are not allowed.
        /// </summary>
        private decimal DefaultConverter(string stValue, bool bSigned)
        {
            System.Globalization.NumberStyles numberStyles = System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite;
            if (bSigned)
                numberStyles |= System.Globalization.NumberStyles.AllowLeadingSign;

            return decimal.Parse(stValue, numberStyles);

        }
        #endregion
    }
    #endregion


    #region class SDOSelectNode
    /// <summary>
    /// One row of the tree: wraps an SDOITEM, its parent and children, the value shown online, the
    /// last edited value, and the parsed IEC type.
    /// </summary>
    internal class SDOSelectNode : ITreeTableNode
    {

        /// <summary>
        /// Indices match the order in which the model's constructor adds columns; COLUMN_DEFAULT is
        /// the value column in the online view.
        /// </summary>
        private const int COLUMN_INDEX = 0;
        private const int COLUMN_NAME = 1;
        private const int COLUMN_FLAGS = 2;
        private const int COLUMN_TYPE = 3;
        private const int COLUMN_DEFAULT = 4;

        private readonly SDOITEM _node;
        private readonly EthercatSDOSelectModel _model;
        private IConverterToIEC _converterToIec;
        private readonly SDOSelectNode _parent;

        /// <summary>
        /// Filled only by child constructors; entries are never removed or reordered here.
        /// </summary>
        private readonly List<SDOSelectNode> _childNodes = new List<SDOSelectNode>();

        public SDOITEM ItemData
        {
            get { return _node; }
        }

        /// <summary>
        /// Shown in the online column; SetValue replaces it with WriteValue after an edit.
        /// </summary>
        public object CurrentValue { get; set; }
        /// <summary>
        /// Result of the most recent edit, converted from the cell text into the node's IEC type.
        /// </summary>
        public object WriteValue { get; set; }

        /// <summary>
        /// Set here only for write-only items; while it is null, GetColumnDefault returns null and
        /// IsEditable returns false.
        /// </summary>
        public ICompiledType CompiledType { get; set; }
        internal bool WriteOnly { get; set; }

        public SDOSelectNode(SDOITEM item, EthercatSDOSelectModel model, SDOSelectNode parent)
        {
            // Linking happens before anything else, so the caller can call parent.GetIndex on the
            // new node right after construction.
            if (parent != null)
                parent._childNodes.Add(this);

            _node = item;
            _model = model;
            _parent = parent;

            // Flags are compared case-insensitively with "wo". Such items get their type parsed
            // from sDataType and an empty CurrentValue, which is non-null, so the online cell can
            // be edited without ever reading a value.
            if (item.sFlags.ToLowerInvariant() == "wo")
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_node.sDataType, false, false, false, false);
                IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                CompiledType = parser.ParseTypeDeclaration();
                CurrentValue = string.Empty;
                WriteOnly = true;
            }

        }

        #region ITreeTableNode Members

        public object GetValue(int nColumnIndex)
        {            
            // Fetched on every call and used only for the index column; the value column formats
            // through _converterToIec.
            IConverterToIEC converter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.HexSuffix);

            switch (nColumnIndex)
            {
                case COLUMN_INDEX:
                    // An item with index 0 shows its name in the index column.
                    if (_node.uiIndex == 0)
                        return _node.sName;
                    else
                    {
                        string display;  
                        // A root with subindex 0 shows its index through the converter followed by
                        // ":16#00"; every other node shows ":" and its subindex.
                        if (_node.usSubIndex == 0 && _parent == null)
                              display = converter.GetInteger(_node.uiIndex, TypeClass.T_INT) + ":16#00";
                        
                        else
                            display = ":" + (converter.GetInteger(_node.usSubIndex, TypeClass.T_SINT));
                        return display;                        
                    }
               
                case COLUMN_NAME:
                    return _node.sName;
                case COLUMN_FLAGS:
                    return _node.sFlags;
                case COLUMN_TYPE:
                    return _node.sDataType;
                case COLUMN_DEFAULT:
                    // Online, any exception while building typed cell data is swallowed, and the
                    // raw sValue is shown instead, cut to its first 500 characters.
                    if (!_model.OnlineView)
                        return _node.sDefault;
                    else
                    {
                        object getColumnDefaultData = null;
                        try
                        {
                          getColumnDefaultData = GetColumnDefault();
                        }
                        catch
                        { }
                        if (getColumnDefaultData != null)
                            return getColumnDefaultData;
                        else 
                            return _node.sValue.Length > 500 ? _node.sValue.Substring(0, 500) : _node.sValue;
                    }
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Picks cell data by type. Arrays are checked first, then enum texts, then integers, so an
        /// integer item with enum texts appears as a choice list, not a number box.
        /// </summary>
        private object GetColumnDefault()
        {
            if (CurrentValue == null || CompiledType == null)
                return null;
        
            if (CompiledType.Class == TypeClass.T_ARRAY)
                return new StringCellTreeTableViewCellData(GetArrayData().ToString(), 0);
            else if (_node.htEnumTexts != null && _node.htEnumTexts.Count > 0)
                return new FixedChoiceCellTreeTableViewCellData(GetEnumData(), _node.htEnumTexts.Values);
            else if (!string.IsNullOrEmpty(_node.sDataType) && CompiledType.IsInteger)
            {
                // Refreshes sValue from CurrentValue, so the decimal cell below starts with the
                // current value's text.
                ParseCurrentValue();
                bool bSigned = false;

                // These long limits stay in effect when the type info does not implement
                // ITypeInfo3.
                decimal maxVal = long.MaxValue;
                decimal minVal = long.MinValue;

                bSigned = APEnvironment.LanguageModelMgr.TypeInfo.IsSigned(CompiledType.Class);
                if (APEnvironment.LanguageModelMgr.TypeInfo is ITypeInfo3)
                {
                    maxVal = ((APEnvironment.LanguageModelMgr.TypeInfo as ITypeInfo3).GetTypeRangeHigh(CompiledType.Class));
                    minVal = ((APEnvironment.LanguageModelMgr.TypeInfo as ITypeInfo3).GetTypeRangeLow(CompiledType.Class));
                }


                // RangeConverter is passed as the parser, so the cell's Validate and Trim parse
                // text as a literal of this node's type.
                return new DecimalCellTreeTableViewCellData(_node.sValue, minVal, maxVal, bSigned, RangeConverter);
            }
            
            else if (CompiledType.Class == TypeClass.T_REAL || CompiledType.Class == TypeClass.T_LREAL)
            {
                double maxVal = double.MaxValue;
                double minVal = double.MinValue;

                // REAL is limited to the float range; LREAL keeps the double range.
                if (CompiledType.Class == TypeClass.T_REAL)
                {
                    maxVal = (double)Single.MaxValue;
                    minVal = (double)Single.MinValue;
                }

                return new RealCellTreeTableViewCellData(_converterToIec.GetReal(CurrentValue, CompiledType.Class), minVal, maxVal, null);
            }
            else if (CompiledType.Class == TypeClass.T_STRING || CompiledType.Class == TypeClass.T_WSTRING)
                return new StringCellTreeTableViewCellData(_converterToIec.GetLiteralText(CurrentValue, CompiledType.Class), CompiledType.Size(null) - 1);
            else
                return _converterToIec.GetLiteralText(CurrentValue, CompiledType.Class);
        }

        /// <summary>
        /// Failures are swallowed and sValue keeps its previous text; an empty CurrentValue, such
        /// as the initial value of a write-only item, also leaves sValue unchanged.
        /// </summary>
        private void ParseCurrentValue()
        {
            try
            {
                if (!string.IsNullOrEmpty(CurrentValue.ToString()))
                    _node.sValue = _converterToIec.GetLiteralText(CurrentValue, CompiledType.Class);

            }
            catch
            {
            }
        }



        /// <summary>
        /// Returns the position of the entry whose key matches the value, using the same Hashtable
        /// enumeration as the Values passed to the choice cell, so the position lines up with that
        /// item list. If no key matches, it returns Count.
        /// </summary>
        private int GetEnumData()
        {
            int nSelection = 0;
            int value;
            // BOOL maps true to 1 and false to 0 so it can match integer keys.
            if (CompiledType.Class == TypeClass.T_BOOL)
                value = (bool)CurrentValue ? 1 : 0;
            else
            {
                IConverterFromIEC converterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                string stValue = _converterToIec.GetLiteralText(CurrentValue, CompiledType.Class);
                ConvertHelper.ConvertToInt32(converterFromIec, stValue, out value);

            }

            foreach (DictionaryEntry entry in _node.htEnumTexts)
            {
                // Keys are unboxed as int; a key of any other boxed type throws
                // InvalidCastException.
                if ((int)entry.Key == value)
                    break;
                nSelection++;
            }
            return nSelection;
        }

        /// <summary>
        /// Builds a bracketed, comma-separated list of element literals such as "[1,2,3]"; it stops
        /// adding elements once the text exceeds 500 characters but still closes the bracket.
        /// </summary>
        private LStringBuilder GetArrayData()
        {
            var sb = new LStringBuilder();
            sb.Append("[");

            object[] data = CurrentValue as object[];
            if (data != null)
                for (int i = 0; i < data.Length; ++i)
                {
                    if (i > 0)
                        sb.Append(",");
                    sb.Append(_converterToIec.GetLiteralText(data[i], CompiledType.BaseType.Class));
                    if (sb.Length > 500)
                        break;

                }
            sb.Append("]");
            return sb;

        }

        /// <summary>
        /// Scans the text "&lt;type class name&gt;#&lt;trimmed value&gt;" with the language
        /// scanner, so any integer literal form it accepts is read according to the node's type. A
        /// negative literal returns the negated magnitude; an illegal literal throws.
        /// </summary>
        private decimal RangeConverter(string stValue, bool bSigned)
        {
            IToken token;
            ulong value = 0;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(_node.sDataType, false, false, false, false);
            scanner.Initialize(CompiledType.Class + "#" + stValue.Trim());
            scanner.IncludeWhitespaces = true;

            scanner.GetNext(out token); // aktuelles/erstes Token holen

            if (token.Type == TokenType.INT_LITERAL)
            {
                bool bNegative;
                Operator op;
                bool bIllegalLiteral;
                scanner.GetInteger(token, out value, out bNegative, out op, out bIllegalLiteral);

                // The localized message reaches the caller, for example SetValue during an edit.
                if (bIllegalLiteral)
                    throw new System.ArgumentException(Strings.Error_Value_not_allowed);

                if (bNegative)
                    return -(decimal)value;

            }


            // When the first token is not an integer literal, the result is 0.
            return value;
        }

        public bool HasChildren
        {
            get
            {
                return ChildCount > 0;
            }
        }

        public int ChildCount
        {
            get
            {
                return _childNodes.Count;
            }
        }

        /// <summary>
        /// Only the value column accepts input. Each cell-data kind is tested in turn to produce
        /// WriteValue, which is then copied into CurrentValue; write-only nodes also raise a change
        /// so the row redraws.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == COLUMN_DEFAULT)
            {

                if (value != null)
                {
                    FixedChoiceCellTreeTableViewCellData fixedData = value as FixedChoiceCellTreeTableViewCellData;
                    if (fixedData != null)
                        FixedData(fixedData);


                    Range32CellTreeTableViewCellData IntData = value as Range32CellTreeTableViewCellData;
                    if (IntData != null)
                    {
                        bool bSigned = APEnvironment.LanguageModelMgr.TypeInfo.IsSigned(CompiledType.Class);
                        // The cell's text is re-parsed through RangeConverter, so WriteValue
                        // becomes a decimal.
                        WriteValue = RangeConverter(IntData.Value, bSigned);
                    }

                    DecimalCellTreeTableViewCellData IntDecData = value as DecimalCellTreeTableViewCellData;
                    if (IntDecData != null)
                    {
                        bool bSigned = APEnvironment.LanguageModelMgr.TypeInfo.IsSigned(CompiledType.Class);
                        WriteValue = RangeConverter(IntDecData.Value, bSigned);
                    }

                    // Real text is converted back through the literal converter, with
                    // CompiledType.Class as the target type.
                    RealCellTreeTableViewCellData realData = value as RealCellTreeTableViewCellData;
                    if (realData != null)
                    {
                        TypeClass typeClass;
                        object data;
                        (((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetConverterFromIEC() as IConverterFromIEC2).GetLiteralValue(realData.Value, out data, out typeClass, CompiledType.Class);
                        WriteValue = data;
                    }

                    StringCellTreeTableViewCellData stringData = value as StringCellTreeTableViewCellData;
                    if (stringData != null)
                        StringData(stringData);

                    // Keeps the shown value in step with the written value, so the next GetValue
                    // displays the edit.
                    CurrentValue = WriteValue;
                    if (WriteOnly)
                        _model.RaiseChanged(this);
                }
            }
        }

        /// <summary>
        /// Arrays are edited as string cells, so they are dispatched from here to ArrayData.
        /// </summary>
        private void StringData(StringCellTreeTableViewCellData stringData)
        {
            IConverterFromIEC2 converterFromIec = ((ILanguageModelManager)APEnvironment.LanguageModelMgr).GetConverterFromIEC() as IConverterFromIEC2;
            if (CompiledType.Class == TypeClass.T_STRING)
            {
                // Quotes are stripped from both ends and the text is rewrapped in single quotes,
                // so both abc and 'abc' become 'abc'; WSTRING does the same with double quotes.
                string stIEC = "'" + stringData.Value.Trim(new[] { '\''}) + "'";
                WriteValue = converterFromIec.GetSingleByteString(stIEC);
            }

            if (CompiledType.Class == TypeClass.T_WSTRING)
            {
                string stIEC = "\"" + stringData.Value.Trim(new[] { '"' }) + "\"";
                WriteValue = converterFromIec.GetDoubleByteString(stIEC);
            }

            if (CompiledType.Class == TypeClass.T_ARRAY)
            {
                ArrayData(stringData, converterFromIec);
            }
        }

        /// <summary>
        /// Handles one-dimensional arrays only. The size is upper bound minus lower bound plus one,
        /// so [0..3] gives 4.
        /// </summary>
        private void ArrayData(StringCellTreeTableViewCellData stringData, IConverterFromIEC2 conv)
        {
            var arrType = CompiledType as IArrayType;

            if (arrType == null || arrType.Dimensions == null || (arrType.Dimensions.Length != 1))
                return;

            bool bIsArrayBorder;

            int iArraySize = arrType.Dimensions[0].UpperBorderInt(out bIsArrayBorder, null) -
                                arrType.Dimensions[0].LowerBorderInt(out bIsArrayBorder, null) + 1;

            // Brackets are removed and the text is split on commas, so "[1,2]" yields "1" and "2".
            string[] arrValue = stringData.Value.Replace("[", "").Replace("]", "").Split(new[] { ',' });
            
            // Input with more elements than the array holds leaves WriteValue unchanged.
            if (arrValue.Length <= iArraySize & bIsArrayBorder)
            {
                var values = new object[iArraySize];

                for (int i = 0; i < arrValue.Length; ++i)
                {
                    TypeClass tcOut;
                    object val;
                    conv.GetLiteralValue(arrValue[i], out val, out tcOut, arrType.Base.Class);
                    // Each element is converted to the array's base type.
                    values[i] = val;
                }
                //fill with 0s up to arraySIze
                for (int i = arrValue.Length; i < iArraySize; ++i)
                {
                    TypeClass tcOut;
                    object val;
                    conv.GetLiteralValue("0", out val, out tcOut, arrType.Base.Class);
                    values[i] = val;
                }
                // Missing trailing elements are padded with "0" converted to the base type, so
                // "1,2" for a size of 4 gives {1,2,0,0}.
                WriteValue = values;
            }
        }

        /// <summary>
        /// Maps the selected text back to its key by comparing texts; if several entries share a
        /// text, the last one enumerated wins. BOOL keys become true only when the key's text is
        /// "1".
        /// </summary>
        private void FixedData(FixedChoiceCellTreeTableViewCellData fixedData)
        {
            string selectedValue = (string)fixedData.Items[fixedData.Selection];
            
            foreach (DictionaryEntry entry in _node.htEnumTexts)
            {
                if ((string)entry.Value == selectedValue)
                {
                    if (CompiledType.Class == TypeClass.T_BOOL)
                        WriteValue = entry.Key.ToString() == "1";
                    else
                        WriteValue = entry.Key;
                }
            }
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 when the node is not a child or is not an SDOSelectNode.
            return _childNodes.IndexOf(node as SDOSelectNode);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // An index at or beyond Count returns null; a negative index throws from the List
            // indexer.
            if (nIndex < _childNodes.Count)
                return _childNodes[nIndex];
            else
                return null;
        }

        /// <summary>
        /// Editable only in the value column, in the online view, when the flags contain an
        /// uppercase "W" (case-sensitive), and once CompiledType is known.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLUMN_DEFAULT)
            {
                if (_model.OnlineView && _node.sFlags.Contains("W"))
                {
                    if (CompiledType != null)
                    {
                        var classType = CompiledType.Class;

                        //ARRAY 
                        if (classType == TypeClass.T_ARRAY)
                        {
                            // Arrays of integers are editable; other arrays are judged by their
                            // base type's class below.
                            if (CompiledType.BaseType.IsInteger)
                                return true;
                           
                            classType = CompiledType.BaseType.Class;
                        }
                        
                        if (CompiledType.IsInteger || classType == TypeClass.T_BOOL || classType == TypeClass.T_STRING || classType == TypeClass.T_WSTRING || classType == TypeClass.T_REAL || classType == TypeClass.T_LREAL)
                            return true;
                        
                    }
                    
                }
            }
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        public List<SDOSelectNode> ChildNodes
        {
            get
            {
                return _childNodes;
            }
        }

        #region ConverterToIec
        /// <summary>
        /// GetColumnDefault dereferences this for real, string and fallback types; a null converter
        /// throws there, and GetValue catches the exception and shows the raw sValue instead.
        /// </summary>
        public IConverterToIEC ConverterToIec
        {
            get
            {
                return _converterToIec;
            }
            set
            {
                if (value != _converterToIec)
                {
                    _converterToIec = value;
                    
                }
            }
        }
        #endregion

        #endregion
    }
    #endregion
}
