/*
 * A leaf row for one CIP parameter in the user-parameter tree, with eight columns: name (0), value
 * (1), unit (2), data type (3), minimum (4), maximum (5), default (6) and help (7). Values are
 * shown in raw or engineering form according to the model's ShowRawValues flag. Enum parameters
 * appear as fixed choices, and bit-string limits appear as bit positions. Editing the value column
 * writes into the CIPParameter. For a connection-path parameter the edit also rebuilds the
 * connection's path, and a global parameter copies the value to the other global nodes that share
 * its key. Every edit of the value column raises a change event on the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.NonDeviceReferenceManager;
using PELTELOR.ElreVia.Core.MultiLanguage;
using PELTELOR.ElreVia.Core.Log;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.DeviceEditorCIP.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	class UsrPrmNode : ITreeTableNode, ICIPParameterItemProvider
	{
        private readonly ConfigParameterUsrPrmTreeModel _model;
		public UsrPrmNode(ConfigParameterUsrPrmTreeModel model, CIPParameter param)
		{
            _model = model;
            this.Param = param;

			// initialize enumvalues cache
			if (param.EnumtypeList != null)
			{
				Hashtable valueNameMap = new Hashtable(param.EnumtypeList.Count);
				foreach (EnumType var in param.EnumtypeList)
				{
					if (!valueNameMap.Contains(var.EnumValue))
					{
						valueNameMap.Add(var.EnumValue, var.EnumString);
					}
				}
			}
		}

        /// <summary>
        /// True while this node is handling a value copied from another global node, so that it
        /// does not copy the value onward again.
        /// </summary>
        private bool _inSetGlobal;

        /// <summary>
        /// Marks the row as a connection-path parameter of the given connection; global decides
        /// whether its edits are copied to other global rows with the same key.
        /// </summary>
        public UsrPrmNode(ConfigParameterUsrPrmTreeModel model, EthernetIpConnection connection, CIPParameter param, bool global)
            : this(model, param)
        {
            Connection = connection;
            IsGlobalParam = global;
            IsConnectionPathParameter = true;
        }

        public EthernetIpConnection Connection { get; private set; }
        public bool IsGlobalParam { get; private set; }
        public bool IsConnectionPathParameter { get; private set; }

		/// <summary>
		/// Reads an integer with the IEC scanner. A leading minus operator is skipped and negates
		/// the result; the next token is read only if it is an integer literal, otherwise the
		/// result is 0. Example: "-25" gives a minus token, then literal 25, so the result is -25.
		/// </summary>
		public static Int64 GetNumeric(string stvalue, bool bSigned)
		{
			// for easier use, first try IEC syntax (decimal assumed)
			IToken token = null;
			UInt64 ullValue = 0;
			bool bOverflow = false;
			bool bDefaultBase = false;
			Operator @operator;
			bool bPerformEvaluation = false;

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stvalue, false, false, false, false);

			scanner.GetNext(out token);
			if (token.Type == TokenType.Operator && scanner.GetOperator(token) == Operator.Minus)
			{
				bPerformEvaluation = true;
				scanner.GetNext(out token);
			}

			// Any token other than an integer literal leaves ullValue at 0.
			if (token.Type == TokenType.IntegerLiteral)
				scanner.GetInteger(token, out ullValue, out bOverflow, out @operator, out bDefaultBase);

			if (bPerformEvaluation)
				return -(Int64)ullValue;
			return (Int64)ullValue;
		}
		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new InvalidOperationException("No children are defined for this kind of node");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public CIPParameter GetParameter()
		{
			return this.Param;
		}

		/// <summary>
		/// Maps a column index to its cell content; any index outside 0..7 returns null.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return Param.ParameterName;
				case 4:
					return GetMinValue();
				case 5:
					return GetMaxValue();
				case 1:
					var actualValue = "";
                    // The enum check comes first, so an enum-typed bit string still shows as a
                    // list of choices.
                    if (Param.IsEnumType)
						return GetEnumValue();
					if (Param.Datatype.IsBitString())
					{
                        actualValue = Param.GetValue(_model.ShowRawValues);
                        // In raw mode a bit string shows as a range cell. Otherwise it shows as a
                        // one-entry fixed choice that holds the current text, with that entry
                        // selected.
                        if (_model.ShowRawValues)
                        { return new Range32CellTreeTableViewCellData(actualValue, Param.Datatype.IsSignedNumeric()); }
                        else
                        {
                            var bitStringAlternatives = new List<string>();
                            bitStringAlternatives.Add(actualValue);
                            return new FixedChoiceCellTreeTableViewCellData(0, bitStringAlternatives);
                        }
					}
                    actualValue = Param.GetValue(_model.ShowRawValues);
                    return new Range32CellTreeTableViewCellData(actualValue, Param.Datatype.IsSignedNumeric());
                case 2:
					return Param.UnitString;
				case 3:
                    // The "Engineering Value" prefix appears only when the parameter supports
                    // scaling and raw values are hidden.
                    if (Param.SupportScaling || Param.SupportsExtendedPrecisionScaling)
					{
                        if (!_model.ShowRawValues)
						{
							return "Engineering Value" + " (" + Param.Datatype.ToDataTypeString() + ")";
						}
					}
					return Param.Datatype.ToDataTypeString();
				case 6:
                    return Param.GetDefaultValue(_model.ShowRawValues);
				case 7:
					return Param.HelpString;
			}
			return null;
		}

        private string GetMinValue()
        {
            if (Param.Datatype.IsBitString())
            {
                // A missing minimum shows as empty text instead of being parsed.
                if (String.IsNullOrEmpty(Param.Minimum))
                    return "";
                return GetMinBitStringValue(_model.ShowRawValues);
            }
            return Param.GetMinimumValue(_model.ShowRawValues);
        }


        /// <summary>
        /// Converts the minimum into a bit index n and shows it as "Bit n", or in raw mode as 2^n.
        /// Example: index 3 gives "Bit 3" or "8".
        /// </summary>
        private string GetMinBitStringValue(bool rawData = false)
        {
            int index = IecParser.GetMinBitPosition(Param.Minimum);
            if (!rawData)
            { return "Bit " + index; }
            else
            { return ((UInt64)Math.Pow(2, index)).ToString(); }
        }

        private string GetMaxValue()
        {
            if (Param.Datatype.IsBitString())
            {
                if (String.IsNullOrEmpty(Param.Maximum))
                    return "";
                return this.GetMaxBitStringValue(_model.ShowRawValues);
            }
            return Param.GetMaximumValue(_model.ShowRawValues);
        }

        /// <summary>
        /// In raw mode this returns the mask of bits from the minimum to the maximum position:
        /// (2^(max+1)-1) minus (2^min-1). Example: min 2 and max 4 give 31 - 3 = 28, which is bits
        /// 2, 3 and 4 (4+8+16).
        /// </summary>
        private string GetMaxBitStringValue(bool rawData = false)
        {
            int index = IecParser.GetMaxBitPosition(Param.Maximum);
            if (!rawData)
            { return "Bit " + index; }
            else
            {
                int indexMin = IecParser.GetMinBitPosition(Param.Minimum);
                UInt64 maxValue = ((UInt64)Math.Pow(2, index + 1)) - 1;
                UInt64 minValue = ((UInt64)Math.Pow(2, indexMin)) - 1;
                maxValue -= minValue;
                return maxValue.ToString();
            }
        }

		/// <summary>
		/// The selection is the current value's position in EnumtypeList. Raw mode lists the enum
		/// values and normal mode lists their names. If the current value is not found, the
		/// selection is -1 and the names are listed.
		/// </summary>
		private FixedChoiceCellTreeTableViewCellData GetEnumValue()
		{
			FixedChoiceCellTreeTableViewCellData result = null;
			// lookup enum string for actual value
			EnumType pEnumValue = Param.GetEnumValue();

            if (pEnumValue != null)
            {
                if (_model.ShowRawValues)
                {
                    result = new FixedChoiceCellTreeTableViewCellData(Param.EnumtypeList.IndexOf(pEnumValue),
                                                    Param.EnumtypeList.Select(item => item.EnumValue).ToList());
                }
                else
                {
                    result = new FixedChoiceCellTreeTableViewCellData(Param.EnumtypeList.IndexOf(pEnumValue),
                                                    Param.EnumtypeList.Select(item => item.EnumString).ToList());
                }
            }
            else
            {
                result = new FixedChoiceCellTreeTableViewCellData(-1,
                    Param.EnumtypeList.Select(item => item.EnumString).ToList());
            }
			return result;
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Only the value column is editable, and only when the parameter is not read-only.
			if (nColumnIndex == 1 && !Param.IsReadOnly)
				return true;
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public CIPParameter Param
		{
			get;
			set;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == 1)
			{
                if (Param.Datatype.IsBitString())
                {
                    // After setting a bit string, the first ConnectionEditorPage of the editor, if
                    // there is one, is told that the project changed.
                    this.Param.SetValue(value.ToString(), _model.ShowRawValues);
                    ConnectionEditorPage cepPage = _model.Editor.Pages.FirstOrDefault(page => page is ConnectionEditorPage) as ConnectionEditorPage;
                    if (cepPage != null)
                        cepPage.SetProjectChange(value,new EventArgs()); 
                }
                else if (this.Param.IsEnumType)
				{
					// For enum parameters the value must be fixed-choice cell data, or the cast
					// throws. A selection of -1 leaves the parameter unchanged, but the change
					// event is still raised.
					FixedChoiceCellTreeTableViewCellData fccData = (FixedChoiceCellTreeTableViewCellData)value;
					if (fccData.Selection != -1)
					{ 
						Param.SetEnumValue(this.Param.EnumtypeList[fccData.Selection].EnumValue.ToString(), false);
					}
				}
				else
				{
					// Any other type is written from its string form, read as raw or engineering
					// according to ShowRawValues.
					Param.SetValue(value.ToString(), _model.ShowRawValues);
				}
                // The connection path is rebuilt only for non-generic connection-path parameters
                // that have a connection.
                if (!Param.IsGenericParameter && Connection != null && IsConnectionPathParameter)
				{
					// The path starts from a fresh copy of the default EDS path each time, so
					// parameters are resolved against the template. The connection's path is
					// replaced only if resolution succeeds.
					var connectionPath = new EPath(EPath.EPathType.PADDED);
					connectionPath.Clone(Connection.DefaultEdsPath);
                    if (connectionPath.ResolveParameters(_model.GetParametersOfConnection(Connection)))
					{
						Connection.ConnectionPath = connectionPath;
                        if (IsGlobalParam && !_inSetGlobal)
                        {
                            // Copies the value to the other global rows with the same key. Those
                            // rows run with _inSetGlobal set, so they do not copy it back, which
                            // would otherwise recurse without end.
                            _model.GetNodesByParamKey(Param.ParamKey).Where(node => node.IsGlobalParam && !ReferenceEquals(node, this)).ToList()
                                .ForEach(node => node.SetValue(nColumnIndex, value, true));
                        }
					}
				}
                // Raised for every edit of the value column, whatever branch was taken above.
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
			}
		}

        /// <summary>
        /// Sets the guard flag for the copied edit; the finally block clears it even if SetValue
        /// throws.
        /// </summary>
        private void SetValue(int nColumnIndex, object value, bool setGlobal)
        {
            _inSetGlobal = setGlobal;

            try
            {
                SetValue(nColumnIndex, value);
            }
            finally
            {
                _inSetGlobal = false;
            }
        }

		/// <summary>
		/// Does nothing, since the row has no children.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			
		}

		#endregion
	}
}
