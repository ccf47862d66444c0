/*
 * A dialog for choosing one or more parameters from a tree read from an XML object directory, or
 * for typing their IDN fields by hand, which returns them as PDO mapping entries or SDO startup
 * items. One SetFormData overload fills the controls from an existing item. LoadXMLFile then fills
 * the tree, filters it and switches the dialog between PDO mode and startup-value mode. A
 * GetFormData overload reads the result back after the dialog closes. The SetFormData overload for
 * PDOs must run before LoadXMLFile, because the tree filter reads _bReceivePDO. The event handlers
 * share _stDatatype, _htEnum and _bPDOMappable to keep length, value range, enum list and list
 * text box consistent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Engine;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Dialog for selecting Sercos IDN parameters.
    /// </summary>
    public class EthercatIDNSelect : Form
    {
        /// <summary>
        /// Tree model built by LoadXMLFile; it stays null until that call.
        /// </summary>
        private SercosIdnSelectModel _model;
        /// <summary>
        /// True means PDO mode, with a bit length of 1..64 and no value entry; false means
        /// startup-value mode, where the length snaps to multiples of 8.
        /// </summary>
        private bool _bPDOMappable;
        /// <summary>
        /// Current data type text, kept apart from the combo text; CalcValueMinMax and the
        /// GetFormData overloads read it instead of the control.
        /// </summary>
        private String _stDatatype = "";
        /// <summary>
        /// Default value of the last tree node accepted by the selection handler; it is copied into
        /// SDOITEM.sDefault.
        /// </summary>
        private String _stDefault = "";
        /// <summary>
        /// Picks the receive-PDO or transmit-PDO flag when filtering tree items; only the PDO
        /// SetFormData overload sets it.
        /// </summary>
        private bool _bReceivePDO = true;
        /// <summary>
        /// Value-to-text pairs for enum display; ShowEnum and _cbEnum_SelectedIndexChanged unbox
        /// every key as int.
        /// </summary>
        private SortedList _htEnum = new SortedList();
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTree;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numOffset;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _lblValue;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numLength;
        private System.Windows.Forms.Label _lblLength;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox _comboDataType;
        private System.Windows.Forms.Label label4;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numPSet;
        private System.Windows.Forms.RadioButton _rbPParam;
        private System.Windows.Forms.RadioButton _rbSParam;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private ErrorProvider errorProvider1;
        private ComboBox _cbEnum;
        private PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning _numValue;
        private CheckBox _ckbIsList;
        private TextBox _tbList;
        private ComboBox _cbChannel;
        private Label _lblChannels;

		public EthercatIDNSelect()
		{
			InitializeComponent();
			//set min and max of the NumericUpDownWarning
			_numOffset.Minimum = 0;
			_numOffset.Maximum = 4095;
			_numOffset.Increment = 100;
			_numPSet.Minimum = 0;
			_numPSet.Maximum = 7;
			_numPSet.Increment = 1;
			// Replaces the list with fixed elementary types; SetDataType and the selection handler
			// can still put other type names in the combo as free text.
			_comboDataType.Items.Clear();
			String[] data = new 	String[] {"BIT", "BOOL", "BYTE", "USINT", "SINT", "WORD", "UINT", "INT", "DWORD", "UDINT", "DINT", "LWORD", "ULINT", "LINT", "REAL", "LREAL"};
			_comboDataType.Items.AddRange(data);
		}

        /// <summary>
        /// Adjusts the width of the columns given the content.
        /// </summary>
        private void AdjustColumnWidths()
        {
            for (int iCnt = 0; iCnt < _parametersTree.Columns.Count; iCnt++)
            {
                _parametersTree.AdjustColumnWidth(iCnt, true);
            }
        }

		/// <summary>
		/// Each comma-separated item counts as one byte. For "1,2,3" there are 3 items, so uiSize
		/// is 24 and the result is "ARRAY [0..2] OF BYTE". An empty string still splits into one
		/// item and gives "ARRAY [0..0] OF BYTE" with size 8. The items are not checked here;
		/// CheckValues does that.
		/// </summary>
		internal static string CalcArrayDataType(string stValue, out uint uiSize)
		{
			char[] delimiters = new char[] { ',' };
			string[] split = stValue.Split(delimiters);
			uiSize = (uint)split.Length * 8;
			return "ARRAY [0.." + (split.Length -1).ToString() + "] OF BYTE";
		}

		#region Get FormData

		public void GetFormData(PDOITEMENTRY entry)
		{
			// Packs offset, P/S flag and parameter set into one IDN and stores its Bin encoding as
			// the index; the data type comes from _stDatatype, not the combo text.
			IDN data = new IDN();
            data.uiIDN = (ushort)_numOffset.Value;
            data.bPParameter = _rbPParam.Checked;
            data.usParamSet = (ushort)_numPSet.Value;
            entry.uiIndex = data.Bin;
            entry.uiSize = (uint)_numLength.Value;
            entry.sName = _tbName.Text;
            entry.sDataType = _stDatatype;
		}

		public void GetFormData(PDOITEMENTRY[] entries)
		{
			try
			{
				// Fills one entry per selected tree node, up to the array length; slots past the
				// selection count are left as they were.
				for (int i = 0; i < entries.Length; i++)
				{
					IdnSelectNode node = GetSelectedNode(i);		
					if (node != null)
					{
						entries[i] = new PDOITEMENTRY();
						entries[i].uiIndex = node.ItemData.uiIndex;
						entries[i].uiSize = node.ItemData.uiSize;
						entries[i].sName = node.ItemData.sName;
						entries[i].sDataType = node.ItemData.sDataType;
					}
				}
			}
            catch (Exception ex)
			{
				// An exception stops the loop and leaves the entries filled so far in place.
				Trace.TraceError(ex.Message);
			}
		}

		public void GetFormData(SDOITEM sdoitem)
		{
			IDN data = new IDN();
			data.uiIDN = (ushort)_numOffset.Value;
			data.bPParameter = _rbPParam.Checked;
			data.usParamSet = (ushort)_numPSet.Value;
			sdoitem.uiIndex = data.Bin;
			// In list mode the size and the array type are derived from the comma list, and
			// complete access is set.
			if (_ckbIsList.Checked) 
			{
				sdoitem.sValue = _tbList.Text;
			    sdoitem.sDataType = CalcArrayDataType(sdoitem.sValue, out sdoitem.uiSize);
                sdoitem.bCompleteAccess = true;
			}
			else
			{
				// In scalar mode the numeric value is stored as decimal text and the shared enum
				// table is attached.
				sdoitem.sValue = _numValue.Value.ToString();
				sdoitem.uiSize = (uint) _numLength.Value;
                sdoitem.htEnumTexts = _htEnum;
                sdoitem.sDataType = _stDatatype;
                sdoitem.bCompleteAccess = false;
			}
			// For REAL or LREAL the text box value wins over the numeric value, because
			// _ckbIsList_CheckedChanged shows the text box for these types. This test reads
			// _stDatatype even in list mode.
			if (_stDatatype.ToLowerInvariant().Contains("real")) 
				sdoitem.sValue = _tbList.Text;
			sdoitem.sName = _tbName.Text;
			sdoitem.sDefault = _stDefault;
			// The combo only has items when SercosChannel got more than one channel; otherwise
			// iSercosChannel keeps whatever the item had.
			if (_cbChannel.Items.Count > 0)
				sdoitem.iSercosChannel = _cbChannel.SelectedIndex;
		}

		public void GetFormData(List<SDOITEM> liSdos)
		{
			try
			{
				// Appends one SDOITEM per selected node, starting each value at the node's
				// default; all of them get the same channel.
				for (int i = 0; i < _parametersTree.SelectedNodes.Count; i++)
				{
					IdnSelectNode node = GetSelectedNode(i);		
					if (node != null)
					{
						SDOITEM sdo = new SDOITEM();

						sdo.uiIndex = node.ItemData.uiIndex;
						sdo.uiSize = node.ItemData.uiSize;
						sdo.sName = node.ItemData.sName;
						sdo.sDataType = node.ItemData.sDataType;
						sdo.sDefault = node.ItemData.sDefault;
						sdo.sValue = node.ItemData.sDefault;
						sdo.htEnumTexts = node.ItemData.htEnumTexts;
						if (_cbChannel.Items.Count > 0)
							sdo.iSercosChannel = _cbChannel.SelectedIndex;
						liSdos.Add(sdo);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
		}

		#endregion

		public void SetFormData(PDOITEMENTRY entry, bool bReceivePDO)
		{
			// Switches to PDO mode: multi-select on, list and value controls hidden.
			_bPDOMappable = true;

            _parametersTree.MultiSelect = true;
            _tbList.Visible = false;

			_numLength.Increment = 1;
			_numValue.Minimum = Int32.MinValue;
			_numValue.Maximum = Int32.MaxValue;
			_numValue.Increment = 100;
            _numValue.Visible = false;
            _lblValue.Visible = false;
            _cbEnum.Visible = false;
            _ckbIsList.Visible = false;
			
			// A count of 1 hides the channel controls and adds no items.
			SercosChannel(0, 1);

			_bReceivePDO = bReceivePDO;
			try
			{
				IDN id = new IDN();
				// The index is cut to 16 bits and decoded back into offset, P/S flag and parameter
				// set.
				id.Bin = (ushort)entry.uiIndex;
				_numOffset.Value = (decimal)id.uiIDN;
				_numPSet.Value = (decimal)id.usParamSet;
				_rbPParam.Checked = id.bPParameter;
				_rbSParam.Checked = !id.bPParameter;
				_tbName.Text = entry.sName;
				_numLength.Minimum = 1;
				_numLength.Maximum = 64;
				// A size of 0 keeps the current length.
				if (entry.uiSize > 0)
				{
					_numLength.Value = (decimal)entry.uiSize;
				}
				_stDatatype = entry.sDataType;
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
			// This runs outside the try, so the type is shown even if decoding failed. If it
			// selects a list entry, _comboDataType_SelectedIndexChanged recomputes the length from
			// the type and can replace entry.uiSize.
			SetDataType(entry.sDataType);
			this.label4.Visible = true;
		}

		public void SetFormData(SDOITEM sdoitem, int iNbrSercosChannels)
		{
			IConverterFromIEC convtodez = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            _parametersTree.MultiSelect = true;
			
			// Startup-value mode uses lengths of 8..32 bits in byte steps.
			_numLength.Increment = 8;
			_numValue.Minimum = Int32.MinValue;
			_numValue.Maximum = Int32.MaxValue;
			_numValue.Increment = 100;
			
			SercosChannel(sdoitem.iSercosChannel, iNbrSercosChannels);
			
			_stDatatype = sdoitem.sDataType;
			try
			{
				IDN id = new IDN();
				id.Bin = (ushort)sdoitem.uiIndex;
				_numOffset.Value = (decimal)id.uiIDN;
				_numPSet.Value = (decimal)id.usParamSet;
				_rbPParam.Checked = id.bPParameter;
				_rbSParam.Checked = !id.bPParameter;
				_tbName.Text = sdoitem.sName;
				_numLength.Minimum = 8;
                _numLength.Maximum = 32;
				// The size is clamped into 8..32 and written back into the caller's item; for
				// example 64 becomes 32 and 4 becomes 8.
				if (sdoitem.uiSize < 8)
				{
					sdoitem.uiSize = 8;
				}
                if (sdoitem.uiSize > 32)
				{
					sdoitem.uiSize = 32;
				}
                _numLength.Value = (decimal)sdoitem.uiSize;
			}
			catch
			{
				_numOffset.Value = 0;
				_numLength.Value = 1;
			}

			// The value range is set for the type before the value is loaded, so SetNumValue is
			// not clamped against a stale range.
			CalcValueMinMax();
			try
			{
				if (sdoitem.bCompleteAccess)
				{
					// Checking the box fires _ckbIsList_CheckedChanged, which shows the list text
					// box.
					_ckbIsList.Checked = true;
                    _tbList.Text = sdoitem.sValue;
				}
				else
				{
					_tbList.Visible = false;
                    SetNumValue(sdoitem, convtodez);
				}
			}
			catch
			{
				_numValue.Value = 0;
			}

			SetDataType(sdoitem.sDataType);
			// The SortedList object is shared with the caller's item, not copied, so the later
			// Clear and Add calls change the caller's table too; null becomes a new empty list.
			_htEnum = sdoitem.htEnumTexts ?? new SortedList();
			label4.Visible = false;
            // An unchecked box raises no CheckedChanged, so the handler is called directly to set
            // up the enum or value display.
            if(!_ckbIsList.Checked)
            {
                this._ckbIsList_CheckedChanged(this, null);
            }
			// REAL values are kept as text because the numeric control is hidden for them.
			if (sdoitem.sDataType != null && sdoitem.sDataType.ToLowerInvariant().Contains("real")) 
				_tbList.Text = sdoitem.sValue;
        }

        internal void SetNumValue(SDOITEM sdoitem, IConverterFromIEC convtodez)
        {
            try
            {
                // The value starts at 0, so a null item or an empty value leaves it at 0.
                _numValue.Value = 0;

                if (!string.IsNullOrEmpty(sdoitem != null ? sdoitem.sValue : null)) //#1613: crash on debugging: value may be null
                    SetNumValueInner(sdoitem, convtodez);
            }
            catch
            {
                // The fallback writes 0 only when 0 lies inside the current range.
                if (_numValue.Maximum >= 0 && _numValue.Minimum <= 0)
                    _numValue.Value = 0;
            }
        }
        
        internal void SetNumValueInner(SDOITEM sdoitem, IConverterFromIEC convtodez)
        {
            bool bOnlySigned = false;
            bool bOnlyBool = false;

            // The declared type selects the conversion: SINT, INT, DINT and LINT go through Int32,
            // BOOL and BIT accept "true"/"false", and all others go through UInt32.
            if (!string.IsNullOrEmpty(sdoitem.sDataType))
            {
                IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(sdoitem.sDataType, false, false, false, false);
                IParser pars = APEnvironment.LanguageModelMgr.CreateParser(scan) as IParser2;
                ICompiledType t = pars.ParseTypeDeclaration();

                if (t.Class == TypeClass.SInt || t.Class == TypeClass.Int || t.Class == TypeClass.DInt || t.Class == TypeClass.LInt)
                {
                    bOnlySigned = true;
                }
                else if (t.Class == TypeClass.Bool || t.Class == TypeClass.Bit)
                {
                    bOnlyBool = true;
                }
            }

            bool tmpbool;
            // Boolean text that bool.TryParse rejects, such as "1", falls through to the unsigned
            // branch because bOnlySigned is false.
            if (bOnlyBool && bool.TryParse(sdoitem.sValue, out tmpbool))
            {
                _numValue.Value = tmpbool ? 1 : 0;
            }
            else if (!bOnlySigned)
            {
                uint res = 0;
                ConvertHelper.ConvertToUInt32(convtodez, sdoitem.sValue, out res);
                _numValue.Value = res;
            }
            else
            {
                int res = 0;
                ConvertHelper.ConvertToInt32(convtodez, sdoitem.sValue, out res);
                _numValue.Value = res;
            }
        }

        internal void SetDataType(string stDataType)
		{
			// A name not in the list leaves SelectedItem null and is shown as free text; null
			// selects the first item, BIT. Changing the selection fires
			// _comboDataType_SelectedIndexChanged.
			if (stDataType != null)
			{
				_comboDataType.SelectedItem = stDataType;
				if (_comboDataType.SelectedItem == null)
				{
					_comboDataType.Text = stDataType;
				}
			}
			else
			{
				_comboDataType.SelectedIndex = 0;
			}
			_comboDataType.Visible = true;
		}

		internal void SercosChannel(int iSercosChannel, int iNbrSercosChannels)
		{
			// Channels are shown as letters from 'A'; with 3 channels the items are A, B and C,
			// and channel 1 selects B. A channel number outside the count selects nothing.
			if (iNbrSercosChannels > 1)
			{
				_lblChannels.Visible = true;
				_cbChannel.Visible = true;
				for(int i=0; i<iNbrSercosChannels; i++)
				{
					char cChannel = (char)('A' + i);
					int iIndexNew = _cbChannel.Items.Add(cChannel);
					if (iSercosChannel == i)
					{
						_cbChannel.SelectedIndex = iIndexNew;
					}
				}
			}
			else
			{
				_lblChannels.Visible = false;
				_cbChannel.Visible = false;
			}
		}

		public void LoadXMLFile(XMLFileHelper helper, bool bPDOMappable)
		{
			_model = new SercosIdnSelectModel(this._parametersTree);
			_parametersTree.Model = _model;
            // The directory maps a category key to its items; the first item of each category
            // serves as that category's root node.
            LDictionary<uint, LList<SDOITEM>> id = helper.CreateObjectDirectoryFromXML();
		    if (id == null)
		        return;
		    foreach (var category in id)
		    {
		        LList<SDOITEM> curCategory = category.Value;
		        if (curCategory.Count > 0)
		        {
		            IdnSelectNode root = null;
		            for (int i = 0; i < curCategory.Count; i++)
		            {
		                SDOITEM idn = curCategory[i];
		                bool bAddIdn = false;
		                // The filter keeps mappable receive or transmit items in PDO mode and
		                // writable items otherwise; the selection handler repeats the same test.
		                if (bPDOMappable)
		                {
		                    if (_bReceivePDO)
		                    {
		                        if (idn.bIsMappable && idn.bIsReceivePDO)
		                            bAddIdn = true;
		                    }
		                    else if (idn.bIsMappable && idn.bIsTransmitPDO)
		                        bAddIdn = true;
		                }
		                else if (idn.bIsWritable)
		                    bAddIdn = true;

		                if (bAddIdn)
		                {
		                    if (i == 0)
		                    {
		                        root = _model.AddIDNRootNode(curCategory[0]);
		                    }
		                    else
		                    {
		                        // The root is always the category's first item, even if that item
		                        // fails the filter. With [A not writable, B writable] in startup
		                        // mode, A becomes the root and B its child, and clicks on A are
		                        // then ignored.
		                        if (root == null)
		                            root = _model.AddIDNRootNode(curCategory[0]);
		                        if (root != null)
		                            _model.AddIDNChild(idn, root);
		                    }
		                }
		            }
		        }
		    }
		    // Nothing is sorted when the directory is empty.
		    if (id.Count > 0)
				this._model.Sort(null, true, new IdnSourceComparer());
			AdjustColumnWidths();
			// The mode flag is set only after filling, since the loop uses the parameter directly.
			_bPDOMappable = bPDOMappable;
			// adjust form appearance to given purpose
			if (_bPDOMappable)
			{
                _numValue.Visible = false;
                _lblValue.Visible = false;
				_numLength.Visible = true;
				_lblLength.Visible = true;
				_numLength.Increment = 1;
                _cbEnum.Visible = false;
			}
			else
			{
                _numValue.Visible = true;
                _lblValue.Visible = true;
                _numLength.Visible = true;
				_numLength.Increment = 8;
				_lblLength.Visible = true;
                _cbEnum.Visible = false;
			}
		}
		
		/// <summary>
		/// Returns the first selected node, or null when nothing is selected or the node is not an
		/// IdnSelectNode.
		/// </summary>
		private IdnSelectNode GetSelectedNode()
		{
			if (_parametersTree.SelectedNodes.Count == 0)
				return null;
			TreeTableViewNode node = (TreeTableViewNode)_parametersTree.SelectedNodes[0];
			return _parametersTree.GetModelNode(node) as IdnSelectNode;
		}
		
		/// <summary>
		/// Returns null for an index at or past the selection count.
		/// </summary>
		private IdnSelectNode GetSelectedNode(int iIndex)
		{
			if (iIndex >= _parametersTree.SelectedNodes.Count)
				return null;
			TreeTableViewNode node = (TreeTableViewNode)_parametersTree.SelectedNodes[iIndex];
			return _parametersTree.GetModelNode(node) as IdnSelectNode;
		}

		public int GetNumberSelected()
		{
			return _parametersTree.SelectedNodes != null ? _parametersTree.SelectedNodes.Count : 0;
		}

		private void CalcValueMinMax()
		{
			try
			{
				// With no type, the range covers both signed and unsigned values of the bit
				// length; for 8 bits it runs from -128 to 255.
				if ((_stDatatype == null) || (_stDatatype == ""))
				{
					byte iBitlen = (byte)_numLength.Value;
					long uiMax = 1L << iBitlen;
					long uiFaktor = 1L << (iBitlen - 1);
					_numValue.Maximum = uiMax - 1;
					_numValue.Minimum = -uiFaktor;
				}
				else
				{
					IScanner Scanner = APEnvironment.LanguageModelMgr.CreateScanner(_stDatatype, false, false, false, false);
					ICompiledType t = (APEnvironment.LanguageModelMgr.CreateParser(Scanner) as IParser2).ParseTypeDeclaration();

                    // For typed values, BOOL gets 0..1, REAL and LREAL get the full decimal range,
                    // and other types get their range from the type info. If the type info lacks
                    // ITypeInfo3, the range stays as it was.
                    ITypeInfo3 typeInfo = APEnvironment.LanguageModelMgr.TypeInfo as ITypeInfo3;
                    if (typeInfo != null)
                    {
                        switch (t.Class)
                        {
                            case TypeClass.Bool:
                                _numValue.Minimum = 0;
                                _numValue.Maximum = 1;
                                break;
                            case TypeClass.Real:
                            case TypeClass.LReal:
                                _numValue.Minimum = Decimal.MinValue;
                                _numValue.Maximum = Decimal.MaxValue;
                                break;
                            default:
                                _numValue.Maximum = (decimal)typeInfo.GetTypeRangeHigh(t.Class);
                                _numValue.Minimum = (decimal)typeInfo.GetTypeRangeLow(t.Class);
                                break;
                        }
                    }
				}
				// The current value is clamped into the new range.
				_numValue.Value = Math.Max(_numValue.Value, _numValue.Minimum);
				_numValue.Value = Math.Min(_numValue.Value, _numValue.Maximum);
			}
			catch
			{ }
		}

		private void _numLength_ValueChanged(object sender, EventArgs e)
		{
			// In startup mode the length is rounded down to a whole byte, so 20 becomes 16.
			// Writing Value here raises ValueChanged once more, but the second pass finds a
			// multiple of 8 and changes nothing.
			if (!_bPDOMappable)
			{
                int iFactor = (int)_numLength.Value / 8;
                _numLength.Value = iFactor * 8;
			}
			CalcValueMinMax();
		}

        private void _comboDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _stDatatype = _comboDataType.SelectedItem.ToString();
            string stDatatype = _stDatatype.ToUpperInvariant();
            // BOOL and BIT are one bit, or one byte in startup mode. Other types take their byte
            // size times 8; for example, DWORD gives 32.
            if ((stDatatype == "BOOL") || (stDatatype == "BIT"))
            {
                _numLength.Value = _bPDOMappable ? 1 : 8;
            }
            else
            {
                try
                {
                    IScanner Scanner = APEnvironment.LanguageModelMgr.CreateScanner(_stDatatype, false, false, false, false);
                    ICompiledType t = (APEnvironment.LanguageModelMgr.CreateParser(Scanner) as IParser2).ParseTypeDeclaration();
                    // Size gives bytes, so the bit length is that times 8; setting it fires
                    // _numLength_ValueChanged, which recomputes the value range. A type that fails
                    // to parse leaves the length as it was.
                    _numLength.Value = t.Size(null) * 8;
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
        }

        private void ShowEnum()
        {
            // Texts are listed in key order, and the entry whose key equals the current numeric
            // value is selected.
            if (_htEnum != null && _htEnum.Count > 0)
            {
                _cbEnum.Visible = true;
                _numValue.Visible = false;
                int iIndex = 0;
                _cbEnum.Items.Clear();
                foreach (DictionaryEntry entry in _htEnum)
                {
                    _cbEnum.Items.Add(entry.Value);
                    if ((decimal)(int)entry.Key == _numValue.Value)
                        _cbEnum.SelectedIndex = iIndex;
                    iIndex++;
                }
            }
            else
            {
                // An empty or null table is replaced by an empty one. Only startup mode restores
                // the numeric field; PDO mode leaves visibility as it was.
                _htEnum = new SortedList();
                if (!_bPDOMappable)
                {
                    _cbEnum.Visible = false;
                    _numValue.Visible = true;
                }
            }
        }

        private void _cbEnum_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The chosen text is mapped back to its key; if several keys share a text, the last
            // one wins.
            foreach (DictionaryEntry entry in _htEnum)
            {
                if ((string)entry.Value == _cbEnum.Text)
                    _numValue.Value = (decimal)(int)entry.Key;
            }
        }

        private void _btOK_Click(object sender, EventArgs e)
        {
            bool fail = false;
            string datatype = string.Empty;
            // In list mode the type is left empty, so CheckValues tests the text as a byte list
            // and the type check is skipped.
            if(!_ckbIsList.Checked)
            {
                datatype = _comboDataType.Text;
            }
            if (_tbList.Visible && !CheckValues(this._tbList.Text, datatype))
            {
                this.errorProvider1.SetError(this._tbList, Strings.Error_Value_not_allowed);
                fail = true;
            }
            else
            {
                this.errorProvider1.SetError(this._tbList, null);
            }
            if (!string.IsNullOrEmpty(datatype) && !ETCHelper.CheckDataType(datatype))
            {
                this.errorProvider1.SetError(this._comboDataType, Strings.Error_Value_not_allowed);
                fail = true;
            }
            else
            {
                this.errorProvider1.SetError(this._comboDataType, null);
            }
            // The dialog closes with OK only when both checks pass; Cancel gets its result from
            // the designer setting.
            if (!fail)
            {
                Close();
                DialogResult = DialogResult.OK;
            }
        }

        private void _parametersTree_SelectionChanged(object sender, EventArgs e)
		{
			IdnSelectNode selectedNode = GetSelectedNode();
            // Unchecking first returns to scalar mode; this fires CheckedChanged if the box was
            // checked.
            _ckbIsList.Checked = false;
            // With several nodes selected the single-item fields are locked, since the list
            // overload of GetFormData reads each node's own data.
            if (_parametersTree.SelectedNodes.Count > 1)
            {
                _numOffset.Enabled = false;
                _numValue.Enabled = false;
                _tbName.Enabled = false;
                _numLength.Enabled = false;
                _comboDataType.Enabled = false;
            }
            else
            {
                _numOffset.Enabled = true;
                _tbName.Enabled = true;
                _numLength.Enabled = true;
                if (_bPDOMappable)
                {
                    _comboDataType.Enabled = true;
                    _comboDataType.Visible = true;
                    _numValue.Enabled = false;
                    _numValue.Visible = false;
                }
                else
                {
                    _numValue.Enabled = true;
                    _numValue.Visible = true;
                    _comboDataType.Enabled = true;
                    _comboDataType.Visible = true;
                }
            }
			if (selectedNode != null)
			{
                bool bSelectable = false;
                if (_bPDOMappable)
                {
                    if (_bReceivePDO)
                    {
                        if (selectedNode.ItemData.bIsMappable && selectedNode.ItemData.bIsReceivePDO)
                            bSelectable = true;
                    }
                    else if (selectedNode.ItemData.bIsMappable && selectedNode.ItemData.bIsTransmitPDO)
                        bSelectable = true;
                }
                else if (selectedNode.ItemData.bIsWritable)
                    bSelectable = true;

                if (bSelectable)
                {
                    IConverterFromIEC convtodez = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    // A size of 0 with a named type stops here with an error and leaves the fields
                    // unchanged.
                    if (selectedNode.ItemData.uiSize == 0 && selectedNode.ItemData.sDataType != "")    // cannot handle array of types
                    {
                        APEnvironment.MessageService.Error(PELTELOR.ElreVia.Ethercat.Strings.UnsupportedDatatype, "UnsupportedDatatype");
                        return;
                    }
                    IDN id = new IDN();
                    id.Bin = (ushort)selectedNode.ItemData.uiIndex;
                    _numOffset.Value = (decimal)id.uiIDN;
                    _numPSet.Value = (decimal)id.usParamSet;
                    _rbPParam.Checked = id.bPParameter;
                    _rbSParam.Checked = !id.bPParameter;
                    // The node size is clamped into the current length range; in startup mode 64
                    // becomes 32 and 1 becomes 8.
                    if (selectedNode.ItemData.uiSize >= _numLength.Minimum && selectedNode.ItemData.uiSize <= _numLength.Maximum)
                    {
                        _numLength.Value = (decimal)selectedNode.ItemData.uiSize;
                    }
                    else
                    {
                        if (selectedNode.ItemData.uiSize < _numLength.Minimum)
                            _numLength.Value = _numLength.Minimum;
                        else
                            _numLength.Value = _numLength.Maximum;
                    }
                    _tbName.Text = selectedNode.ItemData.sName;
                    _stDefault = selectedNode.ItemData.sDefault;
                    // ETCHelper normalizes the type from the node's type and size; a type not in
                    // the list is shown as free text.
                    _stDatatype = ETCHelper.CheckDataType(selectedNode.ItemData.sDataType, selectedNode.ItemData.uiSize);
                    if (_comboDataType.Items.Contains(_stDatatype))
                        _comboDataType.SelectedItem = _stDatatype;
                    else
                        _comboDataType.Text = _stDatatype;
                    _comboDataType.SelectedItem = _stDatatype;
                    // The range is recomputed before the default is loaded, so the default is
                    // checked against the node's type.
                    CalcValueMinMax();
                    try
                    {
                        string defaultValue = _stDefault;
                        // An uppercase "0X" prefix is rewritten to IEC "16#", so "0X1F" becomes
                        // "16#1F"; any default that fails to convert falls back to 0.
                        if (defaultValue.Contains("0X")) // hex
                        {
                            defaultValue = defaultValue.Replace("0X", "16#");
                        }
                        if (defaultValue != "")
                        {
                            uint res = 0;
                            ConvertHelper.ConvertToUInt32(convtodez, defaultValue, out res);
                            _numValue.Value = res;
                        }
                        else
                            _numValue.Value = 0;
                    }
                    catch
                    {
                        _numValue.Value = 0;
                    }
                    // The node's enum table then replaces the numeric field with the enum combo
                    // when it has entries.
                    _htEnum = selectedNode.ItemData.htEnumTexts;
                    ShowEnum();
                }
            }
		}

        private void _ckbIsList_CheckedChanged(object sender, EventArgs e)
        {
            // REAL types always use the text box, because the numeric control cannot take their
            // values.
            bool bNoDec = _comboDataType.Text.ToLowerInvariant().Contains("real");
            _numLength.Enabled = !_ckbIsList.Checked;
            _tbList.Visible = _ckbIsList.Checked | bNoDec;
            _comboDataType.Enabled = !_ckbIsList.Checked;
            if (!bNoDec && !_ckbIsList.Checked )
            {
                // Leftover array text from list mode is cleared so scalar mode starts without a
                // type.
                if (_comboDataType.Text.ToLowerInvariant().Contains("array"))
                {
                    _comboDataType.Text = string.Empty;
                }
                _stDatatype = _comboDataType.Text;
                if ((_stDatatype.ToLowerInvariant() == "bool") || (_stDatatype.ToLowerInvariant() == "bit"))
                {
                    // An empty table gets False/True for BOOL and BIT; _comboDataType_TextChanged
                    // clears it again when the type moves away from them.
                    if (_htEnum.Count == 0)
                    {
                        _htEnum.Add(0, "False");
                        _htEnum.Add(1, "True");
                    }
                }
                ShowEnum();
            }
            else
            {
                // For list or REAL mode the text is revalidated and the enum and numeric controls
                // are hidden. Clearing _htEnum also empties any SortedList shared with an SDOITEM
                // or a tree node.
                this._tbList_TextChanged(sender, e);

                _numValue.Visible = false;
                _cbEnum.Visible = false;
                _htEnum.Clear();
            }
        }

        private void _tbList_TextChanged(object sender, EventArgs e)
        {
            string datatype = string.Empty;
            if (!_ckbIsList.Checked)
            {
                datatype = _comboDataType.Text;
            }
            else
            {
                // In list mode the type text follows what is typed, so "1,2" sets "ARRAY [0..1] OF
                // BYTE". Validation then uses an empty type, which means the byte-list check.
                uint size = 0;
                this._comboDataType.Text = CalcArrayDataType(_tbList.Text, out size);
            }
            if (!CheckValues(this._tbList.Text, datatype))
            {
                this.errorProvider1.SetError(this._tbList, Strings.Error_Value_not_allowed);
            }
            else
            {
                this.errorProvider1.SetError(this._tbList, null);
            }
        }
        
        internal static bool CheckValues(string stValues, string stDataType)
        {
            try
            {
                // REAL text is checked as one double, without splitting on commas.
                if (stDataType.ToLowerInvariant().Contains("real"))
                {
                    double dValue;
                    if (!ConvertHelper.ConvertToDouble(APEnvironment.LanguageModelMgr.GetConverterFromIEC(), stValues, out dValue))
                    {
                        return false;
                    }
                }
                else
                {
                    IConverterFromIEC convtodez = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    char[] delimiters = new char[] { ',' };
                    string[] split = stValues.Split(delimiters);
                    // Any '.' rejects the whole list, so "1.5" fails here. Each comma item must
                    // convert to a byte, and an empty item is passed to the converter as it is.
                    if ((split.Length == 0) || (stValues.Contains(".")))
                        return false;
                    for(int index=0; index < split.Length; index++)
                    {
                        string stValue = split[index];
                        byte data = 0;
                        if (!ConvertHelper.ConvertToByte(convtodez, stValue, out data))
                        {
                            return false;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception, such as one from a null type, counts as invalid.
                Trace.TraceError(ex.Message);
                return false;
            }

            return true;
        }

        private void _comboDataType_TextChanged(object sender, EventArgs e)
        {
            // An invalid type is flagged and _stDatatype keeps its previous value.
            if (!ETCHelper.CheckDataType(this._comboDataType.Text))
            {
                this.errorProvider1.SetError(this._comboDataType, Strings.Error_Value_not_allowed);
            }
            else
            {
                this.errorProvider1.SetError(this._comboDataType, null);
                // This reads the previous type, so the False/True pairs added for BOOL or BIT are
                // removed when switching to another type.
                if ((_stDatatype.ToLowerInvariant() == "bool") || (_stDatatype.ToLowerInvariant() == "bit"))
                {
                    if (_htEnum.Count != 0)
                    {
                        _htEnum.Clear();
                    }
                }
                _stDatatype = this._comboDataType.Text;
                this.CalcValueMinMax();
                // Only startup mode refreshes the list, enum and value display for the new type.
                if(!this._bPDOMappable)
                {
                    this._ckbIsList_CheckedChanged(sender, e);
                }
            }
        }

        #region Windows Form Designer generated code
		/// <summary>
		/// Owns errorProvider1 so Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout and texts come from the form's resources. The event wiring for the tree
		/// selection, OK button, length, data type combo, enum combo, list box and list text is set
		/// up here. The constructor overrides some of the ranges set here.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthercatIDNSelect));
            this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._lblValue = new System.Windows.Forms.Label();
            this._numOffset = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._numLength = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._lblLength = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._comboDataType = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._numPSet = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._rbPParam = new System.Windows.Forms.RadioButton();
            this._rbSParam = new System.Windows.Forms.RadioButton();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._cbEnum = new System.Windows.Forms.ComboBox();
            this._numValue = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._ckbIsList = new System.Windows.Forms.CheckBox();
            this._tbList = new System.Windows.Forms.TextBox();
            this._cbChannel = new System.Windows.Forms.ComboBox();
            this._lblChannels = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._numOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numValue)).BeginInit();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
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
            this._parametersTree.SelectionChanged += new System.EventHandler(this._parametersTree_SelectionChanged);
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _lblValue
            // 
            resources.ApplyResources(this._lblValue, "_lblValue");
            this._lblValue.Name = "_lblValue";
            // 
            // _numOffset
            // 
            resources.ApplyResources(this._numOffset, "_numOffset");
            this._numOffset.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numOffset.Name = "_numOffset";
            this._numOffset.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // _numLength
            // 
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numLength.Name = "_numLength";
            this._numLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numLength.ValueChanged += new System.EventHandler(this._numLength_ValueChanged);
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
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _comboDataType
            // 
            resources.ApplyResources(this._comboDataType, "_comboDataType");
            this._comboDataType.Name = "_comboDataType";
            this._comboDataType.SelectedIndexChanged += new System.EventHandler(this._comboDataType_SelectedIndexChanged);
            this._comboDataType.TextChanged += new System.EventHandler(this._comboDataType_TextChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _numPSet
            // 
            resources.ApplyResources(this._numPSet, "_numPSet");
            this._numPSet.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numPSet.Name = "_numPSet";
            this._numPSet.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // _rbPParam
            // 
            resources.ApplyResources(this._rbPParam, "_rbPParam");
            this._rbPParam.Name = "_rbPParam";
            this._rbPParam.UseVisualStyleBackColor = true;
            // 
            // _rbSParam
            // 
            resources.ApplyResources(this._rbSParam, "_rbSParam");
            this._rbSParam.Checked = true;
            this._rbSParam.Name = "_rbSParam";
            this._rbSParam.TabStop = true;
            this._rbSParam.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _cbEnum
            // 
            resources.ApplyResources(this._cbEnum, "_cbEnum");
            this._cbEnum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbEnum.FormattingEnabled = true;
            this._cbEnum.Name = "_cbEnum";
            this._cbEnum.SelectedIndexChanged += new System.EventHandler(this._cbEnum_SelectedIndexChanged);
            // 
            // _numValue
            // 
            resources.ApplyResources(this._numValue, "_numValue");
            this._numValue.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._numValue.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._numValue.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this._numValue.Name = "_numValue";
            this._numValue.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // _ckbIsList
            // 
            resources.ApplyResources(this._ckbIsList, "_ckbIsList");
            this._ckbIsList.Name = "_ckbIsList";
            this._ckbIsList.UseVisualStyleBackColor = true;
            this._ckbIsList.CheckedChanged += new System.EventHandler(this._ckbIsList_CheckedChanged);
            // 
            // _tbList
            // 
            resources.ApplyResources(this._tbList, "_tbList");
            this._tbList.Name = "_tbList";
            this._tbList.TextChanged += new System.EventHandler(this._tbList_TextChanged);
            // 
            // _cbChannel
            // 
            resources.ApplyResources(this._cbChannel, "_cbChannel");
            this._cbChannel.FormattingEnabled = true;
            this._cbChannel.Name = "_cbChannel";
            // 
            // _lblChannels
            // 
            resources.ApplyResources(this._lblChannels, "_lblChannels");
            this._lblChannels.Name = "_lblChannels";
            // 
            // EthercatIDNSelect
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this._lblChannels);
            this.Controls.Add(this._cbChannel);
            this.Controls.Add(this._ckbIsList);
            this.Controls.Add(this._numValue);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this._rbSParam);
            this.Controls.Add(this._rbPParam);
            this.Controls.Add(this._numPSet);
            this.Controls.Add(this._comboDataType);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this._numLength);
            this.Controls.Add(this._lblLength);
            this.Controls.Add(this._numOffset);
            this.Controls.Add(this._lblValue);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._cbEnum);
            this.Controls.Add(this._tbList);
            this.Controls.Add(this._parametersTree);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EthercatIDNSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._numOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numPSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
