/*
 * Turns raw CoE diagnosis reads into rows of a two-column name/value table. SafetyDiagnosisData
 * holds one read's index, subindex and bytes. SafetyDiagnosisNode wraps one such read as a
 * read-only leaf row; it picks its label from the index range and decodes the bytes into state or
 * diagnosis text. EtherCatSafetyDiagnosisModel registers the two columns and keeps the nodes as a
 * flat list of root rows on the given view.
 */
using System;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat.Safety
{
    /// <summary>
    /// Holds the bytes as returned by the read; they are decoded only when the row is displayed.
    /// </summary>
    internal class SafetyDiagnosisData
    {
        internal UInt32 Index { get; set; }
        internal Byte SubIndex { get; set; }
        internal Byte[] Data { get; set; }
    }

    internal class EtherCatSafetyDiagnosisModel : AbstractTreeTableModel
    {
        public TreeTableView View { get; }

        /// <summary>
        /// Columns are added as name then value, matching the column numbers 0 and 1 that
        /// SafetyDiagnosisNode.GetValue switches on.
        /// </summary>
        public EtherCatSafetyDiagnosisModel(TreeTableView view)
        {
            View = view;
            UnderlyingModel.AddColumn(SafetyStrings.ColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(SafetyStrings.ColumnValue, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        #region Methods
        /// <summary>
        /// Each node becomes a root row. A failing insert is traced rather than thrown, so the
        /// remaining nodes of a refresh are still added.
        /// </summary>
        public void AddNode(SafetyDiagnosisNode node)
        {
            try
            {
                View.BeginUpdate();
                UnderlyingModel.AddRootNode(node);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError(e.Message);
            }
            finally
            {
                View.EndUpdate();
            }
        }
        /// <summary>
        /// SafetyDiagnosisNode.Parent is always null, so for these nodes the position is looked up
        /// among the sentinel's children, that is, among the root rows.
        /// </summary>
        public void RaiseChanged(SafetyDiagnosisNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            Int32 index = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
            base.RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
        }

        /// <summary>
        /// Fits each column of the view to its content; the page calls this after every rebuild.
        /// </summary>
        internal void AdjustColumnWidths()
        {
            for (Int32 i = 0; i < View.Columns.Count; i++)
                View.AdjustColumnWidth(i, true);
        }
        /// <summary>
        /// Removes all root rows; since these nodes have no children, this empties the table.
        /// </summary>
        public void ClearAll()
        {
            UnderlyingModel.ClearRootNodes();
        }
        #endregion
    }

    /// <summary>
    /// A leaf with no children and no parent. It is not editable and SetValue ignores input, so
    /// rows cannot be changed even though both columns were registered with a text box editor.
    /// </summary>
    internal class SafetyDiagnosisNode : ITreeTableNode
    {
        #region Constructor
        public SafetyDiagnosisNode(SafetyDiagnosisData safetyDiagnosis)
        {
            _safetyDiagnosis = safetyDiagnosis;
        }
        #endregion

        #region Member

        private readonly SafetyDiagnosisData _safetyDiagnosis;

        #endregion
        #region Handling Columns

        private const Int32 ColumnName = 0;
        private const Int32 ColumnData = 1;
        #endregion
        #region ITreeTableNode Members
        /// <summary>
        /// Column 0 gives the label and column 1 the decoded value. The 0xF190 and 0xF191 rows use
        /// their subindex as the connection number. Any other entry, including a 0xA000-range entry
        /// whose subindex is not 1 or 2, gets an empty label.
        /// </summary>
        public Object GetValue(Int32 nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ColumnName:
                    if (_safetyDiagnosis.Index == 0xF980)
                        return SafetyStrings.DiagFSoEAddress;
                    if (_safetyDiagnosis.Index >= 0xA000 && _safetyDiagnosis.Index < 0xAFFF)
                    {
                        // The connection number is 1-based: index 0xA020 gives (0x20 / 0x10) + 1 =
                        // 3.
                        UInt32 uiConNumber = ((_safetyDiagnosis.Index - 0xA000) / 0x10) + 1;
                        switch (_safetyDiagnosis.SubIndex)
                        {
                            case 1:
                                return string.Format(SafetyStrings.DiagConnectionState, uiConNumber);
                            case 2:
                                return string.Format(SafetyStrings.DiagConnectionDiagnosis, uiConNumber);
                        }
                    }
                    if (_safetyDiagnosis.Index == 0xF190)
                    {
                        return string.Format(SafetyStrings.DiagConnectionState, _safetyDiagnosis.SubIndex);
                    }
                    if (_safetyDiagnosis.Index == 0xF191)
                    {
                        return string.Format(SafetyStrings.DiagConnectionDiagnosis, _safetyDiagnosis.SubIndex);
                    }
                    return string.Empty;
                case ColumnData:
                    // Address and 0xA000-range values need at least two bytes and are read as a
                    // UInt16 in machine byte order, so on a little-endian PC the bytes 0x34 0x12
                    // give 4660.
                    if (_safetyDiagnosis.Data != null && _safetyDiagnosis.Data.Length > 1)
                    {
                        if (_safetyDiagnosis.Index == 0xF980)
                            return BitConverter.ToUInt16(_safetyDiagnosis.Data, 0).ToString();
                        if (_safetyDiagnosis.Index >= 0xA000 && _safetyDiagnosis.Index < 0xAFFF)
                        {
                            UInt16 uiValue = BitConverter.ToUInt16(_safetyDiagnosis.Data, 0);
                            switch (_safetyDiagnosis.SubIndex)
                            {
                                case 1:
                                    return ConnectionState(uiValue);
                                case 2:
                                    return ConnectionDiagnosis(uiValue);
                            }
                        }
                    }

                    // Also reached by 0xF190 or 0xF191 entries with two or more bytes, since the
                    // block above matches neither index; these rows show only their first byte.
                    if (_safetyDiagnosis.Index == 0xF190 && _safetyDiagnosis.Data != null && _safetyDiagnosis.Data.Length > 0)
                        return ConnectionState(_safetyDiagnosis.Data[0]);
                    if (_safetyDiagnosis.Index == 0xF191 && _safetyDiagnosis.Data != null && _safetyDiagnosis.Data.Length > 0)
                        return ConnectionDiagnosis(_safetyDiagnosis.Data[0]);

                    return string.Empty;
                default:
                    // Only columns 0 and 1 exist; any other index throws.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public Boolean HasChildren
        {
            get { return ChildCount > 0; }
        }

        public Int32 ChildCount
        {
            get { return 0; }
        }

        public void SetValue(Int32 nColumnIndex, Object value)
        {
        }

        /// <summary>
        /// Returns 0 for any node, since this row has no children.
        /// </summary>
        public Int32 GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public void SwapChildren(Int32 nIndex1, Int32 nIndex2)
        {
        }

        public ITreeTableNode GetChild(Int32 nIndex)
        {
            return null;
        }

        public Boolean IsEditable(Int32 nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        #region Methods
        /// <summary>
        /// Codes 0 to 5 and 100 to 105 map to the same texts in pairs; for example, 3 and 103 both
        /// give DiagParameter. Any other value gives an empty string.
        /// </summary>
        internal String ConnectionState(UInt32 uiValue)
        {
            switch (uiValue)
            {
                case 0:
                case 100:
                    return SafetyStrings.DiagReset;
                case 1:
                case 101:
                    return SafetyStrings.DiagSession;
                case 2:
                case 102:
                    return SafetyStrings.DiagConnection;
                case 3:
                case 103:
                    return SafetyStrings.DiagParameter;
                case 4:
                case 104:
                    return SafetyStrings.DiagData;
                case 5:
                case 105:
                    return SafetyStrings.DiagFailSafe;
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds the comma separator only when text already exists, so the first part has no leading
        /// comma.
        /// </summary>
        private void CombineMessage(ref String stMessage, String stNewMessage)
        {
            if (!String.IsNullOrEmpty(stMessage))
                stMessage += ", ";
            stMessage += stNewMessage;
        }
        /// <summary>
        /// Bits 0 to 3 pick one error text (values 1 to 13; other values add none), bit 4 names the
        /// slave or master side, and bits 5, 6 and 7 each append one more text. Example: 0x24 gives
        /// the wrong CRC text, then the master text because bit 4 is clear, then the slave failsafe
        /// text, joined by commas.
        /// </summary>
        internal String ConnectionDiagnosis(UInt32 uiValue)
        {
            if (uiValue == 0)
                return SafetyStrings.DiagNoError;

            String stMessage = String.Empty;
            switch (uiValue & 0xF)
            {
                case 1:
                    stMessage = SafetyStrings.ConnectionDiagnosisWrongCommand;
                    break;
                case 2:
                    stMessage = SafetyStrings.ConnectionDiagnosisUnknownCommand;
                    break;
                case 3:
                    stMessage = SafetyStrings.ConnectionDiagnosisWrongConnectionID;
                    break;
                case 4:
                    stMessage = SafetyStrings.ConnectionDiagnosisWrongCRC;
                    break;
                case 5:
                    stMessage = SafetyStrings.ConnectionDiagnosisWatchdogExpired;
                    break;
                case 6:
                    stMessage = SafetyStrings.ConnectionDiagnosisWrongFSoEAddress;
                    break;
                case 7:
                    stMessage = SafetyStrings.ConnectionDiagnosisWrongData;
                    break;
                case 8:
                    stMessage = SafetyStrings.ConnectionDiagnosisWrongCommParamLength;
                    break;
                case 9:
                    stMessage = SafetyStrings.ConnectionDiagnosisWrongCommParam;
                    break;
                case 10:
                    stMessage = SafetyStrings.ConnectionDiagnosisWrongApplParamLength;
                    break;
                case 11:
                    stMessage = SafetyStrings.ConnectionDiagnosisWrongApplParam;
                    break;
                case 12:
                    stMessage = SafetyStrings.ConnectionDiagnosisUnexpectedSessionCommand;
                    break;
                case 13:
                    stMessage = SafetyStrings.ConnectionDiagnosisCommError;
                    break;
            }
            // One of the two side texts is always appended, so any nonzero value names a side even
            // when its low four bits match no case.
            if ((uiValue & 0x10) != 0)
                CombineMessage(ref stMessage, SafetyStrings.ConnectionDiagnosisErrorSlave);
            else
                CombineMessage(ref stMessage, SafetyStrings.ConnectionDiagnosisErrorMaster);
            if ((uiValue & 0x20) != 0)
                CombineMessage(ref stMessage, SafetyStrings.ConnectionDiagnosisSlaveFailsafe);
            if ((uiValue & 0x40) != 0)
                CombineMessage(ref stMessage, SafetyStrings.ConnectionDiagnosisConnStartup);
            if ((uiValue & 0x80) != 0)
                CombineMessage(ref stMessage, SafetyStrings.ConnectionDiagnosisMasterFailsafe);
            if (string.IsNullOrEmpty(stMessage))
                stMessage = SafetyStrings.DiagNoError;
            return stMessage;
        }
        #endregion
        #endregion
    }
}
