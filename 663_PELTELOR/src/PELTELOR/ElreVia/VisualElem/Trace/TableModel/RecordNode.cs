/*
 * Root node of the trace configuration tree table: it stands for one trace manager packet, shows
 * and edits the packet name in its single column, and holds VariableNode children. InsertChild and
 * RemoveChild keep each child's Parent and raise insert and remove events on the owning
 * RecordSetTreeTableModel. AddChild, SwapChildren and Clear change the list without raising
 * events. A rename for a trace consumer first passes the model's name check, and then the name
 * must match the consumer's pattern. An accepted name is written to the packet, a change event is
 * raised and the owning editor's GetObjectToModify is called.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.VisualElem.Trace.TableModel
{
    /// <summary>
    /// Node displaying a TraceRecord.
    /// </summary>
    internal sealed class RecordNode : ITraceNode, ITreeTableNode
    {
        #region Constants
        /// <summary>
        /// Both patterns accept only letters, digits, underscore and hyphen over the whole string,
        /// and the * lets an empty name match. For example "Trace_1" passes, while "Trace 1" fails
        /// on the space.
        /// </summary>
        const string PACKAGE_NAME_PATTERN_TRACE = @"^[a-zA-Z0-9_-]*$";
        const string PACKAGE_NAME_PATTERN_TREND = @"^[a-zA-Z0-9_-]*$";
        /// <summary>
        /// The node has a single column, at index 0.
        /// </summary>
        const int COLIDX_NAME = 0;
        #endregion Constants

        #region Static fields
        /// <summary>
        /// Built once and shared by every node.
        /// </summary>
        static readonly Regex s_PackageNameRegexTrace = new Regex(PACKAGE_NAME_PATTERN_TRACE);
        static readonly Regex s_PackageNameRegexTrend = new Regex(PACKAGE_NAME_PATTERN_TREND);
        #endregion Static fields

        #region Fields
        RecordSetTreeTableModel _model;
        ITraceMgrPacket _traceMgrPacket;
        /// <summary>
        /// Optional; set through SetOwningEditor, and skipped after a rename while it is null.
        /// </summary>
        IEditor _owningEditor;
        /// <summary>
        /// Selects the name pattern and error message, and decides whether the model's name check
        /// runs.
        /// </summary>
        ETraceMgrPacketConsumer _eConsumer;
        List<VariableNode> _alVariableNodes = new List<VariableNode>();
        #endregion Fields

        #region Constructors
        internal RecordNode(RecordSetTreeTableModel model, ITraceMgrPacket traceMgrPacket, ETraceMgrPacketConsumer eConsumer)
        {
            _model = model;
            _traceMgrPacket = traceMgrPacket;
            _eConsumer = eConsumer;
        }
        #endregion Constructors

        #region Internal methods
        internal void SetOwningEditor(IEditor editor)
        {
            _owningEditor = editor;
        }
        #endregion Internal methods

        #region Child management
        /// <summary>
        /// Appends and returns the new index without raising an event; InsertChild raises the event
        /// for this path as well.
        /// </summary>
        internal int AddChild(VariableNode nodeVariable)
        {
            nodeVariable.Parent = this;
            _alVariableNodes.Add(nodeVariable);

            return _alVariableNodes.Count - 1;
        }

        /// <summary>
        /// A negative index appends. For example, with three children and iIndex -1, the node goes
        /// to index 3 and the event reports 3.
        /// </summary>
        internal int InsertChild(VariableNode nodeVariable, int iIndex)
        {
            if (iIndex < 0)
            {
                iIndex = AddChild(nodeVariable);
            }
            else
            {
                nodeVariable.Parent = this;
                _alVariableNodes.Insert(iIndex, nodeVariable);
            }
            // Raised after the list changes, so listeners already see the new child at iIndex.
            _model.RaiseInserted(new TreeTableModelEventArgs(this, iIndex, nodeVariable));

            return iIndex;
        }

        public void RemoveChild(ITraceNode traceNode)
        {
            VariableNode nodeVariable = traceNode as VariableNode;
            if (null != nodeVariable)
            {
                // Nodes that are not VariableNodes or not children here are ignored without an
                // event. The index is taken before removal, so the event reports the former
                // position.
                int iIndex = _alVariableNodes.IndexOf(nodeVariable);
                if (iIndex >= 0)
                {
                    _alVariableNodes.Remove(nodeVariable);
                    _model.RaiseRemoved(new TreeTableModelEventArgs(this, iIndex, traceNode));
                }
            }
        }
        #endregion Child management

        #region ITreeTableNode implementation
        public object GetValue(int nColumnIndex)
        {
            // The assert works only in debug builds; in release builds any index returns the
            // packet name.
            Debug.Assert(COLIDX_NAME == nColumnIndex);

            return new TraceTreeData(_traceMgrPacket.PacketName);
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Any other column, or a value that is not TraceTreeData, throws
            // ArgumentOutOfRangeException.
            if (COLIDX_NAME == nColumnIndex && value is TraceTreeData)
            {
                TraceTreeData packetNameData = (TraceTreeData)value;
                Regex PackageNameRegex = s_PackageNameRegexTrace;
                string strErrorMessage = Strings.InvalidPacketNameTrace_Error;
                if (ETraceMgrPacketConsumer.CPC_TREND == _eConsumer)
                {
                    PackageNameRegex = s_PackageNameRegexTrend;
                    strErrorMessage = Strings.InvalidPacketNameTrend_Error;
                }
                
                // For trace consumers the model's name check runs before the pattern; when it
                // fails, the duplicate-name error is shown and the name stays unchanged.
                if (ETraceMgrPacketConsumer.CPC_TRACE == _eConsumer && ! _model.CheckIfValidPacketName(packetNameData.Text))
                {
                    strErrorMessage = Strings.InvalidPacketNameTrace_NoDuplicate;
                    APEnvironment.MessageService.Error(strErrorMessage, string.Empty, null);
                    return;
                }

                // A name failing the pattern shows the consumer's error message and leaves the
                // packet unchanged.
                if (PackageNameRegex.IsMatch(packetNameData.Text))
                {
                    _traceMgrPacket.PacketName = packetNameData.Text;
                    _model.RaiseChanged(new TreeTableModelEventArgs(this, COLIDX_NAME, this));
                    if (null != _owningEditor)
                    {
                        // Called only after the packet name has changed; its return value is not
                        // used.
                        _owningEditor.GetObjectToModify();
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error(strErrorMessage, string.Empty, null);
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        public ITreeTableNode Parent
        {
            get
            {
                // Always null, because this node is the root under the model's sentinel.
                return null;
            }
        }

        public bool HasChildren
        {
            get
            {
                return (0 < _alVariableNodes.Count);
            }
        }

        public int ChildCount
        {
            get
            {
                return _alVariableNodes.Count;
            }
        }

        /// <summary>
        /// An out-of-range index throws from the list indexer.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            return _alVariableNodes[nIndex];
        }

        /// <summary>
        /// Compares references; returns -1 when the node is not a child.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            for(int iIndex = 0; iIndex < _alVariableNodes.Count; iIndex++)
            {
                if(node == _alVariableNodes[iIndex])
                {
                    return iIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Every column reports itself editable, though SetValue accepts only column 0.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }
        #endregion ITreeTableNode implementation

        #region ITraceNode implementation
        /// <summary>
        /// Swaps in place without raising an event, so the caller must update the view itself.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            VariableNode nodeSwap = _alVariableNodes[nIndex1];
            _alVariableNodes[nIndex1] = _alVariableNodes[nIndex2];
            _alVariableNodes[nIndex2] = nodeSwap;
        }

        /// <summary>
        /// Detaches every child before emptying the list; no removal events are raised.
        /// </summary>
        public void Clear()
        {
            foreach(var child in _alVariableNodes)
            {
                child.Parent = null;
            }
            _alVariableNodes.Clear();
        }

        public bool IsRecord()
        {
            return true;
        }
        #endregion ITraceNode implementation
    }
}
